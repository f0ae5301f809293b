/*
 * After TimeUntilTransition seconds, it starts the shared fader's fade-in, which begins from
 * opaque black.
 */
using UnityEngine;
using System.Collections;

public class TransitionOnAfterTimeController : MonoBehaviour
{
	public float TimeUntilTransition;

	// Use this for initialization
	void Start ()
	{
		StartCoroutine("TransitionOnAfterTime");
	}
	
	private IEnumerator TransitionOnAfterTime()
	{
		yield return new WaitForSeconds(TimeUntilTransition);
		
		ScreenFadeController.Instance.FadeIn();
	}
}
