using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;

/// <summary>
/// Runs the game between scenes: level start, checkpoints, respawns, the pause menu, best times and
/// the play log. One instance lives across scene loads.
/// </summary>
public class GameFlowManager : MonoBehaviour
{
    public static GameFlowManager Instance { get; private set; }

    public LevelDefinitionSet Levels;
    public GameObject PauseMenuTemplate;
    public int Version;

    public event System.Action<int> LevelResetting;
    public event System.Action<int> PlayerSpawning;
    public event System.Action<int> CheckpointPassed;
    public event System.Action CancelAllSpawns;

    public int ActiveCheckpointID { get; private set; }

    Dictionary<string, BestTimesData> m_best_times = new Dictionary<string, BestTimesData>();
    LevelDefinition m_level;
    float m_level_time;
    bool m_clock_started;
    bool m_clock_running;
    bool m_menu_open;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
            DontDestroyOnLoad(gameObject);
            SceneManager.sceneLoaded += OnSceneLoaded;
            if (File.Exists(BestTimesPath))
            {
                using (FileStream stream = File.OpenRead(BestTimesPath))
                {
                    foreach (BestTimesDataKvp kvp in (BestTimesDataKvp[])new XmlSerializer(typeof(BestTimesDataKvp[])).Deserialize(stream))
                    {
                        m_best_times[kvp.Scene] = new BestTimesData { Time = kvp.Time, VersionWhenSet = kvp.VersionWhenSet };
                    }
                }
            }
        }
        else
        {
            Destroy(gameObject);
        }
    }

    static string BestTimesPath
    {
        get
        {
            return Path.Combine(Application.persistentDataPath, "BestTimes.xml");
        }
    }

    /// <summary>
    /// The level clock in seconds of game time.
    /// </summary>
    public float LevelTime
    {
        get
        {
            return m_level_time;
        }
    }

    void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        m_level = Levels.Levels.Find(l => l.Scene == scene.name);
        m_menu_open = false;
        if (m_level != null)
        {
            StartLevel();
        }
    }

    /// <summary>
    /// Back to checkpoint 0 with the clock reset; it starts again with the next ship.
    /// </summary>
    void StartLevel()
    {
        ActiveCheckpointID = 0;
        m_level_time = 0;
        m_clock_started = m_clock_running = false;
        if (PlayerSpawning != null)
        {
            PlayerSpawning(0);
        }
    }

    void Update()
    {
        if (m_clock_running)
        {
            m_level_time += Time.deltaTime;
        }
        if (m_level != null && !m_menu_open && GameObject.FindGameObjectWithTag("Player") != null && Input.GetButtonDown("Cancel"))
        {
            PauseMenu(true);
        }
    }

    public void OnPlayerStart()
    {
        if (!m_clock_started)
        {
            m_clock_started = m_clock_running = true;
        }
    }

    public void OnCheckpointPassed(int checkpoint)
    {
        ActiveCheckpointID = checkpoint;
        if (CheckpointPassed != null)
        {
            CheckpointPassed(checkpoint);
        }
    }

    public void OnPlayerDied()
    {
        if (LevelResetting != null)
        {
            LevelResetting(ActiveCheckpointID);
        }
        if (PlayerSpawning != null)
        {
            PlayerSpawning(ActiveCheckpointID);
        }
    }

    public void OnRestart()
    {
        if (CancelAllSpawns != null)
        {
            CancelAllSpawns();
        }
        m_menu_open = false;
        if (LevelResetting != null)
        {
            LevelResetting(0);
        }
        StartLevel();
    }

    public void OnUnpause()
    {
        m_menu_open = false;
    }

    /// <summary>
    /// Opens the pause menu; without canUnpause it is the level's finish, which stops the clock and
    /// keeps the time when it is the first valid one or faster.
    /// </summary>
    public void PauseMenu(bool canUnpause)
    {
        m_menu_open = true;
        if (!canUnpause)
        {
            m_clock_running = false;
            BestTimesData best;
            if (!TryGetValidBestTime(m_level, out best) || m_level_time < best.Time)
            {
                m_best_times[m_level.Scene] = new BestTimesData { Time = m_level_time, VersionWhenSet = Version };
                SaveBestTimes();
            }
        }
        GameObject menu = Instantiate(PauseMenuTemplate);
        menu.SetActive(true);
        PauseMenuController controller = menu.GetComponent<PauseMenuController>();
        controller.CanUnpause = canUnpause;
        EventSystem.current.SetSelectedGameObject(controller.DefaultButton);
        GameObject.Find("Main Camera").GetComponent<PlayerFollowingCameraController>().SetPaused(true);
    }

    void SaveBestTimes()
    {
        List<BestTimesDataKvp> records = new List<BestTimesDataKvp>();
        foreach (KeyValuePair<string, BestTimesData> kvp in m_best_times)
        {
            records.Add(new BestTimesDataKvp { Scene = kvp.Key, Time = kvp.Value.Time, VersionWhenSet = kvp.Value.VersionWhenSet });
        }
        using (FileStream stream = File.Create(BestTimesPath))
        {
            new XmlSerializer(typeof(BestTimesDataKvp[])).Serialize(stream, records.ToArray());
        }
    }

    /// <summary>
    /// The level's best time, when it was set no earlier than the level's LastChangedInVersion.
    /// </summary>
    bool TryGetValidBestTime(LevelDefinition level, out BestTimesData best)
    {
        return m_best_times.TryGetValue(level.Scene, out best) && best.VersionWhenSet >= level.LastChangedInVersion;
    }

    /// <summary>
    /// 0 without a valid best time, 2 for one within the level's TargetTime, else 1.
    /// </summary>
    public int LevelCompleteStatus(string scene)
    {
        LevelDefinition level = Levels.Levels.Find(l => l.Scene == scene);
        BestTimesData best;
        if (level == null || !TryGetValidBestTime(level, out best))
        {
            return 0;
        }
        return best.Time <= level.TargetTime ? 2 : 1;
    }

    /// <summary>
    /// "LevelComplete" goes on to the next level of the set, or to the level select after the last;
    /// any other name is a scene.
    /// </summary>
    public void DoTransition(string name)
    {
        if (name == "LevelComplete")
        {
            int next = Levels.Levels.IndexOf(m_level) + 1;
            name = next < Levels.Levels.Count ? Levels.Levels[next].Scene : "LevelSelect";
        }
        SceneManager.LoadScene(name);
    }

    public void LogPlayerDying()
    {
        PostLogLine("died");
    }

    public void LogLevelSkip()
    {
        PostLogLine("skipped");
    }

    void PostLogLine(string what)
    {
        GameObject poster = new GameObject("LogEntryPoster");
        poster.AddComponent<LogEntryPoster>().LogEntry = string.Format("{0} {1} checkpoint {2} time {3:0.00}",
            what, SceneManager.GetActiveScene().name, ActiveCheckpointID, m_level_time);
    }
}
