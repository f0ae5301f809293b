/*
 * Extends the plunger radially from the fixed point (401, 190). Its parent's sibling index sets
 * both the direction, 72° minus 16° per index, and the starting phase, 1 - index/count, so
 * neighbours fire in a staggered fan. Over a 3 s cycle it rests 7.5 from the point for the first
 * half, reaches 137.5 along a cubic curve at 0.75, then retracts along the mirrored curve. Resets
 * use a 0.5 s speed pulse to land on the starting phase.
 */
using UnityEngine;

public class L12SmallPlungerController : MonoBehaviour {
    public int CheckpointID;

    float m_time;
    float m_initial_time;
    float m_angular_velocity;
    float m_angular_velocity_standard;

    Rigidbody2D m_rb;
    Vector2 m_direction;
    Vector2 m_origin;
    int m_index;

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
        m_angular_velocity_standard = 1 / 3.0f;
        m_angular_velocity = m_angular_velocity_standard;
        m_index = transform.parent.GetSiblingIndex();
        // With 4 siblings, index 1 starts at phase 0.75 and points at 56°. Index 0 starts at 1,
        // which wraps to 0 on its first step.
        m_initial_time = 1 - m_index / (float)transform.parent.parent.childCount;
        m_time = m_initial_time;
        m_origin = new Vector2(401, 190);
        float angle = Mathf.Deg2Rad * (72 - m_index * 16);
        m_direction = new Vector2(Mathf.Cos(angle), Mathf.Sin(angle));
    }

    void Reset(int checkpoint) {
        if (checkpoint >= CheckpointID) {
            return;
        }
        m_resetting = true;
        m_reset_time = 0;
        float a = m_initial_time - m_time;
        if (a < 0) {
            a = 1 + a;
        }
        m_reset_a = 16 * a - 8 * m_angular_velocity_standard;
    }

    void FixedUpdate() {
        if (m_resetting) {
            m_reset_time += Time.deltaTime;
            float x = 0.25f - Mathf.Abs(m_reset_time - 0.25f);
            m_angular_velocity = m_angular_velocity_standard + x * m_reset_a;
            if (m_reset_time >= 0.5f) {
                m_resetting = false;
                m_time = m_initial_time;
                m_angular_velocity = m_angular_velocity_standard;
            }
        }
        m_time += Time.deltaTime * m_angular_velocity;
        while (m_time >= 1) {
            m_time--;
        }
        float extension = m_time < 0.5f ? 0 : m_time < 0.75f ? Mathf.Pow(4 * (m_time - 0.5f), 3) : Mathf.Pow(4 * (1 - m_time), 3);
        float distance = Mathf.Lerp(7.5f, 137.5f, extension);
        m_rb.MovePosition(m_origin + distance * m_direction);
    }
}
