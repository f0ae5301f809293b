/*
 * While a Player-tagged collider is inside this trigger, the object named L05Portcullis is raised;
 * it is dropped when that collider leaves. The gate is looked up by name on each event.
 */
using UnityEngine;

public class L05PortcullisLiftTrigger : MonoBehaviour {

    void OnTriggerEnter2D(Collider2D c) {
        if (c.gameObject.CompareTag("Player")) {
            GameObject.Find("L05Portcullis").GetComponent<L05PortcullisController>().Raise();
        }
    }

    void OnTriggerExit2D(Collider2D c) {
        if (c.gameObject.CompareTag("Player")) {
            GameObject.Find("L05Portcullis").GetComponent<L05PortcullisController>().Drop();
        }

    }
}
