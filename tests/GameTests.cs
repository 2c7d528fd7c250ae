/*
 * Runs the example host under xUnit and checks saved values, visible objects and captured console
 * text after scripted clicks and messages. Each test gets a fresh instance whose constructor
 * clears PlayerPrefs and routes Console, and so every Debug.Log from the stubs, into its own
 * buffer. The engine, scene manager, PlayerPrefs and Console are static and shared, so parallel
 * runs are switched off. Objects kept by DontDestroyOnLoad in earlier tests survive into later
 * ones, and other leftovers go when Main's Home load applies.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as example/ does, from fresh saved values, and plays the events a
/// player and the physics would.
/// </summary>
public class GameTests
{
    private readonly StringWriter output = new StringWriter();

    public GameTests()
    {
        // Clears saved values only; the frame counter, pending Invokes and kept objects from
        // earlier tests remain.
        PlayerPrefs.DeleteAll();
        Console.SetOut(output);
    }

    private static GameController Game
    {
        // Looked up on each use because every Game load makes a new GameController; in the Home
        // scene this is null.
        get { return Object.FindObjectOfType<GameController>(); }
    }

    private static void AssertSound(bool muted)
    {
        // Checks four places that must agree: the saved flag, the kept AudioSource and which of
        // the two icon children is active.
        Assert.Equal(muted ? 1 : 0, PlayerPrefs.GetInt("Mute"));
        Assert.Equal(muted, AudioController.Instance.sound.mute);
        Assert.Equal(muted, GameObject.Find("SoundOffAu") != null);
        Assert.Equal(!muted, GameObject.Find("SoundOnAu") != null);
    }

    [Fact]
    public void HomeStartBindsSavedMuteAndKeepsOneAudioController()
    {
        // As at the game's first start: no AudioController kept from an earlier Home.
        Object.Destroy(AudioController.Instance?.gameObject);
        // Clears the private static named instance, which Destroy leaves set, so the next Home
        // starts with none, as at first launch.
        typeof(AudioController).GetField("instance", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
        PlayerPrefs.SetInt("Mute", 1);
        Program.Main(new string[0]);
        AssertSound(true);
        // The second Home load must end with one AudioController: the one kept from the first run.
        Program.Main(new string[0]);
        Assert.Single(Object.FindObjectsOfType<AudioController>());
    }

    [Fact]
    public void MusicButtonTogglesMute()
    {
        // Saved Mute starts at 0 after DeleteAll, so one click must turn sound off and a second
        // turn it back on.
        Program.Main(new[] { "click:Button Music" });
        AssertSound(true);
        Program.Play("click:Button Music");
        AssertSound(false);
    }

    [Fact]
    public void PlayShowsGridWithLabelsColorsAndLocks()
    {
        // Only level 42 is saved, yet cells 0 and 41 must both be unlocked, so level 1 is open
        // without a saved key. Cell index is level minus 1, relying on creation order; labels are
        // three-digit, such as "001".
        PlayerPrefs.SetInt("Level42", 1);
        Program.Main(new[] { "click:Play" });
        LevelButton[] cells = Object.FindObjectsOfType<LevelButton>();
        Assert.Equal(new[] { "001", "042", "105" }, new[] { cells[0], cells[41], cells[104] }.Select(c => c.levelText.text));
        Assert.Equal(new[] { "blue", "pink" }, cells.Take(2).Select(c => c.levelColor.sprite.name));
        Assert.Equal(new[] { 0, 41 }, Enumerable.Range(0, 105).Where(i => !cells[i].levelLock.gameObject.activeSelf));
        Assert.Equal(new[] { 0, 41 }, Enumerable.Range(0, 105).Where(i => cells[i].GetComponent<Button>().interactable));
    }

    [Fact]
    public void CellClickLoadsItsLevelUnlessLocked()
    {
        // Cell 8 stays locked, so its click is skipped, the grid stays and CurrentLevel remains 0;
        // only Cell 7 loads the Game scene.
        PlayerPrefs.SetInt("Level7", 1);
        Program.Main(new[] { "click:Play", "click:Cell 8" });
        Assert.NotNull(GameObject.Find("Level Panel"));
        Assert.Equal(0, PlayerPrefs.GetInt("CurrentLevel"));
        Program.Play("click:Cell 7");
        Assert.Equal(7, PlayerPrefs.GetInt("CurrentLevel"));
        Assert.Equal("LEVEL 7", Game.levelText.text);
    }

    [Fact]
    public void GridHomeShowsHomePanelAndChecksAds()
    {
        Program.Main(new[] { "click:Play", "click:Home" });
        Assert.NotNull(GameObject.Find("Home Panel"));
        Assert.NotNull(GameObject.Find("Logo"));
        Assert.Null(GameObject.Find("Level Panel"));
        Assert.Contains("Ads: check", output.ToString());
    }

    [Fact]
    public void MenuButtonsReachTheirOutsideEnds()
    {
        Program.Main(new[] { "click:Rate", "click:More", "click:Share", "click:Leaderboard" });
        Assert.Contains("Open https://play.google.com/store/apps/details?id=", output.ToString());
        Assert.Contains("Open https://play.google.com/store/apps/dev?id=", output.ToString());
        Assert.Contains("Share Try Now!", output.ToString());
        Assert.Contains("Leaderboard " + GPGSIds.leaderboard_brain_on_the_line_ranking, output.ToString());
    }

    [Fact]
    public void GameRankAndShareReachTheirOutsideEnds()
    {
        Program.Main(new[] { "click:Play", "click:Cell 1" });
        // Drops the output of the start-up and the level load, so the checks below see only Rank
        // and Share.
        output.GetStringBuilder().Clear();
        Program.Play("click:Rank");
        Program.Play("click:Share");
        Assert.Contains("Leaderboard " + GPGSIds.leaderboard_brain_on_the_line_ranking, output.ToString());
        Assert.Contains("Share Try Now!", output.ToString());
    }

    [Fact]
    public void NextCharSavesCurrentPlayer()
    {
        Program.Main(new[] { "send:HomeController:NextChar:2" });
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentPlayer"));
    }

    [Fact]
    public void TallScreensShrinkHomeAndGameParts()
    {
        // Each case runs a full Main, which resets the resolution. 1024x768 must give Home parts
        // scale 0.9, Game parts 0.8 and a Disable Draw height of 2, while 1920x1080 leaves 1, 1
        // and 0.
        foreach ((string screen, float homeScale, float gameScale, float drawY) in new[] { ("screen:1024x768", 0.9f, 0.8f, 2f), ("screen:1920x1080", 1f, 1f, 0f) })
        {
            Program.Main(new[] { screen });
            Assert.Equal(homeScale, Object.FindObjectOfType<HomeController>().buttons.transform.localScale.x, 3);
            Program.Play("click:Play");
            Program.Play("click:Cell 1");
            Assert.Equal(gameScale, Game.levelsPanel.transform.localScale.x, 3);
            Assert.Equal(drawY, Game.disableDraw.transform.position.y, 3);
        }
    }

    [Fact]
    public void GameStartSetsTheSavedLevel()
    {
        PlayerPrefs.SetInt("Level65", 1);
        Program.Main(new[] { "click:Play", "click:Cell 65" });
        // Level 65 reads index 64 of both start arrays.
        Assert.Equal(Game.posBall1[64], Game.ball1.transform.localPosition);
        Assert.Equal(Game.posBall2[64], Game.ball2.transform.localPosition);
        Assert.Equal(new[] { 64 }, Enumerable.Range(0, 105).Where(i => Game.levelList[i].activeSelf));
        Assert.Equal("LEVEL 65", Game.levelText.text);
        Assert.False(Game.fading.gameObject.activeSelf);
        // The fade must finish near transparent, within 0.01 of zero alpha.
        Assert.InRange(Game.fading.color.a, -0.01f, 0.01f);
        Assert.Contains("Ads: hide banner", output.ToString());
        // Brackets levels 65 and 100 from both sides: those two must shift Disable Draw to x = 2,
        // and their neighbours 64 and 101 must leave it at 0.
        foreach ((int level, float x) in new[] { (65, 2f), (100, 2f), (64, 0f), (101, 0f) })
        {
            PlayerPrefs.SetInt("CurrentLevel", level);
            // Replay rebuilds the Game scene, which must start from the CurrentLevel saved just
            // before.
            Program.Play("click:Replay");
            Assert.Equal(x, Game.disableDraw.transform.position.x, 3);
        }
    }

    [Fact]
    public void ActiveBallWakesBallsAndShownPlatform()
    {
        Program.Main(new[] { "click:Play", "click:Cell 1", "send:GameController:ActiveBall" });
        Assert.Equal(RigidbodyType2D.Dynamic, Game.ball1.GetComponent<Rigidbody2D>().bodyType);
        Assert.Equal(RigidbodyType2D.Dynamic, Game.ball2.GetComponent<Rigidbody2D>().bodyType);
        Assert.Equal(RigidbodyType2D.Dynamic, Game.listPlatformSleep[0].GetComponent<Rigidbody2D>().bodyType);
        // Only level 1's platform, index 0, may wake; the next one stays static.
        Assert.Equal(RigidbodyType2D.Static, Game.listPlatformSleep[1].GetComponent<Rigidbody2D>().bodyType);
    }

    [Fact]
    public void WinUnlocksNextLevelAfterThreeSecondsAndOffersNextBelowMax()
    {
        Program.Main(new[] { "click:Play", "click:Cell 1" });
        Game.gameObject.SendMessage("Win", new Vector3(0f, 2f));
        Assert.Equal("Level Completed", Game.passText.text);
        // Run(2.9) is 174 frames, short of three seconds, so level 2 must still be locked and the
        // menu hidden. The next 60 frames pass the three-second mark.
        Engine.Run(2.9f);
        Assert.Equal(0, PlayerPrefs.GetInt("Level2"));
        Assert.False(Game.winMenu.activeSelf);
        Engine.Run(1f);
        Assert.Equal(1, PlayerPrefs.GetInt("Level2"));
        Assert.NotNull(GameObject.Find("Win Menu"));
        Assert.NotNull(GameObject.Find("Next"));
        // 105 equals levelMax, so a win there must show the menu without Next.
        PlayerPrefs.SetInt("CurrentLevel", 105);
        Program.Play("click:Replay");
        Program.Play("meet");
        Assert.NotNull(GameObject.Find("Win Menu"));
        Assert.Null(GameObject.Find("Next"));
    }

    [Fact]
    public void GameOverShowsFailMenuThatReplays()
    {
        Program.Main(new[] { "click:Play", "click:Cell 1", "send:GameController:GameOver" });
        Assert.Equal("Level Failed", Game.passText.text);
        Assert.NotNull(GameObject.Find("Win Menu"));
        Assert.Null(GameObject.Find("Next"));
        Assert.Equal(0, PlayerPrefs.GetInt("Level2"));
        // In the Game scene the only active object named "Play" is the fail menu's button.
        Program.Play("click:Play");
        Assert.Null(GameObject.Find("Win Menu"));
        Assert.Equal("LEVEL 1", Game.levelText.text);
    }

    [Fact]
    public void NextReplayAndHomeLoadTheirScenes()
    {
        Program.Main(new[] { "click:Play", "click:Cell 1", "meet", "click:Next" });
        Assert.Equal(2, PlayerPrefs.GetInt("CurrentLevel"));
        GameController next = Game;
        Assert.Equal("LEVEL 2", next.levelText.text);
        Program.Play("click:Replay");
        // Replay must build a new GameController rather than reuse the one from the Next load.
        Assert.NotSame(next, Game);
        Assert.Equal("LEVEL 2", Game.levelText.text);
        Program.Play("click:Home");
        // Back in Home, the kept AudioController must still respond to the music button.
        Program.Play("click:Button Music");
        AssertSound(true);
    }

    [Fact]
    public void BallHitSinksAndDisablesSwitch()
    {
        // A hit whose other body is Platform 1 must leave the switch and laser in place; only the
        // default ball1 hit below disables both.
        Program.Main(new[] { "click:Play", "click:Cell 1", "hit:Switch 1:Platform 1" });
        GameObject laser = GameObject.Find("Laser 1");
        GameObject switchObject = GameObject.Find("Switch 1");
        Assert.NotNull(laser);
        Assert.NotNull(switchObject);
        Program.Play("hit:Switch 1");
        Assert.False(laser.activeSelf);
        Assert.False(switchObject.activeSelf);
        // From its local y of -1, the switch must have dropped 0.5.
        Assert.Equal(-1.5f, switchObject.transform.localPosition.y, 3);
    }

    [Fact]
    public void SoundCallsPlayTheirOwnClips()
    {
        Program.Main(new string[0]);
        AudioController audio = AudioController.Instance;
        (Action play, string clip)[] calls =
        {
            (audio.ButtonClick, "click"), (audio.Win, "win"), (audio.OneStar, "one star"), (audio.TwoStar, "two stars"),
            (audio.ThreeStar, "three stars"), (audio.CoinDrop, "coin"), (audio.GameOver, "game over"), (audio.MusicPlay, "music"),
        };
        foreach ((Action play, string clip) in calls)
        {
            output.GetStringBuilder().Clear();
            play();
            // Trim removes Console's line break; the exact match also proves sound is unmuted
            // after DeleteAll and that each call logs one line only.
            Assert.Equal("Sound " + clip, output.ToString().Trim());
        }
    }
}
