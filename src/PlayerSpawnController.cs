/*
 * One checkpoint's spawn point, driven by the game flow manager's events. On a matching spawn
 * request it snaps the camera back to normal framing and plays a spawn effect and sound. Half a
 * second later it instantiates the player ship from the PrefabRepo template. Passing through its
 * trigger reports the checkpoint and then switches its trigger and particles off. Checkpoint 0
 * keeps both off.
 */
using UnityEngine;
using System.Collections;

public class PlayerSpawnController : MonoBehaviour 
{
    public GameObject PlayerDustHitPrefab;
    public GameObject SpawnEffect;
    public int CheckpointID;
    public float Angle;

    void OnEnable()
    {
        // Handlers are removed again in OnDisable, so a disabled spawn stops reacting.
        // CancelAllSpawns stops any pending spawn coroutines.
        GameFlowManager.Instance.PlayerSpawning += OnPlayerSpawning;
        GameFlowManager.Instance.CheckpointPassed += OnCheckpointPassed;
        GameFlowManager.Instance.CancelAllSpawns += StopAllCoroutines;

        GetComponent<Collider2D>().enabled = !(CheckpointID == 0);
        ParticleSystem part = GetComponent<ParticleSystem>();
        ParticleSystem.EmissionModule emis = part.emission;
        emis.enabled = !(CheckpointID == 0);
    }

    void OnDisable()
    {
        GameFlowManager.Instance.PlayerSpawning -= OnPlayerSpawning;
        GameFlowManager.Instance.CheckpointPassed -= OnCheckpointPassed;
        GameFlowManager.Instance.CancelAllSpawns -= StopAllCoroutines;
    }

    void OnPlayerSpawning(int checkpoint)
    {
        // Respawning at an earlier checkpoint re-arms this later one so it can be passed again.
        if (checkpoint < CheckpointID)
        {
            GetComponent<Collider2D>().enabled = !(CheckpointID == 0);
            ParticleSystem part = GetComponent<ParticleSystem>();
            ParticleSystem.EmissionModule emis = part.emission;
            emis.enabled = !(CheckpointID == 0);
        }
        if (checkpoint == CheckpointID)
        {
            // Stopping first means a second request cancels any ship still pending from the first,
            // instead of spawning two.
            StopAllCoroutines();
            StartCoroutine("DoSpawnSequence");
        }
    }

    void OnCheckpointPassed(int checkpoint)
    {
        if (checkpoint == CheckpointID)
        {
            GetComponent<Collider2D>().enabled = false;
            ParticleSystem part = GetComponent<ParticleSystem>();
            ParticleSystem.EmissionModule emis = part.emission;
            emis.enabled = false;
        }
    }
    
    IEnumerator DoSpawnSequence()
    {
        //  Folow camera
        PlayerFollowingCameraController pfcc = GameObject.Find("Main Camera").GetComponent<PlayerFollowingCameraController>();
        // Clears any expand region with zero delay, so zoom and centre weighting return to normal
        // at once, and Quick speeds up the camera's move.
        pfcc.SetExpandRegion(1.0f, Vector2.zero, 0.0f, 0.0f);
        pfcc.Quick();

        //  Delay before telefrag prefab
        yield return new WaitForSeconds(0.4f);

        //  Telefrag effect
        GameObject spawn_effect = GameObject.Instantiate(SpawnEffect, transform.position, Quaternion.Euler(0.0f, 0.0f, Angle)) as GameObject;
        Destroy(spawn_effect, 3.0f);
        // The ship appears 0.5 seconds after this, 0.9 seconds after the request in total.
        StartCoroutine("SpawnShipLater");
        GetComponent<AudioSource>().Play();

        yield return null;
    }

    IEnumerator SpawnShipLater()
    {
        yield return new WaitForSeconds(0.5f);
        
        //  Spawn ship
        GameObject player_ship_prefab = GameObject.Find("PrefabRepo").transform.FindChild("Player").gameObject;
        GameObject player_ship = GameObject.Instantiate(player_ship_prefab, transform.position, Quaternion.Euler(0.0f, 0.0f, Angle)) as GameObject;
        player_ship.SetActive(true);
        // Each ship gets its own dust-hit particle system, which PlayerController destroys
        // together with the ship.
        ParticleSystem particles = GameObject.Instantiate(PlayerDustHitPrefab).GetComponent<ParticleSystem>();
        player_ship.GetComponent<PlayerController>().RaycastParticles = particles;

        yield return null;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.CompareTag("Player"))
        {
            GameFlowManager.Instance.OnCheckpointPassed(CheckpointID);
        }
    }

    void OnDrawGizmos()
    {
        Vector3 direction = Quaternion.Euler(0.0f, 0.0f, Angle) * Vector3.right;
        Gizmos.color = Color.green;
        Gizmos.DrawCube(transform.position, 8.0f*Vector3.one);
        Gizmos.DrawCube(transform.position + 6.0f * direction, new Vector3(4.0f, 4.0f, 1.0f));
        Gizmos.DrawLine(transform.position, transform.position + 200.0f * direction);
    }
}
