using UnityEngine;

/// <summary>
/// A button's On Click target: hands ExitName to the flow manager.
/// </summary>
public class CallTransitionScript : MonoBehaviour
{
    public string ExitName;

    public void DoTransition()
    {
        GameFlowManager.Instance.DoTransition(ExitName);
    }
}
