/*
 * Connects the game's menus to the Facebook SDK. It initialises the SDK, logs in with read
 * permissions, posts the player's best score and fills a leaderboard panel from the app's score
 * list. Login, share and invite each start a login when needed, and the matching login callback
 * finishes the action, updates the visible buttons and posts the score. The leaderboard runs
 * GetScore to ScoreCallBack, and NameCallBack supplies the userId that marks the player's own row.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Facebook.Unity;
using UnityEngine.UI;

/// <summary>
/// Serializable holder for a pair of strings, entry and user.
/// </summary>
[System.Serializable]
public class MyClass
{
    public string entry;
    public string user;

}
public class facebookScript : MonoBehaviour
{
    /// <summary>
    /// When false, SetScore and GetScore return without any API call, so no score is posted and the
    /// leaderboard is never filled.
    /// </summary>
    [Header("________   Using of thar Score   ______")]
    [SerializeField] private bool UsScoreCaallingAtStart;
    [Space]
    [Header("_______ Facebook system Variables _______")]
    [Header("_______   If Using Score   _______")]
    public GameObject ProgrssHolder;
    /// <summary>
    /// Row prefab. ScoreCallBack clones it for each entry and finds its children by the names
    /// UserImage/Avatar Image, score, UserName, Number and BackGround.
    /// </summary>
    public GameObject Progress;
    public GameObject inviteFriendBut;
    /// <summary>
    /// UIChanges shows isLoginButtons and hides NotLoginButtons while logged in, and does the
    /// reverse otherwise.
    /// </summary>
    public GameObject[] isLoginButtons;
    public GameObject[] NotLoginButtons;
    public GameObject[] XPS;



    string scores;
    bool ISCalled;
    public GameManager Manager;
    float HolderWigth;
    float Holderheight;
    /// <summary>
    /// Rank counter: ScoreCallBack resets it to 0 and adds one per row, so after a reply it holds
    /// the number of rows shown.
    /// </summary>
    [HideInInspector]
    public int PlayerNumber;
    string userId;
    public Color MeColor;
    [Header("_______   End of Score using  _______")]
    [Space]
    public List<int> saveing = new List<int>();
    /// <summary>
    /// Init is called only when the SDK is not yet initialised, so a later instance's Awake does
    /// not initialise it again. InitCallBack does nothing.
    /// </summary>
    private void Awake()
    {
        if (!FB.IsInitialized)
        {
            FB.Init(InitCallBack);
        }
    }
    private void InitCallBack()
    {

    }
    private void Start()
    {
        SetScore();
        UIChanges();


    }
    #region Login / Logout
    /// <summary>
    /// One login request asks for both read permissions. On success LoginCallBack refreshes the UI
    /// and posts the score.
    /// </summary>
    public void Login()
    {
        if (!FB.IsLoggedIn)
        {
            var perms = new List<string>() { "user_friends", "email" };
            FB.LogInWithReadPermissions(perms, LoginCallBack);
        }
    }
    /// <summary>
    /// GetScore is called right after the post is sent, not from APICallback, so the leaderboard
    /// request does not wait for the post's reply.
    /// </summary>
    public void SetScore()
    {
        if (UsScoreCaallingAtStart)
        {

            if (FB.IsLoggedIn)
            {
                scores = Manager.MaxScore.ToString();
                Dictionary<string, string> dict = new Dictionary<string, string>();
                dict["score"] = scores;
                Debug.Log("Save Score As : " + scores);
                FB.API("/me/scores", HttpMethod.POST, APICallback, dict);
                GetScore();
            }
        }
    }
    /// <summary>
    /// The name and score requests are independent. Own-row highlighting only works if NameCallBack
    /// has already set userId.
    /// </summary>
    public void GetScore()
    {
        if (UsScoreCaallingAtStart)
        {
            FB.API("me?fields=first_name", HttpMethod.GET, NameCallBack);
            // The query sets limit(15). ScoreCallBack expects a data list whose items hold user
            // and score.
            FB.API("/app/scores?fields,user,limit(15)", HttpMethod.GET, ScoreCallBack);



        }
    }

    /// <summary>
    /// UIChanges runs right after FB.LogOut and switches to the logged-out buttons. The leaderboard
    /// rows are left as they are.
    /// </summary>
    public void LogOut()
    {
        FB.LogOut();
        UIChanges();
    }

    #endregion
    #region Invite/Share
    /// <summary>
    /// When logged in, this sends the app request at once. Otherwise LoginToInvite starts a login,
    /// and LoginCallBackTinvite sends the request after it succeeds.
    /// </summary>
    public void Callinvite()
    {
        if (FB.IsLoggedIn)
        {
            FB.AppRequest(
                "You should really try this Game.",              // message
                null,                                            // to - comma separated list of ids
                null,                                            // filters
                null,                                            // exclude_ids
                null,                                            // max_recipients
                string.Empty,                                    // data
                "line hop",                                          //title
                null);
        }
        else
        {
            LoginToInvite();
        }
    }

    /// <summary>
    /// Works the same way as Callinvite: it shares now when logged in, or logs in first and lets
    /// LoginCallBackToShare call this method again.
    /// </summary>
    public void CallShare()
    {
        if (FB.IsLoggedIn)
        {
            FB.ShareLink(new Uri("https://play.google.com/store/apps/details?id=com.example.linehop"),
                "This game is awesome!",
                "Line hop.",
                new Uri("https://images.linehop.example/icon2.png"),
                null);
        }
        else
        {
            LoginToShare();
        }
    }

    private void LoginToShare()
    {
        if (!FB.IsLoggedIn)
        {
            var perms = new List<string>() { "user_friends", "email" };
            FB.LogInWithReadPermissions(perms, LoginCallBackToShare);
        }
    }
    private void LoginToInvite()
    {
        if (!FB.IsLoggedIn)
        {
            var perms = new List<string>() { "user_friends", "email" };
            FB.LogInWithReadPermissions(perms, LoginCallBackTinvite);
        }
    }

    #endregion
    #region CallBacks
    private void APICallback(IGraphResult resulte)
    {
        Debug.Log("score Resule" + resulte);
    }


    /// <summary>
    /// On error it logs the raw reply and leaves the old rows in place. Otherwise it clears the
    /// holder and builds one row per item in data, numbered from 1.
    /// </summary>
    private void ScoreCallBack(IGraphResult resule)
    {
        if (resule.Error != null)
        {
            Debug.Log(resule.RawResult);
            return;
        }
        // Height restarts at 0, and each row adds 105, so 15 rows give 1575. The width stays the
        // holder's own.
        ProgrssHolder.GetComponent<RectTransform>().sizeDelta = new Vector2(ProgrssHolder.GetComponent<RectTransform>().sizeDelta.x, 0);
        PlayerNumber = 0;
        IDictionary<string, object> myScore = resule.ResultDictionary;
        List<object> scolist = (List<object>)myScore["data"];
        // Destroy takes effect at the end of the frame, so the old rows still exist while the new
        // ones are added.
        foreach (Transform child in ProgrssHolder.transform)
        {
            Destroy(child.gameObject);
        }
        foreach (object score in scolist)
        {
            PlayerNumber = PlayerNumber + 1;
            HolderWigth = ProgrssHolder.GetComponent<RectTransform>().sizeDelta.x;
            Holderheight = ProgrssHolder.GetComponent<RectTransform>().sizeDelta.y;
            ProgrssHolder.GetComponent<RectTransform>().sizeDelta
               = new Vector2(HolderWigth, Holderheight + 105);
            var entry = (Dictionary<string, object>)score;
            var user = (Dictionary<string, object>)entry["user"];
            GameObject Player = Instantiate(Progress);
            Player.transform.SetParent(ProgrssHolder.transform, worldPositionStays: false);
            Transform UserImage = Player.transform.Find("UserImage");
            Transform Picture = UserImage.transform.Find("Avatar Image");
            Transform Score = Player.transform.Find("score");
            Transform Name = Player.transform.Find("UserName");
            Transform PlayerNum = Player.transform.Find("Number");

            Text UserName = Name.GetComponent<Text>();
            Text PScore = Score.GetComponent<Text>();
            Text PNumber = PlayerNum.GetComponent<Text>();
            Image PPictureI = Picture.GetComponent<Image>();
            // userId is read in NameCallBack. It stays null until that reply arrives.
            if (userId == user["id"].ToString())
            {
                Transform BackGround = Player.transform.Find("BackGround");
                Image BackGroundImage = BackGround.GetComponent<Image>();
                BackGroundImage.color = MeColor;
            }

            UserName.text = user["name"].ToString();
            PScore.text = entry["score"].ToString();
            PNumber.text = PlayerNumber.ToString();

            // Each row sends its own picture request. PPictureI is declared inside the loop, so
            // each callback writes to its own row's image.
            FB.API(user["id"].ToString() + "/picture?width=50&height=50", HttpMethod.GET, picResult =>
            {
                // The PPictureI != null test below also fails for an Image that Unity has
                // destroyed, so a reply that arrives after the board is rebuilt sets no sprite.
                if (picResult.Error != null)
                {
                    Debug.Log(picResult.RawResult);
                }
                else if (PPictureI != null)
                {
                    // The sprite rect covers the whole returned texture, whatever its size, with
                    // the pivot at the bottom-left.
                    PPictureI.sprite = Sprite.Create(picResult.Texture, new Rect(0, 0, picResult.Texture.width, picResult.Texture.height), new Vector2(0, 0));
                }
            });


        }
    }


    /// <summary>
    /// After a successful login, this shows the logged-in buttons and posts the score. A failed
    /// login changes nothing.
    /// </summary>
    private void LoginCallBack(ILoginResult result)
    {
        if (result.Error == null)
        {
            UIChanges();
            SetScore();
        }
    }
    /// <summary>
    /// After a successful login this shares the link, then refreshes the UI and posts the score.
    /// </summary>
    private void LoginCallBackToShare(ILoginResult result)
    {
        if (result.Error == null)
        {
            // CallShare checks FB.IsLoggedIn again, and with the login done it takes the share
            // branch.
            CallShare();
            UIChanges();
            SetScore();
        }
    }
    /// <summary>
    /// Sends the invite itself rather than calling Callinvite, then refreshes the buttons and posts
    /// the score.
    /// </summary>
    private void LoginCallBackTinvite(ILoginResult result)
    {
        if (result.Error == null)
        {
            FB.AppRequest(
 "You should really try this Game.",              // message
 null,                                            // to - comma separated list of ids
 null,                                            // filters
 null,                                            // exclude_ids
 null,                                            // max_recipients
 string.Empty,                                    // data
 "Line Hop!",                                          //title
 null);
            UIChanges();
            SetScore();
        }
    }
    /// <summary>
    /// Sets userId only when the reply has no error. Otherwise the previous value, null at first,
    /// stays.
    /// </summary>
    private void NameCallBack(IGraphResult result)
    {
        IDictionary<string, object> myName = result.ResultDictionary;
        if (result.Error == null)
        {
            userId = myName["id"].ToString();
        }
    }
    #endregion
    #region UI 
    public void UIChanges()
    {

        if (FB.IsLoggedIn)
        {

            for (int i = 0; i < isLoginButtons.Length; i++)
            {
                isLoginButtons[i].SetActive(true);
            }
            for (int i = 0; i < NotLoginButtons.Length; i++)
            {
                NotLoginButtons[i].SetActive(false);
            }
        }
        else
        {
            for (int i = 0; i < isLoginButtons.Length; i++)
            {
                isLoginButtons[i].SetActive(false);
            }
            for (int i = 0; i < NotLoginButtons.Length; i++)
            {
                NotLoginButtons[i].SetActive(true);
            }
        }
    }
    #endregion
}
