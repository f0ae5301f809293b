using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the start does: the example's scenes, frames stepped through the stand-in, best
/// times under a temporary persistent data path.
/// </summary>
static class Play
{
    public static readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

    static Play()
    {
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
    }

    /// <summary>
    /// A new run of the program that loads the scene, with extra objects laid out in it; best times
    /// from earlier runs are dropped unless kept.
    /// </summary>
    public static void Load(string scene, Action extra = null, bool keep_best_times = false)
    {
        Host.Reset();
        if (!keep_best_times)
        {
            File.Delete(Path.Combine(Application.persistentDataPath, "BestTimes.xml"));
        }
        Scenes.Register();
        Host.RegisterScene(scene, () => { Scenes.Builders[scene](); extra?.Invoke(); });
        Host.LoadScene(scene);
    }

    /// <summary>
    /// Steps until a ship that has not crashed is flying, started.
    /// </summary>
    public static PlayerController UntilShip()
    {
        Assert.True(Host.RunUntil(() => Program.Ship() != null && !Program.Ship().HasCollided, 5));
        // Its Start comes with the next frame.
        Host.Step(1 / 60.0f);
        return Program.Ship();
    }

    public static T Find<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}
