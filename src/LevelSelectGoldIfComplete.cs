/*
 * Tints level-select buttons by completion. It walks children named 1_1_Button, 1_2_Button and so
 * on until one is missing, and asks GameFlowManager for the status of Level_001, Level_002 and so
 * on. Status 1 sets the button's normal colour to translucent green and status 2 to translucent
 * yellow; other values leave it unchanged.
 */
using UnityEngine;
using UnityEngine.UI;

public class LevelSelectGoldIfComplete : MonoBehaviour {
	// Use this for initialization
	void Start () {
        for (int i = 1; ; i++) {
            Transform button = transform.FindChild(string.Format("1_{0}_Button", i));
            if (button == null) {
                break;
            }
            int result = GameFlowManager.Instance.LevelCompleteStatus(string.Format("Level_{0:000}", i));
            if (result == 1) {
                ColorBlock cb = button.GetComponent<Button>().colors;
                cb.normalColor = new Color(0, 0.3f, 0, 0.7f);
                button.GetComponent<Button>().colors = cb;
            } else if (result == 2) {
                ColorBlock cb = button.GetComponent<Button>().colors;
                cb.normalColor = new Color(0.8f, 0.8f, 0, 0.7f);
                button.GetComponent<Button>().colors = cb;
            }

        }
	}
}
