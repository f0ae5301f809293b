/*
 * Editor-creatable asset describing one level: name, scene, target time and a version number.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Level Definition")]
public class LevelDefinition : ScriptableObject {
    public string Name;
    public string Scene;
    public float TargetTime;
    public int LastChangedInVersion;
}
