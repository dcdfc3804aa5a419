/*
 * Displays one event's text: SetInfo copies labelText into the serialized label.
 */
using UnityEngine;

public class CHEvent: MonoBehaviour
{
    [SerializeField]
    private UILabel label;

    public void SetInfo(string spriteName, string labelText)
    {
        this.label.text = labelText;
    }
}
