using UnityEngine;
using ObjectPersistence;
//set the color of this widget using the colors defined in the selected team's 
[ExecuteInEditMode]
public class TeamColorWidget : MonoBehaviour {

    public TeamUI.ColorLookup colorLookup;

    void OnEnable()
    {
        this.UpdateWidget();
    }
    /// <summary>
    /// Requires a UIWidget on the same object. [ExecuteInEditMode] makes this run in the editor as
    /// well.
    /// </summary>
    public void UpdateWidget()
    {
        if (this.enabled)
        {
            UIWidget widget = this.GetComponent<UIWidget>();
            widget.color = TeamUI.GetColor(colorLookup);
        }
    }
}
