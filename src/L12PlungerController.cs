/*
 * Moves the body along x between -Extent and +Extent around its start on a cycle of Period
 * seconds. For phase 0..0.15 it holds at -Extent, for 0.15..0.5 it moves out with a quadratic
 * ease-in, for 0.5..0.65 it holds at +Extent, and for 0.65..1 it returns the same way. A reset
 * below CheckpointID adds a 0.5 s triangular speed pulse sized so the phase lands on Phase.
 */
using UnityEngine;

public class L12PlungerController : MonoBehaviour {
    public float Extent;
    public float Period;
    public float Phase;
    public int CheckpointID;

    float m_phase;
    Vector2 m_initial;
    Rigidbody2D m_rb;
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
        m_initial = transform.position;
        m_resetting = false;
        m_reset_time = 0;
        m_angular_velocity = 1 / Period;
        m_angular_velocity_standard = m_angular_velocity;
        m_reset_a = 0;
        m_phase = Phase;
    }

    void Reset(int checkpoint) {
        if (checkpoint >= CheckpointID) {
            return;
        }
        m_resetting = true;
        m_reset_time = 0;
        float a = Phase - m_phase;
        if (a < 0) {
            a = 1 + a;
        }
        // The pulse has area m_reset_a/16; with the normal 0.5*standard advance, the phase moves
        // exactly a, the forward distance to Phase.
        m_reset_a = 16 * a - 8 * m_angular_velocity_standard;
    }

    void FixedUpdate() {
        if (m_resetting) {
            m_reset_time += Time.deltaTime;
            float x = 0.25f - Mathf.Abs(m_reset_time - 0.25f);
            m_angular_velocity = m_angular_velocity_standard + x * m_reset_a;
            if (m_reset_time >= 0.5f) {
                m_resetting = false;
                m_phase = Phase;
                m_angular_velocity = m_angular_velocity_standard;
            }
        }
        m_phase += Time.deltaTime * m_angular_velocity;
        while (m_phase >= 1) {
            m_phase--;
        }
        float multiplier;
        if (m_phase < 0.15f) {
            multiplier = -1;
        } else if (m_phase < 0.5) {
            // At phase 0.325, t = 0.5, squared 0.25, multiplier -0.5: a quarter of the way from
            // -Extent toward +Extent.
            float t = (m_phase - 0.15f) / 0.35f;
            t = t * t;
            multiplier = t * 2 - 1;
        } else if (m_phase < 0.65f) {
            multiplier = 1;
        } else {
            float t = (m_phase - 0.65f) / 0.35f;
            t = t * t;
            multiplier = 1 - t * 2;
        }
        m_rb.MovePosition(m_initial + new Vector2(Extent * multiplier, 0));
    }
}
