using UnityEngine;

/// <summary>
/// On click, activates or deactivates the specified target game object.
/// </summary>

[AddComponentMenu("NGUI/Interaction/Button Activate")]
public class UIButtonActivate : MonoBehaviour
{
    public GameObject target;
    public bool state = true;

    /// <summary>
    /// A null target is ignored. state chooses activate or deactivate.
    /// </summary>
    void OnClick() { if (target != null) NGUITools.SetActive(target, state); }
}
