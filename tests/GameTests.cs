/*
 * Plays the game the way the console does, through Program.Boot and Program.Command, and checks
 * what is active, the prefs, the time scale and Engine.log. Every test starts with Play, which
 * wipes Engine's static state and builds a scene with the chosen prefs. Time moves only in 1/30 s
 * frames, from Engine.Run and the touch command, so each duration below is a frame count, and
 * Invoke delays count scaled time.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using UnityStandardAssets.Characters.ThirdPerson;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

// The engine stand-in is static state, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class GameTests
{
    /// <summary>A fresh process with prefs set, then the scene as the start builds it, started.</summary>
    static void Play(string scene, int level = 0, int unlock = 0, int sound = 0)
    {
        // The prefs are set after the wipe and before Boot, so the scenes' scripts find them when
        // they run.
        Engine.Reset();
        PlayerPrefs.SetInt("levelSelected", level);
        PlayerPrefs.SetInt("unlock", unlock);
        PlayerPrefs.SetInt("Sound", sound);
        Program.Boot();
        if (scene != "MainMenu") Engine.Load(scene);
        // Two frames: the first calls Start on the active behaviours, then Update.
        Engine.Run(0.05f);
    }

    static void Do(string command) => Program.Command(command);
    /// <summary>
    /// Find sees only objects active in the hierarchy, so anything under a hidden parent counts as
    /// not shown.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;
    static T Get<T>(string name) => GameObject.Find(name).GetComponent<T>();
    static LevelManager Manager => Object.FindObjectOfType<LevelManager>();

    /// <summary>
    /// Every wave names its enemies Enemy0 to Enemy9, and Find takes the first active match, so
    /// this hits the one active wave.
    /// </summary>
    static void KnockDownWave()
    {
        for (int k = 0; k < 10; k++) Do("hit Enemy" + k);
    }

    [Theory]
    [InlineData(0, false, "SoundOn")]
    [InlineData(1, true, "SoundOff")]
    public void MenuStartAppliesSoundPref(int sound, bool muted, string sprite)
    {
        Play("MainMenu", sound: sound);
        Assert.Equal(muted, Get<AudioSource>("Music").mute);
        Assert.Equal(sprite, Get<Image>("Sound").sprite.name);
    }

    [Fact]
    public void SoundToggleFlipsAndBack()
    {
        Play("MainMenu");
        Do("click Sound");
        Assert.Equal(1, PlayerPrefs.GetInt("Sound"));
        Assert.True(Get<AudioSource>("Music").mute);
        Assert.Equal("SoundOff", Get<Image>("Sound").sprite.name);
        Do("click Sound");
        Assert.Equal(0, PlayerPrefs.GetInt("Sound"));
        Assert.False(Get<AudioSource>("Music").mute);
        Assert.Equal("SoundOn", Get<Image>("Sound").sprite.name);
    }

    [Fact]
    public void LevelSelectionOpensAndUnlocks()
    {
        Play("MainMenu", unlock: 2);
        Do("click Play");
        // Run(0.9) is 27 frames and Run(0.1) is 3, since 3 − 0.001 rounds up to 3, so the panels
        // swap by frame 30, one second after the click.
        Engine.Run(0.9f);
        Assert.True(Shown("HomePanel"));
        Engine.Run(0.1f);
        Assert.True(Shown("LevelSelectionPanel"));
        Assert.False(Shown("HomePanel"));
        Assert.True(Shown("Curtains"));
        Engine.Run(1);
        Assert.False(Shown("Curtains"));
        Assert.Equal(new[] { true, true, true, false }, Enumerable.Range(0, 4).Select(i => Get<Button>("Level" + i).interactable));

        // An unlock beyond the last button, here 15, opens all ten.
        Play("MainMenu", unlock: 15);
        Do("click Play");
        Engine.Run(1);
        Assert.All(Enumerable.Range(0, 10), i => Assert.True(Get<Button>("Level" + i).interactable));
    }

    [Fact]
    public void BackReturnsHome()
    {
        Play("MainMenu");
        Do("click Play");
        Engine.Run(1);
        Do("click Back");
        Assert.True(Shown("HomePanel"));
        Assert.False(Shown("LevelSelectionPanel"));
    }

    [Fact]
    public void ChoosingALevelLoadsIt()
    {
        Play("MainMenu", unlock: 3);
        Do("click Play");
        Engine.Run(1);
        Do("click Level3");
        Assert.Equal(3, PlayerPrefs.GetInt("levelSelected"));
        Assert.True(Shown("LoadingScreen"));
        // The scene changes at the end of a frame, so frames must run before Level1 is the scene.
        Engine.Run(0.05f);
        Assert.Equal("Level1", Engine.scene);
        Assert.True(Shown("Enemies3"));
    }

    [Fact]
    public void RateAndAddressOpenTheirLinks()
    {
        Play("MainMenu");
        Do("click Rate");
        Do("click More");
        // The menu's links are logged in click order; the level's Rate button is expected to use
        // another link form with the same identifier.
        Assert.Equal(new[] { "open https://play.google.com/store/apps/details?id=com.example.bullarena",
            "open " + Program.MoreGamesUrl }, Engine.log.Where(l => l.StartsWith("open")));
        Play("Level1");
        Do("click Rate");
        Assert.Equal("open market://details?id=com.example.bullarena", Engine.log.Last());
    }

    [Fact]
    public void ShareTakesScreenshotAndOpensChooserOncePerFocus()
    {
        Play("Level1");
        Do("click Share");
        Assert.False(Shown("Canvas"));
        Assert.False(Shown("SharePanel"));
        Engine.Run(2);
        Assert.Contains("screenshot screenshot.png at 2x", Engine.log);
        Assert.Contains(Engine.log, l => l.Contains("createChooser(android.content.Intent, Download") && l.Contains("id=com.example.bullarena"));
        Assert.Contains("android: android.net.Uri.parse(file://" + System.IO.Path.Combine(Application.persistentDataPath, "screenshot.png") + ")", Engine.log);
        // AndroidJavaObject answers each call with an object named after the member, so the URI
        // from Uri.parse is logged as parse.
        Assert.Contains("android: android.content.Intent.putExtra(EXTRA_STREAM, parse)", Engine.log);
        // startActivity takes the focus away through Engine.Focus(false), and the canvas stays
        // hidden until focus returns.
        Assert.Equal("android: currentActivity.startActivity(createChooser)", Engine.log.Last());
        Assert.False(Shown("Canvas"));
        Do("focus true");
        Engine.Run(0.05f);
        Assert.True(Shown("Canvas"));
        Assert.False(Shown("SharePanel"));

        // In the menu, a second Share before focus returns takes no screenshot; after focus true,
        // the next Share takes one.
        Play("MainMenu");
        Do("click Share");
        Engine.Run(2);
        Do("click Share");
        Engine.Run(2);
        Assert.Single(Engine.log, l => l.StartsWith("screenshot"));
        Do("focus true");
        Engine.Run(0.05f);
        Do("click Share");
        Engine.Run(2);
        Assert.Equal(2, Engine.log.Count(l => l.StartsWith("screenshot")));
    }

    [Theory]
    [InlineData(3, "0/10", true, 0)]
    [InlineData(9, "0/40", false, 1)]
    public void LevelStartKeepsOnlyTheChosenGroup(int level, string killText, bool next, int sound)
    {
        Play("Level1", level, sound: sound);
        Assert.Equal(sound == 1, Get<AudioSource>("Music").mute);
        // The other nine groups are destroyed, not just hidden.
        Assert.Equal(new[] { "Enemies" + level }, Engine.roots.Select(g => g.name).Where(n => n.StartsWith("Enemies")));
        Assert.True(Shown("Enemies" + level));
        Assert.Equal(next, Manager.nextBtn.activeSelf);
        Assert.Equal(killText, Get<Text>("KillText").text);
    }

    [Theory]
    [InlineData(-1f, -2.5f, 0.45f, 0.3f)]
    [InlineData(0.3f, 4.5f, 0.25f, 0.3f)]
    [InlineData(0.5f, 12.5f, 0.25f, 0.5f)]
    [InlineData(1f, 25f, 0.15f, 1f)]
    public void DrivingFollowsTheSpeedBands(float axis, float metresPerSecond, float delay, float volume)
    {
        Play("Level1");
        CrossPlatformInputManager.SetAxis("Vertical", axis);
        Engine.Run(1);
        Assert.Equal(metresPerSecond, Get<Transform>("Bull").position.z, 2);
        Assert.Equal(axis, Get<Animator>("Bull").floats["Speed"]);
        Assert.Equal(delay, Get<AnimalCharacterController>("Bull").delaySound);
        Assert.Equal(volume, Get<AudioSource>("Bull").volume);
    }

    [Fact]
    public void DragTurnsThenEasesOut()
    {
        Play("Level1");
        // A 20-pixel drag in one frame turns the bull 10 degrees; the next frame with the finger
        // still adds 9 more.
        Do("touch down 100");
        Do("touch move 120");
        Assert.Equal(10, Get<Transform>("Bull").eulerAngles.y, 3);
        Do("touch move 120");
        Assert.Equal(19, Get<Transform>("Bull").eulerAngles.y, 3);
    }

    [Fact]
    public void FootEventsPlayPacedStepsAndShowDust()
    {
        Play("Level1");
        Do("event EnableFrondFootLeftParticles");
        Do("event EnableBackFootRightParticles");
        // Two foot events at the same instant play one step sound but show both dusts; a step 9
        // frames later plays again.
        Assert.Single(Engine.log, l => l.StartsWith("sound Step"));
        Assert.True(Shown("FrontLeftDust"));
        Assert.True(Shown("BackRightDust"));
        Engine.Run(0.3f);
        Do("event EnableFrondFootRightParticles");
        Assert.Equal(2, Engine.log.Count(l => l.StartsWith("sound Step")));
        Engine.Run(0.3f);
        // Dust hides 0.5 s after it shows: at 0.6 s the front-left one is gone, while the
        // front-right one, shown at 0.3 s, stays.
        Assert.False(Shown("FrontLeftDust"));
        Assert.True(Shown("FrontRightDust"));
    }

    [Fact]
    public void HitCountsOnceSlowsTimeAndPushesEveryTime()
    {
        Play("Level1");
        var enemy = GameObject.Find("Enemy0");
        Do("hit Enemy0");
        Assert.Equal("1/10", Get<Text>("KillText").text);
        Assert.Equal(0.2f, Time.timeScale);
        Assert.True(enemy.transform.GetChild(0).gameObject.activeSelf);
        Assert.True(enemy.GetComponent<AICharacterControl>().killed);
        Assert.True(enemy.GetComponent<NavMeshAgent>().isStopped);
        Assert.Contains("sound Hit at volume 1", Engine.log);
        // At scale 0.2, Run(2.4)'s 72 frames advance Time.clock, which Invoke delays count, by 72
        // × 0.2 / 30 = 0.48 s; 6 more frames take it to 0.52 s, past the slowMotionTime of 0.5.
        Engine.Run(2.4f);
        Assert.Equal(0.2f, Time.timeScale);
        Engine.Run(0.2f);
        Assert.Equal(1, Time.timeScale);

        Do("hit Enemy0");
        Assert.Equal("1/10", Get<Text>("KillText").text);
        Assert.Equal(1, Time.timeScale);
        // Rigidbody.force sums every push, so 2000 covers both hits, while the kill counts only
        // once.
        Assert.Equal(2000, enemy.GetComponent<Rigidbody>().force.y);
        Assert.Equal(new[] { "death", "death" }, enemy.GetComponent<Animator>().triggers);

        // With its agent disabled, the enemy still counts as a kill, but the agent is not stopped.
        Get<NavMeshAgent>("Enemy1").enabled = false;
        Do("hit Enemy1");
        Assert.Equal("2/10", Get<Text>("KillText").text);
        Assert.False(Get<NavMeshAgent>("Enemy1").isStopped);
    }

    [Fact]
    public void WavesSwitchAfterTheirKills()
    {
        Play("Level1", 4);
        KnockDownWave();
        // The second wave takes over between frames 117 and 123 after the last kill.
        Engine.Run(3.9f);
        Assert.True(Shown("Wave0"));
        Assert.False(Shown("Wave1"));
        Engine.Run(0.2f);
        Assert.False(Shown("Wave0"));
        Assert.True(Shown("Wave1"));

        Play("Level1", 9);
        for (int w = 1; w <= 3; w++)
        {
            KnockDownWave();
            Engine.Run(4.1f);
            Assert.True(Shown("Wave" + w));
        }
        // Finished waves are destroyed, so only Wave3 is left, with 30 of 40 kills.
        Assert.Equal(new[] { "Wave3" }, GameObject.Find("Enemies9").children.Select(g => g.name));
        Assert.Equal("30/40", Get<Text>("KillText").text);
    }

    [Fact]
    public void CompletingTheHighestLevelUnlocksTheNext()
    {
        Play("Level1", 1, unlock: 1);
        KnockDownWave();
        // The complete panel comes between 3.4 and 3.6 s of frames and stops time; finishing level
        // 1 with unlock already at 3 leaves it at 3.
        Engine.Run(3.4f);
        Assert.False(Manager.gameCompletePanel.activeSelf);
        Engine.Run(0.2f);
        Assert.True(Shown("GameCompletePanel"));
        Assert.Equal(0, Time.timeScale);
        Assert.Equal(2, PlayerPrefs.GetInt("unlock"));

        Play("Level1", 1, unlock: 3);
        KnockDownWave();
        Engine.Run(4);
        Assert.True(Shown("GameCompletePanel"));
        Assert.Equal(3, PlayerPrefs.GetInt("unlock"));
    }

    [Fact]
    public void CameraButtonCyclesFourCameras()
    {
        Play("Level1");
        for (int press = 1; press <= 4; press++)
        {
            Do("click Camera");
            // Press n shows only camera n mod 4, so the fourth press returns to Camera0.
            Assert.Equal(Enumerable.Range(0, 4).Select(i => i == press % 4), Manager.cameras.Select(c => c.gameObject.activeSelf));
        }
    }

    [Fact]
    public void PauseHoldsPendingInvokesUntilResume()
    {
        Play("Level1");
        Do("hit Enemy0");
        Do("click Pause");
        Assert.True(Shown("PausePanel"));
        // With time scale 0, deltaTime and Time.clock stand still, so the hit effect stays up
        // through 5 s of frames and hides only within 33 frames after Resume.
        Engine.Run(5);
        Assert.Equal(0, Time.timeScale);
        Assert.True(Shown("HitEffect"));
        Do("click Resume");
        Assert.False(Shown("PausePanel"));
        Assert.Equal(1, Time.timeScale);
        Engine.Run(1.1f);
        Assert.False(Shown("HitEffect"));
    }

    [Theory]
    [InlineData("Next", "Level1", 3)]
    [InlineData("Restart", "Level1", 2)]
    [InlineData("Home", "MainMenu", 2)]
    public void FinishedLevelGoesOnRestartsOrGoesHome(string button, string scene, int level)
    {
        Play("Level1", 2, unlock: 2);
        KnockDownWave();
        Engine.Run(4);
        Do("click " + button);
        Assert.Equal(1, Time.timeScale);
        Assert.True(Shown("LoadingScreen"));
        // Next raises levelSelected from 2 to 3; Restart and Home keep 2.
        Assert.Equal(level, PlayerPrefs.GetInt("levelSelected"));
        Engine.Run(0.05f);
        Assert.Equal(scene, Engine.scene);
        // The new scene builds its own hidden loading screen.
        Assert.False(Shown("LoadingScreen"));
    }
}
