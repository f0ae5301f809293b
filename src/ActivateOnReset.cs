using UnityEngine;

/// <summary>
/// A block that Disappear hides (renderer and collider off, the object stays active) and that a
/// reset to a checkpoint before its CheckpointID brings back.
/// </summary>
public class ActivateOnReset : MonoBehaviour
{
    public int CheckpointID;

    void OnEnable()
    {
        GameFlowManager.Instance.LevelResetting += Reset;
    }

    void OnDisable()
    {
        GameFlowManager.Instance.LevelResetting -= Reset;
    }

    public void Disappear()
    {
        SetShown(false);
    }

    public void Reset(int checkpoint)
    {
        if (checkpoint >= CheckpointID)
        {
            return;
        }
        SetShown(true);
    }

    void SetShown(bool shown)
    {
        GetComponent<Renderer>().enabled = shown;
        GetComponent<Collider2D>().enabled = shown;
    }
}
