/*
 * Shows a modal confirmation for spending coins or MLBucks on a currency pack, equipment, a
 * facility upgrade, consumable items, skill levels or a caller-described basic purchase, and for
 * repairing equipment. ShowBuy and ShowRepair classify the target and open the overlay through
 * ScreenManager, whose argument array reaches OnShow. OnShow stores those arguments in fields, and
 * UpdateInfo fills the labels, computes itemCost and caches whether the player can afford it. The
 * quantity arrows change quantity and rerun UpdateInfo. When funds suffice, OnYesClicked deducts
 * the cost, applies the purchase, logs analytics, saves game state and calls the purchased
 * callback; when they fall short, it hands everything to CurrencyPopup.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class PurchasePopup : ScreenBase
{
    /// <summary>
    /// Local x of itemRoot used by every Show* method except ShowItem; ShowItem and the reset at
    /// the top of UpdateInfo use ItemOffsetRight instead.
    /// </summary>
    private static readonly float ItemOffsetCenter = 0f;

    [SerializeField]
    private UILabel coinLabel;

    [SerializeField]
    private UILabel buckLabel;

    [SerializeField]
    private GameObject warningRoot;

    [SerializeField]
    private UILabel titleLabel;

    [SerializeField]
    private UILabel textLabel;

    [SerializeField]
    private UILabel itemLabel;

    [SerializeField]
    private GameObject itemRoot;

    [SerializeField]
    private UISprite itemIcon;

    [SerializeField]
    private UILabel costLabel;

    [SerializeField]
    private BoxButton noButton;

    [SerializeField]
    private BoxButton yesButton;

    [SerializeField]
    private GameObject quantityRoot;

    [SerializeField]
    private UILabel quantityOnes;

    // UIAudioSFX references
    private UIAudioSFX audioScriptYes;
    private UIAudioSFX audioScriptNo;

    /// <summary>
    /// Context taken from the argument array in OnShow and read by UpdateInfo and OnYesClicked;
    /// quantity is clamped in place by ShowItem, ShowSkillGroup and the arrow handlers.
    /// </summary>
    private Mode mode;
    private Type type;
    private object target;
    private int quantity;
    private Action<object> onPurchasedCallback;
    private Action<object> onCancelledCallback;

    /// <summary>
    /// Cached by UpdateInfo and decides whether Yes buys or opens CurrencyPopup; ConsumeCost still
    /// rechecks live balances before deducting.
    /// </summary>
    private bool canAfford;

    private bool showQuantity;

    /// <summary>
    /// Total cost for the current quantity and mode, set by the Show* method for the target type;
    /// when funds are short it also picks the Yes label and the currency passed to CurrencyPopup.
    /// </summary>
    private ObjectPersistence.Cost itemCost;

    /// <summary>
    /// Rest position of the quantity digit, captured in OnStart; both arrow animations tween back
    /// to it, so OnStart must run before either arrow is used.
    /// </summary>
    private Vector3 onesStartPosition = Vector3.zero;

    /// <summary>
    /// Highest allowed quantity, recomputed by ShowItem and ShowSkillGroup; for other types it
    /// keeps its last value, starting at 1.
    /// </summary>
    private int limit = 1;

    private static readonly float ItemOffsetRight = 67f;

    /// <summary>
    /// Local y shift the digit jumps to before easing back, upward on increment and downward on
    /// decrement, over DigitAnimationTime seconds.
    /// </summary>
    private static readonly float DigitAnimationOffset = 1.5f;

    private static readonly float DigitAnimationTime = 0.1f;

    public override void OnStart()
    {
        onesStartPosition = quantityOnes.transform.localPosition;

        // Cached once so every UpdateInfo can switch the click sounds between the confirm setup
        // and the low-funds setup.
        audioScriptYes = yesButton.GetComponent<UIAudioSFX>();
        audioScriptNo = noButton.GetComponent<UIAudioSFX>();
    }

    /// <summary>
    /// Quantity matters only for items and skill groups, where it is clamped to their limits, and
    /// for currency packs, where it multiplies the cost; other types ignore it.
    /// </summary>
    public static void ShowBuy(object target, int quantity, Action<object> onPurchasedCallback = null, Action<object> onCancelledCallback = null)
    {
        var mode = Mode.Buy;
        ShowInternal(mode, target, quantity, onPurchasedCallback, onCancelledCallback);
    }

    /// <summary>
    /// Repair always uses a quantity of 1, and for equipment the cost shown is RefillCost rather
    /// than Cost.
    /// </summary>
    public static void ShowRepair(object target, Action<object> onPurchasedCallback = null, Action<object> onCancelledCallback = null)
    {
        var mode = Mode.Repair;
        ShowInternal(mode, target, 1, onPurchasedCallback, onCancelledCallback);
    }

    private static void ShowInternal(Mode mode, object target, int quantity, Action<object> onPurchasedCallback, Action<object> onCancelledCallback = null)
    {
        // The type checks run in order and the first match wins; a target that matches none of
        // them stays Equipment.
        var type = Type.Equipment;
        if (target is ObjectPersistence.CurrencyItem)
        {
            type = Type.Currency;
        }
        else if (target is ObjectPersistence.Equipment)
        {
            type = Type.Equipment;
        }
        else if (target is ObjectPersistence.Facility)
        {
            type = Type.Facility;
        }
        else if (target is ObjectPersistence.Item)
        {
            type = Type.Item;
        }
        else if (target is ObjectPersistence.SkillGroup)
        {
            type = Type.SkillGroup;
        }
        else if (target is BasicPopupData)
        {
            type = Type.Basic;
        }

        // A repair for another type still opens; the warning is the only sign.
        if (mode == Mode.Repair && type != Type.Equipment)
        {
            Debug.LogWarning("Showing repair for non-equipment!");
        }

        // This argument order must match the indexes OnShow reads: mode, type, target, quantity,
        // purchased callback, cancelled callback.
        ScreenManager.ShowOverlay("PurchasePopup", mode, type, target, quantity, onPurchasedCallback, onCancelledCallback);
    }

    protected override void OnShow()
    {
        // The parameterless show opens a buy of the first facility in the store, with quantity 1
        // and no callbacks.
        OnShow(Mode.Buy, Type.Facility, DataManager.Instance.FacilityStore.GetFacilities()[0], 1, null, null);
    }

    protected override void OnShow(params object[] args)
    {
        // These are unboxing casts, so each slot must hold exactly the type ShowInternal passes or
        // the cast throws InvalidCastException.
        this.mode = (Mode)args[0];
        this.type = (Type)args[1];
        this.target = args[2];
        this.quantity = (int)args[3];
        this.onPurchasedCallback = (Action<object>)args[4];
        this.onCancelledCallback = (Action<object>)args[5];

        // Balances go through Cost.ToString, the same formatting the cost label uses.
        var inGameCash = new ObjectPersistence.Cost(ObjectPersistence.CYVERAGameState.Instance.InGameCurrency, ObjectPersistence.CurrencyType.InGameCurrency, 0f);
        this.coinLabel.text = inGameCash.ToString();

        var mlbucksCash = new ObjectPersistence.Cost(ObjectPersistence.CYVERAGameState.Instance.MLBucks, ObjectPersistence.CurrencyType.MLBucks, 0f);
        this.buckLabel.text = mlbucksCash.ToString();

        UpdateInfo();
    }

    private void UpdateInfo()
    {
        //	Set item root to default position
        Vector3 itemRootPosition = itemRoot.transform.localPosition;
        itemRootPosition.x = ItemOffsetRight;
        itemRoot.transform.localPosition = itemRootPosition;
        itemRoot.SetActive(true);

        // Both flags are cleared first so that a refresh for a changed quantity starts over; only
        // Item and SkillGroup turn the quantity digits on.
        canAfford = false;
        showQuantity = false;

        switch (type)
        {
            case Type.Currency:
                canAfford = ShowCurrency(target as ObjectPersistence.CurrencyItem);
                break;
            case Type.Equipment:
                canAfford = ShowEquipment(target as ObjectPersistence.Equipment);
                break;
            case Type.Facility:
                canAfford = ShowFacility(target as ObjectPersistence.Facility);
                break;
            case Type.Item:
                showQuantity = true;
                canAfford = ShowItem(target as ObjectPersistence.Item);
                break;
            case Type.SkillGroup:
                showQuantity = true;
                canAfford = ShowSkillGroup(target as ObjectPersistence.SkillGroup);
                break;
            case Type.Basic:
                canAfford = ShowBasic(target as BasicPopupData);
                break;
        }

        if (showQuantity)
        {
            //	Turn on showing quantity digits
            quantityRoot.SetActive(true);
            UpdateDigits();
        }
        else
        {
            quantityRoot.SetActive(false);
        }

        if (canAfford)
        {
            warningRoot.SetActive(false);

            //	Set the titles
            if (mode == Mode.Repair)
            {
                titleLabel.text = "REPAIR";
                textLabel.text = "Repair this gear?";
            }
            else
            {
                switch (type)
                {
                    case Type.Currency:
                        titleLabel.text = "CURRENCY";
                        textLabel.text = "Buy this currency?";
                        break;
                    case Type.Equipment:
                        titleLabel.text = "NEW GEAR";
                        textLabel.text = "Buy this gear?";
                        break;
                    case Type.Facility:
                        // No text is set for facilities because ShowFacility already put the
                        // upgrade's description in textLabel.
                        titleLabel.text = "UPGRADE";
                        break;
                    case Type.Item:
                        titleLabel.text = "BUY ITEM";
                        textLabel.text = "Buy this item?";
                        break;
                    case Type.SkillGroup:
                        titleLabel.text = "LEVEL UP SKILL";
                        textLabel.text = "Level up this skill?";
                        break;
                    case Type.Basic:
                        // Basic popups take their title and text from the caller's data, but only
                        // when affordable; the low-funds branch replaces the title.
                        titleLabel.text = (this.target as BasicPopupData).Title;
                        textLabel.text = (this.target as BasicPopupData).Text;
                        break;
                }
            }

            // UIAudioSFX refreshing
            audioScriptYes.buttonType = UIAudioSFX.ButtonType.purchaseConfirm;
            audioScriptYes.panelSlide = false;

            audioScriptNo.buttonType = UIAudioSFX.ButtonType.generic;
            audioScriptNo.panelSlide = true;

            noButton.GetComponent<ButtonWrapper>().Text = "NO";
            yesButton.GetComponent<ButtonWrapper>().Text = "YES";
        }
        else
        {
            warningRoot.SetActive(true);

            titleLabel.text = "LOW FUNDS";
            // A facility keeps the upgrade description set by ShowFacility as its low-funds text.
            if (type != Type.Facility)
            {
                switch (mode)
                {
                    case Mode.Buy:
                        textLabel.text = "You don't have enough money to purchase this item.";
                        break;
                    case Mode.Repair:
                        textLabel.text = "You don't have enough money to repair this item.";
                        break;
                }
            }

            var cost = itemCost;
            noButton.GetComponent<ButtonWrapper>().Text = "EXIT";
            // The Yes label names the missing currency; a currency type CanAfford does not handle
            // always lands in low funds and gets GET MORE.
            if (cost.CurrencyType == ObjectPersistence.CurrencyType.InGameCurrency)
            {
                yesButton.GetComponent<ButtonWrapper>().Text = "GET (coin)";
            }
            else if (cost.CurrencyType == ObjectPersistence.CurrencyType.MLBucks)
            {
                yesButton.GetComponent<ButtonWrapper>().Text = "GET (buck)";
            }
            else
            {
                yesButton.GetComponent<ButtonWrapper>().Text = "GET MORE";
            }

            // UIAudioSFX refreshing
            audioScriptYes.buttonType = UIAudioSFX.ButtonType.generic;
            audioScriptYes.panelSlide = true;

            audioScriptNo.buttonType = UIAudioSFX.ButtonType.generic;
            audioScriptNo.panelSlide = true;
        }
    }

    private bool ShowCurrency(ObjectPersistence.CurrencyItem item)
    {
        //	Set center item root for currency
        Vector3 itemRootPosition = itemRoot.transform.localPosition;
        itemRootPosition.x = ItemOffsetCenter;
        itemRoot.transform.localPosition = itemRootPosition;

        //	Change icon
        itemIcon.spriteName = item.IconName;
        itemIcon.MakePixelPerfect();

        //	Figure out the cost
        itemCost = new ObjectPersistence.Cost(item.Cost);
        // Currency packs scale the price by quantity, so a pack costing 50 bought with quantity 3
        // shows 150.
        itemCost.Amount *= this.quantity;
        this.costLabel.text = this.itemCost.ToString();

        //	Set item name
        this.itemLabel.text = item.Title.ToUpper();

        return CanAfford(itemCost);
    }

    private bool ShowEquipment(ObjectPersistence.Equipment item)
    {
        //	Set center item root for equipment
        Vector3 itemRootPosition = itemRoot.transform.localPosition;
        itemRootPosition.x = ItemOffsetCenter;
        itemRoot.transform.localPosition = itemRootPosition;

        //	Change icon
        itemIcon.spriteName = item.IconName;
        itemIcon.MakePixelPerfect();

        //	Figure out the cost
        if (mode == Mode.Buy)
        {
            this.itemCost = item.Cost;
        }
        else
        {
            this.itemCost = item.RefillCost;
        }

        this.costLabel.text = this.itemCost.ToString();

        //	Set item name
        this.itemLabel.text = item.Name.ToUpper();

        return CanAfford(itemCost);
    }

    private bool ShowFacility(ObjectPersistence.Facility item)
    {
        //	Set center item root for facility
        Vector3 itemRootPosition = itemRoot.transform.localPosition;
        itemRootPosition.x = ItemOffsetCenter;
        itemRoot.transform.localPosition = itemRootPosition;

        //	Upgrades are one more than the current - so look for the next id up
        var nextId = item.Id + 1;

        // Icon, title and description come from the next facility by id, while the price below is
        // read from the current one, so a facility with Id + 1 has to exist.
        var upgrade = DataManager.Instance.FacilityStore.GetFacilityById(nextId);
        //	Change icon
        itemIcon.spriteName = upgrade.IconName;
        itemIcon.MakePixelPerfect();

        //	Figure out the cost
        this.itemCost = item.Cost;
        this.costLabel.text = this.itemCost.ToString();

        //	Set item name
        itemLabel.text = upgrade.Title.ToUpper();
        textLabel.text = upgrade.Description;

        return CanAfford(itemCost);
    }

    private bool ShowItem(ObjectPersistence.Item item)
    {
        //	Set right item root for items
        Vector3 itemRootPosition = itemRoot.transform.localPosition;
        itemRootPosition.x = ItemOffsetRight;
        itemRoot.transform.localPosition = itemRootPosition;

        //	Change icon
        itemIcon.spriteName = item.IconName;
        itemIcon.MakePixelPerfect();

        //	Calculate quantity - can only purchase 99 of each
        this.limit = Mathf.Max(0, 99 - ObjectPersistence.CYVERAGameState.Instance.GetNumItemsOwned(item.Id));
        // For example, owning 95 gives a limit of 4, so a requested 10 becomes 4; owning 99 or
        // more gives a limit of 0.
        if (this.quantity > limit)
        {
            this.quantity = limit;
        }

        //	Figure out the cost
        this.itemCost = new ObjectPersistence.Cost(item.Cost);
        // The total is unit price times quantity, so a quantity of 0 is priced at 0.
        this.itemCost.Amount *= this.quantity;
        this.costLabel.text = this.itemCost.ToString();

        //	Set item name
        this.itemLabel.text = item.Title.ToUpper();

        return this.CanAfford(this.itemCost);
    }

    public bool ShowSkillGroup(ObjectPersistence.SkillGroup skillGroup)
    {
        //	Set center item root for skill group
        Vector3 itemRootPosition = itemRoot.transform.localPosition;
        itemRootPosition.x = ItemOffsetCenter;
        itemRoot.transform.localPosition = itemRootPosition;

        //	Change icon
        this.itemIcon.spriteName = SkillBar.IconBySkillGroup[(int)skillGroup.GroupType - 1];
        this.itemIcon.MakePixelPerfect();

        //	Calculate quantity - can only level up to the max skill level
        this.limit = ObjectPersistence.Skill.MaxLevel - skillGroup.ToLevel();
        if (this.quantity > this.limit)
        {
            this.quantity = this.limit;
        }

        //	Figure out the cost
        this.itemCost = new ObjectPersistence.Cost(skillGroup.CostToPurchaseLevels(this.quantity));
        this.costLabel.text = this.itemCost.ToString();

        //	Set item name
        this.itemLabel.text = skillGroup.GroupType.ToString();

        return this.CanAfford(this.itemCost);
    }

    public bool ShowBasic(BasicPopupData basicPopupData)
    {
        //	Set center item root for basic popup
        Vector3 itemRootPosition = itemRoot.transform.localPosition;
        itemRootPosition.x = ItemOffsetCenter;
        itemRoot.transform.localPosition = itemRootPosition;

        //	Change icon
        this.itemIcon.spriteName = basicPopupData.IconName;
        this.itemIcon.MakePixelPerfect();

        //	Figure out the cost
        this.itemCost = basicPopupData.ItemCost;
        this.costLabel.text = this.itemCost.ToString();

        //	Set item name
        this.itemLabel.text = basicPopupData.ItemLabel;

        return this.CanAfford(this.itemCost);
    }

    /// <summary>
    /// Compares the live balance for the cost's currency, with an equal balance counting as
    /// affordable; any other currency type is never affordable, which sends Yes to CurrencyPopup.
    /// </summary>
    private bool CanAfford(ObjectPersistence.Cost cost)
    {
        if (cost.CurrencyType == ObjectPersistence.CurrencyType.InGameCurrency)
        {
            return ObjectPersistence.CYVERAGameState.Instance.InGameCurrency >= cost.Amount;
        }
        if (cost.CurrencyType == ObjectPersistence.CurrencyType.MLBucks)
        {
            return ObjectPersistence.CYVERAGameState.Instance.MLBucks >= cost.Amount;
        }

        return false;
    }

    private void UpdateDigits()
    {
        quantityOnes.text = this.quantity.ToString();
    }

    private void OnOnesUpClicked()
    {
        // The handler increments and clamps to limit, and then UpdateInfo recomputes the limit,
        // cost and affordability for the new amount. With a limit of 4 and a quantity of 4, the
        // quantity stays 4.
        this.quantity++;

        if (quantity > limit)
        {
            this.quantity = limit;
        }

        UpdateInfo();

        // The digit starts 1.5 units above its rest position and eases back over 0.1 seconds, so
        // each increment reads as a move up.
        quantityOnes.transform.localPosition = onesStartPosition + new Vector3(0f, DigitAnimationOffset, 0f);
        iTween.MoveTo(quantityOnes.gameObject, iTween.Hash("islocal", true, "position", onesStartPosition, "time", DigitAnimationTime, "easetype", "easeOutQuad"));
    }

    private void OnOnesDownClicked()
    {
        this.quantity--;

        // The floor is 0, not 1; at 0 an item purchase costs nothing, and the loops in
        // OnYesClicked add no items or levels.
        if (this.quantity < 0)
        {
            this.quantity = 0;
        }

        UpdateInfo();
        this.quantityOnes.transform.localPosition = onesStartPosition + new Vector3(0f, -PurchasePopup.DigitAnimationOffset, 0f);
        iTween.MoveTo(quantityOnes.gameObject, iTween.Hash("islocal", true, "position", onesStartPosition, "time", PurchasePopup.DigitAnimationTime, "easetype", "easeOutQuad"));
    }
    
    private bool ConsumeCost(ObjectPersistence.Cost cost)
    {
        // Rechecks against live balances. If the check fails, nothing is deducted and nothing is
        // bought.
        if (!CanAfford(cost))
        {
            Debug.LogWarning("Something's wrong. We're trying to consume a cost we can't afford.", this);
            return false;
        }

        // Amount is rounded to a whole unit before deducting, so 12.6 takes 13 from the balance;
        // affordability was checked on the unrounded amount.
        if (cost.CurrencyType == ObjectPersistence.CurrencyType.InGameCurrency)
        {
            ObjectPersistence.CYVERAGameState.Instance.InGameCurrency -= Mathf.RoundToInt(cost.Amount);
        }
        else if (cost.CurrencyType == ObjectPersistence.CurrencyType.MLBucks)
        {
            ObjectPersistence.CYVERAGameState.Instance.MLBucks -= Mathf.RoundToInt(cost.Amount);
        }
        return true;
    }

    private void OnYesClicked()
    {
        //	If we can afford this, apply to the game state
        if (canAfford)
        {
            //	Subtract the cost
            if (!ConsumeCost(itemCost))
            {
                return;
            }

            //	Based on the purchase type, do the actual purchase
            if (mode == Mode.Repair)
            {
                switch (type)
                {
                    case Type.Item:
                    case Type.Currency:
                    case Type.Facility:
                        Debug.LogWarning("Trying to repair non-equipment!", this);
                        break;
                    // Name, cost and remaining durability (one decimal, such as 42.5) are logged
                    // before Refill, so the durability reported is the value from before the
                    // repair.
                    case Type.Equipment:
                        if (type == Type.Equipment)
                        {
                            ObjectPersistence.Equipment equipment = target as ObjectPersistence.Equipment;

                            var repairParams = new Dictionary<string, string>
                            {
                                { FlurryEvents.Repaired_Equipment_Name,  equipment.Name},
                                {FlurryEvents.Repaired_Equipment_Cost,itemCost.Amount.ToString()} ,
                                {FlurryEvents.Repaired_Equipment_Durability,equipment.Durability.CurrentPercentageLeft.ToString("n1")},
                            };
                            FlurryEvents.LogEvent(FlurryEvents.Repaired_Equipment, repairParams);
                        }

                        //	Repair the actual equipment
                        (target as ObjectPersistence.Equipment).Refill();
                        break;
                }
            }
            else if (mode == Mode.Buy)
            {
                //	Start a new event bundle
                var flurryParams = new Dictionary<string, string>();

                switch (type)
                {
                    case Type.Currency:
                        //	Apply the effect of the purchased currency
                        ObjectPersistence.CurrencyItem item = target as ObjectPersistence.CurrencyItem;
                        // Only coin effects change state here; the price was already deducted by
                        // ConsumeCost.
                        ApplyCurrency(item);

                        flurryParams =
                            new Dictionary<string, string>
                            {
                                {FlurryEvents.Currency_Purchase_ItemName, item.Title},
                                {FlurryEvents.Currency_Purchase_Amount, item.Cost.ToPlainString()}
                            };

                        FlurryEvents.LogEvent(FlurryEvents.Currency_Purchase, flurryParams);

                        // Check for the first purchase after an IAP
                        if (ObjectPersistence.CYVERAGameState.Instance.TrackNextPurchase && this.itemCost.CurrencyType == ObjectPersistence.CurrencyType.MLBucks)
                        {
                            flurryParams =
                                new Dictionary<string, string>
                                {
                                    {FlurryEvents.Currency_Purchase_ItemName, item.Title}
                                };

                            FlurryEvents.LogEvent(FlurryEvents.First_Purchase_After_IAP, flurryParams);
                            ObjectPersistence.CYVERAGameState.Instance.TrackNextPurchase = false;
                        }

                        break;
                    case Type.Equipment:
                        var equipment = target as ObjectPersistence.Equipment;
                        //	Make the purchase because we just want one copy of this type of equipment.
                        var purchasedEquipment = ObjectPersistence.CYVERAGameState.Instance.PurchaseEquipment(equipment);

                        // Whatever is worn in that equipment type is taken off before the copy
                        // returned by PurchaseEquipment is put on.
                        ObjectPersistence.CYVERAGameState.Instance.TakeOffEquipmentByType(equipment.EquipmentType);

                        ObjectPersistence.CYVERAGameState.Instance.PutOnEquipment(purchasedEquipment);

                        flurryParams = 
                            new Dictionary<string, string>
                            {
                                {FlurryEvents.Purchased_Equipment_Name, equipment.Name},
                                {FlurryEvents.Purchased_Equipment_Cost, itemCost.Amount.ToString()},
                                {FlurryEvents.User_Id, SystemInfo.deviceUniqueIdentifier}  
                            };
                        
                        FlurryEvents.LogEvent(FlurryEvents.Purchased_Equipment, flurryParams);

                        // Check for the first purchase after an IAP
                        if (ObjectPersistence.CYVERAGameState.Instance.TrackNextPurchase && this.itemCost.CurrencyType == ObjectPersistence.CurrencyType.MLBucks)
                        {
                            flurryParams = 
                                new Dictionary<string, string>
                                {
                                    {FlurryEvents.Currency_Purchase_ItemName, equipment.Name}
                                };

                            FlurryEvents.LogEvent(FlurryEvents.First_Purchase_After_IAP, flurryParams);
                            ObjectPersistence.CYVERAGameState.Instance.TrackNextPurchase = false;
                        }

                        break;
                    case Type.Facility:
                        var facility = target as ObjectPersistence.Facility;
                        //	Make the purchase because we just bought a shiny new facility: the upgrade shown above
                        ObjectPersistence.CYVERAGameState.Instance.PurchaseFacility(DataManager.Instance.FacilityStore.GetFacilityById(facility.Id + 1));

                        flurryParams = 
                            new Dictionary<string, string>
                            {
                                {FlurryEvents.Purchased_Facility_Name, facility.Title},
                                {FlurryEvents.Purchased_Facilityt_Cost, itemCost.Amount.ToString()},
                                {FlurryEvents.User_Id, SystemInfo.deviceUniqueIdentifier}  
                            };
                        
                        FlurryEvents.LogEvent(FlurryEvents.Purchased_Facility, flurryParams);

                        // Check for the first purchase after an IAP
                        if (ObjectPersistence.CYVERAGameState.Instance.TrackNextPurchase && this.itemCost.CurrencyType == ObjectPersistence.CurrencyType.MLBucks)
                        {
                            flurryParams =
                                new Dictionary<string, string>
                                {
                                    {FlurryEvents.Currency_Purchase_ItemName, facility.Title}
                                };
                            
                            FlurryEvents.LogEvent(FlurryEvents.First_Purchase_After_IAP, flurryParams);
                            ObjectPersistence.CYVERAGameState.Instance.TrackNextPurchase = false;
                        }

                        break;
                    case Type.Item:
                        // Adds one item per unit of quantity, which ShowItem already clamped to
                        // the 99-owned limit.
                        for (var i = 0; i < quantity; i++)
                        {
                            //	Make the purchase for this type of item
                            ObjectPersistence.CYVERAGameState.Instance.AddItem(target as ObjectPersistence.Item);
                        }

                        // track item purchase event
                        ObjectPersistence.Item itemDef = target as ObjectPersistence.Item;

                        // Calculate how many items the player has covering the following cases
                        //    Format: Title + " " + Quantity
                        //        Title: Item title here (i.e. Sports Drink, Protein Bar, Muscle Balm, or Adrenaline Shot)
                        //        Quantity: 1, 2-9, 10-19, 20-29, etc
                        var numItemsStr = string.Empty;
                        // Buckets the quantity for analytics as 1, 2-9, then tens: 23 gives 20-29,
                        // 10 gives 10-19, and a quantity of 0 falls to the last branch and gives
                        // 0-9.
                        if (quantity == 1)
                        {
                            numItemsStr = "1";
                        }
                        else if (quantity >= 2 && quantity <= 9)
                        {
                            numItemsStr = "2-9";
                        }
                        else
                        {
                            int lax = (quantity / 10) * 10;
                            numItemsStr = string.Format("{0}-{1}", lax, lax + 9);
                        }

                        var itemNameQuantity = itemDef.Title + " " + numItemsStr;

                        flurryParams = 
                            new Dictionary<string, string>
                            {
                                {FlurryEvents.Purchase_PItemName, itemNameQuantity},
                                {FlurryEvents.Purchase_PCost, itemCost.Amount.ToString()},
                                {FlurryEvents.User_Id, SystemInfo.deviceUniqueIdentifier}  
                            };

                        FlurryEvents.LogEvent(FlurryEvents.Purchase, flurryParams);

                        // Check for the first purchase after an IAP
                        if (ObjectPersistence.CYVERAGameState.Instance.TrackNextPurchase && this.itemCost.CurrencyType == ObjectPersistence.CurrencyType.MLBucks)
                        {
                            flurryParams =
                                new Dictionary<string, string>
                                {
                                    {FlurryEvents.Currency_Purchase_ItemName, itemNameQuantity}
                                };

                            FlurryEvents.LogEvent(FlurryEvents.First_Purchase_After_IAP, flurryParams);
                            ObjectPersistence.CYVERAGameState.Instance.TrackNextPurchase = false;
                        }

                        break;
                    case Type.SkillGroup:
                        // Levels up once per requested level; the cost for all of them was charged
                        // together.
                        for (var i = 0; i < quantity; i++)
                        {
                            //	Level up this skill group
                            (target as ObjectPersistence.SkillGroup).IncreaseViaPurchase();
                        }
                        break;
                    // Basic purchases change no state beyond the deducted cost, and any further
                    // effect is left to onPurchasedCallback.
                    case Type.Basic:
                        break;
                }
            }

            //	Save the game state
            ObjectPersistence.CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");

            ScreenManager.HideOverlay("PurchasePopup");
            // OnRefresh is broadcast after state changes and hiding, and the purchased callback
            // runs last with the original target.
            NGUITools.Broadcast("OnRefresh");

            if (this.onPurchasedCallback != null)
            {
                this.onPurchasedCallback(this.target);
            }
        }
        else
        {
            // When funds are short, CurrencyPopup gets the missing currency and the full purchase
            // context, including both callbacks, and this popup closes without calling either.
            CurrencyPopup.Show(this.itemCost.CurrencyType, this.mode, this.target, this.quantity, this.onPurchasedCallback, this.onCancelledCallback);
            ScreenManager.HideOverlay("PurchasePopup");
        }
    }

    private void OnNoClicked()
    {
        // Hides before the cancel callback runs, and that callback receives the original target.
        ScreenManager.HideOverlay("PurchasePopup");

        if (this.onCancelledCallback != null)
        {
            this.onCancelledCallback(this.target);
        }
    }

    private void ApplyCurrency(ObjectPersistence.CurrencyItem item)
    {
        // Only CoinPurchase effects add coins, converted with Convert.ToInt64; any other effect
        // type adds nothing here.
        if (item.Effect.EffectType == ObjectPersistence.EffectType.CoinPurchase)
        {
            var purchase = (ObjectPersistence.CoinPurchaseEffect)item.Effect;
            ObjectPersistence.CYVERAGameState.Instance.InGameCurrency += Convert.ToInt64(purchase.EffectValue);
        }
    }

    /// <summary>
    /// Caller-built description of a generic purchase, supplying the cost and icon for the item
    /// panel and the Title and Text shown when it is affordable.
    /// </summary>
    public class BasicPopupData
    {
        public readonly string Title;
        public readonly string Text;
        public readonly ObjectPersistence.Cost ItemCost;
        public readonly string ItemLabel;
        public readonly string IconName;

        public BasicPopupData(string title, string text, ObjectPersistence.Cost itemCost, string itemLabel, string iconName)
        {
            this.Title = title;
            this.Text = text;
            this.ItemCost = itemCost;
            this.ItemLabel = itemLabel;
            this.IconName = iconName;
        }
    }

    /// <summary>
    /// Repair applies only to equipment, and ShowInternal warns for any other type.
    /// </summary>
    public enum Mode
    {
        Buy = 0,
        Repair
    }

    /// <summary>
    /// Set by ShowInternal from the target's runtime type; it selects both the Show* method and the
    /// purchase branch in OnYesClicked.
    /// </summary>
    private enum Type
    {
        Equipment = 0,
        Item,
        Currency,
        Facility,
        SkillGroup,
        Basic
    }
}
