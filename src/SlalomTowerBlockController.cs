/*
 * Moves a block upward at Speed through MovePosition; past height 665 it teleports the block down
 * by 1680 to loop the column. On a reset to an earlier checkpoint, the block spends half a second
 * at changed speed so it ends on a 120-unit grid offset by 925.
 */
using UnityEngine;

public class SlalomTowerBlockController : MonoBehaviour
{
	Rigidbody2D m_rigidbody;
	
	public float Speed;
	
	Vector2 m_pos;
	Vector2 m_vel;
	
	Vector2 m_length;
	
	private bool m_resetting;
	private float m_reset_time;
	private float m_reset_a;
	
	public int CheckpointID;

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
		m_resetting = false;
		
		m_rigidbody = GetComponent<Rigidbody2D>();
		m_pos = new Vector2(transform.position.x, transform.position.y);
		m_vel = new Vector2(0.0f, Speed);
		
		m_length = new Vector2 (0.0f, 1680.0f);
	}
	
	private void Reset(int checkpoint)
	{
		if (checkpoint >= CheckpointID)
			return;

		float y = m_pos.y + 925.0f;

		int n = Mathf.CeilToInt(y / 120.0f);
		
		m_resetting = true;
		m_reset_time = 0.0f;

		float wanted = n*120 - 925 - transform.position.y;
		
		// The extra speed follows a triangle over 0.5 s whose area is 1/16, so the block travels
		// Speed/2 plus m_reset_a/16, which equals wanted. For Speed 20 and wanted 55, m_reset_a is
		// 720 and the travel is 10 + 45.
		m_reset_a = 16.0f*wanted - 8.0f*Speed;
	}
	
	void FixedUpdate ()
	{
		if (m_resetting)
		{
			m_reset_time += Time.deltaTime;
			
			float reset_factor = 0.25f - Mathf.Abs(m_reset_time - 0.25f);
			
			m_vel = new Vector2(0.0f, Speed + reset_factor*m_reset_a);
			
			if (m_reset_time >= 0.5f)
			{
				m_resetting = false;
				m_vel = new Vector2(0.0f, Speed);
			}
		}
	
		m_pos += Time.deltaTime*m_vel;
		
		if (m_pos.y > 665)
		{
			m_pos -= m_length;
			transform.position = m_pos;
		}
		else
		{
			m_rigidbody.MovePosition(m_pos);
		}
	}
}
