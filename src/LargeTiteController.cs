/*
 * Holds the body kinematic at its start position until OnSwitch receives a name that matches a
 * TriggerDelays entry. After that entry's Delay seconds, the body becomes non-kinematic so physics
 * moves it. Each matching entry starts its own timer, so the first to finish releases it. A reset
 * below CheckpointID stops pending timers and puts the body back at the start, unrotated and
 * kinematic.
 */
using UnityEngine;
using System.Collections;

public class LargeTiteController : MonoBehaviour {
    public TriggerDelay[] TriggerDelays;
    public int CheckpointID;

    Vector3 m_initial_position;
    Rigidbody2D m_physics;

    void OnEnable() {
        GameFlowManager.Instance.LevelResetting += Reset;
    }

    void OnDisable() {
        GameFlowManager.Instance.LevelResetting -= Reset;
    }

    // Use this for initialization
    void Start () {
        m_physics = GetComponent<Rigidbody2D>();
        m_initial_position = transform.position;
        Reset(0);
    }

    public void Reset(int checkpoint) {
        if (checkpoint >= CheckpointID) {
            return;
        }
        StopAllCoroutines();
        m_physics.isKinematic = true;
        transform.position = m_initial_position;
        transform.localRotation = Quaternion.identity;
    }

    public void OnSwitch(string name) {
        foreach (TriggerDelay td in TriggerDelays) {
            if (td.Name == name) {
                StartCoroutine("DropLater", td.Delay);
            }
        }
    }

    IEnumerator DropLater(float delay) {
        yield return new WaitForSeconds(delay);
        m_physics.isKinematic = false;
        yield return null;
    }
}
