/*
 * Runs a Unity level-based game from one component: menus, level start, building the path ahead of
 * a steered ball, the countdown, win and loss, a rewarded-continue countdown, and saving coins,
 * score, unlocks and sound settings in PlayerPrefs. Start loads saved values and shows the main
 * menu. OpenLevel calls SetGame, which resets all run state and builds the first tiles and
 * obstacles. While IsPlaying is true and ILose is false, Update extends the tiles and obstacles
 * ahead of the ball, moves GameBuilder, reads the finger, counts GameTime down and eases the world
 * curve. The run ends in Win when the time runs out, or in Lose through Falling.
 */
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;

/// <summary>
/// Methods share state through fields rather than parameters, so the run fields (SpownY,
/// BuildDistance, LevelDistanceEnd, GameTime, ILose, IsPlaying) must be reset together, as SetGame
/// does, before a new run.
/// </summary>
public class GameManager : MonoBehaviour
{
    
    public float FallingSpeed;
    /// <summary>
    /// speedAdjuster scales both how fast GameBuilder moves in GameControl and LevelDistanceEnd in
    /// SetGame, so the built path length keeps matching the distance covered in the level's time.
    /// </summary>
    [Header("GameManager __________________")]
    [Space]
    [Header("speed________________________________ ")]
    public float speedAdjuster = 1;
    /// <summary>
    /// GameBaseTime and StepTimer are read only by Lose, to size the progress slider: base 30 and
    /// step 5 on level index 2 give a maximum of 40.
    /// </summary>
    public int GameBaseTime;
    public int StepTimer;

    Vector3 Vel1 = Vector3.zero;

    /// <summary>
    /// Moved forward on z every playing frame and put back at the origin by SetGame.
    /// </summary>
    public Transform GameBuilder;
    /// <summary>
    /// Indexed by OpenedLevel, so OpenedLevel must stay within its length; each entry supplies
    /// speed, time, colors, StartingDistance and obstacle Space.
    /// </summary>
    public Level[] Levels;
    [Space]
    [Header("Control_______________________________")]
    public float RotAdjustment;
    public float RotRay;

    /// <summary>
    /// Horizontal touch position relative to screen centre, from -0.5 at the left edge to 0.5 at
    /// the right.
    /// </summary>
    private float FingerPos;
    private float ScreenWhidth;

    public GameObject Ball;
    public Transform RotController;
    public Rigidbody Rb;
    public Transform CameraTrons;
    float BallPos;
    /// <summary>
    /// Target z angle in degrees. GameControl resets it to 0 if it passes ±360.
    /// </summary>
    public float RotValue;
    [HideInInspector]
    public bool isFalling;
    public GameObject DestructionEffect;
    public GameObject CollectingEffect;
    public float WaitTimeWin;

    public GameObject WinEffectGO;

    [Space]
    [Header("System________________________________ ")]
    public string SaveString;//Uniqu string
    [HideInInspector]
    public int Pathtype;
    public Material EffectLineMat;
    public Material Edges;
    /// <summary>
    /// Count of consecutive Combo(true) calls. It raises the sound pitch and is reset by
    /// Combo(false).
    /// </summary>
    int ComboVal;
    
    public Material PlayerMaterial;
    public Material GlassMaterial;

    public AnimationCurve AnimCurve;
    /// <summary>
    /// Each entry packs bend X, bias X, bend Y and bias Y into x, y, z and w, in the order SetCurve
    /// writes them to Curves.
    /// </summary>
    public Vector4[] CurveValues;
    public Vector3[] CameraAngle;
    private Vector4 Currentcurve;
    private int ColorInedx;
    /// <summary>
    /// Palette shared by the ball, the color gates and the obstacle materials. LightForce is
    /// indexed in parallel, so it needs at least as many entries as any index used.
    /// </summary>
    public Color[] AvColors;
    public float[] LightForce;
    public Light BallLight;
    /// <summary>
    /// IsPlaying and ILose together decide whether Update runs the game or waits for a tap.
    /// </summary>
    bool IsPlaying;
    int Score;
    int Coins;
    [HideInInspector]
    public int MaxScore;
    bool ILose;
    bool Curving;
    int curvingIndex;
    float curvingSpeed;
    int CoinMaxRand = 10;
    /// <summary>
    /// Seconds left in the run. It is set from LevelTime_Sec and counted down by GameTiming.
    /// </summary>
    float GameTime;
    public Material[] ObstaclesMaterial;
    public Slider LevelValue;
    bool Vibration;
    public Camera MainCam;
    Vector3 CamVel = Vector3.zero;
    
    public ParticleSystem BGParticles;
    public ParticleSystem BGParticles2;
    public Texture[] Textures;
    public Text MaxLevelext;
    [Space]
    [Header("Sound________________________________ ")]
    public AudioSource MusicPlayer;
    public AudioSource Play;
    public AudioClip[] Audio;
    public GameObject NotActiveSound;
    public GameObject SoundActiveB;

    [Space]
    [Header("BreakManager __________________")]
    public float TileSize;
 
    public int StartingEmpty;
    /// <summary>
    /// safeZone and TileOnscren decide when the next tile is built. The fields ending in "o" are
    /// the same set used for obstacles.
    /// </summary>
    public float safeZone;
    public float safeZoneo;
    float Distance;
    float Distanceo;
    /// <summary>
    /// Used both as the number of tiles SetInitTiles builds and as a distance added in the
    /// UpdateTiles threshold.
    /// </summary>
    public float TileOnscren;
    public float TileOnscreno;
    /// <summary>
    /// z position where the next tile will be placed. It grows by TileSize per tile.
    /// </summary>
    float SpownY;
    float SpownYo;
    int tileIndex;
    int tileIndexo;
    int RandTile;
    /// <summary>
    /// False until SetInitTiles has run, so the first trigger builds the whole opening stretch
    /// rather than one tile.
    /// </summary>
    bool setTheFirstOne;
    bool setTheFirstOneo;
    int LastRand;
    bool isAlphaet;
   
    public Material LevelMaterial;
    public GameObject CoinGo;
    public GameObject Alpha;
    public TileSystem Worlds;
    /// <summary>
    /// Tiles currently in the scene, in build order. DestroyAllTiles empties it.
    /// </summary>
    public List<GameObject> ActiveTiles;
    public List<GameObject> ActiveTileso;
    GameObject PickedTile;
    public GameObject Desroyer;
    int OpenedLevel;
    /// <summary>
    /// Level buttons made by SetLevelsSelection. They are destroyed and rebuilt each time the menu
    /// opens.
    /// </summary>
    public List<GameObject> worldsS;
    int TileLeungth;
    int ThisMaxLeungth;
    int SettingPath;
    bool FirstTile;

    public GameObject BallEffectColor;
    public ParticleSystem[] BallParticsl;
    [Space]
    [Header("UI Manager __________________")]
    public RectTransform PlayersHolder;
    public GridLayoutGroup PlayersGLG;
    public Text GameOverCoins, YouWinCoins;
    public int LevelsNum;
    public GameObject GameOverMenu, GamePlayMenu, WorldMenu, MainMenu;
    public GameObject TutoHand;
    public Text CoinsText, ScoreText;
    public GameObject SelectButton;
    public RectTransform selectionHolder;
    public GridLayoutGroup SelectionLayout;
    public CommentManager Comment;
    public GameObject RewardingMenu;
    public GameObject GameOverUI;
    bool HasRewarded;
    bool isRewarding;
    public Image RewardingTimerImage;
    public GameObject SkipButton;
    /// <summary>
    /// Seconds left in the rewarded-continue offer. Rewarding starts it at 10.
    /// </summary>
    float RewardingT;
    public Text TimingText;
    public GameObject WinMenu;
    public Text CurrentLevelStart, NextLevelStart;
    public Text ThisLevelActual;
    public Text MainMenuCoins;
    public GameObject RateMenu;
    public Text GameName;
    public GameObject EscapeMenu;
    /// <summary>
    /// Loss counter cycling 0, 1, 2. Lose offers the reward only when it is 0.
    /// </summary>
    int RewardTime;
    bool SetWinGO;
    [Space]
    [Header("Links Manager __________________")]

    public int maxShowTimes;
    public ShowInterstitial Inter;
    public GoogleMobileAdsDemoScript Rewarded;
    public facebookScript Fbs;
    public int ShowTimes;
    GameObject ThisEnv;
    public bool MusicS;
    public CurvedWorld_Controller Curves;
    public Text[] HightScore;
    /// <summary>
    /// Path length built so far, in the same units as LevelDistanceEnd. BuildObstaclesDistance does
    /// the same for obstacle slots.
    /// </summary>
    float BuildDistance;
    float BuildObstaclesDistance;
    GameObject pickedObstacl;
    int LastColorIndex;
    float LevelDistanceEnd;
    /// <summary>
    /// Makes the win sound play only once per run. SetGame clears it.
    /// </summary>
    bool Explo;
    /// <summary>
    /// Loads saved values and shows the menu before setting the first curve. The timeScale is reset
    /// to 1 in case a pause left it at 0.
    /// </summary>
    private void Start()
    {
        StartingValues();
        StartCurve();
        Time.timeScale = 1;
    }
    void StartingValues()
    {
        LoadValues();
        GameStart();
        CoinsText.text = Coins.ToString();
        CoinsText.text = Coins.ToString();
        MainMenuCoins.text = Coins.ToString();
   
        // GetInt returns 0 for a missing key, so the rate menu shows on first launch, and
        // RateOpened then saves 1 so it does not open again.
        if (PlayerPrefs.GetInt("Rate " + SaveString) == 0)
        {
            Debug.Log("RateReady");
            RateMenu.SetActive(true);
            RateOpened();
        }
        else
        {
            Debug.Log("Rate not Ready");
            RateMenu.SetActive(false);
        }
        GameName.text = Application.productName;
    }
    /// <summary>
    /// Escape is checked every frame. While a run is live the game steps run. Otherwise TapToStart
    /// waits for a tap. The reward timer runs in both states, since it is active only after a loss.
    /// </summary>
    private void Update()
    {
        if (Input.GetKeyDown((KeyCode.Escape)))
        {
            Escape();
        }
        if (IsPlaying && !ILose)
        {
            UpdateTiles();
            UpdateObstacles();

            GameControl();
            GameTiming();
            SetCurve();

        }
        else
        {
            TapToStart();
        }

        if (isRewarding)
        {
            RewardingTimer();
        }
    }
    /// <summary>
    /// Pauses by setting timeScale to 0. Resume sets it back to 1.
    /// </summary>
    void Escape()
    {
        if (IsPlaying)
        {
            EscapeMenu.SetActive(true);
            Time.timeScale = 0;
        }
    }
    /// <summary>
    /// Counts down by deltaTime. The display truncates, so 4.7 seconds shows "4". At zero it calls
    /// Win, which sets IsPlaying to false, so Update stops calling this method.
    /// </summary>
    private void GameTiming()
    {
        if (GameTime > 0)
        {
            GameTime -= 1 * Time.deltaTime;
            TimingText.text = ((int)GameTime).ToString();

        }
        else if(!ILose && IsPlaying)
        {
            Win();
        }
    }

    /// <summary>
    /// Handles a pending fall, keeps the angle in range, advances the builder, then steers from the
    /// finger while it is held.
    /// </summary>
    void GameControl()
    {
        if (isFalling)
        {
            Falling();
        }
        if (RotValue > 360)
        {
            RotValue = 0;
        }
        if (RotValue < -360)
        {
            RotValue = 0;
        }
        GameBuilder.Translate(0, 0, Levels[OpenedLevel].LevelSpeed * Time.deltaTime * speedAdjuster);


        if (Input.GetMouseButton(0))
        {

            ScreenWhidth = Screen.width;
            // Maps the pointer x to the range around centre: on a 1000-pixel screen, x = 750 gives
            // 0.25.
            FingerPos = (Input.mousePosition.x / ScreenWhidth) - 0.5f;

            // The strict bounds exclude the exact screen edges, where no steering happens.
            if (FingerPos < .5f && FingerPos > -.5f)
            {
                if (RotValue < 90 && RotValue > -90)
                {
                    // Scales to ±90 degrees, so 0.25 becomes a 45-degree target.
                    RotValue = (FingerPos) * 180;
                }

                Quaternion target = Quaternion.Euler(0, 0, RotValue);
                // Eases toward the target instead of snapping, so a high RotAdjustment turns
                // faster.
                RotController.rotation = Quaternion.Lerp(RotController.rotation, target, Time.deltaTime * RotAdjustment);
                Rb.useGravity = false;
            }
        }
    }

    /// <summary>
    /// Builds at most one tile per frame, when the ball's z plus safeZone passes SpownY plus
    /// TileOnscren. With SpownY 40, TileOnscren 10 and safeZone 5, a ball past z 45 triggers a
    /// tile.
    /// </summary>
    void UpdateTiles()
    {
        Distance = Ball.transform.position.z;
        if (Distance + safeZone > SpownY + TileOnscren)
        {
            if (setTheFirstOne)
            {
                SetTile();
            }
            else
            {
                SetInitTiles();
            }
            
        }
    }
    /// <summary>
    /// Resets the spawn position and builds the opening tiles. The float bound means a TileOnscren
    /// of 7.5 builds 8.
    /// </summary>
    void SetInitTiles()
    {
        tileIndex = 0;
        SpownY = 0;
        Distance = 0;
        for (int i = 0; i < TileOnscren; i++)
        {
            
            SetTile();
        }
        setTheFirstOne = true;
    }

    /// <summary>
    /// Places tiles while BuildDistance ≤ LevelDistanceEnd, then one WinEffectGO at the end of the
    /// path. After that it adds nothing. With LevelDistanceEnd 300 and TileSize 10, it places 31
    /// tiles and then the win object.
    /// </summary>
    void SetTile()
    {

        if (BuildDistance <= LevelDistanceEnd)
        {
            // Every tile comes from the first world's Break1_2 prefab.
            PickedTile = Worlds.Worlds[0].Break1_2;
            GameObject tile = Instantiate(PickedTile, new Vector3(0, 0, 1 * SpownY), PickedTile.transform.rotation);

            // Reading .material gives each tile its own material instance, tinted with the level
            // color. Textures cycle by level index modulo their count.
            tile.GetComponent<Renderer>().material.color = Levels[OpenedLevel].LevelColor;
            tile.GetComponent<Renderer>().material.mainTexture = Textures[OpenedLevel % Textures.Length];
            SpownY += TileSize;
            ActiveTiles.Add(tile);
            tileIndex += 1;
            
            BuildDistance += 1*TileSize;
        }
        else if (!SetWinGO)
        {
            // Takes its rotation from PickedTile, which the earlier tiles have already set.
            GameObject tile = Instantiate(WinEffectGO, new Vector3(0, 0, 1 * SpownY), PickedTile.transform.rotation);
            SpownY += TileSize;
            ActiveTiles.Add(tile);
            SetWinGO = true;
        }
    }
    void DestroyTile(int Value)
    {
        Destroy(ActiveTiles[Value]);
        ActiveTiles.RemoveAt(Value);
    }
    /// <summary>
    /// Removes from the front until the list is empty, then resets the spawn position so the next
    /// build starts at z 0.
    /// </summary>
    void DestroyAllTiles()
    {
        SpownY = 0;
        tileIndex = 0;
        while (0 < ActiveTiles.Count)
        {
  
            Destroy(ActiveTiles[0]);
            ActiveTiles.RemoveAt(0);
        }
    }
 




    /// <summary>
    /// Same trigger as UpdateTiles, using the obstacle fields and again at most one slot per frame.
    /// </summary>
    void UpdateObstacles()
    {
        Distanceo = Ball.transform.position.z;
        if (Distanceo + safeZoneo > SpownYo + TileOnscreno)
        {
            if (setTheFirstOneo)
            {
                SetObstacle();
            }
            else
            {
                SetInitObstacle();
            }

        }
    }
    void SetInitObstacle()
    {
        tileIndexo = 0;
        SpownYo = 0;
        Distanceo = 0;
        for (int i = 0; i < TileOnscreno; i++)
        {

            SetObstacle();
        }
        setTheFirstOneo = true;
    }

    /// <summary>
    /// Fills one obstacle slot. Slots up to StartingDistance stay empty. After that, a slot whose
    /// index is a multiple of 5 gets a color gate and any other slot gets a random obstacle. With
    /// StartingDistance 3, slots 0 to 3 are empty, slot 5 is a gate, and slots 4 and 6 to 9 are
    /// obstacles.
    /// </summary>
    void SetObstacle()
    {

        if (BuildObstaclesDistance < LevelDistanceEnd)
        {
           
            if (tileIndexo > Levels[OpenedLevel].StartingDistance)
            {

                if (tileIndexo%5 == 0)
                {
                    pickedObstacl = Worlds.Worlds[0].ColorC;
                    int ColorIndex = Random.Range(0, AvColors.Length);
                    // Stops two gates in a row sharing a color: if the roll repeats index 2, the
                    // next index, 3, is used, wrapping at the palette end.
                    if(ColorIndex == LastColorIndex)
                    {
                        ColorIndex = (LastColorIndex + 1) % AvColors.Length;
                        Debug.Log("SetNext");
                    }
                    LastColorIndex = ColorIndex;
                    GameObject ColorO = Instantiate(pickedObstacl, new Vector3(0, 0, 1 * SpownYo), pickedObstacl.transform.rotation);
                    // The gate gets the index and shows the matching palette color on its MatColor
                    // renderer.
                    ColorO.GetComponent<CColorScript>().ColorIndex = ColorIndex;
                    ColorO.GetComponent<CColorScript>().MatColor.material.color = AvColors[ColorIndex];
                    SpownYo += Levels[OpenedLevel].Space;

                    ActiveTileso.Add(ColorO);
                   
                }
                else
                {
                    pickedObstacl = Worlds.Worlds[0].Obstacles[UnityEngine.Random.Range(0, Worlds.Worlds[0].Obstacles.Length)];
                    GameObject ObstacleO = Instantiate(pickedObstacl, new Vector3(0, 0, 1 * SpownYo), pickedObstacl.transform.rotation);
                    SpownYo += Levels[OpenedLevel].Space;
                    ActiveTileso.Add(ObstacleO);
                   
                }
            }
            else
            {
                // Empty slots still advance the spawn position, which leaves a clear stretch at
                // the start.
                SpownYo += Levels[OpenedLevel].Space;
            }



            tileIndexo += 1;
            // Counts every slot, including empty ones, so obstacles stop at the same level length
            // as tiles.
            BuildObstaclesDistance += Levels[OpenedLevel].Space;
        }
        else
        {
            Debug.Log("Dist" + BuildObstaclesDistance);
            Debug.Log("Level" + LevelDistanceEnd);
        }
    }
    void DestroyObstacls(int Value)
    {
        Destroy(ActiveTileso[Value]);
        ActiveTileso.RemoveAt(Value);
    }
    void DestroyAllObstacles()
    {
        SpownYo = 0;
        tileIndexo = 0;
        while (0 < ActiveTileso.Count)
        {

            Destroy(ActiveTileso[0]);
            ActiveTileso.RemoveAt(0);
        }
    }




    /// <summary>
    /// Only a tap while the gameplay menu is visible and no loss is pending starts or resumes a
    /// run. It hides the tutorial hand.
    /// </summary>
    void TapToStart()
    {
        
            if (Input.GetMouseButtonDown(0))
            {
            if (!ILose && GamePlayMenu.activeInHierarchy)
            {

                IsPlaying = true;
                TutoHand.SetActive(false);
                Time.timeScale = 1;
            }
            }
        
        
    }

    /// <summary>
    /// Spawns the destruction effect where the ball was, hides the ball and hands over to Lose.
    /// </summary>
    void Falling()
    {
      
        Instantiate(DestructionEffect, Ball.transform.position, DestructionEffect.transform.rotation);
        Ball.SetActive(false);
        Lose();
    }

    /// <summary>
    /// Rebuilds one button per level. Level 0 is always open; any other level is open when its
    /// "World" key is above 0.
    /// </summary>
    void SetLevelsSelection()
    {
        int OpenLevels = 0;
        for (int i=0;i < worldsS.Count; i++)
        {
            Destroy(worldsS[i]);
        }
        worldsS = new List<GameObject>();

        for (int i = 0; i < Levels.Length; i++)
        {
           
            GameObject thisLevel = Instantiate(SelectButton, selectionHolder);
            selectButton Selector = thisLevel.GetComponent<selectButton>();
            Selector.Manager = this;
            Selector.WorldIndex = i;
            if(PlayerPrefs.GetInt("World" + SaveString + i) > 0 || i == 0)
            {
                OpenLevels++;
                Selector.Luck.SetActive(false);
            }
            else
            {
                Selector.Luck.SetActive(true);
            }
            Selector.LevelNum.text = (i+1).ToString(); 
            worldsS.Add(thisLevel);
        }

        
        // Shows how many levels are open and the number one past that.
        CurrentLevelStart.text = OpenLevels.ToString(); 
        NextLevelStart.text = (OpenLevels + 1).ToString();
        // Height is full rows of Levels.Length / 4, plus one extra row, plus top padding. With 10
        // levels, cell height 100, spacing 20 and padding 30, that is 120 × 2 + 30 + 120 = 390.
        selectionHolder.sizeDelta = new Vector2(0, (SelectionLayout.cellSize.y + SelectionLayout.spacing.y) *(Levels.Length / 4) + SelectionLayout.padding.top + (SelectionLayout.cellSize.y + SelectionLayout.spacing.y));

    }
    /// <summary>
    /// Counts unlocked levels one by one in the same way as SetLevelsSelection, so gaps in the
    /// unlock keys are not skipped over.
    /// </summary>
    int CalculatMaxLevel()
    {
        int MaxLevel = 0;
        for(int i = 0;i < Levels.Length; i++)
        {
            if (PlayerPrefs.GetInt("World" + SaveString + i ) > 0 || i == 0)
            {
                MaxLevel++;
            }
            
        }
        return MaxLevel;
    }
    /// <summary>
    /// Puts the UI in its main-menu state with the ball hidden and the saved level count shown.
    /// </summary>
    public void GameStart()
    {
        Time.timeScale = 1f;
        MainMenuCoins.text = Coins.ToString();
        Ball.SetActive(false);
        WinMenu.SetActive(false);
        MainMenu.SetActive(true);
        WorldMenu.SetActive(false);
        GameOverMenu.SetActive(false);
        GamePlayMenu.SetActive(false);
        MaxLevelext.text = "Level " + CalculatMaxLevel();

    }
    /// <summary>
    /// Opens level selection, stops music and ends any run that is live.
    /// </summary>
    public void GoToWordMenu()
    {
        if (MusicS) { PlaySound(Audio[2]); }
        SetLevelsSelection();
        MainMenu.SetActive(false);
        WorldMenu.SetActive(true);
        GameOverMenu.SetActive(false);
        GamePlayMenu.SetActive(false);
        WinMenu.SetActive(false);
        Ball.SetActive(false);
        Time.timeScale = 1;
        MusicPlayer.Stop();
        MaxLevelext.text = "Level " + CalculatMaxLevel();
        if (IsPlaying == true)
        {
            IsPlaying = false;
            Ball.SetActive(false);
        }
    }
    /// <summary>
    /// Level 0 always starts. Any other level starts only if its unlock key is set; otherwise the
    /// call does nothing. Continue and CallContinue check HasRewarded, which is cleared here.
    /// </summary>
    public void OpenLevel(int LevelNum)
    {
        HasRewarded = false;
        if (LevelNum == 0)
        {
            OpenedLevel = LevelNum;
            MainMenu.SetActive(false);
            WorldMenu.SetActive(false);
            GameOverMenu.SetActive(false);
            GamePlayMenu.SetActive(true);
            WinMenu.SetActive(false);
            Ball.SetActive(true);
            SetGame(LevelNum);
        }
        else if (PlayerPrefs.GetInt("World" + SaveString + LevelNum) > 0)
        {
            OpenedLevel = LevelNum;
            MainMenu.SetActive(false);
            WorldMenu.SetActive(false);
            GameOverMenu.SetActive(false);
            GamePlayMenu.SetActive(true);
            Ball.SetActive(true);
            WinMenu.SetActive(false);
            SetGame(LevelNum);
        }
    }
    /// <summary>
    /// Resets run state before building. Build distances and LevelDistanceEnd must be set before
    /// SetInitTiles and SetInitObstacle, which read them.
    /// </summary>
    void SetGame(int SetLevel)
    {
        BuildDistance = 0f;
        BuildObstaclesDistance = 0f;
        SetWinGO = false;
        Explo = false;
        ThisLevelActual.text = "Level " + (OpenedLevel + 1);
        OpenedLevel = SetLevel;
        GameTime =Levels[SetLevel].LevelTime_Sec;
        // The distance GameBuilder covers by the time the timer ends: speed 10 × adjuster 1 × 30
        // seconds = 300.
        LevelDistanceEnd = Levels[SetLevel].LevelSpeed * speedAdjuster * GameTime;
        TimingText.text = GameTime.ToString();
        RotController.rotation = Quaternion.Euler(0, 0, 0);
        LevelMaterial.color = Levels[SetLevel].LevelColor;
        MainCam.backgroundColor = Levels[SetLevel].BGColor;
        BGParticles.startColor = Levels[SetLevel].Effect3d;
        BGParticles2.startColor = Levels[SetLevel].Effect3d;
        Play.Stop();
        // Each level starts on palette index 1, so AvColors and LightForce need at least two
        // entries.
        SetRandomColor(1);
        RotValue = 0;
        isFalling = false;
        TutoHand.SetActive(true);
        CoinsText.text = Coins.ToString();
        Score = 0;
        if (MusicS)
        {
            MusicPlayer.Stop();
        }
        if (ActiveTiles.Count > 0)
        {
            DestroyAllTiles();
            ActiveTiles = new List<GameObject>();
        }
        if (ActiveTileso.Count > 0)
        {
            DestroyAllObstacles();
            ActiveTileso = new List<GameObject>();
        }
        GameBuilder.transform.position = Vector3.zero;
        ILose = false;
        Ball.SetActive(true);
        // Builds the opening tiles and obstacles after the lists are cleared and GameBuilder is
        // back at the origin.
        SetInitTiles();
        SetInitObstacle();
        WinMenu.SetActive(false);
        GameOverMenu.SetActive(false);
    }

    /// <summary>
    /// Resumes the same run after a loss, keeping GameTime and the built path. IsPlaying stays
    /// false, so the next tap in TapToStart restarts movement.
    /// </summary>
    public void Continue()
    {
        if (MusicS) { PlaySound(Audio[2]); }
        WinMenu.SetActive(false);
        HasRewarded = true;
        RotController.rotation = Quaternion.Euler(0, 0, 0);
        GameOverMenu.SetActive(false);
        RotValue = 0;
        isFalling = false;
        ILose = false;
        Ball.SetActive(true);
        isRewarding = false;
    }
    public void Resume()
    {
        Time.timeScale = 1;
        EscapeMenu.SetActive(false);
    }
    /// <summary>
    /// Rebuilds the current level from scratch through SetGame.
    /// </summary>
    public void Restart()
    {
        if (MusicS) { PlaySound(Audio[2]); }
        Time.timeScale = 1;
        WinMenu.SetActive(false);
        RotController.rotation = Quaternion.Euler(0, 0, 0);
        GameOverMenu.SetActive(false);

        SetGame(OpenedLevel);
    }
    /// <summary>
    /// Same resume as Continue, but without the click sound or resetting the rotation.
    /// </summary>
    public void CallContinue()
    {
   
        WinMenu.SetActive(false);
            GameOverMenu.SetActive(false);
            Ball.SetActive(true);
            isFalling = false;
            ILose = false;
            HasRewarded = true;
            isRewarding = false;

    }
    /// <summary>
    /// The slider shows elapsed time against the level's total. With a maximum of 40 and GameTime
    /// at 12 when the ball falls, the value is 28.
    /// </summary>
    public void Lose()
    {

        if (MusicS) { PlaySound(Audio[1]); }
        LevelValue.maxValue = GameBaseTime + OpenedLevel * StepTimer;
        LevelValue.value = GameBaseTime + OpenedLevel * StepTimer - GameTime;
        IsPlaying = false;
        Ball.SetActive(false);
        GameOverMenu.SetActive(true);
        ILose = true;
        if (MusicS)
        {
            MusicPlayer.volume = .15f;
        }
        Inter.showInterstitial();
        // With RewardTime at 0, the reward is offered and the counter becomes 1. At 1 the
        // game-over screen shows and it becomes 2. At 2 the game-over screen shows and it resets
        // to 0. So every third loss, starting with the first, offers the reward.
        if (RewardTime == 0)
        {
            Rewarding();
        }
        else
        {
            ShowGameOver();
        }
        if (RewardTime > 1)
        {
            RewardTime = 0;
        }
        else
        {
            RewardTime++;
        }
    }
    /// <summary>
    /// Saves the next level's unlock key, shows the win menu and stops the run. The coroutine plays
    /// a sound once WaitTimeWin has passed.
    /// </summary>
    public void Win()
    {
        Ball.SetActive(false);
        if (MusicS && Explo == false)
        {
            PlaySound(Audio[4]);
            Explo = true;
        }
        if (PlayerPrefs.GetInt("World" + SaveString + (OpenedLevel + 1)) == 0)
        {
            PlayerPrefs.SetInt("World" + SaveString + (OpenedLevel + 1), 1);
        }
        WinEffectGO.SetActive(true);
        YouWinCoins.text = Coins.ToString();
        WinMenu.SetActive(true);
        IsPlaying = false;
        StartCoroutine(WaitForWin());
    }
    IEnumerator WaitForWin()
    {
        yield return new WaitForSeconds(WaitTimeWin);
        // Plays only if no new run has started during the wait.
        if (MusicS && IsPlaying == false)
        {
            PlaySound(Audio[0]);
        }
    }
    /// <summary>
    /// Swaps the game-over panel for the reward panel and starts its 10-second countdown, driven by
    /// Update through RewardingTimer.
    /// </summary>
    private void Rewarding()
    {
        isRewarding = true;
        GameOverUI.SetActive(false);
        RewardingMenu.SetActive(true);
        RewardingT = 10;
    }
    void RewardingTimer()
    {
        if (RewardingT > 0)
        {
            RewardingT -= 1 * Time.deltaTime;
            // Divides by 9.5 rather than 10, so the image reads full for the first half second.
            RewardingTimerImage.fillAmount = (RewardingT / 9.5f);
            // The skip button appears once 5 seconds or less remain.
            if (RewardingT > 5)
            {
                SkipButton.SetActive(false);
            }
            else
            {
                SkipButton.SetActive(true);
            }
        }
        else
        {
            // At zero, ShowGameOver clears isRewarding, which stops this timer.
            ShowGameOver();
        }
    }
    public void ShowGameOver()
    {
        GameOverCoins.text = Coins.ToString();
        isRewarding = false;
        GameOverUI.SetActive(true);
        WinMenu.SetActive(false);
        RewardingMenu.SetActive(false);
    }
    public void PlayNextLevel()
    {
        // OpenLevel only starts the next level if Win has already unlocked it. After the final
        // level, the next one is the first.
        OpenedLevel = (OpenedLevel + 1) % Levels.Length;
        GamePlayMenu.SetActive(false);
        GamePlayMenu.SetActive(true);
        OpenLevel(OpenedLevel);
    }

    /// <summary>
    /// Plays the ball effect and updates score. A new best is saved under "Score" at once.
    /// </summary>
    public void AddScore(int Val = 1)
    {
        SetEffect();
        Score += Val;
        ScoreText.text = Score.ToString();
        if (MusicS)
        {
            PlaySound(Audio[3]);
        }
        if (Score > MaxScore)
        {
            MaxScore = Score;
            PlayerPrefs.SetInt("Score", Score);
        }
    }
    public void Combo(bool Val)
    {
        if (Val)
        {
            ComboVal++;
            if (MusicS)
            {
                // Pitch rises by 0.1 per combo step: the third consecutive hit plays at 1.4.
                PlaySound(Audio[0], 0.5f, 1.1f + (ComboVal / 10f));
            }
            Comment.Comment("X" + ComboVal);
        }
        else
        {
            ComboVal = 0;
            if (MusicS)
            {
                PlaySound(Audio[0], 0.5f, 1);
            }
        }
    }
    /// <summary>
    /// Restarts the first ball particle object, adds coins and saves the total on every call.
    /// </summary>
    public void AddCoins(int Val = 1)
    {
        BallParticsl[0].gameObject.SetActive(false);
        BallParticsl[0].gameObject.SetActive(true);
        Coins += Val;
        CoinsText.text = Coins.ToString();
        if (MusicS)
        {
            PlaySound(Audio[3], 1, .8f);
        }
        PlayerPrefs.SetInt("Coins", Coins);
    }

    void LoadValues()
    {
        
        Coins = PlayerPrefs.GetInt("Coins");
        CoinsText.text = Coins.ToString();
        MaxScore = PlayerPrefs.GetInt("Score");
        // The music flag is stored as 0 for on, so a missing key means sound is on.
        MusicS = (PlayerPrefs.GetInt("Music" + SaveString) == 0) ? true : false;
        NotActiveSound.SetActive(!MusicS);
        SoundActiveB.SetActive(MusicS);

    }
    /// <summary>
    /// Applies the palette entry at the given index to the shared ball, glass, edge and line
    /// materials, the ball light and the ball particles. The obstacle materials get offset colors.
    /// </summary>
    public void SetRandomColor(int ColorIndex)
    {

        PlayerMaterial.color = AvColors[ColorIndex];
        BallLight.intensity = LightForce[ColorIndex];
        GlassMaterial.color = AvColors[ColorIndex];
        ChangeMaterialColors(ColorIndex);
        Edges.color = AvColors[ColorIndex];
        EffectLineMat.color = AvColors[ColorIndex];
        for(int i = 0; i < BallParticsl.Length; i++)
        {
            BallParticsl[i].startColor = AvColors[ColorIndex];
        }
    }
    void SetEffect()
    {
        BallEffectColor.SetActive(true);
        for (int i = 0; i < BallParticsl.Length; i++)
        {
            BallParticsl[i].Clear();
            BallParticsl[i].Play();
        }

    }
    void ChangeMaterialColors(int CIndex)
    {
        // ObstaclesMaterial
        for(int i = 0; i < ObstaclesMaterial.Length; i++)
        {
            // Each obstacle material takes a color 1, 2, … steps after the ball's. With 4 colors
            // and ball index 3, materials 0 and 1 get colors 0 and 1. They never match the ball
            // while there are fewer materials than palette colors.
            int thisCIndex = CIndex + i + 1;
            ObstaclesMaterial[i].color = AvColors[thisCIndex%AvColors.Length];
        }
    }

    /// <summary>
    /// Picks a new target curve and a speed of 0.5 to 1 units per second.
    /// </summary>
    void SetRandomCurve()
    {
         curvingIndex = Random.Range(0, CurveValues.Length);
        curvingSpeed = Random.Range(.5f, 1);
    }
    /// <summary>
    /// Moves all four curve values toward the target, with total change capped at curvingSpeed ×
    /// deltaTime per frame. Only the x value is compared. MoveTowards lands exactly on the target,
    /// and the following frame then picks a new one.
    /// </summary>
    void SetCurve()
    {
        if(Currentcurve.x != CurveValues[curvingIndex].x)
        {
            Currentcurve = Vector4.MoveTowards(Currentcurve,CurveValues[curvingIndex], curvingSpeed * Time.deltaTime);
            Curves._V_CW_Bend_X = Currentcurve.x;
            Curves._V_CW_Bias_X = Currentcurve.y;
            Curves._V_CW_Bend_Y = Currentcurve.z;
            Curves._V_CW_Bias_Y = Currentcurve.w;
        }
        else
        {
            SetRandomCurve();
        }

    }
    /// <summary>
    /// Snaps straight to a random curve with no easing, so the first frame already looks bent.
    /// </summary>
    void StartCurve()
    {
        curvingIndex = Random.Range(0, CurveValues.Length);
        Currentcurve = CurveValues[curvingIndex];
        Curves._V_CW_Bend_X = Currentcurve.x;
        Curves._V_CW_Bias_X = Currentcurve.y;
        Curves._V_CW_Bend_Y = Currentcurve.z;
        Curves._V_CW_Bias_Y = Currentcurve.w;
        Curving = false;
    }


    /// <summary>
    /// Stores 0 for on and 1 for off, matching how LoadValues reads the key.
    /// </summary>
    public void SetSoundTo(bool Val)
    {
        MusicS = Val;
        PlayerPrefs.SetInt("Music" + SaveString, (Val) ? 0 : 1);
        NotActiveSound.SetActive(!MusicS);
        SoundActiveB.SetActive(MusicS);
    }
    /// <summary>
    /// Uses the same 0-for-on convention as the music key.
    /// </summary>
    public void SetVibration(bool Val)
    {
        Vibration = Val;
        PlayerPrefs.SetInt("vibr", (Val) ? 0 : 1);
    }
    /// <summary>
    /// Sets volume and pitch on the shared Play source, then plays the clip once. Nothing plays
    /// while sound is off.
    /// </summary>
    public void PlaySound(AudioClip Sound, float Volum = 1, float Pitch = 1)
    {
        if (MusicS)
        {
            Play.volume = Volum;
            Play.pitch = Pitch;
            Play.PlayOneShot(Sound);
        }
    }
    public void RateOpened()
    {
        PlayerPrefs.SetInt("Rate " + SaveString, 1);
    }
}
