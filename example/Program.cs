using System;
using System.IO;
using System.Linq;
using System.Xml.Serialization;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// The start: does the engine's part, stepping frames through the stand-in with scripted input,
/// and plays through title, level select, Level_001 (checkpoint, crash, finish) and a pause in
/// Level_002.
/// </summary>
public static class Program
{
    public static PlayerController Ship()
    {
        GameObject ship = GameObject.FindGameObjectWithTag("Player");
        return ship == null ? null : ship.GetComponent<PlayerController>();
    }

    static void Click(GameObject button)
    {
        button.GetComponent<Button>().onClick.Invoke();
    }

    static void PrintLevels()
    {
        string file = Path.Combine(Application.persistentDataPath, "BestTimes.xml");
        BestTimesDataKvp[] best = new BestTimesDataKvp[0];
        if (File.Exists(file))
        {
            using (FileStream stream = File.OpenRead(file))
            {
                best = (BestTimesDataKvp[])new XmlSerializer(typeof(BestTimesDataKvp[])).Deserialize(stream);
            }
        }
        foreach (LevelDefinition level in Scenes.LevelSet.Levels)
        {
            string time = best.Where(b => b.Scene == level.Scene).Select(b => b.Time.ToString("0.00") + " s").FirstOrDefault() ?? "none";
            Console.WriteLine("{0} ({1}): best time {2}, status {3}", level.Scene, level.Name, time, GameFlowManager.Instance.LevelCompleteStatus(level.Scene));
        }
    }

    static void Expect(bool done, string what)
    {
        if (!done)
        {
            throw new InvalidOperationException("the play-through did not reach: " + what);
        }
    }

    public static void Main()
    {
        Scenes.Register();
        SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("scene loaded: " + scene.name);
        Host.LoadScene("TitlePage");
        Host.Step(0.02f);
        Console.WriteLine(GameObject.Find("HelpText").GetComponent<Text>().text);
        Expect(Host.RunUntil(() => SceneManager.GetActiveScene().name == "LevelSelect", 10), "the level select");
        Host.Step(0.02f);
        PrintLevels();

        Click(GameObject.Find("LevelList").GetComponentsInChildren<CallTransitionScript>().First(b => b.ExitName == "Level_001").gameObject);
        Expect(Host.RunUntil(() => Ship() != null, 5), "the first ship");
        Console.WriteLine("ship spawned at checkpoint " + GameFlowManager.Instance.ActiveCheckpointID);
        Host.SetAxis("Fire1", 1);
        Expect(Host.RunUntil(() => GameFlowManager.Instance.ActiveCheckpointID == 1, 10), "checkpoint 1");
        Console.WriteLine("checkpoint passed: 1");
        Expect(Host.RunUntil(() => Ship().HasCollided, 10), "the ceiling");
        Console.WriteLine("crashed into the ceiling at " + Ship().transform.position);
        Host.SetAxis("Fire1", 0);
        Expect(Host.RunUntil(() => Ship() != null && !Ship().HasCollided, 10), "the respawn");
        Console.WriteLine("ship spawned at checkpoint " + GameFlowManager.Instance.ActiveCheckpointID);
        // A short burst lifts the ship to rest in the target.
        Host.SetAxis("Fire1", 1);
        Host.Run(0.7f);
        Host.SetAxis("Fire1", 0);
        Expect(Host.RunUntil(() => GameObject.Find("PauseMenu(Clone)") != null, 10), "the finish");
        Console.WriteLine("finished in {0:0.00} s", GameFlowManager.Instance.LevelTime);
        PrintLevels();

        Click(GameObject.Find("PauseMenu(Clone)").transform.FindChild("NextLevelButton").gameObject);
        Expect(Host.RunUntil(() => SceneManager.GetActiveScene().name == "Level_002" && Ship() != null, 5), "the ship of Level_002");
        Console.WriteLine("ship spawned at checkpoint " + GameFlowManager.Instance.ActiveCheckpointID);
        Host.PressButton("Cancel");
        Host.Step(1 / 60.0f);
        Console.WriteLine("paused: " + GameObject.Find("PauseMenu(Clone)").transform.FindChild("NextLevelButton/Text").GetComponent<Text>().text);
        Click(GameObject.Find("PauseMenu(Clone)").transform.FindChild("LevelSelectButton").gameObject);
        Expect(Host.RunUntil(() => SceneManager.GetActiveScene().name == "LevelSelect", 5), "the level select");
        Host.Step(0.02f);
        foreach (Button button in GameObject.Find("LevelList").GetComponentsInChildren<Button>())
        {
            Color c = button.colors.normalColor;
            Console.WriteLine("button {0}: colour ({1:0.0}, {2:0.0}, {3:0.0})", button.transform.GetChild(0).GetComponent<Text>().text, c.r, c.g, c.b);
        }
        // The play log's posts end, delivered or not, before the program does.
        Host.RunUntil(() => GameObject.Find("LogEntryPoster") == null, 15);
    }
}
