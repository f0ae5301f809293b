/*
 * Keeps one full-screen black fader alive across scene loads and fades its alpha in or out. The
 * first instance becomes Instance and starts opaque, and later copies destroy themselves. FadeOut
 * and FadeIn stop any running fade before starting their own, so only one fade drives the image at
 * a time.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;

public class ScreenFadeController : MonoBehaviour
{
	public static ScreenFadeController Instance { get; private set; }

	void Awake()
	{
		if (Instance == null)
		{
			Instance = this;
			DontDestroyOnLoad(gameObject);
			this.transform.FindChild("FaderImage").GetComponent<RawImage>().color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		}
		else
		{
			Destroy(gameObject);
		}
	}
	
	public void FadeOut()
	{
		StopAllCoroutines();
		StartCoroutine("OnFadingOut");
	}
	
	public void FadeIn()
	{
		StopAllCoroutines();
		StartCoroutine("OnFadingIn");
	}
	
	private IEnumerator OnFadingIn()
	{
		this.transform.FindChild("FaderImage").GetComponent<RawImage>().color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		
		float fade = 1.0f;
		
		while (fade > 0.0f)
		{
			// The fade falls at 2 per second, so a fade lasts half a second of scaled time. Alpha
			// is fade squared, so at 0.25 s fade is 0.5 and alpha is 0.25.
			fade = Mathf.Clamp01(fade - 2.0f*Time.deltaTime);
			
			this.transform.FindChild("FaderImage").GetComponent<RawImage>().color = new Color(0.0f, 0.0f, 0.0f, fade*fade);
			
			yield return null;
		}
		
		yield return null;
	}
	
	private IEnumerator OnFadingOut()
	{		
		float fade = 0.0f;
		
		while (fade < 1.0f)
		{
			fade = Mathf.Clamp01(fade + 2.0f*Time.deltaTime);
			
			this.transform.FindChild("FaderImage").GetComponent<RawImage>().color = new Color(0.0f, 0.0f, 0.0f, fade*fade);
			
			yield return null;
		}
		
		yield return null;
	}
}
