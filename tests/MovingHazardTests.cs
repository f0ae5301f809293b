using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class MovingHazardTests
{
    // T on a kinematic body, laid out in the scene.
    static T Make<T>(System.Action<T> set, Transform parent = null, string name = null) where T : MonoBehaviour
    {
        GameObject go = Scenes.Make(name ?? typeof(T).Name, parent, typeof(Rigidbody2D), typeof(T));
        go.GetComponent<Rigidbody2D>().isKinematic = true;
        set(go.GetComponent<T>());
        return go.GetComponent<T>();
    }

    // Drop and splash templates, and a spawner over the floor left of the ship.
    static L12AcidDropsSpawner AcidSpawner(bool enabled)
    {
        Transform repo = GameObject.Find("PrefabRepo").transform;
        Scenes.Make("AcidDrop", repo, typeof(Rigidbody2D), typeof(CircleCollider2D), typeof(L12AcidDropController)).SetActive(false);
        Scenes.Make("AcidSplashParticles", repo, typeof(ParticleSystem)).SetActive(false);
        return Make<L12AcidDropsSpawner>(h => { h.From = new Vector2(-90, 50); h.To = new Vector2(-50, 50); h.DropsPerSecondPerMetre = 0.75f; h.enabled = enabled; }, null, "AcidDropSpawner");
    }

    [Fact]
    public void AcidSection()
    {
        L12AcidDropsSpawner spawner = null;
        L12AcidDropFastController fast = null;
        L12AcidWaveController wave = null;
        PolygonCollider2D cog = null;
        Play.Load("Level_001", () =>
        {
            spawner = AcidSpawner(false);
            BoxCollider2D pipe = Scenes.Make("Pipe", null, typeof(BoxCollider2D), typeof(L12AcidPipeActivator)).GetComponent<BoxCollider2D>();
            pipe.size = new Vector2(20, 20);
            pipe.isTrigger = true;
            fast = Make<L12AcidDropFastController>(h => { });
            wave = Make<L12AcidWaveController>(h => { h.Extent = new Vector2(10, 5); h.Period = 2; });
            cog = Make<L12CogController>(h => { h.RotationPeriod = 1; h.EnableRadius = 40; h.transform.position = new Vector3(0, 60, 0); }).gameObject.AddComponent<PolygonCollider2D>();
        });
        Host.Run(0.5f, 0.02f);
        Assert.Equal(0, spawner.transform.childCount);
        // Fallen 77.5 in 0.5 s; a quarter of the figure-eight.
        Assert.Equal(-25.5f, fast.transform.position.y, 0.01f);
        Assert.True((wave.transform.position - new Vector3(10, -5, 0)).magnitude < 0.01f);

        // The ship appears in the pipe: drops fall from the line and splash.
        Play.UntilShip();
        Host.Run(0.6f);
        Assert.True(Play.Find<ParticleSystem>("AcidSplashParticles(Clone)").particleCount > 0);
        Assert.Contains(spawner.gameObject.GetComponentsInChildren<Transform>(), d => d.position.x < -50);
        Assert.True(fast == null);
        // The cog's collider is on only within 40 of the ship.
        Assert.False(cog.enabled);

        // Flying out of the pipe stops the drops.
        Host.SetAxis("Fire1", 1);
        Host.Run(1.5f);
        Assert.Single(spawner.gameObject.GetComponentsInChildren<Transform>());
        Assert.True(cog.enabled);
    }

    [Fact]
    public void AcidDropsThatHitSomethingSplashAndGoBackToThePool()
    {
        L12AcidDropsSpawner spawner = null;
        Play.Load("Level_001", () => spawner = AcidSpawner(true));
        Host.Run(0.1f);
        ParticleSystem splash = Play.Find<ParticleSystem>("AcidSplashParticles(Clone)");
        // 201 splashes, 10 particles each: more drops than the pool holds.
        Assert.True(Host.RunUntil(() => splash.particleCount > 2000, 12));
        Assert.Equal(200, spawner.transform.childCount);
        // Where a drop met the floor, under the From-To line.
        Assert.InRange(splash.transform.position.x, -91, -49);
        Assert.InRange(splash.transform.position.y, -20, -10);
    }

    [Fact]
    public void OtherMovingHazards()
    {
        L05CrusherController crusher = null;
        Play.Load("Level_001", () =>
        {
            Transform repo = GameObject.Find("PrefabRepo").transform;
            Make<SlalomTowerBlockController>(h => h.Speed = 100, repo, "SlalomTowerBlock").gameObject.SetActive(false);
            Make<SlalomSpawnerController>(h => h.Interval = 1);
            Scenes.Make("WaterDrop", repo, typeof(Rigidbody2D), typeof(WaterDropController)).SetActive(false);
            Make<WaterDropSpawnerController>(h => { h.Interval = 0.1f; h.KillLevel = -5; });
            crusher = Make<L05CrusherController>(h => { h.FinalPosition = Vector2.up; h.Period = 1; });
            Scenes.Make("Animated", null, typeof(Animator), typeof(SetPlungerPhase)).GetComponent<SetPlungerPhase>().CycleOffset = 0.3f;
        });
        Host.Step(1 / 60f);
        Assert.Equal(0.3f, Play.Find<Animator>("Animated").GetFloat("CycleOffset"));
        // Filled up to 505, and the first one spawned.
        Assert.Equal(new[] { 0, 120, 240, 360, 480 }, Object.FindObjectsOfType<SlalomTowerBlockController>().Select(b => (int)b.transform.position.y).OrderBy(y => y));
        crusher.Crush();
        Host.Run(1.85f);
        Assert.Equal(Vector2.up, (Vector2)crusher.transform.position);
        SlalomTowerBlockController[] blocks = Object.FindObjectsOfType<SlalomTowerBlockController>();
        Assert.Equal(6, blocks.Length);
        Assert.Contains(blocks, b => b.transform.position.y < -1000);
        WaterDropController[] live = Object.FindObjectsOfType<WaterDropController>();
        Assert.NotEmpty(live);
        Assert.All(live, d => Assert.True(d.transform.position.y >= -5));
    }

    [Fact]
    public void HazardsResetToACheckpoint()
    {
        PlungerController[] p = new PlungerController[3];
        ScreenShakeController shake = Shake(() =>
        {
            for (int id = 1; id < 3; id++)
            {
                p[id] = Make<PlungerController>(h => { h.MaxExtent = new Vector3(100, 0, 0); h.StartPhase = 0.1f; h.Rate = 0.1f; h.CheckpointID = id; });
            }
        });
        int reset = -1;
        GameFlowManager.Instance.LevelResetting += c => reset = c;
        GameFlowManager.Instance.OnCheckpointPassed(1);
        shake.AddShake(10, 1f);
        // The ship crashes and 2 s later the level resets to checkpoint 1.
        Assert.True(Host.RunUntil(() => reset == 1, 8));
        Host.Run(1);
        // Checkpoint 2's is back at phase 0.1 and 0.5 s on (30% out); checkpoint 1's went on.
        Assert.InRange(p[2].transform.position.x, 28, 32);
        Assert.True(p[1].transform.position.x > 50);
        Assert.Equal(Vector2.zero, shake.Current);
    }

    [Fact]
    public void ResetsBeforeTheCheckpointLandOnTheStartingPhaseOthersKeepGoing()
    {
        List<Component> hz = new List<Component>();
        Play.Load("Level_001", () =>
        {
            Transform fan = Scenes.Make("Fan", null).transform;
            Scenes.Make("Arm", fan);
            for (int id = 1; id >= 0; id--)
            {
                hz.Add(Make<L12AcidBlockerOscillator>(h => { h.Extent = 20; h.Period = 1; h.Phase = 0.1f; h.CheckpointID = id; }));
                hz.Add(Make<L12CogController>(h => { h.RotationPeriod = -1; h.InitialRotation = 30; h.EnableRadius = 1e4f; h.CheckpointID = id; }));
                hz.Add(Make<L12PlungerController>(h => { h.Extent = 20; h.Period = 1; h.Phase = 0.3f; h.CheckpointID = id; }));
                hz.Add(Make<PlungerController>(h => { h.MaxExtent = new Vector3(20, 0, 0); h.StartPhase = 0.2f; h.Rate = 1; h.CheckpointID = id; }));
                hz.Add(Make<L12SmallPlungerController>(h => h.CheckpointID = id, Scenes.Make("Arm", fan).transform));
                hz.Add(Make<SlalomTowerBlockController>(h => { h.Speed = 20; h.CheckpointID = id; }));
            }
        });
        Host.SetAxis("Fire1", 0.25f);
        // One fixed step a frame; cycles repeat every 50 steps (small plungers' every 150).
        Vector2[] first = Poses(hz, 1);
        Vector2[] later = Poses(hz, 34);
        Vector2[] cycle = Poses(hz, 114);
        Poses(hz, 11);
        GameFlowManager.Instance.OnPlayerDied();
        Vector2[] before = Poses(hz, 24);
        Vector2[] now = Poses(hz, 1);
        for (int i = 0; i < 11; i++)
        {
            Assert.True(i == 5 || (now[i] - (i < 6 ? first[i] : later[i])).magnitude < 0.01f);
            // No jump: a step before, near their pose a step before the start.
            Assert.True(i > 4 || (before[i] - cycle[i]).magnitude < 1);
        }
        // Tower blocks go on, or land on the grid (35 mod 120).
        Assert.Equal(155, now[5].y, 0.2);
        Assert.Equal(74, now[11].y, 0.01);
    }

    // A point on each body (so position and turn) after that many fixed steps.
    static Vector2[] Poses(List<Component> hz, int steps)
    {
        for (int i = 0; i < steps; i++)
        {
            Host.Step(0.02f);
        }
        return hz.Select(c => (Vector2)c.transform.TransformPoint(Vector3.right)).ToArray();
    }

    [Fact]
    public void ScreenShake()
    {
        ScreenShakeController shake = Shake();
        shake.AddShake(0.5f, 2);
        shake.AddShake(1f);
        // Every third frame the offset is on the unit circle.
        Assert.InRange(Strongest(3, () => shake.Current.magnitude), 2.5f, 3);
        Host.Run(0.5f);
        Assert.InRange(Strongest(3, () => shake.Current.magnitude), 0.99f, 1.001f);
        // From a frame that ends on a target, each step of 0.005 s goes to the next target, roughly
        // opposite the last (135 to 225 degrees).
        Assert.True(Host.RunUntil(() => Mathf.Abs(shake.Current.magnitude - 1) < 1e-4f, 0.1f));
        for (int i = 0; i < 20; i++)
        {
            Vector2 last = shake.Current;
            Host.Step(0.005f);
            Assert.InRange(Vector2.Dot(last, shake.Current), -1.001f, -0.7f);
        }
    }

    static ScreenShakeController Shake(System.Action extra = null)
    {
        Play.Load("Level_001", extra);
        Host.Run(0.1f);
        return Play.Find<ScreenShakeController>("ScreenShakeControl");
    }

    static float Strongest(int frames, System.Func<float> of, float frame = 1 / 60f)
    {
        float max = 0;
        for (int i = 0; i < frames; i++)
        {
            Host.Step(frame);
            max = Mathf.Max(max, of());
        }
        return max;
    }

    [Fact]
    public void ShakesFadeLinearlyEndlessOnesLastAtMostEightAndAResetCutsToATenth()
    {
        ScreenShakeController shake = Shake();
        // Endless along x, 2 s along y, both by the offset's x: y/x is the timed one's strength.
        shake.AddShake(Vector2.right, Vector2.zero);
        shake.AddShake(2, Vector2.up, Vector2.zero);
        for (int i = 0; i < 7; i++)
        {
            // Six silent ones fill the slots; the ninth is dropped.
            shake.AddShake(i < 6 ? Vector2.zero : Vector2.up, Vector2.zero);
        }
        for (int frame = 1; frame <= 60; frame++)
        {
            Host.Step(1 / 60f);
            Assert.Equal(shake.Current.x * (2 - frame / 60f) / 2, shake.Current.y, 1e-4f);
        }
        GameFlowManager.Instance.OnPlayerDied();
        Assert.Equal(shake.Current.x * 0.05f, shake.Current.y, 1e-4f);
        Host.Run(0.2f);
        Assert.Equal(0, shake.Current.y);
        Assert.True(Strongest(30, () => Mathf.Abs(shake.Current.x)) > 0.5f);
    }

    [Fact]
    public void ShakeMovesWithoutJumps()
    {
        ScreenShakeController shake = Shake();
        shake.AddShake(1f);
        Vector2 last = shake.Current;
        // A step of 0.0005 s goes a tenth of the way from one point of the unit circle to the next.
        Assert.InRange(Strongest(400, () => (last - (last = shake.Current)).magnitude, 0.0005f), 0.05f, 0.201f);
    }
}
