/*
 * Editor-creatable asset holding an ordered list of level definitions.
 */
using System.Collections.Generic;
using UnityEngine;

[CreateAssetMenu(menuName = "Level Definition Set")]
public class LevelDefinitionSet : ScriptableObject {
    public List<LevelDefinition> Levels;
}
