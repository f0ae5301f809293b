/*
 * After Delay seconds, it keeps copying the WaterDrop child of PrefabRepo at its own position and
 * gives each drop this KillLevel. Between drops it waits 0.9 to 1.5 times Interval, so an Interval
 * of 2 gives 1.8 to 3 s. OnDrawGizmos marks the spawner in the editor.
 */
using UnityEngine;
using System.Collections;

public class WaterDropSpawnerController : MonoBehaviour
{
	private GameObject m_drop_template;
	
	public float Delay;
	public float Interval;
	public float KillLevel;
	
	// Use this for initialization
	void Start ()
	{
		m_drop_template = GameObject.Find("PrefabRepo").transform.FindChild("WaterDrop").gameObject;
		StartCoroutine("DripDrip");
	}
	
	private IEnumerator DripDrip()
	{
		yield return new WaitForSeconds(Delay);
		
		while (true)
		{
			GameObject obj = Instantiate(m_drop_template,
				transform.position,
				Quaternion.identity) as GameObject;
			obj.SetActive(true);
			obj.GetComponent<WaterDropController>().KillLevel = KillLevel;
			yield return new WaitForSeconds(Interval*Random.Range(0.9f,1.5f));
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere(transform.position, 8.0f);
	}
}
