/*
 * Restart sends the drop down at 150 units per second with zero rotation. Its first collision
 * reports the first contact point to SplashCallback, if set, then deactivates the drop for reuse.
 */
using UnityEngine;

public class L12AcidDropController : MonoBehaviour {
    public System.Action<Vector2> SplashCallback;

    void Start() {
        Restart();
    }

    void OnCollisionEnter2D(Collision2D coll) {
        if (SplashCallback != null) {
            SplashCallback(coll.contacts[0].point);
        }
        gameObject.SetActive(false);
    }

    public void Restart() {
        Rigidbody2D rigidbody = GetComponent<Rigidbody2D>();
        rigidbody.velocity = new Vector2(0, -150);
        rigidbody.MoveRotation(0);
    }
}
