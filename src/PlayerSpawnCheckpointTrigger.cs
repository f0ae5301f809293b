/*
 * Raises CheckpointPassed whenever an object tagged Player enters this trigger, as long as
 * something is subscribed.
 */
using UnityEngine;

public class PlayerSpawnCheckpointTrigger : MonoBehaviour 
{
    public event System.Action CheckpointPassed;

    void OnTriggerEnter2D(Collider2D other)
    {
        if (CheckpointPassed != null && other.gameObject.CompareTag("Player"))
        {
            CheckpointPassed();
        }
    }
}
