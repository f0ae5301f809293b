/*
 * When the player touches it, it sends SwitchName to every RotateOnSwitch, and each acts only on a
 * matching name. It then hides itself by turning off its sprite and collider, so it fires once. A
 * reset to a checkpoint before CheckpointID shows and arms it again.
 */
using UnityEngine;

public class SwitchScript : MonoBehaviour
{
	public string SwitchName;
	public int CheckpointID;
	
	void OnEnable()
    {
		GameFlowManager.Instance.LevelResetting += Reset;
    }

	void OnDisable()
    {
		GameFlowManager.Instance.LevelResetting -= Reset;
    }

	void OnTriggerEnter2D(Collider2D other)
	{
		if (other.gameObject.CompareTag("Player"))
		{
			RotateOnSwitch[] all = FindObjectsOfType<RotateOnSwitch>();

			foreach (RotateOnSwitch a in all)
			{
				a.OnSwitch(SwitchName);
			}
			
			GetComponent<SpriteRenderer>().enabled = false;
			GetComponent<CircleCollider2D>().enabled = false;
		}
	}
	
	public void Reset(int checkpoint)
	{
		if (checkpoint >= CheckpointID)
			return;

		GetComponent<SpriteRenderer>().enabled = true;
		GetComponent<CircleCollider2D>().enabled = true;
	}
}
