/*
 * Destroys a drop once it falls below KillLevel, or two physics steps after a collision rather
 * than inside the collision callback.
 */
using UnityEngine;
using System.Collections;

public class WaterDropController : MonoBehaviour
{
	public float KillLevel;
	
	// Update is called once per frame
	void Update()
	{
		if (transform.position.y < KillLevel)
		{
			Destroy(gameObject);
		}
	}
	
	void OnCollisionEnter2D(Collision2D coll)
	{
		StartCoroutine("CullAfterPhysics");
	}
	
	IEnumerator CullAfterPhysics()
	{
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		
		Destroy(gameObject);
		
		yield return null;
	}
}
