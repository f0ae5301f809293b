/*
 * Drives the pause and level-end menu: creating it pauses the time controller and audio, and
 * destroying it unpauses audio. CanUnpause chooses between resuming play and advancing to the
 * level-complete screen, and relabels the default button to match. Each button handler unpauses
 * the time controller and hands control to the game flow manager; Restart, SelectLevel and
 * MainMenu also clear the decaying time change.
 */
using UnityEngine;
using UnityEngine.UI;

public class PauseMenuController : MonoBehaviour 
{
    bool m_can_unpause;

    // Use this for initialization
    void Start () 
    {
        GameObject.Find("TimeControl").GetComponent<TimeController>().SetPause(true);
        AudioListener.pause = true;
    }
	
	// Update is called once per frame
	void Update () 
    {
	}

    /// <summary>
    /// Setting this also rewrites the NextLevelButton label, so the menu's child objects must
    /// already exist.
    /// </summary>
    public bool CanUnpause
    {
        get
        {
            return m_can_unpause;
        }
        set
        {
            m_can_unpause = value;
            if (m_can_unpause)
            {
                transform.FindChild("NextLevelButton/Text").GetComponent<Text>().text = "CONTINUE";
            }
            else
            {
                transform.FindChild("NextLevelButton/Text").GetComponent<Text>().text = "NEXT LEVEL";
            }
        }
    }

    public GameObject DefaultButton
    {
        get
        {
            return transform.FindChild("NextLevelButton").gameObject;
        }
    }

    /// <summary>
    /// Removes the player and clears any decaying time change before the flow manager restarts. It
    /// then destroys the menu, and OnDestroy restores audio.
    /// </summary>
    public void Restart()
    {
        GameObject.Find("Main Camera").GetComponent<PlayerFollowingCameraController>().SetPaused(false);
        GameObject.Find("TimeControl").GetComponent<TimeController>().SetPause(false);
        GameObject.Find("TimeControl").GetComponent<TimeController>().ClearDecayingChange();
        Destroy(GameObject.FindGameObjectWithTag("Player"));

        GameFlowManager.Instance.OnRestart();

        Destroy(gameObject);
    }

    public void Continue()
    {
        GameObject.Find("Main Camera").GetComponent<PlayerFollowingCameraController>().SetPaused(false);
        //  Continue playing
        if (m_can_unpause)
        {
            GameObject.Find("TimeControl").GetComponent<TimeController>().SetPause(false);
            GameFlowManager.Instance.OnUnpause();

            Destroy(gameObject);
        }
        //  Move on
        else
        {
            // The menu is not destroyed on this path, so audio stays paused until the menu is
            // destroyed elsewhere.
            GameObject.Find("TimeControl").GetComponent<TimeController>().SetPause(false);
            GameFlowManager.Instance.DoTransition("LevelComplete");
        }
    }

    public void SelectLevel()
    {
        GameObject.Find("Main Camera").GetComponent<PlayerFollowingCameraController>().SetPaused(false);
        GameObject.Find("TimeControl").GetComponent<TimeController>().SetPause(false);
        GameObject.Find("TimeControl").GetComponent<TimeController>().ClearDecayingChange();

        // Leaving while play could still resume is logged as a level skip before the transition.
        if (m_can_unpause)
        {
            GameFlowManager.Instance.LogLevelSkip();
        }

        GameFlowManager.Instance.DoTransition("LevelSelect");
    }

    public void MainMenu()
    {
        GameObject.Find("Main Camera").GetComponent<PlayerFollowingCameraController>().SetPaused(false);
        GameObject.Find("TimeControl").GetComponent<TimeController>().SetPause(false);
        GameObject.Find("TimeControl").GetComponent<TimeController>().ClearDecayingChange();

        if (m_can_unpause)
        {
            GameFlowManager.Instance.LogLevelSkip();
        }

        GameFlowManager.Instance.DoTransition("TitlePage");
    }

    /// <summary>
    /// Undoes the audio pause from Start, whichever way the menu goes away.
    /// </summary>
    public void OnDestroy()
    {
        AudioListener.pause = false;
    }
}
