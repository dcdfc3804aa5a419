// The new-career screen (franchise, position and player-info panels with their container prefabs)
// and the main menu (player info panel with career bars, equipment and item slots, facilities).
using System.Linq;
using ObjectPersistence;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>An energy or form bar: one slider (on the bar itself), its warning tint and bench marker.</summary>
        public static EnergyFormBar EnergyForm(GameObject parent, EnergyFormBar.Type type)
        {
            // The bar is named after the lower-cased type, so Type.Energy becomes "energy". Its
            // slider is on the bar object itself.
            var bar = Child(parent, type.ToString().ToLower(), typeof(EnergyFormBar), typeof(UISlider));
            // "bars" holds just that one slider. The "tint" child carries the TweenColor used for
            // the warning, and the "bench" child is a UIAnchor. Set returns the EnergyFormBar, so
            // the calls chain.
            return bar.GetComponent<EnergyFormBar>().Set("type", type).Set("bars", new[] { bar.GetComponent<UISlider>() })
                .Set("tweenColor", Child(bar, "tint", typeof(UISprite), typeof(TweenColor)).GetComponent<TweenColor>())
                .Set("benchIndicatorRoot", Child(bar, "bench", typeof(UIAnchor)));
        }

        /// <summary>
        /// Registers the two container factories, then the wiring for the new-career screen and the
        /// main menu.
        /// </summary>
        static partial void RegisterCareer()
        {
            EngineLoop.RegisterPrefab("TeamContainer", () =>
            {
                // The label and collider sit on the container root, so the whole container is
                // tappable and shows the team name.
                var go = new GameObject("TeamContainer", typeof(TeamContainer), typeof(UILabel), typeof(BoxCollider));
                go.GetComponent<TeamContainer>().Set("teamNameLabel", go.GetComponent<UILabel>());
                return go;
            });
            EngineLoop.RegisterPrefab("PositionContainer", () =>
            {
                var go = new GameObject("PositionContainer", typeof(PositionContainer), typeof(UILabel), typeof(BoxCollider));
                go.GetComponent<PositionContainer>().Set("positionLabel", go.GetComponent<UILabel>());
                return go;
            });

            s_wiring["NewSelectTeam"] = go =>
            {
                var screen = go.GetComponent<NewSelectTeam>();
                // Each tab makes a button that sends a handler named from the tab, with its first
                // letter upper-cased. For example, "playerInfo" gives field "playerInfoButton" and
                // handler "OnPlayerInfoClicked".
                foreach (string tab in new[] { "franchise", "position", "playerInfo" })
                    screen.Set(tab + "Button", Button(go, tab + "Button", "", go, "On" + char.ToUpper(tab[0]) + tab.Substring(1) + "Clicked").GetComponent<BoxButton>());
                // The three tabs side by side in one strip that the content transition slides; the skill bars slide out on the last.
                float w = 2 * Screen.width;
                var content = Child<TransitionTargets>(go, "content");
                // With a screen width of 800, w is 1600. That gives HideRight 1600, Franchise 0,
                // Position -1600 and PlayerInfo -3200.
                Targets(content, ("HideRight", w), ("Franchise", 0), ("Position", -w), ("PlayerInfo", -2 * w));
                var skills = Child(go, "skills", typeof(TransitionTargets), typeof(GroupedSkillContainer));
                // The skill bars stay at 0 while shown and move to w when hidden.
                Targets(skills.GetComponent<TransitionTargets>(), ("Show", 0), ("Hide", w));
                screen.Set("contentTransition", content).Set("skillsTransition", skills.GetComponent<TransitionTargets>()).Set("skillContainer", skills.GetComponent<GroupedSkillContainer>());
                // The loaded prefab's root carries TeamContainer, because the factory above puts
                // it there, so GetComponent finds it.
                screen.Set("franchisePanel", Child<STFranchisePanel>(content.gameObject, "franchisePanel")
                    .Set("teamContainerPrefab", Resources.Load<GameObject>("TeamContainer").GetComponent<TeamContainer>()));
                var positions = Child<STPositionPanel>(content.gameObject, "positionPanel");
                // The panels sit at local x = 0, w and 2w, mirroring the targets. Moving the strip
                // to -w brings the position panel to 0; changing one set without the other would
                // leave a tab off screen.
                positions.transform.localPosition = new Vector3(w, 0, 0);
                screen.Set("positionPanel", positions.Set("positionContainerPrefab", Resources.Load<GameObject>("PositionContainer").GetComponent<PositionContainer>()));
                var info = Child<STPlayerInfoPanel>(content.gameObject, "playerInfoPanel");
                info.transform.localPosition = new Vector3(2 * w, 0, 0);
                screen.Set("playerInfoPanel", info);
            };

            s_wiring["MainMenu"] = go =>
            {
                var menu = go.GetComponent<MainMenu>();
                var info = Child(go, "playerInfoPanel", typeof(MainMenuPlayerInfoPanel), typeof(TransitionTargets));
                // There are four career bars, "careerBarA" to "careerBarCYVERA", each with "tier",
                // "tierCurrent", "progress" and "next" children. ToArray builds them now.
                info.GetComponent<MainMenuPlayerInfoPanel>().Set("careerBars", new[] { "A", "AA", "AAA", "CYVERA" }.Select(t =>
                {
                    var bar = Child<CareerBar>(info, "careerBar" + t);
                    return bar.Set("label", Child<UILabel>(bar.gameObject, "tier")).Set("highlightLabel", Child<UILabel>(bar.gameObject, "tierCurrent"))
                        .Set("bar", Child<UISlider>(bar.gameObject, "progress")).Set("labelNext", Child<UILabel>(bar.gameObject, "next"));
                }).ToArray());
                // The energy and form bars are created under the info panel but are not stored in
                // any field here.
                EnergyForm(info, EnergyFormBar.Type.Energy);
                EnergyForm(info, EnergyFormBar.Type.Form);
                menu.Set("playerInfoPanel", info.GetComponent<MainMenuPlayerInfoPanel>());
                foreach (var (field, type) in new[] { ("slotHat", EquipmentType.HeadWear), ("slotGlove", EquipmentType.Glove), ("slotShoe", EquipmentType.Footwear), ("slotAccessory", EquipmentType.Accessory) })
                {
                    // Each slot gets its EquipmentType before its icon button is added.
                    // StoreMessage is given the icon, the menu and the handler name.
                    var slot = Child<EquipmentSlot>(go, field).Set("slotType", type);
                    var icon = Icon(slot.gameObject, "iconButton");
                    StoreMessage(icon.gameObject, go, "OnEquipmentSlotClicked");
                    menu.Set(field, slot.Set("iconButton", icon));
                }
                menu.Set("itemSlots", StoreItemSlots(go));
                menu.Set("facilitiesButton", Button(go, "facilitiesButton", "FACILITIES", go, "OnFacilitiesPressed").GetComponent<BoxButton>());
                menu.Set("tutorial", Tutorial(go));
            };
        }
    }
}
