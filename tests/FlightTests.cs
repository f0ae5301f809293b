/*
 * Plays the start of Level_001 on the Host clock and checks, in order, the spawn effect and sound
 * before the ship exists, the climb under held thrust with its dust and level time, the speed held
 * by drag with the leading, widening camera, and steering. Each assertion reads the state left by
 * the Host.Run calls before it, so moving or lengthening a run shifts what later checks see.
 */
using UnityEngine;
using Xunit;

public class FlightTests
{
    [Fact]
    public void StartALevelAndFly()
    {
        Play.Load("Level_001");
        Host.Run(0.5f);
        Transform effect = GameObject.Find("SpawnBubble(Clone)").transform;
        Assert.InRange(effect.localScale.x, 0.01f, 1.25f);
        Host.Run(0.35f);
        // At 0.85 s after loading, the ship has still not appeared, while its spawn sound already
        // plays.
        Assert.Null(Program.Ship());
        Assert.True(Play.Find<AudioSource>("PlayerSpawn").isPlaying);
        PlayerController ship = Play.UntilShip();
        Assert.True(ship.transform.position.magnitude < 1);
        Assert.True(Play.Find<ParticleSystem>("PlayerDustKickupParticles(Clone)") != null);

        Host.SetAxis("Fire1", 1);
        Host.Run(0.5f);
        Assert.True(ship.transform.position.y > 2);
        Assert.Equal(150, ship.transform.GetChild(0).GetComponent<ParticleSystem>().emission.rate.constantMax);
        // The floor 10 units behind boosts thrust and kicks up dust.
        Assert.True(Play.Find<ParticleSystem>("PlayerDustKickupParticles(Clone)").particleCount > 0);
        Assert.True(GameFlowManager.Instance.LevelTime > 0.4f);
        Assert.True(effect == null);

        // Quadratic drag holds the speed under 52 (about 60 without); the camera leads and widens.
        Host.Run(1.5f);
        Assert.InRange(ship.GetComponent<Rigidbody2D>().velocity.y, 45, 52);
        Transform camera = GameObject.Find("Main Camera").transform;
        Assert.True(camera.position.y > ship.transform.position.y - 1);
        Assert.True(camera.GetComponent<Camera>().orthographicSize > 66);
        Host.SetAxis("Horizontal", 1);
        Host.Run(0.2f);
        Assert.True(ship.GetComponent<Rigidbody2D>().angularVelocity < -100);
        Assert.InRange(ship.GetComponent<Rigidbody2D>().rotation, 50, 80);
    }
}
