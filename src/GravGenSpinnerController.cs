using UnityEngine;

public class GravGenSpinnerController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
        // One full turn per second around the local Y axis, independent of frame rate.
        transform.Rotate(0, Time.deltaTime * 360, 0);
	}
}
