/*
 * Once Crush is called, moves the body from InitialPosition to FinalPosition over Period seconds
 * with SmoothStep easing. A LevelResetting call for a checkpoint below CheckpointID puts it back
 * at the start, idle.
 */
using UnityEngine;

public class L05CrusherController : MonoBehaviour {
    public Vector2 InitialPosition;
    public Vector2 FinalPosition;
    public float Period;
    public int CheckpointID;

    Rigidbody2D m_rb;
    bool m_crushing;
    float m_time;

    // Use this for initialization
    void Start () {
        m_rb = GetComponent<Rigidbody2D>();

        // The full reset runs here only if CheckpointID is above 0.
        Reset(0);
    }

    public void Reset(int checkpoint) {
        if (checkpoint >= CheckpointID) {
            return;
        }
        m_rb.MovePosition(InitialPosition);
        m_crushing = false;
        m_time = 0;
    }

    void OnEnable() {
        GameFlowManager.Instance.LevelResetting += Reset;
    }

    void OnDisable() {
        GameFlowManager.Instance.LevelResetting -= Reset;
    }

    // Update is called once per frame
    void FixedUpdate () {
        if (m_crushing) {
            // m_time is progress in Periods; SmoothStep clamps it, so past 1 the body rests at
            // FinalPosition while m_time keeps growing.
            m_time += Time.fixedDeltaTime / Period;
            m_rb.MovePosition(Vector2.Lerp(InitialPosition, FinalPosition, Mathf.SmoothStep(0, 1, m_time)));
        }
    }

    public void Crush() {
        m_crushing = true;
    }
}
