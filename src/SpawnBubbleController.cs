/*
 * Grows a bubble from nothing to a scale of 1.25 over half a second, shrinks it back to zero over
 * a quarter second, then destroys it.
 */
using UnityEngine;

public class SpawnBubbleController : MonoBehaviour
{	
	private float m_elapsed;

	// Use this for initialization
	void Start ()
	{
		m_elapsed = 0.0f;
		transform.localScale = Vector3.zero;
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_elapsed += Time.deltaTime;
		float s;
		
		if (m_elapsed < 0.5f)
		{
			// 4t² reaches 1 at t = 0.5, easing the growth in, so at 0.25 s the scale is 0.3125.
			s = Mathf.Lerp(0.0f, 1.25f, 4.0f*m_elapsed*m_elapsed);
		}
		else if (m_elapsed < 0.75f)
		{
			s = Mathf.Lerp(1.25f, 0.0f, 4.0f*(m_elapsed - 0.5f));
		}
		else
		{
			s = 0.0f;
			Destroy(gameObject);
		}
		
		transform.localScale = new Vector3(s, s, 1.0f);
	}
}
