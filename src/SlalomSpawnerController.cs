/*
 * Fills a column with tower blocks copied from the SlalomTowerBlock child of PrefabRepo, then
 * spawns one more at its own position every Interval seconds. Each copy is activated after it is
 * made.
 */
using UnityEngine;
using System.Collections;

public class SlalomSpawnerController : MonoBehaviour
{
	private GameObject m_block_template;

	public float Interval;
	
	void Awake()
	{
		m_block_template = GameObject.Find("PrefabRepo").transform.FindChild("SlalomTowerBlock").gameObject;

		// Prefills a block every 120 units above the spawner, up to height 505. A spawner at y 25
		// gets n = 480 and blocks at offsets 120, 240 and 360.
		int n = (int)(505.0f - transform.position.y);
		int min = 120;

		for (int i = min; i < n; i += 120)
		{
			GameObject obj = Instantiate(m_block_template,
				transform.position + new Vector3(0.0f, i, 0.0f),
				Quaternion.identity) as GameObject;
			obj.SetActive(true);
		}
	}
	
	// Use this for initialization
	void Start ()
	{
		StartCoroutine("SpawnBlocks");
	}
	
	private IEnumerator SpawnBlocks()
	{
		while (true)
		{
			GameObject obj = Instantiate(m_block_template,
				transform.position,
				Quaternion.identity) as GameObject;
			obj.SetActive(true);
			yield return new WaitForSeconds(Interval);
		}
	}
	
	void OnDrawGizmos()
	{
		Gizmos.color = Color.cyan;
		Gizmos.DrawSphere(transform.position, 8.0f);
	}
}
