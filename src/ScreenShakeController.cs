/*
 * Produces a wobbling offset from up to eight stacked shakes. Update walks a point round the unit
 * circle, jumping each step to a waypoint roughly opposite the last, and ages finite shakes.
 * Current blends the two latest waypoints and maps that point through each live shake's two basis
 * vectors, scaled by how much of the shake's time is left. AddShake fills the first free slot, and
 * a level reset cuts every finite shake to a tenth.
 */
using UnityEngine;

public class ScreenShakeController : MonoBehaviour
{
	/// <summary>
	/// A slot is free while Time is below zero, and an InvPeriod below zero marks a shake that
	/// never runs out.
	/// </summary>
	private struct Shake
	{
		public float Time;
		public float InvPeriod;
		public Vector2 BasisX;
		public Vector2 BasisY;	
	}

	private float m_to_angle;
	private Vector2 m_to;
	private Vector2 m_from;
	private float m_elapsed;
	private float m_rate;
	
	private Shake[] m_active_shakes;
	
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
		m_active_shakes = new Shake[8];

		for (int i = 0; i < m_active_shakes.Length; i++)
		{
			// Marks every slot free. InvPeriod starts at zero, so Update keeps lowering the Time
			// of free slots, which keeps them free.
			m_active_shakes[i].Time = -1;
		}
		
		m_to_angle = 0.0f;
		
		m_to = PointOnCircle(m_to_angle);
		m_from = m_to;	
		
		m_to_angle += 180 + Random.Range(-90,90);
		
		m_to = PointOnCircle(m_to_angle);
		
		m_elapsed = 0.0f;
		
		m_rate = 50.0f;
	}
	
	// Update is called once per frame
	void Update ()
	{
		// With m_rate at 50, one waypoint step takes 0.005 s, so a 0.02 s frame adds 1.0 and
		// advances four waypoints.
		m_elapsed += m_rate*Time.deltaTime;
		
		while (m_elapsed >= 0.25f)
		{
			m_from = m_to;
			
			m_to_angle += 180 + Random.Range(-45,45);
			
			m_to = PointOnCircle(m_to_angle);
			
			m_elapsed -= 0.25f;
		}

		for (int i = 0; i < m_active_shakes.Length; i++)
		{
			// An endless shake keeps its Time.
			if (m_active_shakes[i].InvPeriod >= 0.0f)
				m_active_shakes[i].Time -= Time.deltaTime;
		}
	}
	
	public Vector2 Current
	{
		get
		{
			// m_elapsed stays in 0 to 0.25 after Update, so m_elapsed/0.25 is the fraction of the
			// way to m_to.
			Vector2 current_factor = Vector2.Lerp(m_from, m_to, m_elapsed/0.25f);
			
			Vector2 current = Vector2.zero;

			for (int i = 0; i < m_active_shakes.Length; i++)
			{
				if (m_active_shakes[i].Time < 0.0f)
					continue;

				if (m_active_shakes[i].InvPeriod < 0.0f)
				{
					current += current_factor.x*m_active_shakes[i].BasisX
						+ current_factor.y*m_active_shakes[i].BasisY;					
				}
				else
				{
					// A finite shake fades linearly. One added with time 2 has an InvPeriod of
					// 0.5, and after one second its Time is 1, so it gives half its full offset.
					current += m_active_shakes[i].Time*m_active_shakes[i].InvPeriod*(current_factor.x*m_active_shakes[i].BasisX
						+ current_factor.y*m_active_shakes[i].BasisY);
				}
			}
			
			return current;
		}
	}
	
	public void AddShake(float time, Vector2 basis_x, Vector2 basis_y)
	{
		for (int i = 0; i < m_active_shakes.Length; i++)
		{
			if (m_active_shakes[i].Time < 0.0f)
			{
				m_active_shakes[i].BasisX = basis_x;
				m_active_shakes[i].BasisY = basis_y;
				m_active_shakes[i].InvPeriod = 1.0f/time;
				m_active_shakes[i].Time = time;
				
				return;
			}
		}
		
		// Reached when all eight slots are taken; the shake is dropped.
		Debug.Log("Too manu shakes added");
	}
	
	public void AddShake(Vector2 basis_x, Vector2 basis_y)
	{
		for (int i = 0; i < m_active_shakes.Length; i++)
		{
			if (m_active_shakes[i].Time < 0.0f)
			{
				m_active_shakes[i].BasisX = basis_x;
				m_active_shakes[i].BasisY = basis_y;
				m_active_shakes[i].InvPeriod = -1.0f;
				// Time stays at 0, since Update leaves an endless shake's Time alone.
				m_active_shakes[i].Time = 0.0f;
				
				return;
			}
		}
		
		Debug.Log("Too manu shakes added");
	}
	
	public void AddShake(float time, float radius)
	{
		AddShake(time, radius*Vector2.right, radius*Vector2.up);
	}
	
	public void AddShake(float radius)
	{
		AddShake(radius*Vector2.right, radius*Vector2.up);
	}
	
	private static Vector2 PointOnCircle(float a)
	{
		return new Vector2(Mathf.Cos(Mathf.Deg2Rad*a), Mathf.Sin(Mathf.Deg2Rad*a));
	}
	
	public void Reset(int checkpoint)
	{		
		for (int i = 0; i < m_active_shakes.Length; i++)
		{
			// Only finite shakes are shortened, since an endless shake's Time is 0. Cutting Time
			// to a tenth also drops the amplitude to a tenth at once.
			if (m_active_shakes[i].Time > 0.0f)
			{
				m_active_shakes[i].Time *= 0.1f;
			}
		}
	}
}
