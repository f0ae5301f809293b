/*
 * On Awake, loads a Resources text asset, replaces every LOGLOC token with the persistent data
 * path, and shows the result in this object's UI Text.
 */
using UnityEngine;

public class LoadTextFromResource : MonoBehaviour 
{
    public string TextResourceName;

	void Awake () 
    {
        TextAsset text_asset = Resources.Load<TextAsset>(TextResourceName);
        string display_text = text_asset.text.Replace("LOGLOC", Application.persistentDataPath);
        GetComponent<UnityEngine.UI.Text>().text = display_text;
    }
}
