/*
 * Moves the drop down from y=52 along 52 - 150t - 10t², keeping its x. It is destroyed after one
 * second, near y=-108, or on touching a collider that has a PlayerController.
 */
using UnityEngine;

public class L12AcidDropFastController : MonoBehaviour {

    float m_time;
    Rigidbody2D m_rb;

	// Use this for initialization
	void Start () {
        m_rb = GetComponent<Rigidbody2D>();
        m_time = 0;
	}
	
	// Update is called once per frame
	void FixedUpdate () {
	    m_time += Time.deltaTime;
        float height = 52 - 150 * m_time - 10f * m_time * m_time;
        Vector2 new_position = new Vector2(transform.position.x, height);
        m_rb.MovePosition(new_position);
        if (m_time > 1) {
            Destroy(gameObject);
        }
	}

    void OnTriggerEnter2D(Collider2D other) {
        PlayerController script = other.GetComponent<PlayerController>();
        if (script != null) {
            Destroy(gameObject);
        }
    }
}
