/*
 * Swings a 2D rigidbody between two angles when the switch whose name matches SwitchName fires. It
 * winds the body back when the level resets to a checkpoint before CheckpointID. Coroutines
 * advance m_elapsed and compute m_angle, and FixedUpdate applies that angle each physics step, so
 * the body turns only through MoveRotation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class RotateOnSwitch : MonoBehaviour
{
	public string SwitchName;
	public float RotationStart;
	public float RotationEnd;
	public float SwitchPeriod;
	public int CheckpointID;
	
	/// <summary>
	/// Seconds into the swing. The forward coroutine raises it and the reset coroutine lowers it,
	/// so a reset mid-swing winds back from wherever the swing got to.
	/// </summary>
	private float m_elapsed;
	private Rigidbody2D m_rigidbody;
	private float m_angle;
	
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
		m_rigidbody = GetComponent<Rigidbody2D>();
		m_angle = RotationStart;
	}
	
	void FixedUpdate()
	{
		m_rigidbody.MoveRotation(m_angle);
	}
	
	public void OnSwitch(string source)
	{
		if (source == SwitchName)
		{
			StartCoroutine("SwitchRotations");
		}
	}
	
	private IEnumerator SwitchRotations()
	{
		while (m_elapsed < SwitchPeriod)
		{
			m_elapsed += Time.deltaTime;

			// Squaring prop eases the swing in: halfway through SwitchPeriod the body has turned a
			// quarter of the way, and LerpAngle takes the shorter way round.
			float prop = Mathf.Min(m_elapsed / SwitchPeriod, 1.0f);
			m_angle = Mathf.LerpAngle(RotationStart, RotationEnd, prop*prop);
			
			yield return null;
		}

		yield return null;
	}
	
	private IEnumerator ResetRotations()
	{
		// Winds back at the same rate with the same easing, so the return retraces the swing and
		// takes as long as it did.
		while (m_elapsed > 0.0f)
		{
			m_elapsed -= Time.deltaTime;

			float prop = Mathf.Clamp01(m_elapsed / SwitchPeriod);
			m_angle = Mathf.LerpAngle(RotationStart, RotationEnd, prop*prop);
			
			yield return null;
		}
		
		yield return null;
	}
	
	public void Reset(int checkpoint)
	{
		if (checkpoint >= CheckpointID)
			return;
		
		StopAllCoroutines();
		StartCoroutine("ResetRotations");
	}
}
