// The legacy hub with its slide panels, the older team select, login and the sample screens: what their scene
// files held, and the scenes that start them alone (Master's managers, the screens their flows reach).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using ObjectPersistence;
using UnityEngine;

namespace Host
{
    /// <summary>What loading a screen group does for the screens a scene started alone holds: after their first
    /// frame they are registered and switched off, and the first one is shown.</summary>
    public class ScreenSet : MonoBehaviour
    {
        /// <summary>
        /// The first name is the screen that gets shown; Start indexes screens[0], so the array
        /// must not be empty.
        /// </summary>
        public string[] screens;

        IEnumerator Start()
        {
            // Yielding null resumes on the next frame, after the Start of every object in the
            // scene has run.
            yield return null;
            foreach (string name in screens)
            {
                ScreenBase screen = ScreenManager.GetLoadedScreen(name);
                // The check compares names, so any entry equal to the first name is also left
                // active. NGUITools.SetActive switches off the whole screen object.
                if (name != screens[0]) NGUITools.SetActive(screen.gameObject, false);
            }
            ScreenManager.ShowScreen(screens[0]);
        }
    }

    public static partial class Scenes
    {
        /// <summary>
        /// The panel and swipe-drag pair is used for scrollable lists. Append yields a new
        /// sequence, so this shared array is never changed.
        /// </summary>
        static readonly Type[] HubDrag = { typeof(UIPanel), typeof(UIDraggablePanelWithSwipes) };

        static partial void RegisterHub()
        {
            s_wiring["Hub"] = go =>
            {
                // The hub model also gets three 2×2 skin textures.
                var skins = new List<Texture2D> { new Texture2D(2, 2), new Texture2D(2, 2), new Texture2D(2, 2) };
                go.GetComponent<Hub>().Set("playerModel", HubNode<UiPlayerModel>(go, "playerModel").Set("skinTones", skins));
                GameObject cal = HubNode(go, "CalendarPanel", typeof(TransitionTargets), typeof(CalendarPanel));
                cal.GetComponent<CalendarPanel>().Set("headerButtonBacking", HubNode<UISprite>(cal, "headerButtonBacking", typeof(TeamColorWidget)))
                    .Set("labelColor", HubTint(cal, "labelColor")).Set("calendarGrid", HubGrid(HubNode<CalendarGrid>(cal, "calendarGrid", typeof(UIGrid)), 7).Set("calendarItemPrefab", HubLoad("Hub/CalendarItem")));
                HubCareerPanel(go);
                GameObject news = HubNode(go, "NewsPanel", HubDrag.Append(typeof(NewsPanel)).ToArray());
                HubNode<UITablePositioned>(news, "newsTable");
                news.GetComponent<NewsPanel>().Set("newsItemPrefab", HubLoad("Hub/NewsPanelItem")).Set("newsBreakPrefab", HubLoad("Hub/NewsBreak"));
                GameObject opt = HubNode(go, "OptionsPanel", typeof(TransitionTargets), typeof(OptionsPanel));
                // n gives each button its option: n / 3 picks WhichOption 0 for the three sound
                // buttons and 1 for the three music buttons. n % 3 × 0.5 gives values 0, 0.5 and
                // 1. For example, soundLowButton (n = 1) gets option 0 and value 0.5;
                // musicHighButton (n = 5) gets option 1 and value 1.0.
                int n = 0;
                foreach (string f in new[] { "soundOffButton", "soundLowButton", "soundHighButton", "musicOffButton", "musicLowButton", "musicHighButton" })
                {
                    OptionButton b = HubNode<OptionButton>(opt, f);
                    b.whichOption = (OptionButton.WhichOption)(n / 3);
                    // n is read by the line above before it is incremented here, so both lines see
                    // the same index.
                    b.optionValue = n++ % 3 * 0.5f;
                    HubTint(b.gameObject, "frame");
                    opt.GetComponent<OptionsPanel>().Set(f, b);
                }
                HubStorePanel(go);
                HubPlayerInfoPanel(go);
                // The lobby and notification panels are created without any references being set.
                HubNode(go, "MatchLobbyPanel", typeof(TransitionTargets), typeof(MatchLobbyPanel));
                HubNode(go, "NotificationPanel", typeof(TransitionTargets), typeof(NotificationPanel));
                HubAlone(go, "PostEvent", "BuySkill", "Login", "MatchScreen", "MicroGames", "MainMenu", "Promotion");
            };
            s_wiring["PostEvent"] = go =>
            {
                // An empty label text still makes HubButton add a "label" child, so
                // GetComponentInChildren finds it. The label's parent is the button itself; a null
                // text would add no label and leave label null.
                UILabel label = HubButton(go, "continueButton", "OnContinueClicked", go, "").GetComponentInChildren<UILabel>();
                go.GetComponent<PostEvent>().Set("continueButtonLabel", label).Set("continueButton", label.transform.parent.gameObject)
                    .Set("console", HubNode(go, "console", typeof(TransitionTargets))).Set("statPanel", HubNode<PostEventStatsPanel>(go, "statPanel", typeof(TransitionTargets)))
                    .Set("skillPanel", HubNode<PostEventSkillPanel>(go, "skillPanel").Set("m_rowPrefab", HubLoad("Hub/SkillRow")));
            };
            s_wiring["Login"] = go =>
            {
                // The network object is created only when none exists yet, so wiring Login again
                // does not add a second one.
                if (EngineLoop.FindAny("DynastyNetwork") == null) new GameObject("DynastyNetwork", typeof(CYVERA.Network.DynastyNetwork));
            };
            s_wiring["SelectTeam"] = go =>
            {
                var select = go.GetComponent<SelectTeam>();
                ContentPanel content = HubNode<ContentPanel>(go, "contentPanel");
                select.teamContainerPrefab = HubLoad("Hub/TeamContainer").GetComponent<TeamContainer>();
                select.leaguePrefab = HubLoad("Hub/League");
                GameObject crumbs = HubNode(go, "breadcrumbManager", typeof(BreadcrumbManager));
                // Each step makes a button on the breadcrumb manager. For example, "Position"
                // gives "PositionStep", labelled "POSITION", sending "OnPositionIconClicked". The
                // same content panel is also given to the select screen below.
                select.breadcrumbManager = crumbs.GetComponent<BreadcrumbManager>().Set("contentPanel", content).Set("stepButtons", new[] { "Franchise", "Position", "PlayerInfo" }
                    .Select(step => Button(crumbs, step + "Step", step.ToUpper(), crumbs, "On" + step + "IconClicked").GetComponent<BoxButton>()).ToArray());
                GameObject positions = HubNode(go, "positionContainerTable");
                // One container is made for every PlayerRole except None. Its positionId is the
                // enum name, and its visible name is that name in upper case.
                foreach (PlayerRole role in Enum.GetValues(typeof(PlayerRole)))
                    if (role != PlayerRole.None)
                    {
                        PositionContainer p = HubNode<PositionContainer>(positions, role + "Container");
                        p.positionId = role.ToString();
                        p.Set("positionLabel", HubNode<UILabel>(p.gameObject, "positionLabel")).PositionName = role.ToString().ToUpper();
                    }
                GameObject info = HubNode(go, "playerInfoPanel", typeof(CreatePlayerInfoPanel));
                HubButton(info, "createButton", "OnCreateClicked", info, "CREATE");
                select.Set("contentPanel", content).Set("positionContainerTable", positions.transform).Set("playerInfoPanel", info.GetComponent<CreatePlayerInfoPanel>());
                // These five screens are built only when SelectTeam runs without a ScreenManager.
                HubAlone(go, "MainMenu", "MicroGames", "Background", "CurrencyBar", "NavigationBar");
            };
            s_wiring["ExampleMainMenu"] = go =>
            {
                HubNode<UILabel>(go, "title").text = "MAIN MENU";
                HubButton(go, "PlayNow", "OnPlayNowClicked", go, "PLAY NOW");
                HubButton(go, "Settings", "OnSettingsClicked", go, "SETTINGS");
            };
            s_wiring["ExampleSettings"] = go =>
            {
                HubNode<UILabel>(go, "title").text = "SETTINGS";
                HubButton(go, "Back", "OnBackClicked", go, "BACK");
            };
            // The sample scene has only a UI camera, a ScreenManager with an empty initial group
            // and that camera, and a SampleFlowTest object with one load button.
            EngineLoop.RegisterScene("SampleFlowTest", () =>
            {
                Camera camera = new GameObject("UICamera", typeof(Camera)).GetComponent<Camera>();
                new GameObject("ScreenManager", typeof(ScreenManager)).GetComponent<ScreenManager>().Set("initialScreenGroup", "").Set("uiCamera", camera);
                GameObject sample = new GameObject("SampleFlowTest", typeof(SampleFlowTest));
                HubButton(sample, "LoadScreens", "OnLoadScreensClicked", sample, "LOAD SCREENS");
            });

            // A HubPrefab root is named after the text following the '/', so "Hub/CalendarItem"
            // gives an object named "CalendarItem".
            HubPrefab("Hub/CalendarItem", p => p.AddComponent<CalendarItem>().Set("frame", HubNode<UISlicedSprite>(p, "frame", typeof(TeamColorWidget)))
                .Set("dateLabel", HubNode<UILabel>(p, "dateLabel", typeof(TeamColorWidget))));
            HubPrefab("Hub/CareerHistoryItem", p => p.AddComponent<CareerHistoryItem>());
            // Only the function name is set here; this UIButtonMessage gets no target.
            HubPrefab("Hub/NewsPanelItem", p => { p.AddComponent<UIButtonMessage>().functionName = "OnNewsItemClicked"; p.AddComponent<NewsPanelItem>(); });
            HubPrefab("Hub/NewsBreak", p => { });
            // The store item's description and the description's storeItem are each an inactive
            // "unset" child made by HubOff, not the other prefab.
            HubPrefab("Hub/StoreItem", p => { p.AddComponent<UIButtonMessage>().functionName = "OnItemClicked"; p.AddComponent<StoreItem>().Set("frame", HubNode<UISprite>(p, "frame", typeof(TeamColorWidget))).description = HubOff<StoreItemDescription>(p); });
            // Buy and cancel are made with a null target.
            HubPrefab("Hub/StoreItemDescription", p => p.AddComponent<StoreItemDescription>().Set("storeItem", HubOff<StoreItem>(p)).Set("buyButton", HubButton(p, "buyButton", "OnBuyClicked", null, "BUY"))
                .Set("cancelButton", HubButton(p, "cancelButton", "OnCancelClicked", null, "CANCEL")));
            HubPrefab("Hub/StoreFilterItem", p => { p.AddComponent<UIButtonMessage>().functionName = "OnFilterItemClicked"; p.AddComponent<StoreFilterItem>(); });
            // HubMessage makes the skill item send "OnItemClicked" to itself.
            HubPrefab("Hub/PISkillItem", p => { HubMessage(p, "OnItemClicked"); p.AddComponent<PISkillItem>().Set("valueLabel", HubNode<UILabel>(p, "valueLabel", typeof(TeamColorWidget))).Set("frame", HubNode<UISprite>(p, "frame", typeof(TeamColorWidget))); });
            HubPrefab("Hub/PISkillDescription", p => { HubMessage(p, "OnDescriptionClicked"); p.AddComponent<PISkillDescription>(); });
            HubPrefab("Hub/PIStatItem", p => { p.AddComponent<PIStatItem>(); HubNode<UISlicedSprite>(p, "Frame"); });
            HubPrefab("Hub/PITrainingItem", p =>
            {
                p.AddComponent<UIButtonMessage>().functionName = "OnTrainingItemClicked";
                // The training item has two decrease and two increase icons, "dec0"/"dec1" and
                // "inc0"/"inc1".
                p.AddComponent<PITrainingItem>().Set("iconDec", new[] { HubNode<UISprite>(p, "dec0"), HubNode<UISprite>(p, "dec1") }).Set("iconInc", new[] { HubNode<UISprite>(p, "inc0"), HubNode<UISprite>(p, "inc1") });
            });
            HubPrefab("Hub/SkillRow", p => p.AddComponent<UILabel>());
            HubPrefab("Hub/TeamContainer", p => p.AddComponent<TeamContainer>());
            // The league prefab is a bare root with one "leagueName" label.
            HubPrefab("Hub/League", p => HubNode<UILabel>(p, "leagueName"));
        }

        static void HubCareerPanel(GameObject hub)
        {
            // The career panel slides by TransitionTargets. Its three category buttons each carry
            // their id as tabId and an upper-cased team-coloured label, for example "goals" with
            // "GOALS".
            GameObject go = HubNode(hub, "CareerPanel", typeof(TransitionTargets), typeof(CareerPanel));
            go.GetComponent<CareerPanel>().Set("tab", HubNode(go, "tab", typeof(TransitionTargets)))
                .Set("careerCategoryButtons", new[] { "info", "goals", "history" }.Select(id =>
                {
                    CareerCategoryButton b = HubNode<CareerCategoryButton>(go, id);
                    b.tabId = id;
                    return b.Set("labelColor", HubTint(b.gameObject, "label", id.ToUpper()));
                }).ToArray())
                .Set("infoPanel", HubNode<CareerInfoPanel>(go, "infoPanel", HubDrag)).Set("goalsPanel", HubNode<CareerGoalPanel>(go, "goalsPanel", HubDrag))
                .Set("historyPanel", HubNode<CareerHistoryPanel>(go, "historyPanel", HubDrag).Set("itemPrefab", HubLoad("Hub/CareerHistoryItem")));
            // The evaluation panel is created but not stored in any CareerPanel field.
            HubNode<CareerEvaluationPanel>(go, "evaluationPanel");
        }

        static void HubStorePanel(GameObject hub)
        {
            GameObject go = HubNode(hub, "StorePanel", typeof(TransitionTargets), typeof(StorePanel));
            GameObject list = HubNode(go, "list", HubDrag);
            go.GetComponent<StorePanel>().Set("tab", HubNode(go, "tab", typeof(TransitionTargets))).Set("table", HubNode<UITablePositioned>(list, "table"))
                .Set("storeItemPrefab", HubLoad("Hub/StoreItem")).Set("storeItemDescriptionPrefab", HubLoad("Hub/StoreItemDescription"))
                .Set("skillFilterButton", HubButton(go, "skillFilterButton", "OnSkillFilterClicked", go, "").AddComponent<ButtonWrapper>())
                .Set("gearFilterButton", HubButton(go, "gearFilterButton", "OnGearFilterClicked", go, "").AddComponent<ButtonWrapper>())
                .Set("skillFilter", HubFilter(go, "skillFilter"))
                .Set("gearFilter", HubFilter(go, "gearFilter"))
                .Set("storeCategoryButtons", new[] { "items", "facility", "gear", "currency" }.Select(id =>
                {
                    // A null text makes HubButton add no label, so the team-coloured label from
                    // HubTint, for example "GEAR", is the button's only label.
                    StoreCategoryButton b = HubButton(go, id, "OnCategoryClicked", go, null).AddComponent<StoreCategoryButton>();
                    b.tabId = id;
                    return b.Set("labelColor", HubTint(b.gameObject, "label", id.ToUpper()));
                }).ToArray());
        }

        static void HubPlayerInfoPanel(GameObject hub)
        {
            GameObject go = HubNode(hub, "PlayerInfoPanel", typeof(TransitionTargets), typeof(PlayerInfoPanel));
            PISkillsTab skills = HubNode<PISkillsTab>(go, "skillsPanel", typeof(TransitionTargets));
            skills.Set("skillPages", Enumerable.Range(0, 4).Select(i =>
            {
                // Page names use two digits, so the four skill pages are Page_00 to Page_03; the
                // six training pages below are Page_00 to Page_05.
                PISkillsPage page = HubNode<PISkillsPage>(skills.gameObject, string.Format("Page_{0:D2}", i));
                HubNode<UITablePositioned>(HubNode(page.gameObject, "list", HubDrag.Append(typeof(PISkillsTabSkillList)).ToArray()), "table");
                return page.Set("skillItemPrefab", HubLoad("Hub/PISkillItem")).Set("skillDescriptionPrefab", HubLoad("Hub/PISkillDescription"));
            }).ToArray());
            PIStatsTab stats = HubNode<PIStatsTab>(go, "statsPanel").Set("statItemPrefab", HubLoad("Hub/PIStatItem"));
            HubNode<UITablePositioned>(HubNode(stats.gameObject, "list", HubDrag), "table");
            PITrainingTab training = HubNode<PITrainingTab>(go, "trainingPanel", typeof(TransitionTargets));
            training.Set("trainingPages", Enumerable.Range(0, 6).Select(i =>
            {
                PITrainingPage page = HubNode<PITrainingPage>(training.gameObject, string.Format("Page_{0:D2}", i));
                HubNode<UITablePositioned>(HubNode(page.gameObject, "list", HubDrag.Append(typeof(PITrainingList)).ToArray()), "table");
                return page.Set("trainingItemPrefab", HubLoad("Hub/PITrainingItem"));
            }).ToArray());
            go.GetComponent<PlayerInfoPanel>().Set("skillsPanel", skills.gameObject).Set("statsPanel", stats.gameObject).Set("trainingPanel", training.gameObject)
                .Set("equipList", HubNode<EquipList>(go, "equipList", typeof(UIGrid)).Set("dragPanel", HubNode<UIDraggablePanel>(go, "equipDrag", typeof(UIPanel))))
                .Set("inventoryList", HubNode<InventoryList>(go, "inventoryList", typeof(UIGrid)).Set("dragPanel", HubNode<UIDraggablePanel>(go, "inventoryDrag", typeof(UIPanel))));
            // The tab panel is created under the hub, beside PlayerInfoPanel, not inside it.
            GameObject tabs = HubNode(hub, "PlayerInfoTabPanel", typeof(TransitionTargets), typeof(PlayerInfoTabPanel));
            PlayerInfoTab first = null;
            foreach (string name in new[] { "skills", "stats", "training" })
            {
                PlayerInfoTab tab = HubButton(tabs, name + "Tab", "OnTabClicked", tabs, name.ToUpper()).AddComponent<PlayerInfoTab>();
                TeamColorWidget sprite = HubTint(tab.gameObject, "sprite");
                // The UIImageButton drives the tab's tinted sprite.
                tab.gameObject.AddComponent<UIImageButton>().target = sprite.GetComponent<UISprite>();
                tab.Set("tabName", name).Set("spriteColor", sprite);
                // first keeps only the first tab made, so "skills" becomes the default active tab.
                first = first ?? tab;
            }
            tabs.GetComponent<PlayerInfoTabPanel>().Set("defaultActiveTab", first);
        }

        /// <summary>A screen scene started alone: Master's managers without a screen group, the screens its flows
        /// reach, and a ScreenSet that registers them and shows this one.</summary>
        static void HubAlone(GameObject screen, params string[] others)
        {
            // When a ScreenManager instance or object already exists, the method returns at once,
            // so a normal run leaves the scene untouched.
            if (ScreenManager.Instance != null || EngineLoop.FindAny("ScreenManager") != null) return;
            BuildMaster();
            // Emptying the initial screen group means the screens built here are the only ones the
            // manager starts with.
            EngineLoop.FindAny("ScreenManager").GetComponent<ScreenManager>().Set("initialScreenGroup", "");
            string[] names = new[] { screen.name }.Concat(others).ToArray();
            // The calling screen already exists, so only the others are built. Each type is looked
            // up by its bare name in the assembly that declares ScreenBase.
            foreach (string name in others) BuildScreen(name, typeof(ScreenBase).Assembly.GetType(name));
            // Its Start runs later, shows this screen first and switches the others off.
            new GameObject("ScreenSet", typeof(ScreenSet)).GetComponent<ScreenSet>().screens = names;
        }

        static GameObject HubNode(GameObject parent, string name, params Type[] types)
        {
            var go = new GameObject(name, types);
            go.transform.parent = parent.transform;
            return go;
        }

        /// <summary>
        /// The extra types come first and T is appended last. So HubNode&lt;CalendarGrid&gt;(cal,
        /// "calendarGrid", typeof(UIGrid)) adds UIGrid before CalendarGrid.
        /// </summary>
        static T HubNode<T>(GameObject parent, string name, params Type[] more) where T : Component => HubNode(parent, name, more.Append(typeof(T)).ToArray()).GetComponent<T>();

        /// <summary>A team-coloured widget: a label when it has text, else a sprite.</summary>
        static TeamColorWidget HubTint(GameObject parent, string name, string text = null)
        {
            // For example, HubTint(b, "label", "INFO") gives a label reading "INFO", while
            // HubTint(b, "frame") gives a sprite.
            GameObject go = HubNode(parent, name, text == null ? typeof(UISprite) : typeof(UILabel), typeof(TeamColorWidget));
            if (text != null) go.GetComponent<UILabel>().text = text;
            return go.GetComponent<TeamColorWidget>();
        }

        /// <summary>A button sending FUNCTION to TARGET (null: the object the prefab clone sits under sets it), with a label.</summary>
        static GameObject HubButton(GameObject parent, string name, string function, GameObject target, string text)
        {
            // No collider is added here, only the UIButtonMessage. An empty text still gives an
            // empty "label" child; only null skips it.
            GameObject go = HubNode(parent, name, typeof(UIButtonMessage));
            go.GetComponent<UIButtonMessage>().target = target;
            go.GetComponent<UIButtonMessage>().functionName = function;
            if (text != null) HubNode<UILabel>(go, "label").text = text;
            return go;
        }

        /// <summary>
        /// With no '/', IndexOf returns -1, so the full name is used for the root.
        /// </summary>
        static void HubPrefab(string name, Action<GameObject> build) => EngineLoop.RegisterPrefab(name, () => { var go = new GameObject(name.Substring(name.IndexOf('/') + 1)); build(go); return go; });

        static StoreFilter HubFilter(GameObject parent, string name)
        {
            StoreFilter filter = HubNode<StoreFilter>(parent, name).Set("filterItemPrefab", HubLoad("Hub/StoreFilterItem"));
            // One cell a row makes the filter list a single column.
            return filter.Set("filterList", HubGrid(HubNode<UIGrid>(filter.gameObject, "filterList"), 1));
        }

        /// <summary>A grid of PER cells a row, small enough to stay on the screen.</summary>
        static T HubGrid<T>(T c, int per) where T : Component
        {
            UIGrid grid = c.GetComponent<UIGrid>();
            grid.maxPerLine = per;
            // Every cell is 40 × 40, so a row of 7 calendar cells spans 280. The component must
            // sit beside a UIGrid, or grid is null.
            grid.cellWidth = grid.cellHeight = 40f;
            return c;
        }

        static void HubMessage(GameObject go, string function)
        {
            var m = go.AddComponent<UIButtonMessage>();
            // The message goes back to the same object that carries it.
            m.target = go;
            m.functionName = function;
        }

        /// <summary>A reference the code sets at run time: an inactive stand-in until then.</summary>
        static T HubOff<T>(GameObject parent) where T : Component
        {
            // The child is named "unset" and is switched off before it is returned.
            T c = HubNode<T>(parent, "unset");
            c.gameObject.SetActive(false);
            return c;
        }

        /// <summary>
        /// Loads through the host's Resources class, which finds the prefab names registered above,
        /// such as "Hub/StoreItem".
        /// </summary>
        static GameObject HubLoad(string name) => Resources.Load<GameObject>(name);
    }
}
