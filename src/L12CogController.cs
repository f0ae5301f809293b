/*
 * Spins the body at 360/RotationPeriod degrees per second from InitialRotation, keeping the angle
 * in 0..360. Its PolygonCollider2D is switched off while the Player-tagged object is farther than
 * EnableRadius and back on within it. A LevelResetting call below CheckpointID does not snap the
 * angle; for 0.5 s the cog speeds up or slows down in its own spin direction so that it lands on
 * InitialRotation.
 */
using UnityEngine;

public class L12CogController : MonoBehaviour {
    public float RotationPeriod;
    public float InitialRotation;
    public float EnableRadius;
    public int CheckpointID;

    Rigidbody2D m_rigidbody;
    float m_angle;
    float m_angular_velocity;
    float m_angular_velocity_standard;
    bool m_resetting;
    float m_reset_time;
    float m_reset_a;
    bool m_colliders_enabled;

    void OnEnable() {
        GameFlowManager.Instance.LevelResetting += Reset;
    }

    void OnDisable() {
        GameFlowManager.Instance.LevelResetting -= Reset;
    }

    // Use this for initialization
    void Start () {
        m_rigidbody = GetComponent<Rigidbody2D>();
        m_angle = InitialRotation;
        m_angular_velocity = 360 / RotationPeriod;
        m_angular_velocity_standard = m_angular_velocity;
        m_colliders_enabled = true;
	}

    void Reset(int checkpoint) {
        if (checkpoint >= CheckpointID) {
            return;
        }
        m_resetting = true;
        m_reset_time = 0;
        // a is how far InitialRotation lies ahead in the spin direction, 0..360. The triangle
        // pulse over 0.5 s adds m_reset_a/16 to the normal half-second turn, giving exactly a.
        // With period 4 (90°/s), angle 350 and initial 10: a = 20 and m_reset_a = 320 - 720 =
        // -400, so the cog briefly slows.
        float a = Mathf.DeltaAngle(m_angle, InitialRotation);
        if (m_angular_velocity_standard < 0) {
            a = -a;
        }
        if (a < 0) {
            a = 360 + a;
        }
        m_reset_a = (16 * a - 8 * Mathf.Abs(m_angular_velocity_standard)) * Mathf.Sign(m_angular_velocity_standard);
    }

    // Update is called once per frame
    void FixedUpdate () {
        if (m_resetting) {
            m_reset_time += Time.deltaTime;
            float x = 0.25f - Mathf.Abs(m_reset_time - 0.25f);
            m_angular_velocity = m_angular_velocity_standard + x * m_reset_a;
            if (m_reset_time >= 0.5f) {
                m_resetting = false;
                m_angle = InitialRotation;
                m_angular_velocity = m_angular_velocity_standard;
            }
        }
        m_angle += m_angular_velocity * Time.deltaTime;
        while (m_angle >= 360) {
            m_angle -= 360;
        }
        while (m_angle < 0) {
            m_angle += 360;
        }
        m_rigidbody.MoveRotation(m_angle);
        GameObject player = GameObject.FindGameObjectWithTag("Player");
        if (player != null) {
            Vector2 self_to_player = player.transform.position - transform.position;
            // Only changes in state touch the collider; with no player found, the collider keeps
            // its last state.
            if (m_colliders_enabled && self_to_player.magnitude > EnableRadius) {
                SetCollidersOn(false);
            } else if (!m_colliders_enabled && self_to_player.magnitude <= EnableRadius) {
                SetCollidersOn(true);
            }
        }
	}

    void SetCollidersOn(bool enable) {
        GetComponent<PolygonCollider2D>().enabled = enable;
        m_colliders_enabled = enable;
    }
}
