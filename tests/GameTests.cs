/*
 * Drives the example scene frame by frame and checks menus, saved PlayerPrefs, track building,
 * ball contacts, the timed continue, unlocking, pausing, scoring and sound. Each test seeds the
 * saved values it needs before Launch and advances time only through GameScene.Frames, so the
 * timings checked are counted in frames.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

// Playing the game, through the example's scene.
public class GameTests : EngineTest
{
    /// <summary>
    /// Has no frame limit and returns only once the win menu is active.
    /// </summary>
    void PlayToEnd()
    {
        while (!M.WinMenu.activeSelf) GameScene.Frames(1);
    }

    [Fact]
    public void LaunchShowsTheMainMenuWithTheSavedValuesAndTheFirstRatePrompt()
    {
        // These values are saved before Launch so that start-up reads them.
        PlayerPrefs.SetInt("Coins", 7);
        PlayerPrefs.SetInt("Score", 30);
        PlayerPrefs.SetInt("MusicExample", 1);
        PlayerPrefs.SetInt("WorldExample1", 1);
        Launch();
        Assert.True(M.MainMenu.activeSelf);
        Assert.False(M.GamePlayMenu.activeSelf || M.Ball.activeSelf);
        Assert.Equal("7", M.MainMenuCoins.text);
        Assert.Equal(30, M.MaxScore);
        // MusicExample set to 1 means sound off, the same value SetSoundTo(false) stores in the
        // sound test.
        Assert.False(M.MusicS);
        Assert.True(M.NotActiveSound.activeSelf);
        // WorldExample1 set to 1 opens the second level, so the highest level reads Level 2.
        Assert.Equal("Level 2", M.MaxLevelext.text);
        Assert.Equal("Example", M.GameName.text);
        Assert.True(M.RateMenu.activeSelf);
        // The first launch stores the rate flag, which the next test sets to suppress the prompt.
        Assert.Equal(1, PlayerPrefs.GetInt("Rate Example"));
    }

    [Fact]
    public void RatePromptIsNotShownAgainOnLaterLaunches()
    {
        PlayerPrefs.SetInt("Rate Example", 1);
        Launch();
        Assert.False(M.RateMenu.activeSelf);
    }

    [Fact]
    public void LevelSelectLocksUnopenedLevelsAndOpensOnlyAnOpenOne()
    {
        Launch();
        // The menu is opened twice to check that a second visit leaves exactly three buttons.
        M.GoToWordMenu();
        M.GoToWordMenu();
        GameScene.Frames(1);
        selectButton[] buttons = M.selectionHolder.Cast<Transform>().Select(t => t.GetComponent<selectButton>()).ToArray();
        Assert.Equal(new[] { "1", "2", "3" }, buttons.Select(b => b.LevelNum.text));
        // With no WorldExample keys saved only level 1 is open, so Luck shows on buttons 2 and 3.
        Assert.Equal(new[] { false, true, true }, buttons.Select(b => b.Luck.activeSelf));
        Assert.Equal("1", M.CurrentLevelStart.text);
        Assert.Equal("2", M.NextLevelStart.text);

        // Choosing a locked level leaves the level menu up and starts no play.
        buttons[1].OpenThisLevel();
        Assert.True(M.WorldMenu.activeSelf);
        Assert.False(M.GamePlayMenu.activeSelf);
        buttons[0].OpenThisLevel();
        Assert.False(M.WorldMenu.activeSelf);
        Assert.True(M.GamePlayMenu.activeSelf && M.Ball.activeSelf);
        Assert.Equal("Level 1", M.ThisLevelActual.text);
    }

    [Fact]
    public void PlayMovesOnBuildsAheadCountsDownBendsAndTiltsTowardTheFinger()
    {
        Launch();
        float bend = M.Curves._V_CW_Bend_X;
        // The finger is placed at x 810 before play; after 60 frames the test expects RotValue 45
        // and a tilt between 44 and 45.01.
        Input.mousePosition = new Vector3(810, 0, 0);
        Play(0);
        Assert.False(M.TutoHand.activeSelf);
        GameScene.Frames(60);
        float z = M.Ball.transform.position.z;
        // Sixty frames of running put the ball near z 20, checked to one decimal place.
        Assert.Equal(20, z, 1);
        Assert.True(M.ActiveTiles.Max(t => t.transform.position.z) > z);
        Assert.True(M.ActiveTileso.Max(t => t.transform.position.z) > z);
        Material tile = M.ActiveTiles.Last().GetComponent<Renderer>().material;
        Assert.Equal(M.Levels[0].LevelColor, tile.color);
        Assert.Same(M.Textures[0], tile.mainTexture);
        // Level 1's countdown starts at 6 (see the win test), so after 60 frames it must read
        // less.
        Assert.True(int.Parse(M.TimingText.text) < 6);
        Assert.NotEqual(bend, M.Curves._V_CW_Bend_X);
        Assert.Equal(45, M.RotValue);
        Assert.InRange(Scene.Tilt(), 44, 45.01f);
    }

    [Fact]
    public void ObstacleSlotsLeaveTheRunInEmptyAndTheTrackEndsWithOneWinMarker()
    {
        // This unlocks index 2, the third level, so that Play(2) can open it.
        PlayerPrefs.SetInt("WorldExample2", 1);
        Launch();
        Play(2);
        PlayToEnd();
        Level level = M.Levels[2];
        // A slot is z divided by the level's Space, rounded, so a z of 3.9 Spaces falls in slot 4.
        var slots = M.ActiveTileso.Select(o => (index: (int)MathF.Round(o.transform.position.z / level.Space), o)).ToList();
        // Slots run without gaps for 24 places after StartingDistance, so the slots up to
        // StartingDistance stay empty.
        Assert.Equal(Enumerable.Range(level.StartingDistance + 1, 24), slots.Select(s => s.index));
        // Only slots divisible by 5 hold a colour changer. Any 24 consecutive slots contain four
        // or five such multiples, and five are expected below.
        Assert.All(slots, s => Assert.Equal(s.index % 5 == 0, s.o.CompareTag("ColorC")));
        int[] colours = slots.Where(s => s.o.CompareTag("ColorC")).Select(s => s.o.GetComponent<CColorScript>().ColorIndex).ToArray();
        Assert.Equal(5, colours.Length);
        // Zipping the list with itself shifted by one compares each changer's colour with the one
        // before, so neighbouring changers must differ.
        Assert.All(colours.Skip(1).Zip(colours), pair => Assert.NotEqual(pair.First, pair.Second));

        // The last ordinary tile must lie within one TileSize below speed times time, and the
        // single Finish marker exactly one TileSize beyond that tile.
        float length = level.LevelSpeed * level.LevelTime_Sec;
        GameObject marker = Assert.Single(M.ActiveTiles, t => t.CompareTag("Finish"));
        float lastTile = M.ActiveTiles.Where(t => t != marker).Max(t => t.transform.position.z);
        Assert.InRange(lastTile, length - M.TileSize, length);
        Assert.Equal(lastTile + M.TileSize, marker.transform.position.z);
    }

    [Fact]
    public void BallContactsSetThePathFallGiveCoinsRecolourAndFinishOnce()
    {
        Launch();
        Play(0);
        // Each path tag sets its own path type: BO gives 2, BU gives 1 and BA gives 0.
        foreach ((string tag, int type) in new[] { ("BO", 2), ("BU", 1), ("BA", 0) })
        {
            Touch(Tagged(tag));
            Assert.Equal(type, M.Pathtype);
        }
        Touch(Tagged("Glass"));
        Assert.Equal("1", M.CoinsText.text);

        GameObject changer = M.ActiveTileso.First(o => o.CompareTag("ColorC"));
        int index = changer.GetComponent<CColorScript>().ColorIndex;
        // A colour changer gives a second coin and recolours the ball, its light and its particles
        // to the changer's colour.
        Touch(changer);
        Assert.Equal("2", M.CoinsText.text);
        Color colour = M.AvColors[index];
        Assert.Equal(colour, changer.GetComponent<CColorScript>().MatColor.material.color);
        Assert.Equal(colour, M.PlayerMaterial.color);
        Assert.Equal(M.LightForce[index], M.BallLight.intensity);
        Assert.All(M.BallParticsl, p => Assert.Equal(colour, p.startColor));
        // Obstacles take the following colours in turn, wrapping around. For example, with index 2
        // of four colours, obstacle 0 gets colour 3 and obstacle 1 gets colour 0.
        for (int i = 0; i < M.ObstaclesMaterial.Length; i++)
        {
            Assert.Equal(M.AvColors[(index + i + 1) % M.AvColors.Length], M.ObstaclesMaterial[i].color);
        }

        GameObject finish = Tagged("Finish");
        Touch(finish);
        GameObject obstacle = M.ActiveTileso.First(o => o.CompareTag("Obstacl"));
        // After the Finish contact, an obstacle hit still makes the ball fall and ends in the
        // game-over menu.
        Touch(obstacle);
        Assert.True(M.isFalling);
        GameScene.Frames(1);
        // Destroyed objects compare equal to null once the frame ends their pending destroy.
        Assert.True(finish == null && obstacle == null);
        Assert.True(M.GameOverMenu.activeSelf);
        Assert.False(M.Ball.activeSelf);
    }

    [Fact]
    public void LossesOfferTheTimedContinueOnTheFirstAndEveryThirdAndContinueOrRestartResume()
    {
        Launch();
        Play(0);
        GameScene.Frames(30);
        // The first loss, after 30 frames of play, offers the continue menu instead of the
        // game-over panel.
        Touch(Tagged("Out"));
        GameScene.Frames(1);
        Assert.True(M.GameOverMenu.activeSelf && M.RewardingMenu.activeSelf);
        Assert.False(M.GameOverUI.activeSelf);
        Assert.Equal(6, M.LevelValue.maxValue);
        Assert.Equal(1, M.LevelValue.value, 3);
        Assert.Equal(1, M.RewardingTimerImage.fillAmount);
        // The continue timer drains. After 140 frames the fill is about half and skip is still
        // hidden, 20 frames later skip appears, and after 150 more the game-over panel replaces
        // the offer.
        GameScene.Frames(140);
        Assert.False(M.SkipButton.activeSelf);
        Assert.InRange(M.RewardingTimerImage.fillAmount, 0.5f, 0.6f);
        GameScene.Frames(20);
        Assert.True(M.SkipButton.activeSelf);
        GameScene.Frames(150);
        Assert.True(M.GameOverUI.activeSelf);
        Assert.False(M.RewardingMenu.activeSelf);

        // Restart puts the track builder back at the origin.
        M.Restart();
        Assert.Equal(Vector3.zero, M.GameBuilder.position);
        Assert.False(M.GameOverMenu.activeSelf);
        // Losses 2 and 3 go straight to game over and the fourth offers the continue again, so the
        // offer comes on losses 1 and 4.
        for (int loss = 2; loss <= 4; loss++)
        {
            Scene.Tap();
            GameScene.Frames(30);
            Touch(Tagged("Out"));
            GameScene.Frames(1);
            Assert.Equal(loss == 4, M.RewardingMenu.activeSelf);
            if (loss < 4) M.Restart();
        }
        // One interstitial request is made per loss: four losses, four requests.
        Assert.Equal(4, M.Inter.Requests);
        // Continue resumes where the ball was lost, and the ball moves on only after the next
        // frame.
        float z = M.Ball.transform.position.z;
        M.Continue();
        Scene.Tap();
        Assert.True(M.Ball.activeSelf);
        Assert.False(M.GameOverMenu.activeSelf);
        Assert.Equal(z, M.Ball.transform.position.z);
        GameScene.Frames(1);
        Assert.True(M.Ball.transform.position.z > z);
    }

    [Fact]
    public void WinningUnlocksAndSavesTheNextLevelAndPlayNextLevelStartsIt()
    {
        Launch();
        Play(0);
        PlayToEnd();
        // Winning hides the ball, plays a sound and saves WorldExample1 as 1, which unlocks level
        // 2.
        Assert.False(M.Ball.activeSelf);
        Assert.True(M.Play.isPlaying);
        Assert.Equal(1, PlayerPrefs.GetInt("WorldExample1"));
        M.GoToWordMenu();
        Assert.False(M.worldsS[1].GetComponent<selectButton>().Luck.activeSelf);
        Assert.Equal("2", M.CurrentLevelStart.text);
        Assert.Equal("Level 2", M.MaxLevelext.text);

        M.PlayNextLevel();
        Assert.True(M.GamePlayMenu.activeSelf);
        Assert.False(M.WinMenu.activeSelf);
        Assert.Equal("Level 2", M.ThisLevelActual.text);
        // Level 2's countdown starts at 7, while level 1's starts at 6, as checked below.
        Assert.Equal("7", M.TimingText.text);

        // After the final level, the next level is the first one.
        PlayerPrefs.SetInt("WorldExample2", 1);
        M.OpenLevel(2);
        Scene.Tap();
        PlayToEnd();
        M.PlayNextLevel();
        Assert.Equal("Level 1", M.ThisLevelActual.text);
        Assert.Equal("6", M.TimingText.text);
    }

    [Fact]
    public void EscapePausesOnlyDuringPlayAndResumeGoesOn()
    {
        Launch();
        // Escape on the main menu opens no pause menu.
        Input.SetKey(KeyCode.Escape, true);
        GameScene.Frames(1);
        Assert.False(M.EscapeMenu.activeSelf);
        Input.SetKey(KeyCode.Escape, false);
        Play(0);
        Input.SetKey(KeyCode.Escape, true);
        GameScene.Frames(1);
        Assert.True(M.EscapeMenu.activeSelf);
        float z = M.Ball.transform.position.z;
        // While paused, five frames leave the ball where it was.
        GameScene.Frames(5);
        Assert.Equal(z, M.Ball.transform.position.z);
        M.Resume();
        GameScene.Frames(1);
        Assert.False(M.EscapeMenu.activeSelf);
        Assert.True(M.Ball.transform.position.z > z);
    }

    [Fact]
    public void ScoreComboAndCoinsShowAndSave()
    {
        // With a saved best of 2, the first two points only match it and it stays 2; the third
        // point beats it and saves 3.
        PlayerPrefs.SetInt("Score", 2);
        Launch();
        M.AddScore();
        M.AddScore();
        Assert.Equal("2", M.ScoreText.text);
        Assert.Equal(2, PlayerPrefs.GetInt("Score"));
        M.AddScore();
        Assert.Equal(3, PlayerPrefs.GetInt("Score"));

        // Two hits in a row show X2 and raise the pitch to 1.3. A miss resets the pitch to 1, and
        // the next hit counts from X1.
        M.Combo(true);
        M.Combo(true);
        Assert.Equal("X2", M.Comment.CommentText.text);
        Assert.Equal(1.3f, M.Play.pitch, 3);
        M.Combo(false);
        Assert.Equal(1, M.Play.pitch);
        M.Combo(true);
        Assert.Equal("X1", M.Comment.CommentText.text);

        M.AddCoins(5);
        Assert.Equal("5", M.CoinsText.text);
        Assert.Equal(5, PlayerPrefs.GetInt("Coins"));
    }

    [Fact]
    public void SoundOffIsSavedAsOneAndSilencesEverySound()
    {
        Launch();
        // Sound off is saved as 1 and sound on as 0 under MusicExample.
        M.SetSoundTo(false);
        Assert.Equal(1, PlayerPrefs.GetInt("MusicExample"));
        Assert.True(M.NotActiveSound.activeSelf);
        Assert.False(M.SoundActiveB.activeSelf);
        // With sound off, coins, score, combo and a direct PlaySound all stay silent.
        M.AddCoins();
        M.AddScore();
        M.Combo(true);
        M.PlaySound(M.Audio[4]);
        Assert.False(M.Play.isPlaying);
        M.SetSoundTo(true);
        Assert.Equal(0, PlayerPrefs.GetInt("MusicExample"));
        M.AddCoins();
        Assert.True(M.Play.isPlaying);

        // Vibration off is likewise saved as 1, under vibr.
        M.SetVibration(false);
        Assert.Equal(1, PlayerPrefs.GetInt("vibr"));
    }
}
