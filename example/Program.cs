/*
 * Runs one scripted session end to end and prints each step's visible state. It goes through
 * menus, level select, steering, a colour changer and an obstacle hit, the continue offer, the win
 * and the next level. Then come escape and resume, the main menu, the gift, rating, and social
 * login, invite, share and logout. Each step relies on the state the earlier ones left. Host is
 * then reset for a second small scene with a wheel and a post-processing material, and Main
 * returns 0.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.PostProcessing;
using UnityEngine.UI;

/// <summary>
/// Does the engine's part: builds the scene, steps frames at 30 per second and delivers the
/// player's touches and keys and the ball's trigger contacts, printing what the screen shows.
/// </summary>
public static class Program
{
    /// <summary>
    /// Set right after Build so every later step and Say line reads the same manager.
    /// </summary>
    static GameManager m;

    /// <summary>
    /// The label is left-aligned in 22 characters so the bar columns line up; "launch" is followed
    /// by 16 spaces.
    /// </summary>
    static void Say(string step, string shows) => Console.WriteLine($"{step,-22} | {shows}");

    public static int Main()
    {
        // A fixed seed makes the random choices repeat from run to run.
        UnityEngine.Random.InitState(7);
        GameScene scene = GameScene.Build();
        m = scene.Manager;
        // One frame before the first reading, so Awake and Start have run on every active script.
        GameScene.Frames(1);
        Say("launch", $"main menu {m.MainMenu.activeSelf}, coins {m.MainMenuCoins.text}, {m.MaxLevelext.text}, title {m.GameName.text}, rate prompt {m.RateMenu.activeSelf}");

        m.GoToWordMenu();
        selectButton[] buttons = m.worldsS.Select(b => b.GetComponent<selectButton>()).ToArray();
        Say("level select", string.Join(", ", buttons.Select(b => b.LevelNum.text + (b.Luck.activeSelf ? " locked" : " open"))) + $"; open {m.CurrentLevelStart.text}, next {m.NextLevelStart.text}");
        // Level 2 is pressed first; the next line reports whether the level menu is still shown
        // afterwards.
        buttons[1].OpenThisLevel();
        Say("press level 2", $"level menu still shown {m.WorldMenu.activeSelf}");
        buttons[0].OpenThisLevel();
        Say("press level 1", $"{m.ThisLevelActual.text}, hand shown {m.TutoHand.activeSelf}, tiles {m.ActiveTiles.Count}, obstacles {m.ActiveTileso.Count}");

        // x 810 of the screen width of 1080 set in Build is three quarters across, to the right of
        // centre.
        Input.mousePosition = new Vector3(810, 900, 0);
        scene.Tap();
        // 45 frames is 1.5 seconds at the 1/30 step.
        GameScene.Frames(45);
        Say("finger right", $"tilt {scene.Tilt():0.0} deg, ball z {m.Ball.transform.position.z:0.0}, countdown {m.TimingText.text}, tiles {m.ActiveTiles.Count}, obstacles {m.ActiveTileso.Count}, bend {m.Curves._V_CW_Bend_X:0.00}");

        GameObject changer = scene.Meet("ColorC");
        Say("colour changer", $"changer colour {changer.GetComponent<CColorScript>().MatColor.material.color}, ball colour {m.PlayerMaterial.color}, coins {m.CoinsText.text}");
        scene.Meet("Obstacl");
        // One more frame after the contact, so Update runs before the state is read.
        GameScene.Frames(1);
        Say("obstacle", $"ball shown {m.Ball.activeSelf}, game over menu {m.GameOverMenu.activeSelf}, interstitials {m.Inter.Requests}, continue offer {m.RewardingMenu.activeSelf}, skip {m.SkipButton.activeSelf}");
        // 165 frames is 5.5 seconds, as the label says.
        GameScene.Frames(165);
        Say("offer after 5.5 s", $"timer fill {m.RewardingTimerImage.fillAmount:0.00}, skip {m.SkipButton.activeSelf}");
        m.Continue();
        scene.Tap();
        Say("continue", $"ball shown {m.Ball.activeSelf} at z {m.Ball.transform.position.z:0.0}, countdown {m.TimingText.text}");
        while (!m.WinMenu.activeSelf) GameScene.Frames(1);
        // The key joins left to right into "WorldExample1".
        Say("countdown ends", $"win menu {m.WinMenu.activeSelf}, coins {m.YouWinCoins.text}, level 2 unlocked {PlayerPrefs.GetInt("World" + m.SaveString + 1)}, win sound {m.Play.isPlaying}");
        m.PlayNextLevel();
        scene.Tap();
        Say("next level", $"{m.ThisLevelActual.text}, countdown {m.TimingText.text}, track colour {m.LevelMaterial.color}");
        // Escape is held for exactly one frame, so GetKeyDown sees it once, and it is released
        // before Resume.
        Input.SetKey(KeyCode.Escape, true);
        GameScene.Frames(1);
        Say("escape", $"escape menu {m.EscapeMenu.activeSelf}, time scale {Time.timeScale}");
        Input.SetKey(KeyCode.Escape, false);
        m.Resume();
        Say("resume", $"escape menu {m.EscapeMenu.activeSelf}, time scale {Time.timeScale}");

        m.GameStart();
        GameScene.Frames(1);
        Say("main menu", $"{m.MaxLevelext.text}, coins {m.MainMenuCoins.text}, gift {scene.GiftTimer.text}");
        scene.Gift.GetThisGift();
        GameScene.Frames(1);
        // The backslashes escape the colons, as TimeSpan custom format strings need.
        Say("gift claimed", $"coins {m.CoinsText.text}, next gift in {scene.Gift.RestTime:hh\\:mm\\:ss}");

        scene.Rate.SetStarTo(2);
        Say("three stars", $"stars lit {scene.Stars.Count(s => s.activeSelf)}, submit shown {scene.Submit.activeSelf}");
        scene.Rate.Submite();

        // Set before Login, so whatever the social panel posts or shows on login uses 25.
        m.MaxScore = 25;
        scene.Social.Login();
        GameScene.Frames(1);
        Say("social login", string.Join("; ", scene.Social.ProgrssHolder.transform.Cast<Transform>().Select(r => $"{r.Find("Number").GetComponent<Text>().text}. {r.Find("UserName").GetComponent<Text>().text} {r.Find("score").GetComponent<Text>().text}{(r.Find("BackGround").GetComponent<Image>().color.Equals(scene.Social.MeColor) ? " (you)" : "")}")));
        scene.Social.Callinvite();
        scene.Social.CallShare();
        scene.Social.LogOut();
        Say("logout", $"login button shown {scene.Social.NotLoginButtons[0].activeSelf}");

        // A second scene: a wheel spun with the Up arrow, and a post-processing material.
        Host.Reset();
        // Host.Reset cleared behaviours, PlayerPrefs, input, time, shaders and FB, so none of the
        // first scene's scripts run any more.
        var wheel = new GameObject("Wheel", typeof(Rigidbody), typeof(ExampleWheelController));
        var controller = wheel.GetComponent<ExampleWheelController>();
        controller.acceleration = 30;
        controller.motionVectorRenderer = new GameObject("Motion Vectors", typeof(MeshRenderer)).GetComponent<MeshRenderer>();
        // "Standard" must be loaded again because Reset cleared the loaded shaders.
        controller.motionVectorRenderer.sharedMaterial = new Material(Shader.Load("Standard"));
        Input.SetKey(KeyCode.UpArrow, true);
        // Up is held through 30 frames, one second.
        GameScene.Frames(30);
        Say("wheel, Up held 1 s", $"spin {wheel.GetComponent<Rigidbody>().angularVelocity.x:0.0} rad/s, motion amount {controller.motionVectorRenderer.material.GetFloat(Shader.PropertyToID("_MotionAmount")):0.00}");
        // Registered first, since Shader.Find here finds only loaded shaders.
        Shader.Load("Hidden/Post FX/Bloom");
        Say("post fx", new MaterialFactory().Get("Hidden/Post FX/Bloom").name);
        return 0;
    }
}
