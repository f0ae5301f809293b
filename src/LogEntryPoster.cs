/*
 * Once started, sends its LogEntry string as the log_line form field to a web service. The object
 * survives scene loads and destroys itself when the request finishes, so LogEntry must be set
 * before Start runs.
 */
using UnityEngine;
using System.Collections;

public class LogEntryPoster : MonoBehaviour
{
    public string LogEntry { get; set; }

    void Start()
    {
        StartCoroutine("PostLog", LogEntry);
        DontDestroyOnLoad(gameObject);
    }

    IEnumerator PostLog(string entry)
    {
        WWWForm form = new WWWForm();

        form.AddField("log_line", entry);

        WWW www = new WWW("www.gamestudio.example/services/thrunt/record.php", form);
        yield return www;

        Destroy(gameObject);

        yield return null;
    }
}
