using UnityEngine;

public class TitleCameraZoom : MonoBehaviour
{
	private float m_elapsed;
	private float m_limit = 0.5f;
	
	// Use this for initialization
	void Start ()
	{
		m_elapsed = 0.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		m_elapsed += Time.deltaTime;
		
		// Zooms out from size 10 to 134 over 0.5 s; the size stays at 134 until the script stops
		// at 1 s.
		GetComponent<Camera>().orthographicSize = Mathf.SmoothStep(10.0f, 134.0f, m_elapsed/m_limit);
		
		if (m_elapsed >= 1.0f)
			enabled = false;
	}
}
