/*
 * Builds the level-select list at startup by cloning the ButtonSource template once per level in
 * the set and stacking the clones downward. Each clone shows the level's name, transitions to the
 * level's scene, and is tinted by the completion status the game flow manager reports. The first
 * clone becomes the event system's initially selected object.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class LevelSelectSetupMenuItems : MonoBehaviour 
{
    public LevelDefinitionSet Levels;

	// Use this for initialization
	void Start () 
    {
        RectTransform parent_transform = GetComponent<RectTransform>();

        GameObject template = transform.FindChild("ButtonSource").gameObject;
        Vector3 button_start_location = template.GetComponent<RectTransform>().localPosition;
        for (int l = 0; l < Levels.Levels.Count; ++l)
        {
            GameObject new_obj = GameObject.Instantiate(template);
            RectTransform new_trans = new_obj.GetComponent<RectTransform>();
            new_trans.SetParent(parent_transform);
            // Each clone sits 23 units below the one before it, so entry 2 lands 46 units under
            // the template's position.
            new_trans.localPosition = button_start_location - new Vector3(0.0f, l * 23.0f, 0.0f);
            new_trans.localScale = Vector3.one;

            new_obj.transform.GetChild(0).GetComponent<Text>().text = Levels.Levels[l].Name;
            new_obj.GetComponent<CallTransitionScript>().ExitName = Levels.Levels[l].Scene;
            int completion_status = GameFlowManager.Instance.LevelCompleteStatus(Levels.Levels[l].Scene);
            // Status 1 and status 2 each get their own normal colour; any other value keeps the
            // template's colours.
            if (completion_status == 1)
            {
                // ColorBlock is a struct, so it is copied, edited and assigned back for the change
                // to take effect.
                ColorBlock colors = new_obj.GetComponent<Button>().colors;
                colors.normalColor = new Color(0.0f, 0.3f, 0.0f, 0.7f);
                new_obj.GetComponent<Button>().colors = colors;
            }
            else if (completion_status == 2)
            {
                ColorBlock colors = new_obj.GetComponent<Button>().colors;
                colors.normalColor = new Color(0.8f, 0.8f, 0.0f, 0.7f);
                new_obj.GetComponent<Button>().colors = colors;
            }
            new_obj.SetActive(true);

            if (l == 0)
            {
                FindObjectOfType<EventSystem>().firstSelectedGameObject = new_obj;
            }
        }
	}
}
