/*
 * Slides the body along x, within Extent either side of its start. The cycle phase m_time runs
 * 0..1, starts at Phase and advances 1/Period per second. It is folded into a triangle wave, eased
 * to -1..1 with SmoothStep and cubed, which flattens the motion around the start point. A
 * LevelResetting call below CheckpointID does not jump the blocker; it spends 0.5 s changing speed
 * so that the phase arrives at Phase.
 */
using UnityEngine;

public class L12AcidBlockerOscillator : MonoBehaviour {
    public float Extent;
    public float Period;
    public float Phase;
    public int CheckpointID;

    Rigidbody2D m_rb;
    float m_time;
    Vector2 m_origin;
    Vector2 m_offset;
    float m_angular_velocity;
    float m_angular_velocity_standard;
    bool m_resetting;
    float m_reset_time;
    float m_reset_a;

    void OnEnable() {
        GameFlowManager.Instance.LevelResetting += Reset;
    }

    void OnDisable() {
        GameFlowManager.Instance.LevelResetting -= Reset;
    }

    // Use this for initialization
    void Start () {
        m_rb = GetComponent<Rigidbody2D>();
        m_time = 0.8f;
        m_origin = transform.position;
        m_offset = new Vector2(Extent, 0);
        m_resetting = false;
        m_reset_time = 0;
        m_angular_velocity = 1 / Period;
        m_angular_velocity_standard = m_angular_velocity;
        m_reset_a = 0;
        m_time = Phase;
    }

    void Reset(int checkpoint) {
        if (checkpoint >= CheckpointID) {
            return;
        }
        m_resetting = true;
        m_reset_time = 0;
        float a = Phase - m_time;
        if (a < 0) {
            a = 1 + a;
        }
        // The extra speed is a triangle pulse, x*m_reset_a, over 0.5 s with area m_reset_a/16.
        // Added to the normal 0.5*standard advance, the phase moves exactly a. With Phase 0.2,
        // m_time 0.7 and Period 2: a = 0.5, m_reset_a = 8 - 4 = 4.
        m_reset_a = 16 * a - 8 * m_angular_velocity_standard;
    }

    void FixedUpdate() {
        if (m_resetting) {
            m_reset_time += Time.deltaTime;
            float x = 0.25f - Mathf.Abs(m_reset_time - 0.25f);
            m_angular_velocity = m_angular_velocity_standard + x * m_reset_a;
            if (m_reset_time >= 0.5f) {
                m_resetting = false;
                m_time = Phase;
                m_angular_velocity = m_angular_velocity_standard;
            }
        }
        m_time += Time.deltaTime * m_angular_velocity;
        while (m_time > 1) {
            m_time--;
        }
        float t = Mathf.SmoothStep(-1, 1, 1 - Mathf.Abs(2 * m_time - 1));
        t = t * t * t;
        m_rb.MovePosition(m_origin + t * m_offset);
    }
}
