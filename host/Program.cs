// The start: does the engine's part for the game's scripts. It builds the scenes "MainMenu" and
// "Level1" in code, wired as the scripts' fields name them, and plays them from typed commands.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;

public static class Program
{
    public const string MoreGamesUrl = "https://example.com/more-games";

    /// <summary>Waves of ten enemies for each level 0..9.</summary>
    static readonly int[] levelWaves = { 1, 1, 1, 1, 2, 2, 3, 3, 3, 4 };

    /// <summary>
    /// Reads commands until standard input ends; a failing command prints one error line and the
    /// loop goes on with the next.
    /// </summary>
    public static void Main()
    {
        Boot();
        for (string line; (line = Console.ReadLine()) != null;)
        {
            try
            {
                Command(line);
            }
            catch (Exception e)
            {
                // Engine.Call runs behaviour methods by reflection, which wraps whatever they
                // throw, so the inner exception's message is the one that describes the failure.
                Console.WriteLine("error: " + line + ": " + (e.InnerException ?? e).Message);
            }
        }
    }

    /// <summary>
    /// Scene builders are registered by name because Engine.Load and the end-of-frame scene change
    /// look them up in Engine.scenes. Load only builds the scene and sends OnEnable; Start waits
    /// for the first Engine.Frame.
    /// </summary>
    public static void Boot()
    {
        // Set before any scene is built; the tests expect this identifier in the links that the
        // Rate and Share buttons produce.
        Application.identifier = "com.example.bullarena";
        Engine.scenes["MainMenu"] = MainMenu;
        Engine.scenes["Level1"] = Level1;
        Engine.Load("MainMenu");
        Engine.Focus(true);
    }

    public static void Command(string line)
    {
        // A blank line splits to nothing, so FirstOrDefault is null and the null case ignores it.
        // A missing argument makes words[1] throw, and Main reports that.
        var words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
        switch (words.FirstOrDefault())
        {
            case "click":
                // Find sees only objects active in the hierarchy, so a button on a hidden panel
                // counts as not on screen.
                var button = GameObject.Find(words[1])?.GetComponent<Button>();
                if (button == null) Console.WriteLine("no button " + words[1] + " on screen");
                else if (!button.interactable) Console.WriteLine(words[1] + " is not interactable");
                else button.onClick();
                break;
            case "axis":
                // No frame runs here; the axis stays set and takes effect on the next wait or
                // touch.
                CrossPlatformInputManager.SetAxis("Vertical", Number(words[1]));
                break;
            // Any other touch word falls through to the default case as an unknown command.
            case "touch" when words[1] is "down" or "move" or "up":
                if (words[1] != "up") Input.mousePosition = new Vector3(Number(words[2]), 0, 0);
                // Engine.Frame clears buttonDown and buttonUp at its end, so each lasts one frame,
                // while buttonHeld stays true from down until up.
                Input.buttonDown = words[1] == "down";
                Input.buttonHeld = words[1] != "up";
                Input.buttonUp = words[1] == "up";
                Engine.Frame(1 / 30f);
                break;
            case "event":
                // SendMessage throws when no behaviour on the Bull has the named method, and Main
                // prints that.
                GameObject.Find("Bull").SendMessage(words[1]);
                break;
            case "hit":
                var enemy = GameObject.Find(words[1]) ?? throw new ArgumentException("no " + words[1] + " on screen");
                // Nothing collides here, so the hit is delivered as the trigger call the head
                // would get, with the enemy's Collider as its argument.
                GameObject.Find("Head").SendMessage("OnTriggerEnter", enemy.GetComponent<Collider>());
                break;
            case "focus":
                Engine.Focus(bool.Parse(words[1]));
                break;
            case "wait":
                // Seconds round up to whole 1/30 s frames: 0.05 s is 1.5 frames and becomes 2, and
                // 1 s stays 30 because of the 0.001 allowance.
                Engine.Run(Number(words[1]));
                break;
            case "show":
                Show();
                break;
            case null:
                break;
            default:
                throw new ArgumentException("unknown command");
        }
    }

    static float Number(string word) => float.Parse(word, CultureInfo.InvariantCulture);

    static void Show()
    {
        Console.WriteLine($"scene {Engine.scene}, time scale {Time.timeScale}, Sound {PlayerPrefs.GetInt("Sound")}, " +
            $"unlock {PlayerPrefs.GetInt("unlock")}, levelSelected {PlayerPrefs.GetInt("levelSelected")}");
        foreach (var g in Engine.All())
        {
            string line = g.name;
            // Two spaces per ancestor: an enemy under its wave and its level group gets four.
            for (var p = g.parent; p != null; p = p.parent) line = "  " + line;
            foreach (var c in g.components)
            {
                // Each component adds at most one note, from the first arm that matches. An Image
                // without a sprite, an unmuted AudioSource, a Rigidbody without upward force and
                // any other component add nothing.
                line += c switch
                {
                    Text t => $" \"{t.text}\"",
                    Image { sprite: not null } i => " sprite " + i.sprite,
                    Button b => b.interactable ? " [button]" : " [locked]",
                    AudioSource { mute: true } => " muted",
                    AnimalCharacterController => $" at {g.transform.position} heading {g.transform.eulerAngles.y:0.#}",
                    Animator a => string.Concat(a.floats.Select(f => $" {f.Key} {f.Value:0.##}").Concat(a.triggers.Select(t => " " + t))),
                    Rigidbody { force.y: > 0 } r => " pushed " + r.force,
                    _ => "",
                };
            }
            Console.WriteLine(line);
        }
    }

    /// <summary>
    /// The constructor already links the object under its parent or into Engine.roots. SetActive
    /// sends no OnEnable for a new object, which is either already active or stays inactive, so a
    /// builder's scripts get OnEnable from Engine.Load's pass after the builder returns.
    /// </summary>
    static GameObject Add(string name, GameObject parent = null, bool active = true)
    {
        var g = new GameObject(name, parent);
        g.SetActive(active);
        return g;
    }

    /// <summary>
    /// The click command calls onClick with no arguments, so script methods are bound as
    /// parameterless actions.
    /// </summary>
    static GameObject AddButton(string name, GameObject parent, Action onClick)
    {
        var g = Add(name, parent);
        g.AddComponent<Image>();
        g.AddComponent<Button>().onClick = onClick;
        return g;
    }

    /// <summary>An inactive effect that hides itself again after time seconds.</summary>
    static GameObject AddEffect(string name, GameObject parent, float time)
    {
        var g = Add(name, parent, false);
        g.AddComponent<DisableGameObject>().time = time;
        return g;
    }

    static void MainMenu()
    {
        var menu = Add("MainMenu").AddComponent<MainMenuManager>();
        var share = Add("ShareButton").AddComponent<ShareButton>();
        Add("Music").AddComponent<AudioSource>();
        menu.homePanel = Add("HomePanel");
        // The level selection panel and the loading screen start hidden, so their behaviours get
        // neither OnEnable nor Start until they are shown.
        menu.levelSelectionPanel = Add("LevelSelectionPanel", null, false);
        menu.LoadingScreenPanel = Add("LoadingScreen", null, false);
        menu.curtions = Add("Curtains");
        menu.SoundOn = new Sprite { name = "SoundOn" };
        menu.SoundOff = new Sprite { name = "SoundOff" };
        AddButton("Play", menu.homePanel, menu.OpenLevelSelectionPanel);
        menu.sound = AddButton("Sound", menu.homePanel, menu.SondONOFF);
        AddButton("Rate", menu.homePanel, menu.RateUs);
        AddButton("Share", menu.homePanel, menu.Share);
        AddButton("More", menu.homePanel, () => share.OpenURLFunction(MoreGamesUrl));
        var levels = menu.levelSelectionPanel.AddComponent<LevelLockedAndUnlocked>();
        // Each lambda's i is its own Select argument, so every button loads its own index.
        levels.LevelsButton = Enumerable.Range(0, 10).Select(i => AddButton("Level" + i, menu.levelSelectionPanel, () => menu.LoadLevel(i))).ToArray();
        // All levels start locked; the tests expect that opening the panel unlocks levels 0 up to
        // the unlock pref.
        foreach (var b in levels.LevelsButton) b.GetComponent<Button>().interactable = false;
        AddButton("Back", menu.levelSelectionPanel, menu.OpenHomePanel);
    }

    /// <summary>
    /// Builds all ten enemy groups every time; the tests expect only the group for the
    /// levelSelected pref to remain once the level starts.
    /// </summary>
    static void Level1()
    {
        var manager = Add("LevelManager").AddComponent<LevelManager>();
        Add("Music").AddComponent<AudioSource>();
        manager.cameras = Enumerable.Range(0, 4).Select(i => Add("Camera" + i, null, i == 0).AddComponent<Camera>()).ToArray();
        var canvas = Add("Canvas");
        var killText = Add("KillText", canvas).AddComponent<Text>();
        manager.PausedPannel = Add("PausePanel", null, false);
        manager.gameCompletePanel = Add("GameCompletePanel", null, false);
        manager.loadingScreenPanel = Add("LoadingScreen", null, false);
        var share = Add("ShareButton").AddComponent<ShareButton>();
        share.gameplayCanvas = canvas;
        share.CanvasShareObj = Add("SharePanel");
        AddButton("Camera", canvas, manager.ChangeCamera);
        AddButton("Pause", canvas, manager.GamePaused);
        AddButton("Share", canvas, share.ShareBtnPress);
        AddButton("Rate", canvas, share.RateUs);
        AddButton("Resume", manager.PausedPannel, manager.GameResume);
        manager.nextBtn = AddButton("Next", manager.gameCompletePanel, manager.NextLevel);
        AddButton("Restart", manager.gameCompletePanel, manager.RestartLevel);
        AddButton("Home", manager.gameCompletePanel, manager.BackToHomeFunction);

        // The group index is the level, and each group holds waves × 10 enemies with only Wave0
        // active, so level 9 gets Wave0 to Wave3 and 40 enemies.
        manager.levelSelectedEnemies = levelWaves.Select((waves, level) =>
        {
            var group = Add("Enemies" + level, null, false);
            for (int w = 0; w < waves; w++)
            {
                var wave = Add("Wave" + w, group, w == 0);
                for (int k = 0; k < 10; k++)
                {
                    var enemy = Add("Enemy" + k, wave);
                    enemy.tag = "Enemy";
                    // Added before any other child, so it is child 0, which the tests reach
                    // through GetChild(0).
                    AddEffect("HitEffect", enemy, 1);
                    enemy.AddComponent<Collider>();
                    enemy.AddComponent<AICharacterControl>();
                    enemy.AddComponent<Rigidbody>();
                    enemy.AddComponent<Animator>();
                    enemy.AddComponent<NavMeshAgent>();
                }
            }
            return group;
        }).ToArray();

        var bull = Add("Bull");
        var controller = bull.AddComponent<AnimalCharacterController>();
        bull.AddComponent<AudioSource>();
        bull.AddComponent<Animator>();
        controller.footSteps = new[] { new AudioClip { name = "Step1" }, new AudioClip { name = "Step2" }, new AudioClip { name = "Step3" } };
        controller.frontFootLeftParticles = AddEffect("FrontLeftDust", bull, 0.5f);
        controller.frontFootRightParticles = AddEffect("FrontRightDust", bull, 0.5f);
        controller.backFootLeftParticles = AddEffect("BackLeftDust", bull, 0.5f);
        controller.backFootRightParticles = AddEffect("BackRightDust", bull, 0.5f);

        // A child of Bull, so it shows only while the bull does, and the hit command finds it by
        // this name.
        var head = Add("Head", bull);
        head.AddComponent<AudioSource>();
        var headHit = head.AddComponent<HeadHit>();
        headHit.enemyKilledText = killText;
        headHit.levelSelectedEnemies = levelWaves.Select(waves => waves * 10).ToArray();
        headHit.slowMotionTime = 0.5f;
        headHit.timeScaleSpeed = 0.2f;
        headHit.leveleManager = manager;
        headHit.hitSoundEffect = new AudioClip { name = "Hit" };
        // Only groups 4 to 9 become entries, so entry 0 is level 4; each entry copies the group's
        // wave objects as they were built.
        headHit.levelWave = manager.levelSelectedEnemies.Skip(4).Select(g => new HeadHit.Waves { wave = g.children.ToArray() }).ToArray();
    }
}
