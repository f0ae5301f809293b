/*
 * Moves the UI selection up or down between buttons from the VerticalMenu axis, waiting 0.15 s
 * between moves while the stick is held. It counts unscaled time, so menus still respond when the
 * time scale is zero.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class SendJoystickNavInput : MonoBehaviour {

	float cooldown;
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		cooldown -= Time.unscaledDeltaTime;

		if (cooldown > 0.0f)
			return;

		cooldown = 0.0f;

		float axis = Input.GetAxis("VerticalMenu");

		// With nothing selected there is no button to move from.
		if (EventSystem.current.currentSelectedGameObject == null)
			return;

		// Only a push past 0.7 either way counts, and a negative value moves down. Moves start
		// only from a Button; any other selected object leaves the selection as it is.
		if (axis < -0.7f)
		{
			Selectable cur = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();
			if (cur != null)
			{
				Selectable next = cur.FindSelectableOnDown();
				if (next != null)
				{
					EventSystem.current.SetSelectedGameObject(next.gameObject);
					cooldown = 0.15f;
				}
			}
		}
		else
		if (axis > 0.7f)
		{
			Selectable cur = EventSystem.current.currentSelectedGameObject.GetComponent<Button>();
			if (cur != null)
			{
				Selectable next = cur.FindSelectableOnUp();
				if (next != null)
				{
					EventSystem.current.SetSelectedGameObject(next.gameObject);
					cooldown = 0.15f;
				}
			}
		}
	}
}
