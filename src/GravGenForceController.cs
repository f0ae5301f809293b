/*
 * Plays either the attractor or the repulsor particle system found under the parent and fixes a
 * signed strength of +60 or -60 along with the start position. When a Player-tagged collider
 * enters or leaves this trigger, it hands itself to that player's PlayerController, which can then
 * read Strength and Position.
 */
using UnityEngine;

public class GravGenForceController : MonoBehaviour {

    public bool IsAttractive;

    float m_strength;
    Vector2 m_position;

    // Use this for initialization
    void Start () {
        if (IsAttractive) {
            transform.parent.FindChild("AttractorParticles").GetComponent<ParticleSystem>().Play();
            m_strength = 60;
        } else {
            transform.parent.FindChild("RepulsorParticles").GetComponent<ParticleSystem>().Play();
            m_strength = -60;
        }
        // Captured once with z dropped, so Position keeps reporting the start location even if the
        // object later moves.
        m_position = transform.position;
    }

    public float Strength {
        get {
            return m_strength;
        }
    }

    public Vector2 Position {
        get {
            return m_position;
        }
    }

    void OnTriggerEnter2D(Collider2D collider) {
        if (collider.gameObject.CompareTag("Player")) {
            collider.GetComponent<PlayerController>().ApplyGravGenForce(this);
        }
    }

    void OnTriggerExit2D(Collider2D collider) {
        if (collider.gameObject.CompareTag("Player")) {
            collider.GetComponent<PlayerController>().LeaveGravGenForce(this);
        }
    }
}
