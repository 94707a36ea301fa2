/*
 * Assembles the whole test scene in plain code, then gives the host small drivers for it. Build
 * creates the GameManager and fills its public fields directly. Private [SerializeField] fields go
 * in through Set. Build also makes the prefabs, the menus, the gift, the rate prompt, the social
 * panel and the ads, and seeds two other players on the FB board. It steps no frames, so no Awake
 * or Start runs until a caller steps. Frames, Tap and Meet then push time and input through Host,
 * and Tilt, Tap and Meet all need the Manager that Build sets.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using VacuumShaders.CurvedWorld;

/// <summary>
/// Builds in code the game's scene as Unity would load it: the GameManager with every object it
/// uses, the prefabs (kept under an inactive holder, so they never run), the menus, the comment
/// line, the gift, the rate prompt, the social panel, the ad script and the curved-world
/// controller.
/// </summary>
public class GameScene
{
    /// <summary>
    /// One frame in seconds, 1/30 ≈ 0.0333, so with Time.timeScale at 1 thirty frames advance
    /// Time.time by one second; Host multiplies the step by timeScale, so at a time scale of 0
    /// frames still run Update but the clock stands still.
    /// </summary>
    const float Frame = 1 / 30f;

    public GameManager Manager;
    public GiftScript Gift;
    public RateSystem Rate;
    public facebookScript Social;
    public Text GiftTimer;
    /// <summary>
    /// Star 1 to Star 5 in order; the same array goes into RateSystem's private Stars field, so
    /// Program can count which of them are active.
    /// </summary>
    public GameObject[] Stars;
    public GameObject Submit;

    public static void Frames(int count)
    {
        // Each call runs a full Host.Step (Awake, Start, Update, due coroutines, destroys, input
        // roll-over) before the next one begins.
        for (int i = 0; i < count; i++) Host.Step(Frame);
    }

    // The tilt of the track about its forward axis, in degrees.
    public float Tilt() => 2 * MathF.Atan2(Manager.RotController.rotation.z, Manager.RotController.rotation.w) * 180 / MathF.PI;

    // A new press of the finger where the mouse position is.
    public void Tap()
    {
        // Releasing first and stepping one frame makes Input remember the button as up, so the
        // press that follows reads as a new press through GetMouseButtonDown, which compares with
        // the frame before; without it a button still held from an earlier Tap would give no new
        // press.
        Input.SetMouseButton(false);
        Frames(1);
        Input.SetMouseButton(true);
        // The button stays held after Tap returns: later frames see GetMouseButton true and
        // GetMouseButtonDown false until the next Tap.
        Frames(1);
    }

    // Steps until the ball reaches the next obstacle slot with this tag, then delivers the contact.
    public GameObject Meet(string tag)
    {
        // The ball's z now; only slots beyond it count, so a slot already passed is never picked
        // again.
        float z = Manager.Ball.transform.position.z;
        // The "o &&" test drops entries that are null or destroyed, which a Unity object reports
        // as false; OrderBy then First picks the nearest slot ahead, and First throws
        // InvalidOperationException when no slot with the tag lies ahead.
        GameObject target = Manager.ActiveTileso.Where(o => o && o.CompareTag(tag) && o.transform.position.z > z).OrderBy(o => o.transform.position.z).First();
        while (Manager.Ball.transform.position.z < target.transform.position.z) Frames(1);
        // Reaching the slot's z is the only check and whole frames are stepped, so the ball can be
        // up to one frame's travel past the slot when the contact comes; SendMessage asks the
        // ball's scripts by name to run OnTriggerEnter with the slot's collider, as Unity's
        // physics would on entering a trigger.
        Manager.Ball.SendMessage("OnTriggerEnter", target.GetComponent<Collider>());
        // The slot is returned so the caller can read its scripts, such as the CColorScript on a
        // colour changer.
        return target;
    }

    // Unity fills private [SerializeField] fields from the scene; here they are set by name.
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);

    /// <summary>
    /// SetParent with worldPositionStays false keeps the new object's default local position,
    /// rotation and scale under the parent; a null parent leaves it a root object.
    /// </summary>
    static GameObject Node(string name, Transform parent, params Type[] components)
    {
        var go = new GameObject(name, components);
        go.transform.SetParent(parent, false);
        return go;
    }

    /// <summary>
    /// Append builds a new sequence with RectTransform at the end, leaving the caller's array as it
    /// was. For example, Ui("Levels", t, typeof(GridLayoutGroup)) adds a GridLayoutGroup and a
    /// RectTransform. The casts to RectTransform further down rely on every Ui object having one.
    /// </summary>
    static GameObject Ui(string name, Transform parent, params Type[] components) =>
        Node(name, parent, components.Append(typeof(RectTransform)).ToArray());

    /// <summary>
    /// Returns the Text component itself, which is what the manager's label fields hold.
    /// </summary>
    static Text Label(string name, Transform parent) => Ui(name, parent, typeof(Text)).GetComponent<Text>();

    /// <summary>
    /// All wiring happens here before any frame, so every field below is in place when Host later
    /// runs Awake and Start. The order matters where one object needs another: the prefab holder is
    /// made inactive before its children exist, and each menu exists before its labels.
    /// </summary>
    public static GameScene Build()
    {
        Application.productName = "Example";
        Screen.width = 1080;
        // Shader.Load registers the shader, so Shader.Find("Standard") finds it later; Mat names
        // each material, and the obstacle prefabs take their names from these material names.
        Shader standard = Shader.Load("Standard");
        Material Mat(string name) => new Material(standard) { name = name };
        Transform prefabs = Node("Prefabs", null).transform;
        // Deactivated at once, so each child made by Prefab is inactive in the hierarchy, and Host
        // only runs behaviours whose object is active there.
        prefabs.gameObject.SetActive(false);
        // Tags matter because Meet finds slots by CompareTag: "ColorC" marks the changer,
        // "Obstacl" the obstacles and "Finish" the win marker.
        GameObject Prefab(string name, string tag, params Type[] components)
        {
            GameObject go = Node(name, prefabs, components);
            go.tag = tag;
            return go;
        }

        var scene = new GameScene();
        GameManager m = Node("GameManager", null, typeof(GameManager), typeof(AudioSource)).GetComponent<GameManager>();
        scene.Manager = m;
        // Part of the PlayerPrefs keys: Program reads the unlock flag at "World" + SaveString + 1,
        // which is "WorldExample1".
        m.SaveString = "Example";
        m.speedAdjuster = 1;
        m.GameBaseTime = 6;
        m.StepTimer = 1;
        m.RotAdjustment = 5;
        m.WaitTimeWin = 1;
        m.TileSize = 10;
        m.TileOnscren = 4;
        m.safeZone = 30;
        m.TileOnscreno = 8;
        m.safeZoneo = 20;
        // Three levels in play order; Program plays the first (index 0) and then moves on to the
        // next.
        m.Levels = new[]
        {
            new Level { LevelSpeed = 10, Space = 5, LevelTime_Sec = 6, StartingDistance = 2, LevelColor = new Color(0.2f, 0.6f, 1), BGColor = new Color(0, 0, 0.2f), Effect3d = new Color(1, 1, 1) },
            new Level { LevelSpeed = 12, Space = 5, LevelTime_Sec = 7, StartingDistance = 2, LevelColor = new Color(1, 0.5f, 0.2f), BGColor = new Color(0.2f, 0, 0), Effect3d = new Color(1, 0.8f, 0.6f) },
            new Level { LevelSpeed = 14, Space = 4, LevelTime_Sec = 8, StartingDistance = 3, LevelColor = new Color(0.4f, 1, 0.4f), BGColor = new Color(0, 0.2f, 0), Effect3d = new Color(0.6f, 1, 0.6f) },
        };
        m.AvColors = new[] { new Color(1, 0, 0), new Color(0, 1, 0), new Color(0, 0, 1), new Color(1, 1, 0) };
        m.LightForce = new[] { 1f, 1.5f, 2f, 2.5f };
        m.CurveValues = new[] { new Vector4(2, 0, -1, 0), new Vector4(-2, 0, 1, 0), new Vector4(0, 0, 0, 0) };
        m.Textures = new[] { new Texture { name = "Stripes" }, new Texture { name = "Dots" } };
        m.PlayerMaterial = Mat("Player");
        m.GlassMaterial = Mat("Glass");
        m.Edges = Mat("Edges");
        m.EffectLineMat = Mat("Effect Line");
        m.LevelMaterial = Mat("Level");
        // Three obstacle materials; each becomes one obstacle prefab below, named after its
        // material, so "Obstacle C" is index 2.
        m.ObstaclesMaterial = new[] { Mat("Obstacle A"), Mat("Obstacle B"), Mat("Obstacle C") };
        // The AudioSource made together with the GameManager object; Program reads its isPlaying
        // as the win sound.
        m.Play = m.GetComponent<AudioSource>();
        m.MusicPlayer = Node("Music", m.transform, typeof(AudioSource)).GetComponent<AudioSource>();
        m.Audio = new[] { "Combo", "Lose", "Click", "Coin", "Win" }.Select(n => new AudioClip { name = n }).ToArray();
        m.MainCam = Node("Camera", null, typeof(Camera)).GetComponent<Camera>();
        m.BGParticles = Node("Background Particles", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        m.BGParticles2 = Node("Background Particles 2", null, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
        m.Curves = Node("Curved World", null, typeof(CurvedWorld_Controller)).GetComponent<CurvedWorld_Controller>();
        // Empty at start; Meet picks obstacle slots from ActiveTileso and Program reads level
        // buttons from worldsS, so both must fill during play for those reads to find anything.
        m.ActiveTiles = new List<GameObject>();
        m.ActiveTileso = new List<GameObject>();
        m.worldsS = new List<GameObject>();

        // The builder moves forward; the ball sits under the controller that tilts the track.
        m.GameBuilder = Node("Builder", null).transform;
        // Tilt reads this transform's rotation, so the angle it reports is this controller's.
        m.RotController = Node("Rot Controller", m.GameBuilder).transform;
        // The ball is a child of the controller, 0.5 above its origin, so turning the controller
        // swings the ball around the track's forward axis.
        m.Ball = Node("Ball", m.RotController, typeof(Rigidbody), typeof(Collider), typeof(BallCollision));
        m.Ball.transform.localPosition = new Vector3(0, 0.5f, 0);
        m.Rb = m.Ball.GetComponent<Rigidbody>();
        m.BallLight = Node("Ball Light", m.Ball.transform, typeof(Light)).GetComponent<Light>();
        m.BallEffectColor = Node("Ball Effect", m.Ball.transform);
        m.BallParticsl = new[] { "Pickup Particles", "Trail Particles" }.Select(n => Node(n, m.Ball.transform, typeof(ParticleSystem)).GetComponent<ParticleSystem>()).ToArray();
        BallCollision contacts = m.Ball.GetComponent<BallCollision>();
        contacts.Manager = m;
        contacts.EndEffect = Prefab("End Effect", "Untagged", typeof(ParticleSystem));

        // Set through sharedMaterial, because reading Renderer.material here would give the
        // renderer its own copy and cut the tile off from m.LevelMaterial.
        GameObject tile = Prefab("Tile", "Untagged", typeof(MeshRenderer));
        tile.GetComponent<MeshRenderer>().sharedMaterial = m.LevelMaterial;
        GameObject changer = Prefab("Color Changer", "ColorC", typeof(Collider), typeof(CColorScript));
        MeshRenderer ring = Node("Ring", changer.transform, typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        ring.sharedMaterial = Mat("Color Changer");
        // Program later reads MatColor.material.color to see the colour painted on this ring.
        changer.GetComponent<CColorScript>().MatColor = ring;
        GameObject[] obstacles = m.ObstaclesMaterial.Select(mat =>
        {
            GameObject o = Prefab(mat.name, "Obstacl", typeof(Collider), typeof(MeshRenderer));
            o.GetComponent<MeshRenderer>().sharedMaterial = mat;
            return o;
        }).ToArray();
        // Only the third obstacle prefab, "Obstacle C", carries a BreakScript, given that
        // obstacle's own collider and renderer.
        BreakScript mover = obstacles[2].AddComponent<BreakScript>();
        mover.Colls = new[] { obstacles[2].GetComponent<Collider>() };
        mover.Break = obstacles[2].GetComponent<MeshRenderer>();
        mover.Speed = 2;
        mover.position2 = new Vector3(2, 0, 0);
        m.Worlds = new TileSystem { Worlds = new[] { new World { WorldName = "Neon", Break1_2 = tile, ColorC = changer, Obstacles = obstacles } } };
        m.WinEffectGO = Prefab("Win Marker", "Finish", typeof(Collider));
        m.DestructionEffect = Prefab("Destruction", "Untagged", typeof(ParticleSystem));

        // Menus.
        Transform canvas = Ui("Canvas", null).transform;
        m.MainMenu = Ui("Main Menu", canvas);
        m.MainMenuCoins = Label("Coins", m.MainMenu.transform);
        m.MaxLevelext = Label("Level", m.MainMenu.transform);
        m.GameName = Label("Game Name", m.MainMenu.transform);
        m.NotActiveSound = Ui("Sound Off", m.MainMenu.transform);
        m.SoundActiveB = Ui("Sound On", m.MainMenu.transform);
        m.WorldMenu = Ui("Level Menu", canvas);
        GameObject holder = Ui("Levels", m.WorldMenu.transform, typeof(GridLayoutGroup));
        // The cast works because Ui added a RectTransform to this object.
        m.selectionHolder = (RectTransform)holder.transform;
        m.SelectionLayout = holder.GetComponent<GridLayoutGroup>();
        // Buttons are laid out as 200 by 200 cells with 20 between them and 40 of padding above
        // the first row.
        m.SelectionLayout.cellSize = new Vector2(200, 200);
        m.SelectionLayout.spacing = new Vector2(20, 20);
        m.SelectionLayout.padding.top = 40;
        m.CurrentLevelStart = Label("Current", m.WorldMenu.transform);
        m.NextLevelStart = Label("Next", m.WorldMenu.transform);
        // The button prefab sits under the inactive holder; Program later finds a selectButton on
        // each entry of worldsS and reads its Luck and LevelNum.
        m.SelectButton = Ui("Level Button", prefabs, typeof(selectButton));
        selectButton button = m.SelectButton.GetComponent<selectButton>();
        // Program reports a level as locked while this Lock object is active.
        button.Luck = Ui("Lock", m.SelectButton.transform);
        button.LevelNum = Label("Number", m.SelectButton.transform);
        m.GamePlayMenu = Ui("Play Menu", canvas);
        m.CoinsText = Label("Coins", m.GamePlayMenu.transform);
        m.ScoreText = Label("Score", m.GamePlayMenu.transform);
        m.TimingText = Label("Countdown", m.GamePlayMenu.transform);
        m.ThisLevelActual = Label("Level", m.GamePlayMenu.transform);
        m.TutoHand = Ui("Hand", m.GamePlayMenu.transform);
        m.GameOverMenu = Ui("Game Over Menu", canvas);
        m.GameOverUI = Ui("Game Over", m.GameOverMenu.transform);
        m.GameOverCoins = Label("Coins", m.GameOverUI.transform);
        m.LevelValue = Ui("Progress", m.GameOverUI.transform, typeof(Slider)).GetComponent<Slider>();
        m.RewardingMenu = Ui("Continue Offer", m.GameOverMenu.transform);
        m.RewardingTimerImage = Ui("Timer", m.RewardingMenu.transform, typeof(Image)).GetComponent<Image>();
        m.SkipButton = Ui("Skip", m.RewardingMenu.transform);
        m.WinMenu = Ui("Win Menu", canvas);
        m.YouWinCoins = Label("Coins", m.WinMenu.transform);
        m.EscapeMenu = Ui("Escape Menu", canvas);
        // Starts hidden; Program checks it after pressing Escape and again after Resume.
        m.EscapeMenu.SetActive(false);

        m.Comment = Ui("Comments", canvas, typeof(CommentManager)).GetComponent<CommentManager>();
        Set(m.Comment, "commentType", CommentType.DoUnactive);
        m.Comment.CommentHolder = Ui("Comment", m.Comment.transform);
        m.Comment.CommentText = Label("Text", m.Comment.CommentHolder.transform);

        // Both ad scripts share one object; Program reads ShowInterstitial.Requests as the count
        // of interstitial requests.
        GameObject ads = Node("Ads", null, typeof(ShowInterstitial), typeof(GoogleMobileAdsDemoScript));
        m.Inter = ads.GetComponent<ShowInterstitial>();
        m.Rewarded = ads.GetComponent<GoogleMobileAdsDemoScript>();

        // The daily gift on the main menu gives coins.
        scene.Gift = Ui("Gift", m.MainMenu.transform, typeof(GiftScript)).GetComponent<GiftScript>();
        // These Gift fields are private, so each goes in through Set; a name that doesn't match a
        // field exactly makes GetField return null and SetValue throw NullReferenceException.
        Set(scene.Gift, "UseUpdate", TrueOrFalse.True);
        Set(scene.Gift, "GetTime_Hours", 24);
        scene.GiftTimer = Label("Timer", scene.Gift.transform);
        Set(scene.Gift, "Timer", scene.GiftTimer);
        Set(scene.Gift, "TimerHolder", Ui("Timer Holder", scene.Gift.transform));
        Set(scene.Gift, "Commenter", m.Comment);
        // The event handed to the gift: when invoked, its one listener calls m.AddCoins(50).
        var gift = new UnityEvent();
        gift.AddListener(() => m.AddCoins(50));
        Set(scene.Gift, "TheEvent", gift);
        scene.Gift.MainMenu = m.MainMenu;

        m.RateMenu = Ui("Rate Menu", canvas, typeof(RateSystem));
        scene.Rate = m.RateMenu.GetComponent<RateSystem>();
        // Enumerable.Range(1, 5) yields 1 to 5, giving Star 1 to Star 5.
        scene.Stars = Enumerable.Range(1, 5).Select(i => Ui("Star " + i, m.RateMenu.transform)).ToArray();
        Set(scene.Rate, "Stars", scene.Stars);
        scene.Submit = Ui("Submit", m.RateMenu.transform);
        Set(scene.Rate, "SubmiteButton", scene.Submit);
        Set(scene.Rate, "URL", "https://example.com/rate");
        Set(scene.Rate, "Commenter", m.Comment);

        // The social panel with its two button sets and the leaderboard.
        scene.Social = Ui("Social", canvas, typeof(facebookScript)).GetComponent<facebookScript>();
        Set(scene.Social, "UsScoreCaallingAtStart", true);
        scene.Social.Manager = m;
        scene.Social.MeColor = new Color(1, 0.8f, 0);
        scene.Social.NotLoginButtons = new[] { Ui("Login", scene.Social.transform) };
        scene.Social.inviteFriendBut = Ui("Invite", scene.Social.transform);
        // The invite button is one object, held both in inviteFriendBut and in the logged-in
        // button set.
        scene.Social.isLoginButtons = new[] { Ui("Logout", scene.Social.transform), scene.Social.inviteFriendBut, Ui("Share", scene.Social.transform) };
        scene.Social.ProgrssHolder = Ui("Leaderboard", scene.Social.transform);
        ((RectTransform)scene.Social.ProgrssHolder.transform).sizeDelta = new Vector2(600, 0);
        m.Fbs = scene.Social;
        // Row prefab for the leaderboard. Program finds its children by the names score, UserName,
        // Number and BackGround. It marks the local player's row where BackGround's colour equals
        // MeColor, so those names must stay as they are.
        GameObject row = Ui("Row", prefabs);
        Ui("Avatar Image", Ui("UserImage", row.transform).transform, typeof(Image));
        foreach (string name in new[] { "score", "UserName", "Number" }) Label(name, row.transform);
        Ui("BackGround", row.transform, typeof(Image));
        scene.Social.Progress = row;
        // Ids "2" and "3" differ from the stub's local id "1", which they would otherwise
        // overwrite. The board is sorted highest score first, so if the local player's 25 is
        // posted the order is Ann 40, Player 25, Bob 15.
        FB.AddScore("2", "Ann", 40);
        FB.AddScore("3", "Bob", 15);
        return scene;
    }
}
