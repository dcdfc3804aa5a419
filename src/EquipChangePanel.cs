/*
 * Runs a modal list for choosing which owned piece of equipment goes into one slot. Show opens it
 * with the slot type and the item already worn, and a coroutine then builds rows: "None", the
 * current item, and every owned item of that type with an effect in the chosen skill group. A
 * click on an unselected row moves the highlight, and a click on the selected row confirms.
 * Confirming swaps the equipment, saves the game state and hides the panel. WaitForCompletion lets
 * a caller wait until Hide runs.
 */
using UnityEngine;
using System;
using System.Collections;

using ObjectPersistence;

public class EquipChangePanel : MonoBehaviour
{
    private static EquipChangePanel instance;

    /// <summary>
    /// After each row is created, the coroutine waits this many fixed updates, which spreads row
    /// creation across time.
    /// </summary>
    private static readonly int ThrottleFrameDelay = 3;
    /// <summary>
    /// Row n is placed at y = -76n, so the third row (index 2) sits at -152.
    /// </summary>
    private static readonly float StoreItemHeight = 76f;

    [SerializeField] UIDraggablePanel dragPanel;
    [SerializeField] UITablePositioned table;
    [SerializeField] GameObject equipChangeItemPrefab;

    [SerializeField] ButtonWrapper skillFilterButton;
    [SerializeField] StoreFilter skillFilter;

    [SerializeField] UILabel noGearLabel;
    [SerializeField] UILabel headerLabel;

    [SerializeField] UiPlayerModel playerModel;

    // References to what should populate the table
    private Equipment startEquipment;
    /// <summary>
    /// A null value means the "None" row is chosen and confirming leaves the slot empty.
    /// </summary>
    private Equipment selectedEquipment;
    private StoreItem selectedEquipmentItem;

    private EquipmentType equipmentType;
    /// <summary>
    /// The name of this value is parsed as a SkillGroupType, so any ItemType used as a filter needs
    /// a SkillGroupType with the same name or Enum.Parse throws.
    /// </summary>
    private ItemType currentSkillFilter = ItemType.Fielding;

    /// <summary>
    /// Set by Show and cleared by Hide; WaitForCompletion polls it.
    /// </summary>
    private bool isRunning;

    private void Awake()
    {
        instance = this;
    }

    private void Start()
    {
        // Only x and y are reset; z is kept. The panel then starts hidden.
        Vector3 posn = transform.localPosition;
        posn.x = 0;
        posn.y = 0;
        transform.localPosition = posn;
        gameObject.SetActive(false);
    }

    public static void Show(EquipmentType equipmentType, Equipment startEquipment)
    {
        instance.playerModel.gameObject.SetActive(false);
        instance.isRunning = true;

        // The Bat slot also lists accessories, so its header names both.
        if (equipmentType == EquipmentType.Bat)
        {
            instance.headerLabel.text = "CHANGE BAT/ACCESSORY";
        }
        else
        {
            instance.headerLabel.text = "CHANGE " + equipmentType.ToString().ToUpper();
        }

        // The object is activated before PopulateForType because Unity cannot start a coroutine on
        // an inactive GameObject.
        instance.gameObject.SetActive(true);
        instance.startEquipment = startEquipment;
        instance.selectedEquipment = startEquipment;
        instance.PopulateForType(equipmentType);
    }

    public static void Hide()
    {
        // Deactivating the object also stops a population coroutine that is still running.
        instance.gameObject.SetActive(false);
        instance.isRunning = false;
        instance.playerModel.gameObject.SetActive(true);
    }

    public void PopulateForType(EquipmentType equipmentType)
    {
        // Stopping by name ends an earlier pass, so two passes never add rows to the table at
        // once.
        StopCoroutine("UpdateInfoCoroutine");

        IPlayer player = CYVERAGameState.Instance.HumanPlayer;

        this.equipmentType = equipmentType;

        // Remove existing items
        for (int i = 0; i < table.transform.GetChildCount(); ++i)
        {
            table.transform.GetChild(i).gameObject.SetActive(false);
            Destroy(table.transform.GetChild(i).gameObject);
        }

        StartCoroutine("UpdateInfoCoroutine");
    }

    private void OnSkillFilterClicked(GameObject go)
    {
        skillFilter.gameObject.SetActive(true);
        // The filter list opens with the current filter and slot type.
        skillFilter.Populate("skill", true, currentSkillFilter, equipmentType);
        skillFilter.caller = StoreFilter.Caller.EquipChange;
    }

    public void OnSkillFilterItemClicked(GameObject go)
    {
        StoreFilterItem sf = go.GetComponent<StoreFilterItem>();
        // filterId must match an ItemType name exactly, or Enum.Parse throws.
        currentSkillFilter = (ObjectPersistence.ItemType)Enum.Parse(typeof(ObjectPersistence.ItemType), sf.filterId);

        // selectedEquipment is kept, so its row is highlighted again if it still appears under the
        // new filter.
        PopulateForType(equipmentType);
    }

    private IEnumerator UpdateInfoCoroutine()
    {
        selectedEquipmentItem = null;
        noGearLabel.gameObject.SetActive(false);

        skillFilterButton.Text = currentSkillFilter.ToString().ToUpper();

        // The list springs back to the top, and the coroutine waits 0.1 s before adding rows.
        SpringPanel.Begin(dragPanel.gameObject, Vector3.zero, 100f);
        yield return new WaitForSeconds(0.1f);

        int index = 0;
        Skill[] filteredSkills =
            CYVERAGameState.Instance.HumanPlayer.GetSkillsInGroup(
                (SkillGroupType)Enum.Parse(
                typeof(SkillGroupType),
                currentSkillFilter.ToString()));

        GameObject siGo = NGUITools.AddChild(table.gameObject, equipChangeItemPrefab);
        // Names look like "000a_Gear (None)", followed by "001a_Gear (...)" with the item's name.
        siGo.name = string.Format("{0:D3}a_Gear ({1})", index, "None");
        {
            StoreItem si = siGo.GetComponent<StoreItem>();
            si.transform.localPosition = new Vector3(0f, -StoreItemHeight * index, 0f);
            // Passing null equipment makes this the "None" row, so picking it unequips the slot.
            si.SetInfoForEquipment(gameObject, null, null,
                this.equipmentType, this.startEquipment);

            if (selectedEquipment == null)
            {
                si.SetSelected(true);
                this.selectedEquipmentItem = si;
            }
        }
        index++;

        for (int i = 0; i < ThrottleFrameDelay; ++i)
        {
            yield return new WaitForFixedUpdate();
        }

        // The worn item is always listed second, whatever skill filter is active.
        if (this.startEquipment != null)
        {
            Equipment e = startEquipment;
            GameObject newStoreItem = NGUITools.AddChild(table.gameObject, equipChangeItemPrefab);
            newStoreItem.name = string.Format("{0:D3}a_Gear ({1})", index, e.Name);

            StoreItem si = newStoreItem.GetComponent<StoreItem>();
            si.transform.localPosition = new Vector3(0f, -StoreItemHeight * index, 0f);
            si.SetInfoForEquipment(gameObject, null, e, this.equipmentType, this.startEquipment);

            if (selectedEquipment == startEquipment)
            {
                si.SetSelected(true);
                this.selectedEquipmentItem = si;
            }
            index++;

            for (int i = 0; i < ThrottleFrameDelay; ++i)
            {
                yield return new WaitForFixedUpdate();
            }
        }

        foreach (Equipment e in CYVERAGameState.Instance.EquipmentOwned)
        {
            // Filter by type
            if (this.equipmentType == EquipmentType.Bat &&
                e.EquipmentType != EquipmentType.Bat && e.EquipmentType != EquipmentType.Accessory)
                continue;
            else if (this.equipmentType != EquipmentType.Bat
                && e.EquipmentType != this.equipmentType)
                continue;

            // If it's the equipment already on, skip it
            if (e == startEquipment)
                continue;

            // Filter by skill
            bool isVisible = false;
            // An item is shown if its originalEffectValues contain at least one skill type from
            // the filtered group.
            foreach (Skill s in filteredSkills)
            {
                if (e.originalEffectValues.ContainsKey(s.Type))
                {
                    isVisible = true;
                    break;
                }
            }

            if (!isVisible)
                continue;

            GameObject newStoreItem = NGUITools.AddChild(table.gameObject, equipChangeItemPrefab);
            newStoreItem.name = string.Format("{0:D3}a_Gear ({1})", index, e.Name);

            StoreItem si = newStoreItem.GetComponent<StoreItem>();
            si.transform.localPosition = new Vector3(0f, -StoreItemHeight * index, 0f);
            si.SetInfoForEquipment(gameObject, null, e, this.equipmentType, this.startEquipment);

            if (selectedEquipment == e)
            {
                si.SetSelected(true);
                this.selectedEquipmentItem = si;
            }
            index++;

            for (int i = 0; i < ThrottleFrameDelay; ++i)
            {
                yield return new WaitForFixedUpdate();
            }
        }

        // index counts the rows added. One row with nothing worn, or two rows with an item worn,
        // means no other gear matched, so the empty label appears.
        if ((startEquipment == null && index <= 1) || (startEquipment != null && index <= 2))
        {
            noGearLabel.gameObject.SetActive(true);
        }
    }

    private void OnItemClicked(GameObject go)
    {
        StoreItem storeItem = go.GetComponent<StoreItem>();
        // A click on the row that is already selected confirms the choice.
        if (storeItem.equipment == selectedEquipment)
        {
            OnOkClicked();
            return;
        }
        selectedEquipment = storeItem.equipment;

        if (selectedEquipmentItem != null)
        {
            selectedEquipmentItem.SetSelected(false);
        }
        storeItem.SetSelected(true);
        selectedEquipmentItem = storeItem;
    }

    private void OnOkClicked()
    {
        // The worn item is always taken off first, then the selection is put on. Choosing the worn
        // item again takes it off and puts it back on.
        CYVERAGameState.Instance.TakeOffEquipment(startEquipment);
        if (selectedEquipment != null)
        {
            CYVERAGameState.Instance.PutOnEquipment(selectedEquipment);
        }

        // The game state is saved to CYVERAGameState.xml under Application.persistentDataPath.
        CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");

        Hide();
    }

    private void OnCancelClicked()
    {
        Hide();
    }

    /// <summary>
    /// Yields once per frame until Hide clears isRunning, then calls onComplete. If the panel is
    /// not running, the callback fires on the first step.
    /// </summary>
    public static IEnumerator WaitForCompletion(Action onComplete)
    {
        while (instance.isRunning)
            yield return null;

        onComplete();
    }
}
