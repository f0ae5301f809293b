/*
 * Sets Time.timeScale every frame from m_scale. A call can push that scale away from 1, and unless
 * time is paused it drifts back to 1 after a 0.3 s delay.
 */
using UnityEngine;

public class TimeController : MonoBehaviour
{
	private float m_scale;
	private float m_decay;
	private float m_delay;
	private float m_elapsed;
	
	private float m_pre_pause;
	private bool m_paused;

	// Use this for initialization
	void Start ()
	{
		m_scale = 1.0f;
		m_decay = 1.0f;
		m_delay = 0.3f;
		
		m_paused = false;
		m_pre_pause = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		Time.timeScale = m_scale;
		
		if (!m_paused)
		{
			// Unscaled time keeps the delay and decay running while the scale is low. With m_decay
			// at 1 the scale doubles or halves each second, so a scale of 0.25 takes two seconds
			// to return to 1.
			m_elapsed += Time.unscaledDeltaTime;

			if (m_elapsed > m_delay)
			{
				if (m_scale < 0.999f)
				{
					m_scale *= Mathf.Pow(2.0f, m_decay*Time.unscaledDeltaTime);
					if (m_scale > 1.0f)
						m_scale = 1.0f;
				}
				else if (m_scale > 1.001f)
				{
					m_scale *= Mathf.Pow(2.0f, -m_decay*Time.unscaledDeltaTime);
					if (m_scale < 1.0f)
						m_scale = 1.0f;
				}
				else
				{
					m_scale = 1.0f;
				}
			}
		}
	}
	
	public void ApplyDecayingChange(float scale)
	{
		m_scale = scale;
		m_elapsed = 0.0f;
	}
	
	public void ClearDecayingChange()
	{
		m_scale = 1.0f;
	}
	
	public void SetPause(bool pause)
	{
		if (pause)
		{
			m_pre_pause = m_scale;
			m_scale = 0.0f;
		}
		else
		{
			m_scale = m_pre_pause;
		}
		
		m_paused = pause;
	}
}
