/*
 * Starting from PhaseOffset, the phase advances 1/Period per second. x = sin and y = cos of twice
 * the phase angle, scaled by Extent, which traces back and forth along the arc y = 1 - 2x² around
 * the start.
 */
using UnityEngine;

public class L12AcidWaveController : MonoBehaviour {

    public Vector2 Extent;
    public float Period;
    public float PhaseOffset;

    Rigidbody2D m_rb;
    float m_time;
    Vector2 m_origin;

    // Use this for initialization
    void Start () {
        m_rb = GetComponent<Rigidbody2D>();
        m_time = PhaseOffset;
        m_origin = transform.position;
    }
	
	// Update is called once per frame
	void FixedUpdate () {
        m_time += Time.deltaTime / Period;
	    while (m_time > 1) {
            m_time -= 1;
        }
        float t = Mathf.PI * 2 * m_time;
        Vector2 offset = new Vector2(Mathf.Sin(t), Mathf.Cos(2 * t));
        m_rb.MovePosition(m_origin + Vector2.Scale(Extent, offset));
    }
}
