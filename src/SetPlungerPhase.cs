using UnityEngine;

public class SetPlungerPhase : MonoBehaviour
{
	public float CycleOffset;
	
	// Use this for initialization
	void Start ()
	{
		// Lets several plungers share one animation but run out of step.
		GetComponent<Animator>().SetFloat("CycleOffset", CycleOffset);
	}
}
