/*
 * Detects the player settling in the target zone, then calls PauseMenu(false) once. The trigger
 * callbacks set the player's TargetDrag while the player is inside and flag completion, and Update
 * acts on that flag. m_has_completed blocks any repeat until Reset, which clears both flags
 * whatever the checkpoint.
 */
using UnityEngine;
using UnityEngine.UI;

public class TargetController : MonoBehaviour
{
	private Rigidbody2D m_rigidbody;
	private bool m_is_complete;
	private bool m_has_completed;

	void OnEnable()
    {
		GameFlowManager.Instance.LevelResetting += Reset;
    }

	void OnDisable()
    {
		GameFlowManager.Instance.LevelResetting -= Reset;
    }

	void Start ()
	{
		m_rigidbody = GetComponent<Rigidbody2D>();
		m_has_completed = m_is_complete = false;
	}
	
	// Update is called once per frame
	void Update ()
	{
		if (m_has_completed == false && m_is_complete)
		{
			GameFlowManager.Instance.PauseMenu(false);

			m_is_complete = false;
			m_has_completed = true;
		}
	}
	
	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			other.GetComponent<PlayerController>().TargetDrag = true;

		}
	}
	
	void OnTriggerExit2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			other.GetComponent<PlayerController>().TargetDrag = false;
		}
	}
	
	void OnTriggerStay2D(Collider2D other)
	{
		if (m_has_completed)
			return;
			
		if (other.gameObject.CompareTag("Player")
			&& !other.GetComponent<PlayerController>().HasCollided)
		{
			Vector2 rel_velocity = m_rigidbody.velocity - other.GetComponent<Rigidbody2D>().velocity;

			// Completes only when the player is not marked HasCollided and moves at a relative
			// speed under about 14.1, since 200 is the squared limit.
			if (rel_velocity.sqrMagnitude < 200.0f)
			{
				m_is_complete = true;
			}
		}
	}
	
	public void Reset(int checkpoint)
	{
		m_has_completed = m_is_complete = false;
	}
}
