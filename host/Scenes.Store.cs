// Store scenes: the wiring of the Skills, Equipment, Items, Facilities, BuySkill, CurrencyPopup and
// PurchasePopup screens (rows, banners and buttons their prefabs held) and the CurrencyUIItem prefab.
using ObjectPersistence;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static partial void RegisterStore()
        {
            // A currency pack entry whose banner sends OnBannerItemClicked to the entry itself.
            EngineLoop.RegisterPrefab("CurrencyUIItem", () =>
            {
                var item = new GameObject("CurrencyUIItem").AddComponent<CurrencyUIItem>();
                var banner = StoreBanner(item.gameObject, "bannerObject", item.gameObject, "OnBannerItemClicked");
                var text = Child<UILabel>(banner.gameObject, "bannerText");   // the banner's own text
                // One label serves both as the banner's label and as the entry's bannerText.
                item.Set("bannerObject", banner.Set("label", text)).Set("bannerText", text);
                return item.gameObject;
            });

            // The Skills screen has one training bar per skill group, three item slots, an
            // upgrades button and an energy bar.
            s_wiring["Skills"] = go =>
            {
                var table = Child<UITablePositioned>(go, "skillTable");
                // Bars are named after their group and built in this order, with Batting first.
                var groups = new[] { SkillGroupType.Batting, SkillGroupType.Running, SkillGroupType.Fielding, SkillGroupType.Pitching };
                var bars = new SkillBar[groups.Length];
                for (int i = 0; i < bars.Length; i++)
                {
                    bars[i] = Child<SkillBar>(table.gameObject, groups[i].ToString()).Set("m_statGroup", groups[i]);
                    // The screen finds the bar two levels above the banner that was tapped.
                    bars[i].Set("m_bannerButton", StoreBanner(Child(bars[i].gameObject, "Train"), "Banner", go, "OnBannerClicked"));
                }
                go.GetComponent<Skills>().Set("m_skillBars", bars).Set("skillTable", table).Set("itemSlots", StoreItemSlots(go));
                StoreButton(go, "upgradesButton", go, "OnUpgradesClicked", "UPGRADES");
                // The energy bar gets an ITEMS shortcut button, which sends OnShortcutClicked to
                // the bar itself.
                var energy = EnergyForm(go, EnergyFormBar.Type.Energy);
                energy.enableShortcut = true;
                energy.Set("itemStoreShortcut", StoreButton(energy.gameObject, "itemStoreShortcut", energy.gameObject, "OnShortcutClicked", "ITEMS").gameObject);
            };

            // The Equipment screen has four tabs whose handlers are named from the tab, such as
            // OnGloveTabClicked and OnBootTabClicked.
            s_wiring["Equipment"] = go =>
            {
                var screen = go.GetComponent<EquipmentScreen>();
                var list = StoreScrollList(screen, go);
                var tabs = Child<UITablePositioned>(go, "tabs").gameObject;
                foreach (string tab in new[] { "Glove", "Hat", "Boot", "Accessory" })
                    screen.Set("tab" + tab, StoreButton(tabs, "tab" + tab, go, "On" + tab + "TabClicked", tab.ToUpper()));
                // Six equipment rows, item0 to item5.
                for (int i = 0; i < 6; i++)
                {
                    var item = Child<NewEquipItem>(list, "item" + i);
                    // Five durability words, from Very Low to Very High.
                    item.durabilityRatings = new[] { "Very Low", "Low", "Medium", "High", "Very High" };
                    item.durabilityRating = Child<UILabel>(Child(item.gameObject, "durability"), "durabilityRating");
                    item.repairBar = Child<RepairBar>(item.gameObject, "repairBar");
                    // The repair bar sends OnRepairClicked to itself, not to the screen.
                    StoreMessage(item.repairBar.gameObject, item.repairBar.gameObject, "OnRepairClicked");
                    // The row's banner targets the screen with no function set here.
                    item.Set("bannerButton", StoreBanner(item.gameObject, "bannerButton", go, ""));
                }
            };

            // The Items screen has three slot tabs, with handlers OnSlotAClicked to
            // OnSlotCClicked, and one row per store item.
            s_wiring["Items"] = go =>
            {
                var screen = go.GetComponent<ItemsScreen>();
                var list = StoreScrollList(screen, go);
                var tabs = Child<UITablePositioned>(go, "tabs").gameObject;
                foreach (string slot in new[] { "A", "B", "C" })
                    screen.Set("tabSlot" + slot, StoreButton(tabs, "tabSlot" + slot, go, "OnSlot" + slot + "Clicked", "SLOT " + slot));
                // Makes one row per store item when both DataManager.Instance and its ItemStore
                // exist, and 20 otherwise. With 7 items, the rows are item0 to item6.
                int rows = DataManager.Instance?.ItemStore?.GetItems().Length ?? 20;
                for (int i = 0; i < rows; i++)
                {
                    var item = Child<ItemItem>(list, "item" + i);
                    // Each row gets a buy banner and a use banner, both targeting the screen with
                    // no function set here.
                    item.Set("buyBannerButton", StoreBanner(item.gameObject, "buyBanner", go, "")).Set("useBannerButton", StoreBanner(item.gameObject, "useBanner", go, ""));
                }
            };

            s_wiring["Facilities"] = go =>
            {
                var list = Child(go, "listRoot");
                go.GetComponent<Facilities>().Set("listRoot", list);
                // Five facility rows, each with a banner that sends OnBuyClicked to the screen.
                for (int i = 0; i < 5; i++)
                {
                    var item = Child<FacilityItem>(list, "facility" + i);
                    item.Set("banner", StoreBanner(item.gameObject, "banner", go, "OnBuyClicked"));
                }
            };

            s_wiring["BuySkill"] = go =>
            {
                var screen = go.GetComponent<BuySkill>();
                // Only the labels of the two buttons are stored on the screen; the buttons still
                // send OnConfirmClicked and OnCancelClicked to it.
                screen.Set("confirmLabel", StoreButton(go, "confirmButton", go, "OnConfirmClicked", "").GetComponent<UILabel>());
                screen.Set("cancelLabel", StoreButton(go, "cancelButton", go, "OnCancelClicked", "").GetComponent<UILabel>());
            };

            s_wiring["CurrencyPopup"] = go =>
            {
                var popup = go.GetComponent<CurrencyPopup>();
                // One label per currency, coins as InGameCurrency and bucks as MLBucks. Each is
                // given a Cost built from 0, its currency type and -1f.
                foreach (var (field, type) in new[] { ("CoinCurrencyLabel", CurrencyType.InGameCurrency), ("MLBuckCurrencyLabel", CurrencyType.MLBucks) })
                {
                    var label = Child<CurrencyLabel>(go, field);
                    label.Set("label", Child<UILabel>(label.gameObject, "label")).Set("cost", new Cost(0, type, -1f));
                    popup.Set(field, label);
                }
                // Both currency buttons send the same OnButtonClicked.
                popup.Set("CoinButton", StoreButton(go, "CoinButton", go, "OnButtonClicked", "COINS"));
                popup.Set("MLBuckButton", StoreButton(go, "MLBuckButton", go, "OnButtonClicked", "BUCKS"));
                // The done button is not stored on the popup; it only sends OnDoneClicked to it.
                StoreButton(go, "doneButton", go, "OnDoneClicked", "DONE");
                var offline = Child<UILabel>(go, "noInternetLabel");
                offline.text = "NO CONNECTION TO THE STORE";
                popup.Set("noInternetLabel", offline);
                popup.Set("currencyItemPrefab", Resources.Load<GameObject>("CurrencyUIItem"));
                foreach (string field in new[] { "coinItemGrid", "MLBuckItemGrid" })   // the packs in a column down the scroll panel
                {
                    // The two pack grids; currencyItemPrefab above is the CurrencyUIItem
                    // registered in this file.
                    var grid = Child<UIGrid>(go, field);
                    grid.arrangement = UIGrid.Arrangement.Vertical;
                    popup.Set(field, grid);
                }
            };

            s_wiring["PurchasePopup"] = go =>
            {
                var popup = go.GetComponent<PurchasePopup>();
                // The quantity root holds the ones label and the + and - buttons. Those buttons
                // send their messages to the popup object, not to the root.
                var quantity = Child(go, "quantityRoot");
                popup.Set("quantityRoot", quantity).Set("quantityOnes", Child<UILabel>(quantity, "quantityOnes"));
                StoreButton(quantity, "upButton", go, "OnOnesUpClicked", "+");
                StoreButton(quantity, "downButton", go, "OnOnesDownClicked", "-");
                popup.Set("yesButton", StoreButton(go, "yesButton", go, "OnYesClicked", "YES"));
                popup.Set("noButton", StoreButton(go, "noButton", go, "OnNoClicked", "NO"));
            };
        }

        /// <summary>
        /// Adds an NGUI UIButtonMessage that sends function to target.
        /// </summary>
        static void StoreMessage(GameObject go, GameObject target, string function)
        {
            var message = go.AddComponent<UIButtonMessage>();
            message.target = target;
            message.functionName = function;
        }

        /// <summary>A banner with its sound and collider that sends function (or what the row sets later) to target.</summary>
        static BannerButton StoreBanner(GameObject parent, string name, GameObject target, string function)
        {
            // The banner also gets a click sound and a default BoxCollider, which is what NGUI's
            // touch input hits.
            var banner = Child<BannerButton>(parent, name);
            banner.gameObject.AddComponent<UIAudioSFX>();
            banner.gameObject.AddComponent<BoxCollider>();
            banner.target = target;
            banner.functionName = function;
            return banner;
        }

        /// <summary>A BoxButton with its sound, sending function to target.</summary>
        static BoxButton StoreButton(GameObject parent, string name, GameObject target, string function, string text)
        {
            // The same as Button, plus a click sound.
            var button = Button(parent, name, text, target, function);
            button.AddComponent<UIAudioSFX>();
            return button.GetComponent<BoxButton>();
        }

        /// <summary>The scroll panel (returned: the rows go in it), the scroll bar holding its background, the sliding bars.</summary>
        static GameObject StoreScrollList(Component screen, GameObject go)
        {
            // Here the background is a child of the scroll bar named scrollBarBackground, whereas
            // the Season lists name it background.
            var panel = Child<UIDraggablePanel>(go, "scrollPanel");
            screen.Set("scrollPanel", panel);
            screen.Set("scrollBarBackground", Child<UISprite>(Child<UIScrollBar>(go, "scrollBar").gameObject, "scrollBarBackground"));
            // Top and bottom transition targets are set on the screen by field name.
            foreach (string field in new[] { "topTransition", "bottomTransition" }) screen.Set(field, Child<TransitionTargets>(go, field));
            return panel.gameObject;
        }

        /// <summary>The three item slots: a tap on the icon or the apply button reaches the screen.</summary>
        static ItemSlot[] StoreItemSlots(GameObject screen)
        {
            // Exactly three slots, with index 0 to 2.
            var slots = new ItemSlot[3];
            for (int i = 0; i < 3; i++)
            {
                slots[i] = Child<ItemSlot>(screen, "itemSlot" + i).Set("index", i);
                var icon = Icon(slots[i].gameObject, "itemButton");
                // Tapping the icon sends OnItemSlotClicked to the screen, and the USE button sends
                // OnItemSlotApplyClicked.
                StoreMessage(icon.gameObject, screen, "OnItemSlotClicked");
                slots[i].Set("itemButton", icon).Set("applyButton", StoreButton(slots[i].gameObject, "applyButton", screen, "OnItemSlotApplyClicked", "USE"));
            }
            return slots;
        }
    }
}
