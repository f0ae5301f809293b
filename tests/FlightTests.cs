using UnityEngine;
using Xunit;

public class FlightTests
{
    [Fact]
    public void StartALevelAndFly()
    {
        Play.Load("Level_001");
        Host.Run(0.85f);
        Assert.Null(Play.Ship());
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
    }
}
