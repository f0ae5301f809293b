/*
 * Moves the rigidbody back and forth between MinExtent and MaxExtent as a triangle wave. The wave
 * is driven by a phase in [0,1) that advances at Rate cycles per second. When the level resets to
 * a checkpoint below this CheckpointID, it spends 0.5 seconds speeding up or slowing down so the
 * phase lands back on StartPhase.
 */
using UnityEngine;

public class PlungerController : MonoBehaviour 
{
    public Vector3 MinExtent;
    public Vector3 MaxExtent;
    public float StartPhase;
    public float Rate;
    public int CheckpointID;

    Rigidbody2D m_rb;
    float m_angular_velocity;
    float m_angular_velocity_standard;
    bool m_resetting;
    float m_reset_time;
    float m_reset_a;
    float m_phase;

    void OnEnable()
    {
        GameFlowManager.Instance.LevelResetting += Reset;
    }

    void OnDisable()
    {
        GameFlowManager.Instance.LevelResetting -= Reset;
    }

	// Use this for initialization
	void Start () 
    {
        m_rb = GetComponent<Rigidbody2D>();
        m_resetting = false;
        m_reset_time = 0.0f;
        m_angular_velocity = Rate;
        m_angular_velocity_standard = m_angular_velocity;
        m_reset_a = 0.0f;
        m_phase = StartPhase;
	}
	
	void FixedUpdate () 
    {
        if (m_resetting)
        {
            m_reset_time += Time.deltaTime;
            float interp = 0.25f - Mathf.Abs(m_reset_time-0.25f);
            m_angular_velocity = m_angular_velocity_standard + interp * m_reset_a;
            if (m_reset_time >= 0.5f)
            {
                m_resetting = false;
                m_phase = StartPhase;
                m_angular_velocity = m_angular_velocity_standard;
            }
        }

        //  Phase update
        m_phase += m_angular_velocity * Time.fixedDeltaTime;
        while (m_phase >= 1.0f)
        {
            m_phase -= 1.0f;
        }

        // Phase 0 and phase 1 sit at MinExtent and phase 0.5 at MaxExtent; for example, phase 0.25
        // gives frac 0.5, halfway between.
        float frac = 1.0f - Mathf.Abs(2.0f * m_phase - 1.0f);

        m_rb.MovePosition(Vector3.Lerp(MinExtent, MaxExtent, frac));
	}

    void Reset(int checkpoint)
    {
        if (checkpoint >= CheckpointID)
        {
            return;
        }

        m_resetting = true;
        m_reset_time = 0.0f;
        float current_phase_diff = StartPhase - m_phase;
        if (current_phase_diff < 0.0f)
        {
            current_phase_diff = 1.0f + current_phase_diff;
        }
        // Chosen so the phase advances by exactly current_phase_diff over the 0.5 second reset.
        // The triangular interp integrates to 0.0625, so 0.5 × rate + 0.0625 × a = diff. For
        // example, diff 0.3 and rate 0.2 give a = 4.8 - 1.6 = 3.2.
        m_reset_a = 16.0f*current_phase_diff - 8.0f*m_angular_velocity_standard;
    }
}
