/*
 * After TimeUntilTransition seconds, it fades the screen out, waits the half second the fade
 * takes, then runs the transition named TransitionName.
 */
using UnityEngine;
using System.Collections;

public class TransitionOffAfterTimeController : MonoBehaviour
{
	public float TimeUntilTransition;
	public string TransitionName;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine("TransitionOffAfterTime");
	}
	
	private IEnumerator TransitionOffAfterTime()
	{
		yield return new WaitForSeconds(TimeUntilTransition);
		
		ScreenFadeController.Instance.FadeOut();
		
		yield return new WaitForSeconds(0.5f);
		
		GameFlowManager.Instance.DoTransition(TransitionName);
	}
}
