/*
 * Slides a UI element from height 730 down to 40 over half a second with smoothstep easing, then
 * disables itself.
 */
using UnityEngine;

public class ThruntLogoSlideInController : MonoBehaviour
{
	RectTransform m_rect;
	private float m_elapsed;
	private float m_period;
	
	// Use this for initialization
	void Start ()
	{
		m_rect = GetComponent<RectTransform>();
		
		m_period = m_elapsed = 0.5f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Counts down, so m_elapsed/m_period goes from 1 to 0.
		m_elapsed = Mathf.Max(0.0f, m_elapsed - Time.deltaTime);
		m_rect.position = new Vector3(-30.0f, Mathf.SmoothStep(40.0f, 730.0f, m_elapsed/m_period), 0.0f);
		
		if (m_elapsed == 0.0f)
		{
			enabled = false;
		}
	}
}
