/*
 * The first instance keeps its object alive across scene loads, with its AudioSource playing
 * through listener pause; later copies destroy themselves.
 */
using UnityEngine;

public class KeepAliveOnSceneChange : MonoBehaviour {

    static KeepAliveOnSceneChange s_instance;

	void Awake () {
        if (s_instance == null) {
            s_instance = this;
            DontDestroyOnLoad(gameObject);
            GetComponent<AudioSource>().ignoreListenerPause = true;
        } else {
            Destroy(gameObject);
        }
	}
}
