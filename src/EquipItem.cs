/*
 * Shows one equipment slot: the item's name, its effect values, a durability fill and a repair
 * button. Empty slots show placeholder text. SetSelected switches the frame between the plain
 * sprite and a team-coloured highlight.
 */
using UnityEngine;

public class EquipItem : MonoBehaviour
{
    [SerializeField] UISprite frame;
    [SerializeField] UILabel nameLabel;
    [SerializeField] UILabel statLabel;
    [SerializeField] UISprite icon;

    [SerializeField] GameObject repairButton;
    [SerializeField] UIWidget repairWidget;
    [SerializeField] UIFilledSprite durabilitySprite;

    public ObjectPersistence.EquipmentType equipmentType;
    public global::ObjectPersistence.Equipment equipment;

    private static readonly string UnselectedSpriteName = "backing_square";
    private static readonly string SelectedSpriteName = "SimpleWhiteSquare";

    private static readonly string EmptySprite = "inventory_active_circle";

    public void SetInfo(ObjectPersistence.Equipment equipment, ObjectPersistence.EquipmentType baseType)
    {
        this.equipment = equipment;

        // An empty slot hides the repair button and shows which slot type is free; Bat slots
        // mention accessories as well.
        if (equipment == null)
        {
            nameLabel.text = "---";
            if (baseType == ObjectPersistence.EquipmentType.Bat)
            {
                statLabel.text = "(No Bat/Accessory equipped)";
            }
            else
            {
                statLabel.text = "(No " + baseType.ToString() + " equipped)";
            }
            icon.spriteName = EmptySprite;
            icon.MakePixelPerfect();
            this.repairButton.SetActive(false);
        }
        else
        {
            this.nameLabel.text = equipment.Name;

            string newStatValue = string.Empty;
            // Each effect adds "Key:Value" followed by two spaces, for example "Power:5  Speed:3
            // ".
            foreach (var kv in equipment.EffectValues)
            {
                newStatValue += string.Format("{0}:{1}  ", kv.Key.ToString(), kv.Value.ToString());
            }
            this.statLabel.text = newStatValue;

            this.icon.spriteName = EmptySprite;
            this.icon.MakePixelPerfect();
            this.repairButton.SetActive(true);
            float percentLeft = equipment.Durability.CurrentPercentageLeft;
            durabilitySprite.fillAmount = percentLeft;
            // Full durability shows a faded white repair widget at 0.25 alpha. Above 0.25 it is
            // opaque white, and 0.25 or below is red, so exactly 0.25 shows red and 0.5 shows
            // white.
            if (percentLeft >= 1f)
            {
                this.repairWidget.color = Color.white;
                this.repairWidget.alpha = 0.25f;
            }
            else if (percentLeft > 0.25f)
            {
                this.repairWidget.color = Color.white;
                this.repairWidget.alpha = 1f;
            }
            else
            {
                this.repairWidget.color = Color.red;
                this.repairWidget.alpha = 1f;
            }
        }
    }

    public void SetSelected(bool selected)
    {
        if (selected)
        {
            // When selected, the white square sprite is tinted through the enabled
            // TeamColorWidget.
            frame.spriteName = SelectedSpriteName;
            TeamColorWidget tcw = frame.GetComponent<TeamColorWidget>();
            tcw.enabled = true;
            tcw.UpdateWidget();
        }
        else
        {
            // When deselected, the frame gets the backing sprite and its colour is set back to
            // white.
            frame.spriteName = UnselectedSpriteName;
            TeamColorWidget tcw = frame.GetComponent<TeamColorWidget>();
            tcw.enabled = true;
            frame.color = Color.white;
        }
    }
}
