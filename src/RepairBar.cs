using UnityEngine;
using ObjectPersistence;

/// <summary>
/// Durability gauge of one piece of gear, hidden when there is none. A tap offers a repair once
/// the gear is worn.
/// </summary>
public class RepairBar : MonoBehaviour
{
    [SerializeField] private UIFilledSprite durabilitySprite;
    [SerializeField] private UIWidget repairWidget;

    private Equipment equipment;

    /// <summary>
    /// Full shows faint white, above a quarter solid white, a quarter or less red, as EquipItem.
    /// </summary>
    public void SetInfo(Equipment equipment)
    {
        this.equipment = equipment;
        gameObject.SetActive(equipment != null);
        if (equipment == null)
        {
            return;
        }

        float percentLeft = equipment.Durability.CurrentPercentageLeft;
        durabilitySprite.fillAmount = percentLeft;
        repairWidget.color = percentLeft > 0.25f ? Color.white : Color.red;
        repairWidget.alpha = percentLeft >= 1f ? 0.25f : 1f;
    }

    public void OnRepairClicked()
    {
        if (equipment != null && equipment.Durability.CurrentPercentageLeft < 1f)
        {
            PurchasePopup.ShowRepair(equipment);
        }
    }
}
