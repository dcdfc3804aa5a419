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
            Persistent(new GameObject("DataManager", typeof(DataManager)));
            Persistent(new GameObject("ScreenManager", typeof(ScreenManager))).GetComponent<ScreenManager>().Set("uiCamera", camera);
            Persistent(new GameObject("SimManager", typeof(SimManager))).GetComponent<SimManager>().m_quickSimComputerGames = true;
            PopupFactory popups = Persistent(new GameObject("PopupFactory", typeof(PopupFactory))).GetComponent<PopupFactory>();
            popups.modalPopupPrefab = Resources.Load<GameObject>("ModalPopup");
            popups.labelPopupPrefab = Resources.Load<GameObject>("LabelPopup");
            popups.Set("uiRoot", root.GetComponent<UIRoot>());
            foreach (Type t in new[] { typeof(UiAssetCache), typeof(CreditsDB), typeof(AdManager), typeof(InitializeVolumes), typeof(Encryption), typeof(CYVERA.Network.DynastyNetwork), typeof(FlurryAndroidManager) })
                Persistent(new GameObject(t.Name, t));
        }

        /// <summary>A screen root: the screen's class on an object of the screen's name, with its UIResizer.</summary>
        public static GameObject BuildScreen(string name, Type type)
        {
            var go = new GameObject(name, typeof(UIResizer));
            go.AddComponent(type);
            if (s_wiring.TryGetValue(name, out Action<GameObject> wire)) wire(go);
            return go;
        }

        static GameObject Persistent(GameObject go)
        {
            go.AddComponent<PersistentObject>();
            return go;
        }

        /// <summary>Sets a serialized field, as the scene file did.</summary>
        public static T Set<T>(this T target, string field, object value) where T : Component
        {
            target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).SetValue(target, value);
            return target;
        }
    }
}
