// The scene builders: what the scene files held. "DeviceCheck" is the first scene; "Master" holds
// the managers; each screen name builds that screen, the way a screen scene did.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using ObjectPersistence;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>Wiring a screen's scene file held, by screen name; each part of the host adds its own.</summary>
        static readonly Dictionary<string, Action<GameObject>> s_wiring = new Dictionary<string, Action<GameObject>>();

        static partial void RegisterBoot();
        static partial void RegisterCareer();
        static partial void RegisterMatch();
        static partial void RegisterSeason();
        static partial void RegisterStore();
        static partial void RegisterMicroGames();
        static partial void RegisterPrototypes();
        static partial void RegisterHub();

        public static void RegisterAll()
        {
            s_wiring.Clear();
            EngineLoop.RegisterScene("DeviceCheck", () => new GameObject("DeviceCheck").AddComponent<DeviceCheck>());
            EngineLoop.RegisterScene("Master", BuildMaster);
            foreach (Type t in typeof(ScreenBase).Assembly.GetTypes().Where(t => typeof(ScreenBase).IsAssignableFrom(t) && !t.IsAbstract))
            {
                Type type = t;
                EngineLoop.RegisterScene(t.Name, () => BuildScreen(type.Name, type));
            }
            EngineLoop.RegisterScene("Equipment", () => BuildScreen("Equipment", typeof(EquipmentScreen)));
            EngineLoop.RegisterScene("Items", () => BuildScreen("Items", typeof(ItemsScreen)));
            EngineLoop.RegisterPrefab("ModalPopup", () => new GameObject("ModalPopup", typeof(ModalPopup)));
            EngineLoop.RegisterPrefab("LabelPopup", () => new GameObject("LabelPopup", typeof(LabelPopup)));
            RegisterBoot(); RegisterCareer(); RegisterMatch(); RegisterSeason(); RegisterStore(); RegisterMicroGames(); RegisterPrototypes(); RegisterHub();
        }

        static void BuildMaster()
        {
            GameObject root = Persistent(new GameObject("UIRoot", typeof(UIRoot)));
            Camera camera = new GameObject("UICamera", typeof(Camera)).GetComponent<Camera>();
            camera.transform.parent = root.transform;
            Persistent(new GameObject("Encryption", typeof(Encryption)));   // its key is ready before DataManager reads the saves
            Persistent(new GameObject("DataManager", typeof(DataManager)));
            Persistent(new GameObject("ScreenManager", typeof(ScreenManager))).GetComponent<ScreenManager>().Set("uiCamera", camera);
            Persistent(new GameObject("SimManager", typeof(SimManager))).GetComponent<SimManager>().m_quickSimComputerGames = true;
            PopupFactory popups = Persistent(new GameObject("PopupFactory", typeof(PopupFactory))).GetComponent<PopupFactory>();
            popups.modalPopupPrefab = Resources.Load<GameObject>("ModalPopup");
            popups.labelPopupPrefab = Resources.Load<GameObject>("LabelPopup");
            popups.Set("uiRoot", root.GetComponent<UIRoot>());
            Localization languages = Persistent(new GameObject("Localization", typeof(Localization))).GetComponent<Localization>();
            languages.languages = new[] { "English", "Spanish" }.Select(n => Resources.Load<TextAsset>("Languages/" + n)).ToArray();
            languages.startingLanguage = "English";
            foreach (Type t in new[] { typeof(UiAssetCache), typeof(CreditsDB), typeof(AdManager), typeof(InitializeVolumes), typeof(CYVERA.Network.DynastyNetwork), typeof(FlurryAndroidManager), typeof(PlayHavenReward) })
                Persistent(new GameObject(t.Name, t));
            AdManager ads = EngineLoop.FindAny("AdManager").GetComponent<AdManager>();   // the default ads (blank art)
            ads.m_defaultNewsFeedAdTexture = Resources.Load<Texture2D>("Ads/DefaultNewsFeedAd");
            ads.m_defaultLoadingAdTexture = Resources.Load<Texture2D>("Ads/DefaultLoadingAd");
        }

        /// <summary>Starts a scene alone, with what the first scene (DeviceCheck, then Master) would have loaded before it:
        /// Master's managers without a screen group, and for a screen the other screens of its group, registered and
        /// switched off as a group load does, the scene shown. A screen no group holds (Login) is reached from the hub.</summary>
        public static void StartAlone(string scene)
        {
            EngineLoop.LoadLevel(scene);
            if (scene == "DeviceCheck" || EngineLoop.FindAny("ScreenManager") != null) return;   // the first scene, or one holding a manager
            bool screen = EngineLoop.FindAny(scene)?.GetComponent<ScreenBase>() != null;
            IEnumerable<string> group = new[] { "BootFlowScreenGroup", "MainScreenGroup", "ExampleScreenGroup" }
                .Select(g => (IEnumerable<string>)Resources.Load<ScreenGroup>(g).Screens).FirstOrDefault(g => screen && g.Contains(scene));
            if (screen && group == null)
            {
                EngineLoop.LoadLevel("Hub");   // the hub started alone loads it among the screens its flows reach
                ScreenSet hub = EngineLoop.FindAny("ScreenSet").GetComponent<ScreenSet>();
                hub.screens = new[] { scene }.Concat(hub.screens.Where(s => s != scene)).ToArray();
                return;
            }
            EngineLoop.LoadLevel("Master", true);
            EngineLoop.FindAny("ScreenManager").GetComponent<ScreenManager>().Set("initialScreenGroup", "");
            if (group == null) return;
            string[] screens = new[] { scene }.Concat(group.Where(g => g != scene)).ToArray();
            foreach (string other in screens.Skip(1)) EngineLoop.LoadLevel(other, true);
            new GameObject("ScreenSet", typeof(ScreenSet)).GetComponent<ScreenSet>().screens = screens;
        }

        /// <summary>A screen root: the screen's class on an object of the screen's name, with its UIResizer.</summary>
        public static GameObject BuildScreen(string name, Type type)
        {
            var go = new GameObject(name, typeof(UIResizer));
            ((ScreenBase)go.AddComponent(type)).Set("isOverlay", Overlays.Contains(name));
            if (s_wiring.TryGetValue(name, out Action<GameObject> wire)) wire(go);
            go.AddComponent<PrefabDefaults>();
            return go;
        }

        static readonly string[] Overlays = { "Background", "NavigationBar", "CurrencyBar", "InfoPopup", "CurrencyPopup", "PurchasePopup" };

        static GameObject Persistent(GameObject go)
        {
            go.AddComponent<PersistentObject>();
            return go;
        }

        /// <summary>Sets a serialized field, as the scene file did.</summary>
        public static T Set<T>(this T target, string field, object value) where T : Component
        {
            FieldInfo f = null;
            for (Type t = target.GetType(); f == null; t = t.BaseType) f = t.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            f.SetValue(target, value);
            return target;
        }
    }

    /// <summary>What every screen prefab held: TransitionTargets with PlayOnShow off (they never report
    /// completion; InfoPopup's stays on), and buttons left without a target send to the screen.</summary>
    class PrefabDefaults : MonoBehaviour
    {
        void Awake()
        {
            if (GetComponent<InfoPopup>() == null)
                foreach (TransitionTargets t in GetComponentsInChildren<TransitionTargets>(true)) t.PlayOnShow = false;
            foreach (BoxButton b in GetComponentsInChildren<BoxButton>(true))
                if (b.target == null || b.target.name == "target" && b.target.transform.parent == b.transform) b.target = gameObject;
        }
    }
}
