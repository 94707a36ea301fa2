/*
 * Checks the daily gift's countdown, its claim and its saved next time, along with the social
 * panel's login, ranked score board, invite, share and logout. All of it runs through the example
 * scene and the FB class.
 */
using System;
using System.Globalization;
using System.Linq;
using System.Text.RegularExpressions;
using Facebook.Unity;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The daily gift and the social panel, through the example's scene.
public class GiftAndSocialTests : EngineTest
{
    [Fact]
    public void GiftCountsDownOnTheMainMenuAndGivesCoinsWhenReady()
    {
        Launch();
        Assert.Equal("Ready", Scene.GiftTimer.text);
        // The claim is saved under German formats and read back under US ones, and the original
        // culture is put back before asserting.
        CultureInfo culture = CultureInfo.CurrentCulture;
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        Scene.Gift.GetThisGift();
        Assert.Equal("50", M.CoinsText.text);
        // The saved time reads back the same after the device's region changes.
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        Scene.Gift.LoadNextTime();
        CultureInfo.CurrentCulture = culture;
        // The next gift is due about 24 hours after the claim.
        Assert.InRange(Scene.Gift.NextTime - DateTime.Now, TimeSpan.FromHours(23.9), TimeSpan.FromHours(24));
        GameScene.Frames(1);
        // With over an hour left, the timer shows hours, minutes and seconds.
        Assert.Matches(@"^23 : 59 : \d\d$", Scene.GiftTimer.text);
    }

    [Fact]
    public void GiftTimerShowsAtStartReadsTheSavedTimeAndRefusesAnEarlyClaim()
    {
        Scene = GameScene.Build();
        M = Scene.Manager;
        // With UseUpdate off, the test refreshes the timer text itself.
        GameScene.Set(Scene.Gift, "UseUpdate", TrueOrFalse.False);
        GameScene.Frames(1);
        Assert.Equal("Ready", Scene.GiftTimer.text);
        Scene.Gift.GetThisGift();
        Assert.Equal("50", M.CoinsText.text);

        // Date#01 holds the next time in invariant format, and ten minutes ahead shows only
        // minutes and seconds.
        PlayerPrefs.SetString("Date#01", DateTime.Now.AddMinutes(10).ToString(CultureInfo.InvariantCulture));
        Scene.Gift.LoadNextTime();
        Scene.Gift.RefreshTimeUI();
        Assert.Matches(@"^09 : 5\d$", Scene.GiftTimer.text);
        // Thirty hours ahead shows 29 hours, so hours are not wrapped at a day.
        PlayerPrefs.SetString("Date#01", DateTime.Now.AddHours(30).ToString(CultureInfo.InvariantCulture));
        Scene.Gift.LoadNextTime();
        Scene.Gift.RefreshTimeUI();
        Assert.Matches(@"^29 : 59 : \d\d$", Scene.GiftTimer.text);

        // A claim made before the time gives no coins and shows a wait message.
        Scene.Gift.GetThisGift();
        Assert.Equal("50", M.CoinsText.text);
        Assert.Equal("This gift will be collected in couple minutes", M.Comment.CommentText.text);
    }

    /// <summary>
    /// Each board row is read as its Number, UserName and score texts joined by spaces.
    /// </summary>
    string[] Rows() => Scene.Social.ProgrssHolder.transform.Cast<Transform>()
        .Select(r => string.Join(" ", new[] { "Number", "UserName", "score" }.Select(n => r.Find(n).GetComponent<Text>().text))).ToArray();

    [Fact]
    public void LoginPostsTheBestScoreAndBuildsTheRankedBoardAndLogoutSwitchesBack()
    {
        PlayerPrefs.SetInt("Score", 25);
        Launch();
        facebookScript social = Scene.Social;
        Assert.True(social.NotLoginButtons[0].activeSelf);
        // Logging in posts the best score exactly once.
        Assert.Single(Regex.Matches(Printed(social.Login), "Save Score As"));
        GameScene.Frames(1);
        Assert.False(social.NotLoginButtons[0].activeSelf);
        Assert.All(social.isLoginButtons, b => Assert.True(b.activeSelf));
        // The player's saved 25 ranks between the friends' 40 and 15.
        Assert.Equal(new[] { "1 Ann 40", "2 Player 25", "3 Bob 15" }, Rows());
        Transform[] rows = social.ProgrssHolder.transform.Cast<Transform>().ToArray();
        // Only the player's row is coloured MeColor, and Equals is used because Color has no ==
        // operator.
        Assert.Equal(new[] { false, true, false }, rows.Select(r => r.Find("BackGround").GetComponent<Image>().color.Equals(social.MeColor)));
        Assert.All(rows, r => Assert.NotNull(r.Find("UserImage").Find("Avatar Image").GetComponent<Image>().sprite));
        Assert.Equal(new Vector2(600, 315), ((RectTransform)social.ProgrssHolder.transform).sizeDelta);

        Assert.Contains("FB app request", Printed(social.Callinvite));
        Assert.Contains("FB share", Printed(social.CallShare));
        social.LogOut();
        Assert.True(social.NotLoginButtons[0].activeSelf);
        Assert.False(social.isLoginButtons[0].activeSelf);
    }

    [Fact]
    public void InviteOrShareLogsInFirstAndAFailedLoginChangesNothing()
    {
        Launch();
        facebookScript social = Scene.Social;
        // A login error leaves the player logged out, so invite and share, which log in first,
        // print nothing.
        FB.LoginError = "cancelled";
        Assert.DoesNotContain("FB ", Printed(() =>
        {
            social.Login();
            social.Callinvite();
            social.CallShare();
        }));
        GameScene.Frames(1);
        Assert.True(social.NotLoginButtons[0].activeSelf);
        Assert.Empty(Rows());

        FB.LoginError = null;
        // With login working, invite logs in and sends one request; after logout, share logs in
        // again and only shares.
        Assert.Single(Regex.Matches(Printed(social.Callinvite), "FB app request"));
        Assert.False(social.NotLoginButtons[0].activeSelf);
        social.LogOut();
        string shared = Printed(social.CallShare);
        Assert.Single(Regex.Matches(shared, "FB share"));
        Assert.DoesNotContain("FB app request", shared);
    }
}
