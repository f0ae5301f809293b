/*
 * Drives whole levels through the shared Host clock and checks the game flow around crashes,
 * checkpoints, finishing, best times, the pause menu and the posted play log. Menu finds the pause
 * menu by its clone name, Click fires one of its buttons directly, and Status reads the saved
 * completion status. The tests below treat that status as 0 for no valid time, 1 for a time slower
 * than the target and 2 for one within it. Tests that change shared level data or the HTTP proxy
 * restore it in a finally block.
 */
using System.IO;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class FlowTests
{
    static GameObject Menu()
    {
        return GameObject.Find("PauseMenu(Clone)");
    }

    static void Click(string button)
    {
        // FindChild takes a path under the menu, and Invoke runs the button's listeners at once
        // with no UI event. Callers step one frame afterwards before checking the scene the click
        // leads to.
        Menu().transform.FindChild(button).GetComponent<Button>().onClick.Invoke();
    }

    static int Status(string scene = "Level_001")
    {
        return GameFlowManager.Instance.LevelCompleteStatus(scene);
    }

    /// <summary>
    /// A 2 s burst from checkpoint 0 coasts to rest in the target; returns the level time.
    /// </summary>
    static float Finish(bool crash_first = false)
    {
        // With crash_first, the first ship flies without thrust and must collide within 3 s. The
        // finishing ship is then a respawn, and the returned level time includes the crash and the
        // wait.
        if (crash_first)
        {
            Play.UntilShip();
            Assert.True(Host.RunUntil(() => Program.Ship().HasCollided, 3));
        }
        Play.UntilShip();
        Host.SetAxis("Fire1", 1);
        Host.Run(2);
        Host.SetAxis("Fire1", 0);
        Assert.True(Host.RunUntil(() => Menu() != null, 5));
        // The menu starts with the next frame.
        Host.Step(1 / 60.0f);
        return GameFlowManager.Instance.LevelTime;
    }

    static void Pause()
    {
        Host.PressButton("Cancel");
        Host.Run(0.1f);
    }

    [Fact]
    public void CrashSlowMotionAndRespawn()
    {
        Play.Load("Level_001");
        PlayerController ship = Play.UntilShip();
        Assert.True(Host.RunUntil(() => ship.HasCollided, 2));
        // This is taken before the next frame, so the respawn delay checked below runs from the
        // frame of the collision.
        float crashed_at = Time.time;
        // A post that fails at once may end within the next frame.
        Assert.NotNull(GameObject.Find("LogEntryPoster"));
        Host.Step(1 / 60.0f);
        AudioSource[] audio = ship.GetComponents<AudioSource>();
        // The second and third AudioSource components on the ship both play after the crash; the
        // test depends on their order on the ship.
        Assert.True(audio[1].isPlaying && audio[2].isPlaying);
        Assert.NotNull(GameObject.Find("LevelImpactParticles(Clone)"));
        Assert.True(ship.transform.FindChild("PlayerShipSmokeParticles").GetComponent<ParticleSystem>().isPlaying);
        Assert.True(Play.Find<ScreenShakeController>("ScreenShakeControl").Current.magnitude > 0);
        // The slow motion holds at 0.15 for at least 0.25 s and has begun to rise by 0.75 s after
        // the crash.
        Assert.Equal(0.15f, Time.timeScale, 3);
        Host.Run(0.25f);
        Assert.Equal(0.15f, Time.timeScale, 3);
        Host.Run(0.5f);
        Assert.True(Time.timeScale > 0.16f);

        // The crashed ship may take up to 10 s to be destroyed, but the delay itself must come to
        // about 2 s of Time.time.
        Assert.True(Host.RunUntil(() => ship == null, 10));
        Assert.InRange(Time.time - crashed_at, 1.95f, 2.1f);
        Assert.True(Play.UntilShip().transform.position.magnitude < 1);
    }

    [Fact]
    public void Checkpoints()
    {
        Play.Load("Level_001", () =>
        {
            // The 30 by 2 box centred at (0, 40) spans x -15 to 15 and y 39 to 41, across the
            // straight climb from the spawn.
            GameObject gate = Scenes.Make("Gate", null, typeof(BoxCollider2D), typeof(PlayerSpawnCheckpointTrigger));
            gate.transform.position = new Vector3(0, 40, 0);
            gate.GetComponent<BoxCollider2D>().size = new Vector2(30, 2);
            gate.GetComponent<BoxCollider2D>().isTrigger = true;
        });
        int raised = 0;
        // Subscribed after loading; raised must end at exactly 1, so passing the gate fires
        // CheckpointPassed once.
        Play.Find<PlayerSpawnCheckpointTrigger>("Gate").CheckpointPassed += () => raised++;
        Play.UntilShip();
        Host.SetAxis("Fire1", 1);
        Assert.True(Host.RunUntil(() => GameFlowManager.Instance.ActiveCheckpointID == 1, 5));
        Assert.Equal(1, raised);
        // Once checkpoint 1 is active, the level's Checkpoint1 object has its collider and
        // particle emission switched off.
        GameObject checkpoint = GameObject.Find("Checkpoint1");
        Assert.False(checkpoint.GetComponent<Collider2D>().enabled);
        Assert.False(checkpoint.GetComponent<ParticleSystem>().emission.enabled);

        // Into the ceiling: the respawn is at checkpoint 1.
        Assert.True(Host.RunUntil(() => Program.Ship().HasCollided, 5));
        Host.SetAxis("Fire1", 0);
        // The respawn lands between y 79 and 81, not at the origin, because checkpoint 1 is the
        // active one.
        Assert.InRange(Play.UntilShip().transform.position.y, 79, 81);
    }

    [Fact]
    public void FinishAndBestTimes()
    {
        Play.Load("Level_001");
        Assert.Equal(0, Status());
        // Level_001 leads to Level_002 and Level_002 to LevelSelect. Each pass finishes whatever
        // scene is active and checks its status before following NEXT LEVEL.
        foreach (string next in new[] { "Level_002", "LevelSelect" })
        {
            string level = SceneManager.GetActiveScene().name;
            Finish();
            Assert.Equal("NEXT LEVEL", Menu().transform.FindChild("NextLevelButton/Text").GetComponent<Text>().text);
            Assert.Equal(2, Status(level));
            Click("NextLevelButton");
            Host.Step(1 / 60.0f);
            Assert.Equal(next, SceneManager.GetActiveScene().name);
        }
        // Finishing writes the best times to BestTimes.xml in the persistent data folder.
        Assert.True(File.Exists(Path.Combine(Application.persistentDataPath, "BestTimes.xml")));
    }

    [Fact]
    public void BestTimeReplacedOnlyByFasterAcrossRuns()
    {
        // Levels[0] is the level data every other test reads, so the finally block sets its
        // TargetTime to 30 whatever happens.
        LevelDefinition level = Scenes.LevelSet.Levels[0];
        try
        {
            Play.Load("Level_001");
            float slow = Finish(true);
            // The reload passes true, and a status of 2 right after it shows the best time
            // survived the load.
            Play.Load("Level_001", null, true);
            Assert.Equal(2, Status());
            float fast = Finish();
            Click("RestartButton");
            Host.Step(1 / 60.0f);
            // The third run crashes first and comes in over 2 s slower than fast, so a best time
            // replaced by it would fail the target checks below.
            Assert.True(Finish(true) > fast + 2);
            // With fast 10 and slow 14, the target becomes 12. A kept best of 10 gives 2, while
            // the third run, over 12, would have given 1. The target of 9.9 that follows then
            // gives 1.
            level.TargetTime = (fast + slow) / 2;
            Assert.Equal(2, Status());
            level.TargetTime = fast - 0.1f;
            Assert.Equal(1, Status());
        }
        finally
        {
            level.TargetTime = 30;
        }
    }

    [Fact]
    public void BestTimeValidOnlyFromLastChangedVersion()
    {
        LevelDefinition level = Scenes.LevelSet.Levels[0];
        try
        {
            // Set in version 1, the level last changed in version 1: valid.
            Play.Load("Level_001", () => Play.Find<GameFlowManager>("GameFlowManager").Version = 1);
            Finish();
            Assert.Equal(2, Status());
            // Raising LastChangedInVersion above the version the time was saved in makes it count
            // as no time, so the status drops to 0 without any run.
            level.LastChangedInVersion = 2;
            Assert.Equal(0, Status());

            // A run of version 2 replaces the stale time even with a slower one.
            Play.Load("Level_001", null, true);
            Assert.Equal(0, Status());
            Finish(true);
            Assert.Equal(2, Status());
        }
        finally
        {
            level.LastChangedInVersion = 1;
        }
    }

    [Fact]
    public void CollidedShipCannotFinish()
    {
        // A block inside the target: the ship hits it, then slows down within the target.
        Play.Load("Level_001", () => Scenes.Wall("Block", new Vector2(0, 106), new Vector2(10, 2)));
        Play.UntilShip();
        Host.SetAxis("Fire1", 1);
        Host.Run(2);
        Host.SetAxis("Fire1", 0);
        Assert.True(Host.RunUntil(() => Program.Ship().HasCollided, 2));
        // The menu must not open within 4 s, so a collided ship never completes the level, even at
        // rest in the target.
        Assert.False(Host.RunUntil(() => Menu() != null, 4));
    }

    [Fact]
    public void PauseMenu()
    {
        Play.Load("Level_001");
        PlayerController ship = Play.UntilShip();
        Assert.True(Host.RunUntil(() => ship.HasCollided, 2));
        // One frame after the collision the slow motion is running, so leaving the pause below
        // must bring timeScale back to 0.15, not 1.
        Host.Step(1 / 60.0f);
        Pause();
        Assert.Equal("CONTINUE", Menu().transform.FindChild("NextLevelButton/Text").GetComponent<Text>().text);
        // Pausing sets timeScale to 0 and pauses all audio; 0.5 s of Host time must then leave
        // both ship and camera where they were.
        Assert.Equal(0, Time.timeScale);
        Assert.True(AudioListener.pause);
        Vector3 ship_at = ship.transform.position;
        Vector3 camera_at = GameObject.Find("Main Camera").transform.position;
        Host.Run(0.5f);
        Assert.Equal(ship_at, ship.transform.position);
        Assert.Equal(camera_at, GameObject.Find("Main Camera").transform.position);

        // Back to the slow motion from before.
        Click("NextLevelButton");
        Host.Step(1 / 60.0f);
        Assert.Null(Menu());
        Assert.False(AudioListener.pause);
        Assert.Equal(0.15f, Time.timeScale, 3);
        Host.Run(0.1f);
        Assert.NotEqual(camera_at, GameObject.Find("Main Camera").transform.position);
    }

    [Fact]
    public void PauseRestartGoesBackToCheckpointZero()
    {
        Play.Load("Level_001");
        Play.UntilShip();
        Host.SetAxis("Fire1", 1);
        Assert.True(Host.RunUntil(() => Program.Ship().HasCollided, 6));
        Host.SetAxis("Fire1", 0);
        Pause();
        Click("RestartButton");
        Host.Step(1 / 60.0f);
        // One frame after Restart the level is back at checkpoint 0: no ship yet, level time 0 and
        // Checkpoint1's collider enabled again. By the time the new ship appears, the level time
        // is counting.
        Assert.Null(Program.Ship());
        Assert.Null(Menu());
        Assert.False(AudioListener.pause);
        Assert.Equal(1, Time.timeScale);
        Assert.Equal(0, GameFlowManager.Instance.ActiveCheckpointID);
        Assert.Equal(0, GameFlowManager.Instance.LevelTime);
        Assert.True(GameObject.Find("Checkpoint1").GetComponent<Collider2D>().enabled);
        Assert.True(Play.UntilShip().transform.position.magnitude < 1);
        Assert.True(GameFlowManager.Instance.LevelTime > 0);
    }

    [Fact]
    public void PauseLevelSelectAndMainMenuLogASkip()
    {
        // Each button is tried on a fresh load. Leaving by either logs a skip of Level_001 at
        // checkpoint 0 and puts sound and timeScale back to normal.
        foreach ((string button, string scene) in new[] { ("LevelSelectButton", "LevelSelect"), ("MainMenuButton", "TitlePage") })
        {
            Play.Load("Level_001");
            Play.UntilShip();
            Pause();
            Click(button);
            Host.Step(1 / 60.0f);
            Assert.Equal(scene, SceneManager.GetActiveScene().name);
            Assert.StartsWith("skipped Level_001 checkpoint 0", Play.Find<LogEntryPoster>("LogEntryPoster").LogEntry);
            Assert.False(AudioListener.pause);
            Assert.Equal(1, Time.timeScale);
        }
    }

    [Fact]
    public void PlayLog()
    {
        string file = Path.GetTempFileName();
        // Left listening: stopping it would end its accept thread with an exception.
        TcpListener listener = RecordService.Start(0, file);
        IWebProxy proxy = HttpClient.DefaultProxy;
        try
        {
            // The WWW stub builds each client with HttpClient.DefaultProxy, so setting it here
            // routes the game's post to the local listener.
            HttpClient.DefaultProxy = new WebProxy("http://" + listener.LocalEndpoint);
            Play.Load("Level_001");
            PlayerController ship = Play.UntilShip();
            Assert.True(Host.RunUntil(() => ship.HasCollided, 2));
            Assert.NotNull(GameObject.Find("LogEntryPoster"));
            // The post takes real time; no frame runs meanwhile, so the ship can't respawn and die again.
            Assert.True(SpinWait.SpinUntil(() => new FileInfo(file).Length > 0, 10000));
            // Each check sleeps 100 ms of real time between frames, so the poster's request can
            // complete within the 1 s limit.
            Assert.True(Host.RunUntil(() => { Thread.Sleep(100); return GameObject.Find("LogEntryPoster") == null; }, 1));
            // [.,] accepts either decimal separator, so the match does not depend on the culture
            // the time was formatted in.
            Assert.Matches(@"^died Level_001 checkpoint 0 time \d+[.,]\d\d\r?\n$", File.ReadAllText(file));
        }
        finally
        {
            HttpClient.DefaultProxy = proxy;
            File.Delete(file);
        }
    }
}
