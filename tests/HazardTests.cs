/*
 * Builds small hazards into Level_001 during its load and moves the ship onto them directly to
 * check how they react and how they reset. Put teleports the ship, stops it and runs the game for
 * a set time, so each trigger is entered at a known place and moment. CrashAt1 marks checkpoint 1
 * passed, drops the ship at (0, -7) for 3 s and waits for the next ship. Restart goes back to
 * checkpoint 0 through the pause menu. The tests check which hazard states each of these keeps.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HazardTests
{
    // Colliders are triggers, bodies kinematic.
    static T Add<T>(string name, float x, float y, params System.Type[] types) where T : Component
    {
        GameObject go = Scenes.Make(name, null, types);
        go.transform.position = new Vector3(x, y, 0);
        // ?. skips the assignment when the object has no such component, so one helper serves
        // hazards with or without a collider or body.
        go.GetComponent<Collider2D>()?.isTrigger = true;
        go.GetComponent<Rigidbody2D>()?.isKinematic = true;
        return go.AddComponent<T>();
    }

    static Transform Door(string name)
    {
        var r = Add<RotateOnSwitch>(name, 0, 0, typeof(Rigidbody2D));
        // Each door answers the switch of its own name, turns to 90 over a switch period of 1 s
        // and belongs to checkpoint 1.
        r.SwitchName = name;
        r.RotationEnd = 90;
        r.SwitchPeriod = r.CheckpointID = 1;
        return r.transform;
    }

    static void Put(float x, float y, float seconds)
    {
        Program.Ship().transform.position = new Vector3(x, y, 0);
        Program.Ship().GetComponent<Rigidbody2D>().velocity = Vector2.zero;
        Host.Run(seconds, 0.02f);
    }

    static float Z(Component c)
    {
        // DeltaAngle from 0 maps the 0 to 360 Euler range onto -180 to 180, so a turn of -60 reads
        // as -60 rather than 300.
        return Mathf.DeltaAngle(0, c.transform.rotation.eulerAngles.z);
    }

    // Reset to checkpoint 1.
    static void CrashAt1()
    {
        GameFlowManager.Instance.OnCheckpointPassed(1);
        Put(0, -7, 3);
        Play.UntilShip();
    }

    // Reset to 0.
    static void Restart()
    {
        Play.UntilShip();
        Host.PressButton("Cancel");
        Host.Run(0.05f);
        // The restart button is looked up by name across the whole scene, not under the pause
        // menu.
        GameObject.Find("RestartButton").GetComponent<Button>().onClick.Invoke();
        Host.Run(0.1f);
    }

    [Fact]
    public void GravityGenerators()
    {
        Play.Load("Level_001", () =>
        {
            for (int i = 0; i < 2; i++)
            {
                Transform gen = Scenes.Make("GravGen", null).transform;
                Scenes.Make(i == 0 ? "AttractorParticles" : "RepulsorParticles", gen, typeof(ParticleSystem));
                // For i 0 the attractive field sits at (20, 0) with radius 30; for i 1 the
                // repulsive one is at (-60, 40) with radius 55.
                var f = Add<GravGenForceController>("Field", 20 - 80 * i, 40 * i, typeof(CircleCollider2D));
                f.transform.SetParent(gen);
                f.GetComponent<CircleCollider2D>().radius = 30 + 25 * i;
                f.IsAttractive = i == 0;
            }
            Scenes.Make("Spinner", null, typeof(GravGenSpinnerController));
        });
        Rigidbody2D rb = Play.UntilShip().GetComponent<Rigidbody2D>();
        // 2.5 x 60 pull at 20 units; 60 push at 50.
        Put(0, 0, 0.09f);
        // From rest at (0, 0), 20 units from the attractor, 0.09 s at 150 gives a speed of 13.5.
        Assert.InRange(rb.velocity.x, 13.5f, 15.5f);
        // At (-10, 40) the ship is 50 units from the repulsor, inside its 55 radius, and 50 from
        // the attractor, outside its 30. The 0.01 s run settles it there, and the second Put
        // restarts from rest, so 0.09 s at 60 gives 5.4.
        Put(-10, 40, 0.01f);
        Put(-10, 40, 0.09f);
        Assert.InRange(rb.velocity.x, 5, 6.2f);
        Assert.True(Play.Find<ParticleSystem>("AttractorParticles").isPlaying && Play.Find<ParticleSystem>("RepulsorParticles").isPlaying);

        Transform spinner = Play.Find<Transform>("Spinner");
        float y = spinner.rotation.eulerAngles.y;
        // One 0.25 s step turns the spinner a quarter turn about y, which is 360 degrees a second.
        Host.Step(0.25f);
        Assert.InRange(Mathf.DeltaAngle(y, spinner.rotation.eulerAngles.y), 89, 91);
    }

    [Fact]
    public void GunTurrets()
    {
        GunTurretController gun = null;
        Play.Load("Level_001", () =>
        {
            gun = Add<GunTurretController>("Turret", 0, 30);
            gun.transform.rotation = Quaternion.Euler(0, 0, -60);
            gun.AngleRange = 45;
            gun.TrackRate = 0.2f;
        });
        Play.UntilShip();
        // Tracked in range, eased.
        Host.Run(0.2f);
        // 0.2 s after the spawn, the turret has turned 10 to 25 degrees from its -60 start toward
        // the ship below it.
        Assert.InRange(Z(gun), -85, -70);
        Put(60, 30, 1);
        // With the ship level with the turret and 60 units to the side, the turret ends back at
        // -60.
        Assert.InRange(Z(gun), -61, -59);
    }

    [Fact]
    public void SwitchesAndRotatingDoors()
    {
        SpriteRenderer sw = null;
        Transform a = null, b = null;
        Play.Load("Level_001", () =>
        {
            var s = Add<SwitchScript>("Switch", 20, 40, typeof(SpriteRenderer), typeof(CircleCollider2D));
            s.SwitchName = "A";
            s.CheckpointID = 1;
            sw = s.GetComponent<SpriteRenderer>();
            a = Door("A");
            b = Door("B");
        });
        Play.UntilShip();
        Put(20, 40, 0.5f);
        // Half a second on the switch has door A 10 to 35 degrees into its turn, and the switch
        // sprite and collider are off by then.
        Assert.InRange(Z(a), 10, 35);
        Assert.False(sw.enabled || sw.GetComponent<Collider2D>().enabled);
        Host.Run(0.7f);
        Assert.InRange(Z(a), 89, 91);
        // Door B listens for switch B, so switch A leaves it at 0.
        Assert.InRange(Z(b), -1, 1);

        // Switch and doors belong to checkpoint 1, so a reset to checkpoint 1 keeps them as they
        // are, while a restart to 0 turns door A back and re-enables the switch.
        CrashAt1();
        Assert.InRange(Z(a), 89, 91);
        Assert.False(sw.enabled);
        Restart();
        Host.Run(1.5f);
        Assert.InRange(Z(a), -1, 1);
        Assert.True(sw.enabled && sw.GetComponent<Collider2D>().enabled);
    }

    [Fact]
    public void FallingRocks()
    {
        Collider2D trigger = null;
        Rigidbody2D rock = null;
        Play.Load("Level_001", () =>
        {
            var t = Add<TiteDropTriggerController>("Trigger", 20, 40, typeof(BoxCollider2D));
            t.SwitchName = "R";
            t.CheckpointID = 1;
            trigger = t.GetComponent<Collider2D>();
            var r = Add<LargeTiteController>("Rock", -50, 100, typeof(Rigidbody2D));
            r.CheckpointID = 1;
            // Only its own name counts.
            r.TriggerDelays = new[] { new TriggerDelay { Name = "S", Delay = 0.1f }, new TriggerDelay { Name = "R", Delay = 0.5f } };
            rock = r.GetComponent<Rigidbody2D>();
        });
        Play.UntilShip();
        Put(20, 40, 0.05f);
        // 0.05 s on the trigger disables it, and a shake above 50 follows within 0.2 s.
        Assert.False(trigger.enabled);
        Assert.True(Host.RunUntil(() => Object.FindObjectOfType<ScreenShakeController>().Current.magnitude > 50, 0.2f));
        Host.Run(0.2f);
        // Between 0.25 and 0.45 s have passed since the trigger: past S's 0.1 s delay but short of
        // R's 0.5 s, so the rock still hangs. After 0.5 s more it falls.
        Assert.True(rock.isKinematic);
        Host.Run(0.5f);
        Assert.True(!rock.isKinematic && rock.position.y < 99.8f);

        CrashAt1();
        Assert.False(rock.isKinematic || trigger.enabled);
        Restart();
        // Restart puts the rock back exactly at y 100, kinematic, with the trigger enabled, with
        // no frames run after it.
        Assert.True(rock.isKinematic && trigger.enabled && rock.position.y == 100);
    }

    [Fact]
    public void SwitchBackSequence()
    {
        Transform gate = null, crusher = null, door = null;
        Text text = null;
        Renderer block = null;
        Play.Load("Level_001", () =>
        {
            gate = Add<L05PortcullisController>("L05Portcullis", 450, -1, typeof(Rigidbody2D)).transform;
            var c = Add<L05CrusherController>("L05Crusher", 0, 0, typeof(Rigidbody2D));
            c.FinalPosition = new Vector2(0, 50);
            c.Period = c.CheckpointID = 1;
            crusher = c.transform;
            text = Add<Text>("ComingText", 0, 0, typeof(RectTransform));
            door = Door("RotatingDoorBottom");
            block = Add<MeshRenderer>("DisappearingMeshBlock", 150, 100, typeof(BoxCollider2D), typeof(ActivateOnReset));
            block.GetComponent<ActivateOnReset>().CheckpointID = 1;
            Add<L05PortcullisLiftTrigger>("Lift", -60, -20, typeof(CircleCollider2D)).GetComponent<CircleCollider2D>().radius = 55;
            Add<StartSwitchBack>("Start", 0, 40, typeof(BoxCollider2D)).CheckpointID = 1;
            Add<SwitchScript>("Switch", 0, 40, typeof(SpriteRenderer), typeof(CircleCollider2D)).SwitchName = "RotatingDoorBottom";
            Add<OnSwitchBack>("Back", 60, 40, typeof(BoxCollider2D));
        });
        Play.UntilShip();
        // Not armed yet.
        Put(60, 40, 0.1f);
        Assert.True(block.enabled);
        // (-60, 20) is 40 units from the lift's centre at (-60, -20), inside its 55 radius. The
        // gate's height after a second there is taken as its top.
        Put(-60, 20, 1);
        float top = gate.position.y;
        // The start trigger at (0, 40) arms the sequence, and within 0.5 s the gate has dropped
        // more than 0.5 units.
        Put(0, 40, 0.5f);
        Assert.True(gate.position.y < top - 0.5f);
        Put(60, 40, 0.8f);
        // Now armed, the back trigger hides the block and turns off its collider, while the door
        // stays at 0.
        Assert.False(block.enabled || block.GetComponent<Collider2D>().enabled);
        Assert.InRange(Z(door), -1, 1);

        // Crash in the lift: the reset drops the gate.
        GameFlowManager.Instance.OnCheckpointPassed(1);
        // Zero seconds only teleports and stops the ship inside the lift, and RunUntil then plays
        // out the crash and reset.
        Put(-60, -6, 0);
        Host.RunUntil(() => Program.Ship() == null, 6);
        top = gate.position.y;
        Host.Run(0.1f);
        Assert.True(gate.position.y < top);
        Assert.StartsWith("GO GO", text.text);
        // The reset to checkpoint 1 also keeps the crusher at its final 50 and the block hidden.
        Assert.True(crusher.position.y == 50 && !block.enabled);

        Restart();
        // Restart to 0 puts back the original text, trailing spaces included, the crusher at 0 and
        // the block shown.
        Assert.Equal("I BET YOU CAN GUESS\nWHAT'S COMING...   ", text.text);
        Assert.True(crusher.position.y == 0 && block.enabled);
    }
}
