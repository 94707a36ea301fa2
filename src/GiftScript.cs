using UnityEngine;
using UnityEngine.UI;
using System;
using UnityEngine.Events;

/// <summary>
/// A gift that can be claimed again after a set wait. The next claim time is saved in PlayerPrefs
/// under "Date"+SaveId.
/// </summary>
public class GiftScript : MonoBehaviour
{
    [SerializeField]
    private TrueOrFalse UseUpdate;

    [Header("______________ Timer System ______________")]
    [SerializeField]
    private int GetTime_Hours;
    [SerializeField]
    private int GetTime_Mins;
    [SerializeField]
    private string SaveId = "#01";

    [Header("______________ Timer System ______________")]
    [SerializeField]
    private Text Timer;
    [SerializeField]
    private GameObject TimerHolder;

    [Header("__________________ Linked Obj  __________________")]
    [SerializeField]
    private CommentManager Commenter;
    [SerializeField]
    private UnityEvent TheEvent;

    public DateTime CurrantTime;
    public DateTime NextTime;
    public TimeSpan RestTime;
    bool GiftIsReady;
    public GameObject MainMenu;

    void Start()
    {
        LoadNextTime();
        RefreshTimeUI();
    }
    void Update()
    {
        // The countdown, and with it GiftIsReady, only updates while the main menu is visible.
        if (UseUpdate == TrueOrFalse.True &&MainMenu.activeInHierarchy)
        {
            TimeUpdate();
        }
    }
    public void RefreshTimeUI()
    {
        TimeUpdate();
    }
    void TimeUpdate()
    {
        CurrantTime = DateTime.Now;

        if (CurrantTime < NextTime)
        {
            RestTime = this.NextTime - this.CurrantTime;
            // Hours are shown only when an hour or more remains. They are the total hours, so a
            // wait of 30 hours shows 30.
            if (RestTime.TotalHours >= 1)
            {
                Timer.text = string.Format("{0} : {1} : {2}", ((int)RestTime.TotalHours).ToString("00"), RestTime.Minutes.ToString("00"), RestTime.Seconds.ToString("00"));
            }
            else
            {
                Timer.text = string.Format("{0} : {1}", RestTime.Minutes.ToString("00"), RestTime.Seconds.ToString("00"));
            }
            // The GiftIsReady flag makes the holder's visibility change only when the state
            // actually changes, not on every frame.
            if (GiftIsReady)
            {
                GiftIsReady = false;
                TimerHolder.SetActive(true);
            }
        }
        else
        {
            if (GiftIsReady == false)
            {
                Timer.text = "Ready";
                TimerHolder.SetActive(false);
                GiftIsReady = true;
            }
        }
    }

    public void SetNextHoures()
    {
        string sKey = "Date" + SaveId;
        NextTime = System.DateTime.Now.AddHours(GetTime_Hours).AddMinutes(GetTime_Mins);
        // The time is saved as text in the invariant culture, and LoadNextTime reads it back with
        // DateTime.Parse in the same culture, so a change of region does not alter it.
        string sSetValue = NextTime.ToString(System.Globalization.CultureInfo.InvariantCulture);
        PlayerPrefs.SetString(sKey, sSetValue);

    }

    public void LoadNextTime()
    {
        string sKey = "Date" + SaveId;
        string sGetValue = PlayerPrefs.GetString(sKey);
        // If no time has been saved yet, the gift is ready right away.
        if (sGetValue == null || sGetValue == string.Empty)
        {
            NextTime = System.DateTime.Now;
        }
        else
        {
            NextTime = System.DateTime.Parse(sGetValue, System.Globalization.CultureInfo.InvariantCulture);
        }
    }


    public void GetThisGift()
    {
        // GiftIsReady is set by TimeUpdate, which runs at start through RefreshTimeUI and then on
        // every update while the menu is open.
        if (GiftIsReady)
        {
            SetNextHoures();
            TheEvent.Invoke();
        }
        else
        {
            if (Commenter != null)
            {
                Commenter.Comment("This gift will be collected in couple minutes");
            }
        }
    }

    
}
