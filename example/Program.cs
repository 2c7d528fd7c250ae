/*
 * Drives the game scripts without the engine. It registers the Home and Game builders with
 * SceneManager, loads Home and runs two seconds of frames. It then plays each argument as one
 * event followed by five seconds of frames, printing a one-line summary of the screen after each
 * step. The builders fill the scripts' public fields by hand before the first frame wakes them, so
 * those fields are already set when Awake and Start run. The static scene field, set by whichever
 * builder ran last, tells Print which panel names to look for.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Plays the host's part: builds the Home and Game scenes as their scene files would, loads Home,
/// then feeds the scripts one player or physics event per argument and prints the screen.
/// </summary>
public static class Program
{
    /// <summary>
    /// Changes only when SceneManager.Apply runs a builder at the end of a frame, so right after a
    /// click that loads a scene it still names the old scene until Engine.Run has passed a frame.
    /// </summary>
    static string scene;

    public static void Main(string[] args)
    {
        // Screen is static and Main may be called again in the same process, so the default is
        // restored first; otherwise a size from an earlier "screen:" argument would carry over.
        Screen.SetResolution(1920, 1080, true);
        // Only the first argument is read as a size: "screen:1024x768" loses its seven-character
        // prefix, splits on 'x' and gives 1024 and 768. A "screen:" argument elsewhere is dropped
        // by the filter below but never applied.
        if (args.Length > 0 && args[0].StartsWith("screen:"))
        {
            string[] size = args[0].Substring(7).Split('x');
            Screen.SetResolution(int.Parse(size[0]), int.Parse(size[1]), true);
        }

        // Register overwrites by name, so calling Main again simply rebinds the same builders.
        SceneManager.Register("Home", BuildHome);
        SceneManager.Register("Game", BuildGame);
        // Only records the name. In the first of the 120 frames, Apply first removes every root
        // object not marked kept, including those left by an earlier Main, and then builds Home.
        // The Home behaviours wake in the second frame.
        SceneManager.LoadScene("Home");
        Engine.Run(2f);
        Print();
        foreach (string ev in args.Where(a => !a.StartsWith("screen:")))
        {
            Play(ev);
        }
    }

    /// <summary>
    /// Plays one event (click:NAME, send:NAME:METHOD[:N], meet, hit:NAME[:OBJECT]), then runs five
    /// seconds of game time and prints the screen.
    /// </summary>
    public static void Play(string ev)
    {
        Console.WriteLine("> " + ev);
        string[] part = ev.Split(':');
        GameController game = GameController.instance;
        if (part[0] == "click")
        {
            // Find ignores inactive objects, so a hidden button or one that does not exist does
            // nothing, and a cell whose Button is not interactable is skipped too.
            Button button = GameObject.Find(part[1])?.GetComponent<Button>();
            if (button != null && button.interactable)
            {
                button.onClick.Invoke();
            }
        }
        else if (part[0] == "send")
        {
            // "send:HomeController:NextChar:2" calls NextChar with a boxed 2. With no number, null
            // is passed, which Call discards for parameterless methods such as ActiveBall.
            GameObject.Find(part[1]).SendMessage(part[2], part.Length > 3 ? (object)int.Parse(part[3]) : null);
        }
        else if (part[0] == "meet")
        {
            // Sends the midpoint of the two balls; with balls at (-1.01, 2) and (1.01, 2) this is
            // (0, 2).
            game.gameObject.SendMessage("Win", (game.ball1.transform.position + game.ball2.transform.position) / 2f);
        }
        else if (part[0] == "hit")
        {
            // "hit:Switch 1:Platform 1" reports Platform 1 as the other body, while "hit:Switch 1"
            // reports ball1.
            GameObject.Find(part[1]).SendMessage("OnCollisionEnter2D", new Collision2D(part.Length > 2 ? GameObject.Find(part[2]) : game.ball1));
        }

        // 300 frames: enough for any delayed Invoke up to five seconds, and for a scene load
        // requested by the event to apply and its new objects to wake.
        Engine.Run(5f);
        Print();
    }

    static void Print()
    {
        string[] parts = scene == "Home" ? new[] { "Logo", "Home Panel", "Level Panel" } : new[] { "Win Menu", "Next", "Play" };
        // DefaultIfEmpty turns an empty match into the single entry "no panel".
        List<string> screen = new List<string> { scene, "shown: " + string.Join(", ", parts.Where(p => GameObject.Find(p) != null).DefaultIfEmpty("no panel")) };
        // Texts whose parent holds a LevelButton are the 105 cell labels and are left out;
        // FindObjectsOfType already skips texts on inactive objects.
        screen.AddRange(Object.FindObjectsOfType<Text>().Where(t => t.transform.parent?.GetComponent<LevelButton>() == null).Select(t => t.gameObject.name + " \"" + t.text + "\""));
        if (GameObject.Find("Level Panel") != null)
        {
            // A cell counts as unlocked when its lock object's own active flag is off.
            screen.Add("unlocked cells: " + Object.FindObjectsOfType<LevelButton>().Count(b => !b.levelLock.gameObject.activeSelf));
        }

        if (GameObject.Find("Button Music") != null)
        {
            // Find only returns active objects, so which of the two icon children is active shows
            // the mute state.
            screen.Add(GameObject.Find("SoundOnAu") != null ? "sound on" : "sound off");
        }

        // GetInt gives 0 for keys never saved.
        screen.Add("CurrentLevel " + PlayerPrefs.GetInt("CurrentLevel") + ", Mute " + PlayerPrefs.GetInt("Mute"));
        Console.WriteLine("[" + string.Join(" | ", screen) + "]");
    }

    static GameObject Make(string name, GameObject parent = null, bool active = true)
    {
        GameObject made = new GameObject(name);
        if (parent != null)
        {
            made.transform.SetParent(parent.transform);
        }

        // Applied after parenting; an object made active under an inactive parent still stays out
        // of Find and out of the frame loop.
        made.SetActive(active);
        return made;
    }

    static Button MakeButton(string name, GameObject parent, Action onClick, bool active = true)
    {
        Button button = Make(name, parent, active).AddComponent<Button>();
        // Binds the controller's method itself as the listener, so a click calls it directly on
        // the object made here.
        button.onClick.AddListener(onClick);
        return button;
    }

    static Image MakeFading()
    {
        Image fading = Make("Fading").AddComponent<Image>();
        // Starts fully opaque; the tests expect the Game scene's fade to end inactive with alpha
        // near 0.
        fading.color = new Color(0f, 0f, 0f, 1f);
        return fading;
    }

    static void BuildHome()
    {
        scene = "Home";
        Make("LeaderboardController").AddComponent<LeaderboardController>();
        Make("DataSetting").AddComponent<DataSetting>();
        Make("NativeShare").AddComponent<NativeShare>();
        Image fading = MakeFading();
        GameObject logo = Make("Logo");
        GameObject homePanel = Make("Home Panel");
        GameObject buttons = Make("Buttons", homePanel);
        GameObject music = Make("Button Music", buttons);
        music.AddComponent<Button>();
        Make("SoundOnAu", music);
        Make("SoundOffAu", music);

        // Made inactive, so LevelManager and every LevelButton under it are not woken until the
        // panel is shown.
        GameObject levelPanel = Make("Level Panel", null, false);
        LevelManager levelManager = levelPanel.AddComponent<LevelManager>();
        levelManager.levelList = new List<LevelManager.Level>();
        levelManager.blueImage = new Sprite { name = "blue" };
        levelManager.pinkImage = new Sprite { name = "pink" };
        levelManager.panelLevel = Make("Grid", levelPanel);
        GameObject board = null;
        // A new board starts at i = 1, 16, 31 … 91, and i / 15 + 1 names them 1 to 7 (i = 91 gives
        // 7). Each cell is named "Cell i", which is the name click events use.
        for (int i = 1; i <= 105; i++)
        {
            // Seven boards of fifteen cells, the grid's pages.
            board = i % 15 == 1 ? Make("LevelBoard " + (i / 15 + 1), levelManager.panelLevel) : board;
            GameObject cell = Make("Cell " + i, board);
            cell.AddComponent<Button>();
            LevelButton levelButton = cell.AddComponent<LevelButton>();
            levelButton.levelColor = cell.AddComponent<Image>();
            levelButton.levelText = Make("Cell " + i + " Text", cell).AddComponent<Text>();
            levelButton.levelLock = Make("Cell " + i + " Lock", cell).AddComponent<Image>();
        }

        // Every field is set here, before the first frame, so HomeController's Awake and Start
        // find them filled.
        HomeController home = Make("HomeController").AddComponent<HomeController>();
        home.homePanel = homePanel;
        home.levelManager = levelPanel;
        home.logo = logo;
        home.fading = fading;
        home.buttons = buttons;
        home.listLevel = levelManager.panelLevel;
        // Lives under the inactive Level Panel, so "click:Home" only reaches it while the grid is
        // shown.
        home.buttonHome = MakeButton("Home", levelPanel, home.HomeClick).gameObject;
        MakeButton("Play", buttons, home.PlayClick);
        MakeButton("Rate", buttons, home.RateClick);
        MakeButton("Share", buttons, home.ShareClick);
        MakeButton("More", buttons, home.MoregameClick);
        MakeButton("Leaderboard", buttons, home.LBClick);
        // Made last, so its Start comes after HomeController's, as the engine's order may have it.
        GameObject audioObject = Make("AudioController");
        AudioController audio = audioObject.AddComponent<AudioController>();
        audio.sound = audioObject.AddComponent<AudioSource>();
        // The music clip is kept apart from listAudioClip; the tests expect MusicPlay to play it.
        audio.sound.clip = new AudioClip { name = "music" };
        string[] clips = { "click", "win", "one star", "two stars", "three stars", "coin", "game over" };
        // The tests check that each sound method plays the clip with its own name, so this order
        // matters to them.
        audio.listAudioClip = clips.Select(c => new AudioClip { name = c }).ToArray();
    }

    static void BuildGame()
    {
        scene = "Game";
        // Made first, so its Awake and Start run before those of every other behaviour in this
        // scene.
        GameController game = Make("GameController").AddComponent<GameController>();
        game.ball1 = Make("Ball 1");
        game.ball2 = Make("Ball 2");
        foreach (GameObject ball in new[] { game.ball1, game.ball2 })
        {
            ball.tag = "Ball";
            // Balls start kinematic; the tests expect ActiveBall to turn them dynamic.
            ball.AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Kinematic;
        }

        game.levelMax = 105;
        // Index i - 1 holds level i; for level 65 ball1 starts at (-1.65, 2) and ball2 at (1.65,
        // 2).
        game.posBall1 = Enumerable.Range(1, 105).Select(i => new Vector3(-1f - i * 0.01f, 2f)).ToArray();
        game.posBall2 = Enumerable.Range(1, 105).Select(i => new Vector3(1f + i * 0.01f, 2f)).ToArray();
        GameObject layouts = Make("Layouts");
        game.levelList = new GameObject[105];
        game.listPlatformSleep = new GameObject[105];
        for (int i = 0; i < 105; i++)
        {
            // Every layout starts inactive; the tests expect only the current level's layout to be
            // shown.
            game.levelList[i] = Make("Layout " + (i + 1), layouts, false);
            game.listPlatformSleep[i] = Make("Platform " + (i + 1), game.levelList[i]);
            game.listPlatformSleep[i].AddComponent<Rigidbody2D>().bodyType = RigidbodyType2D.Static;
            SwitchController switchController = Make("Switch " + (i + 1), game.levelList[i]).AddComponent<SwitchController>();
            switchController.laze = Make("Laser " + (i + 1), game.levelList[i]);
            // The switch and laser sit one unit below their layout. The tests expect a ball hit to
            // lower the switch by 0.5, to -1.5.
            switchController.transform.localPosition = new Vector3(0f, -1f);
            switchController.laze.transform.localPosition = new Vector3(0.5f, -1f);
        }

        // The win menu and its Next and Play buttons start hidden.
        game.winMenu = Make("Win Menu", null, false);
        game.passText = Make("Pass Text", game.winMenu).AddComponent<Text>();
        game.nextLevel = MakeButton("Next", game.winMenu, game.Next, false);
        game.buttonPlay = MakeButton("Play", game.winMenu, game.Replay, false).gameObject;
        MakeButton("Menu Replay", game.winMenu, game.Replay);
        MakeButton("Menu Home", game.winMenu, game.HomeClick);
        game.fading = MakeFading();
        game.loveParticle = Make("Particle").AddComponent<ParticleSystem>();
        game.levelsPanel = Make("Levels Panel");
        game.levelText = Make("Level Text", game.levelsPanel).AddComponent<Text>();
        // These sit at the root, so they can be found for as long as the Game scene stands.
        game.buttonHome = MakeButton("Home", null, game.HomeClick).gameObject;
        game.buttonReplay = MakeButton("Replay", null, game.Replay).gameObject;
        game.disableDraw = Make("Disable Draw");
        MakeButton("Rank", null, game.RankClick);
        MakeButton("Share", null, game.ShareClick);
        Make("NativeShare").AddComponent<NativeShare>();
    }
}
