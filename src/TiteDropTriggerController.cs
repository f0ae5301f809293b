/*
 * When the player enters, it sends SwitchName to every LargeTiteController, turns off its own
 * collider so it fires once, and starts a 6 s fading shake mostly along the vertical (125 against
 * 5). A reset to a checkpoint earlier than CheckpointID re-enables the collider.
 */
using UnityEngine;

public class TiteDropTriggerController : MonoBehaviour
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
			LargeTiteController[] all = FindObjectsOfType<LargeTiteController>();

			foreach (LargeTiteController a in all)
			{
				a.OnSwitch(SwitchName);
			}
			
			GetComponent<BoxCollider2D>().enabled = false;

			FindObjectOfType<ScreenShakeController>().AddShake(6.0f,
				 5.0f*Vector2.right,
				 125.0f*Vector2.up);
		}
	}
	
	public void Reset(int checkpoint)
	{
		if (checkpoint >= CheckpointID)
			return;

		GetComponent<BoxCollider2D>().enabled = true;
	}
}
