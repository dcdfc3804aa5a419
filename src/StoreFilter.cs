/*
 * Builds a popup list of filter buttons for the store and equipment screens and routes the chosen
 * filter back to the panel that opened it. Populate fills the list with every item type or every
 * equipment type, dimming choices that do not pair with the current gear or skill.
 * PopulateForFacilities offers upgrades versus current. The stored list type, together with
 * caller, decides which panel handler receives a click. The popup deactivates itself on a pick or
 * on cancel.
 */
using System;
using UnityEngine;
using ObjectPersistence;

public class StoreFilter : MonoBehaviour {

    public enum Caller
    {
        Store,
        EquipChange,
        UseItem,
    }

    [SerializeField] private UIGrid filterList;
    [SerializeField] private GameObject filterItemPrefab;

    public Caller caller;
    /// <summary>
    /// Empty until a Populate call; while it is empty, a Store click is routed nowhere.
    /// </summary>
    private string currentType = string.Empty;

    public void Populate(string type, bool gearFilter, ItemType currentSkill, EquipmentType currentGear)
    {
        this.currentType = type;

        // Destroy is deferred to the end of the frame, so the child count stays fixed during this
        // loop; SetActive(false) hides the old entries at once.
        for (int i = 0; i < filterList.transform.GetChildCount(); i++)
        {
            filterList.transform.GetChild(i).gameObject.SetActive(false);
            Destroy(filterList.transform.GetChild(i).gameObject);
        }

        if (type == "skill")
        {
            foreach (ItemType itemType in Enums.AsArray<ItemType>())
            {
                bool isEnabled = true;
                // Under the gear filter, Miscellaneous is left out and mismatched pairings are
                // dimmed: a Bat pairs only with Batting, a Glove with anything but Running, and
                // Footwear with anything but Batting. For example, with a Glove as current gear,
                // Running is dimmed.
                if (gearFilter)
                {
                    if (itemType == ItemType.Miscellaneous)
                    {
                        continue;
                    }

                    if ((currentGear == EquipmentType.Bat && itemType != ItemType.Batting) ||
                        (currentGear == EquipmentType.Glove && itemType == ItemType.Running) ||
                        (currentGear == EquipmentType.Footwear && itemType == ItemType.Batting))
                    {
                        isEnabled = false;
                    }
                }

                GameObject obj = NGUITools.AddChild(filterList.gameObject, filterItemPrefab);
                StoreFilterItem item = obj.GetComponent<StoreFilterItem>();
                // The upper-case text becomes the label and the enum name becomes the filter id;
                // the entry that matches currentSkill starts selected.
                item.SetInfo(itemType.ToString().ToUpper(), itemType.ToString(), (itemType == currentSkill), isEnabled);
            }
        }
        else if (type == "gear")
        {
            foreach (EquipmentType equipmentType in Enums.AsArray<EquipmentType>())
            {
                bool isEnabled = true;
                if (gearFilter)
                {

                    // Mirrors the skill-list rule from the equipment side; for example, with
                    // Batting as the current skill, Footwear is dimmed.
                    if ((equipmentType == EquipmentType.Bat && currentSkill != ItemType.Batting) ||
                        (equipmentType == EquipmentType.Glove && currentSkill == ItemType.Running) ||
                        (equipmentType == EquipmentType.Footwear && currentSkill == ItemType.Batting))
                    {
                        isEnabled = false;
                    }
                }

                GameObject obj = NGUITools.AddChild(filterList.gameObject, filterItemPrefab);
                StoreFilterItem item = obj.GetComponent<StoreFilterItem>();
                item.SetInfo(equipmentType.ToString().ToUpper(), equipmentType.ToString(), (equipmentType == currentGear), isEnabled);
            }
        }

        filterList.Reposition();
    }

    public void PopulateForFacilities(bool showUpgrades)
    {
        this.currentType = "facility";

        for (int i = 0; i < filterList.transform.GetChildCount(); i++)
        {
            filterList.transform.GetChild(i).gameObject.SetActive(false);
            Destroy(filterList.transform.GetChild(i).gameObject);
        }

        GameObject obj = NGUITools.AddChild(filterList.gameObject, filterItemPrefab);
        StoreFilterItem item = obj.GetComponent<StoreFilterItem>();
        item.SetInfo("UPGRADES", "upgrades", showUpgrades, true);

        obj = NGUITools.AddChild(filterList.gameObject, filterItemPrefab);
        item = obj.GetComponent<StoreFilterItem>();
        item.SetInfo("CURRENT", "current", !showUpgrades, true);

        filterList.Reposition();
    }

    private void OnCancel()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// The popup closes before forwarding, and FindInParents expects the named panel to be an
    /// ancestor. Facility filters go to the store's skill handler.
    /// </summary>
    private void OnFilterItemClicked(GameObject go)
    {
        gameObject.SetActive(false);
        if (caller == StoreFilter.Caller.EquipChange)
        {
            NGUITools.FindInParents<EquipChangePanel>(gameObject).OnSkillFilterItemClicked(go);
        }
        else if (caller == StoreFilter.Caller.UseItem)
        {
            NGUITools.FindInParents<UseItemPanel>(gameObject).OnSkillFilterItemClicked(go);
        }
        else
        {
            if (currentType == "skill" || currentType == "facility")
            {
                NGUITools.FindInParents<StorePanel>(gameObject).OnSkillFilterItemClicked(go);
            }
            else if (currentType == "gear")
            {
                NGUITools.FindInParents<StorePanel>(gameObject).OnGearFilterItemClicked(go);
            }
        }
    }

}
