/*
 * Enables the L12AcidDropsSpawner on the AcidDropSpawner object while a collider with a
 * PlayerController is inside this trigger, and disables it on exit. Drops already released keep
 * falling.
 */
using UnityEngine;

public class L12AcidPipeActivator : MonoBehaviour {
    L12AcidDropsSpawner m_spawner;

    // Use this for initialization
    void Start () {
        m_spawner = GameObject.Find("AcidDropSpawner").GetComponent<L12AcidDropsSpawner>();
	}

    void OnTriggerEnter2D(Collider2D other) {
        if (other.gameObject.GetComponent<PlayerController>() != null) {
            m_spawner.enabled = true;
        }
    }

    void OnTriggerExit2D(Collider2D other) {
        if (other.gameObject.GetComponent<PlayerController>() != null) {
            m_spawner.enabled = false;
        }
    }
}
