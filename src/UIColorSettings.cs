/*
 * An asset holding the colours for unselected and selected UI elements.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "UIColors.asset", menuName = "UI Color Settings")]
public class UIColorSettings : ScriptableObject
{
	public Color Unselected;
	public Color Selected;
}
