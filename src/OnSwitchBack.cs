/*
 * Stays inert until StartSwitch arms it. The next player contact disarms it, resets the rotating
 * door for this CheckpointID and makes the disappearing block disappear, so each arming fires
 * once.
 */
using UnityEngine;

public class OnSwitchBack : MonoBehaviour 
{
    bool m_enabled;
    public int CheckpointID;

    // Use this for initialization
    void Start () 
    {
        m_enabled = false;
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        if (m_enabled && other.gameObject.CompareTag("Player"))
        {
            m_enabled = false;
            GameObject.Find("RotatingDoorBottom").GetComponent<RotateOnSwitch>().Reset(CheckpointID);
            GameObject.Find("DisappearingMeshBlock").GetComponent<ActivateOnReset>().Disappear();
        }
    }

    public void StartSwitch()
    {
        m_enabled = true;
    }
}
