/*
 * When the player enters the trigger, it starts every OnSwitchBack, calls Crush on the L05Crusher
 * object and rewrites the ComingText label. A reset to a checkpoint earlier than CheckpointID
 * restores the label's text and right alignment.
 */
using UnityEngine;
using UnityEngine.UI;

public class StartSwitchBack : MonoBehaviour {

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
			OnSwitchBack[] all = FindObjectsOfType<OnSwitchBack>();

			foreach (OnSwitchBack a in all)
			{
				a.StartSwitch();
			}

			GameObject.Find("L05Crusher").GetComponent<L05CrusherController>().Crush();

			Text t = GameObject.Find("ComingText").GetComponent<Text>();

			t.text = "GO GO GO! FASTER! YOU'RE GOING TO DIE!!1";
			t.alignment = TextAnchor.MiddleLeft;
		}
	}
	
	public void Reset(int checkpoint)
	{
		// Resets to this checkpoint or a later one keep the changed text.
		if (checkpoint >= CheckpointID)
			return;

		Text t = GameObject.Find("ComingText").GetComponent<Text>();
		t.text = "I BET YOU CAN GUESS\nWHAT'S COMING...   ";

		t.alignment = TextAnchor.MiddleRight;
	}
}
