/*
 * Scales the orthographic size by (16:9) / (screen aspect). On a 4:3 screen the size grows by
 * 1.33, so the visible width matches a 16:9 frame.
 */
using UnityEngine;

public class ResAwareTitleScreenCamera : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
    {
        Camera cam = GetComponent<Camera>();
        float osize = cam.orthographicSize;
        float aspect_ratio = 16.0f / 9.0f;
        float current_aspect_ratio = (float)Screen.width / Screen.height;

        float correction = aspect_ratio / current_aspect_ratio;
        osize *= correction;

        cam.orthographicSize = osize;
	}
}
