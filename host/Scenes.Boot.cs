// The boot screens' wiring (title, options, credits, terms, kit preview), the overlays every screen
// shows (navigation bar with its news ticker, currency bar with its buttons; background and info popup
// need only their placeholders), the modal popup prefab and the uniform assets the kit compositor reads.
using System;
using System.IO;
using System.Linq;
using ObjectPersistence;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>A child object holding the components.</summary>
        public static GameObject Child(GameObject parent, string name, params Type[] components)
        {
            var go = new GameObject(name, components);
            go.transform.parent = parent.transform;
            return go;
        }

        public static T Child<T>(GameObject parent, string name) where T : Component => Child(parent, name, typeof(T)).GetComponent<T>();

        /// <summary>A labelled button (ButtonWrapper, its "Base" sprite, the label on the button itself);
        /// with a function it is a BoxButton sending that to the target.</summary>
        public static GameObject Button(GameObject parent, string name, string text, GameObject target = null, string function = null)
        {
            // The label sits on the button object itself, not on a child, and the BoxCollider
            // gives the button its tap area. Callers get back the GameObject, not a component.
            var go = Child(parent, name, typeof(ButtonWrapper), typeof(UILabel), typeof(BoxCollider));
            go.GetComponent<UILabel>().text = text;
            Child(go, "Base", typeof(UISprite));
            // A BoxButton is added only when a function name is given, and the target is passed on
            // as given. A call such as Button(parent, n, t) therefore gives a plain ButtonWrapper,
            // which callers like the popup's B give their own UIButtonMessage.
            if (function != null) { var b = go.AddComponent<BoxButton>(); b.target = target; b.FunctionName = function; }
            return go;
        }

        /// <summary>A screen's first-play tutorial: its cover takes the taps while it shows.</summary>
        public static OnRampTutorial Tutorial(GameObject screen) => Child(screen, "tutorial", typeof(OnRampTutorial), typeof(BoxCollider)).GetComponent<OnRampTutorial>();

        /// <summary>An icon button with its collider and a team-coloured frame.</summary>
        public static IconButton Icon(GameObject parent, string name)
        {
            var icon = Child(parent, name, typeof(IconButton), typeof(BoxCollider)).GetComponent<IconButton>();
            // The frame child carries a sprite, a TeamColorWidget and a TweenColor. Its sprite is
            // stored in the icon's "frame" field, and the result of Set is what comes back as the
            // IconButton.
            return icon.Set("frame", Child(icon.gameObject, "frame", typeof(UISprite), typeof(TeamColorWidget), typeof(TweenColor)).GetComponent<UISprite>());
        }

        /// <summary>Named positions (x only) of a TransitionTargets.</summary>
        public static void Targets(TransitionTargets transition, params (string name, float x)[] targets)
        {
            // Target is a non-public type nested in TransitionTargets, so it can only be reached
            // by reflection. If it were not found, type would be null and Array.CreateInstance
            // would throw ArgumentNullException.
            Type type = typeof(TransitionTargets).GetNestedType("Target", System.Reflection.BindingFlags.NonPublic);
            // A typed Target[] is built rather than an object[] so that the array matches the type
            // of the "targets" field it is stored in.
            Array array = Array.CreateInstance(type, targets.Length);
            for (int i = 0; i < targets.Length; i++)
            {
                // The true argument lets Activator use a non-public parameterless constructor.
                object target = Activator.CreateInstance(type, true);
                type.GetField("name").SetValue(target, targets[i].name);
                // Only x is taken from the caller; y and z are always 0. For example, ("Show", 0)
                // becomes a target at (0, 0, 0).
                type.GetField("position").SetValue(target, new Vector3(targets[i].x, 0, 0));
                array.SetValue(target, i);
            }
            // The whole array replaces the field, so calling Targets twice on one transition keeps
            // only the second list.
            transition.Set("targets", array);
        }

        /// <summary>
        /// The factory builds a fresh object with these components each time it is called, named
        /// the same as the prefab.
        /// </summary>
        static void Prefab(string name, params Type[] components) => EngineLoop.RegisterPrefab(name, () => new GameObject(name, components));

        /// <summary>
        /// Prefab factories are registered first, then s_wiring maps each screen name to an action.
        /// That action receives the screen's GameObject and adds the children and references it
        /// needs.
        /// </summary>
        static partial void RegisterBoot()
        {
            EngineLoop.RegisterPrefab("ModalPopup", () =>
            {
                var go = new GameObject("ModalPopup", typeof(ModalPopup));
                var popup = go.GetComponent<ModalPopup>();
                popup.captionLabel = Child<UILabel>(go, "caption");
                popup.textLabel = Child<UILabel>(go, "text");
                popup.buttonTable = Child<UITablePositioned>(go, "buttons");
                // B builds a button with no function, so no BoxButton, and routes the click
                // through a UIButtonMessage to the popup root. For example, B("ok", "OK") gives
                // child "okButton", labelled "OK", sending "OnOKClicked". The buttons sit under
                // buttonTable, so they are children of the table.
                PopupButton B(string name, string function)
                {
                    var b = Button(popup.buttonTable.gameObject, name + "Button", name.ToUpper());
                    var m = b.AddComponent<UIButtonMessage>();
                    m.target = go; m.functionName = "On" + function + "Clicked";
                    return b.AddComponent<PopupButton>();
                }
                popup.okButton = B("ok", "OK"); popup.cancelButton = B("cancel", "Cancel"); popup.yesButton = B("yes", "Yes"); popup.noButton = B("no", "No");
                return go;
            });
            EngineLoop.RegisterPrefab("NewsItem", () =>
            {
                var go = new GameObject("NewsItem", typeof(NewNewsFeedItem));
                // The news label is a child named "news" and is stored in the item's "label"
                // field.
                go.GetComponent<NewNewsFeedItem>().Set("label", Child<UILabel>(go, "news"));
                return go;
            });
            Prefab("NewsAdItem", typeof(NewsFeedAdItem));
            Prefab("CreditsName", typeof(UILabel));
            EngineLoop.RegisterPrefab("CreditsGroup", () =>
            {
                var go = new GameObject("CreditsGroup", typeof(CreditsGroup));
                var group = go.GetComponent<CreditsGroup>();
                group.m_GroupLabel = Child<UILabel>(go, "group");
                group.m_NamesPanel = Child(go, "names", typeof(UIGrid));
                // This load runs each time the factory runs, so the CreditsName prefab is looked
                // up when a group is built, not when it is registered.
                group.m_CreditsNamePrefab = Resources.Load<GameObject>("CreditsName");
                return go;
            });
            // Loads of UniformTexture are answered by Uniform below, which builds the asset from
            // team data and shared images.
            Resources.AssetLoaders[typeof(UniformTexture)] = Uniform;

            s_wiring["NavigationBar"] = go =>
            {
                var nav = go.GetComponent<NavigationBar>();
                var container = Child(go, "buttons", typeof(UIGrid));
                nav.Set("m_navBarButtonContainer", container);
                // ToArray creates the four buttons, NavButton1 to NavButton4, right away. A lazy
                // Select stored in the field would create them only when enumerated, and again on
                // each enumeration.
                nav.Set("m_navBarButtons", Enumerable.Range(1, 4).Select(i =>
                {
                    var b = Button(container, "NavButton" + i, "", go, "OnButtonClicked");
                    Child(b, "Icon", typeof(UISprite));
                    // Each nav button sends "OnButtonClicked" to the bar, so the BoxButton that
                    // Button added exists here.
                    return b.GetComponent<BoxButton>();
                }).ToArray());
                var news = Child<NewsFeedPanel>(go, "newsFeedPanel");
                news.Set("m_itemRoot", Child(news.gameObject, "items"));
                // Both feed prefabs are loaded while the wiring runs. The NewsItem and NewsAdItem
                // factories registered above must therefore exist by then.
                news.Set("m_newsItemPrefab", Resources.Load<GameObject>("NewsItem"));
                news.Set("m_adItemPrefab", Resources.Load<GameObject>("NewsAdItem"));
                nav.Set("newsFeedPanel", news);
            };
            s_wiring["CurrencyBar"] = go =>
            {
                foreach (var (field, text, function) in new[] { ("closeButton", "CLOSE", "OnCloseClicked"), ("helpButton", "HELP", "OnHelpClicked"),
                    ("dateButton", "CALENDAR", "OnCalendarButtonClicked"), ("coinButton", "+ COINS", "OnCoinButtonClicked"), ("buckButton", "+ BUCKS", "OnMLBuckButtonClicked") })
                {
                    GameObject button = Button(go, field, text, go, function);   // a BoxButton field, or a ButtonWrapper one
                    // The field is looked up among non-public instance fields, and its declared
                    // type decides which component of the button is stored. For example, for
                    // "coinButton" the button labelled "+ COINS" sends "OnCoinButtonClicked".
                    go.GetComponent<CurrencyBar>().Set(field, button.GetComponent(typeof(CurrencyBar).GetField(field, System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).FieldType));
                }
            };
            s_wiring["InfoPopup"] = go =>
            {
                var message = Child<TransitionTargets>(go, "message");
                // The targets are computed from Screen.width when the wiring runs. With a width of
                // 1024, HideRight is x = 2048, Show is 0 and HideLeft is -2048.
                Targets(message, ("HideRight", 2 * Screen.width), ("Show", 0), ("HideLeft", -2 * Screen.width));
                // messageLabel is a child of the message object, so it moves with the transition.
                go.GetComponent<InfoPopup>().Set("messageTransition", message).Set("messageLabel", Child<UILabel>(message.gameObject, "messageLabel"));
            };
            s_wiring["GameIntro"] = go =>
            {
                // continueButton and newGameButton are stored as GameObjects, and newGameLabel as
                // the Transform of a UIAnchor child. The four buttons made afterwards are not
                // stored and only send their messages to the screen.
                go.GetComponent<GameIntro>()
                    .Set("continueButton", Button(go, "continueButton", "CONTINUE", go, "OnNextScreenClicked"))
                    .Set("newGameButton", Button(go, "newGameButton", "NEW GAME", go, "OnNewGameClicked"))
                    .Set("newGameLabel", Child(go, "newGameLabel", typeof(UIAnchor)).transform);
                Button(go, "optionsButton", "OPTIONS", go, "OnOptionsClicked");
                Button(go, "termsButton", "TERMS", go, "OnTermsAndConditionsClicked");
                Button(go, "tutorialsButton", "PRACTICE", go, "OnTutorialsBtnClicked");
                Button(go, "kitPreviewButton", "KIT PREVIEW", go, "OnKitPreviewClicked");
            };
            s_wiring["Options"] = go =>
            {
                // Six buttons come from two kinds times three levels. For example, "sfx" and "Low"
                // give field and child "sfxLowButton", label "SFX LOW" and handler
                // "OnSoundEffectsLowClick". "music" and "High" give "musicHighButton", "MUSIC
                // HIGH" and "OnMusicHighClick".
                foreach (string kind in new[] { "sfx", "music" })
                    foreach (string level in new[] { "Off", "Low", "High" })
                        go.GetComponent<Options>().Set(kind + level + "Button", Button(go, kind + level + "Button", (kind + " " + level).ToUpper(), go,
                            (kind == "sfx" ? "OnSoundEffects" : "OnMusic") + level + "Click").GetComponent<BoxButton>());
                // The language picker is added as a child only; no field of Options is set to it.
                Child(go, "language", typeof(UIPopupList), typeof(LanguageSelection));
                Button(go, "restorePurchasesButton", "RESTORE PURCHASES", go, "OnRefreshPurchasesClick");
                Button(go, "resetTutorialsButton", "RESET TUTORIALS", go, "OnResetTutorialsClicked");
            };
            // Both the group and the legalese fields receive the same CreditsGroup prefab.
            s_wiring["Credits"] = go => go.GetComponent<Credits>()
                .Set("m_CreditsGroupPrefab", Resources.Load<GameObject>("CreditsGroup"))
                .Set("m_LegalesePrefab", Resources.Load<GameObject>("CreditsGroup"));
            s_wiring["TermsAndConditions"] = go =>
            {
                var db = go.AddComponent<TermsAndConditionsDB>();
                db.termsXml = Resources.Load<TextAsset>("Data/Terms");
                // Init runs after termsXml is assigned, and m_termsData is read only after Init,
                // for the two labels below.
                db.Init();
                var panel = Child<UIPanel>(go, "termsPanel");
                // Both labels get their text once, while the wiring runs; they are not refreshed
                // later here.
                Child<UILabel>(panel.gameObject, "terms").text = db.m_termsData.Text;
                Child<UILabel>(panel.gameObject, "copyright").text = db.m_termsData.Copyright;
                go.GetComponent<TermsAndConditions>().Set("termsPanel", panel);
                Button(go, "termsOfUseButton", "TERMS OF USE", go, "OnTermsClicked");
                Button(go, "mobileTermsButton", "MOBILE TERMS", go, "OnMobileTermsClicked");
                Button(go, "privacyPolicyButton", "PRIVACY POLICY", go, "OnPrivacyPolicyClicked");
            };
            s_wiring["KitPreview"] = go =>
            {
                var model = Child<UiPlayerModel>(go, "playerModel");
                // The model's skin tones are three 2×2 textures named Skintone0, Skintone1 and
                // Skintone2.
                model.Set("skinTones", Enumerable.Range(0, 3).Select(i => new Texture2D(2, 2) { name = "Skintone" + i }).ToList());
                go.GetComponent<KitPreview>().Set("playerModel", model);
                Button(go, "prevTeamButton", "PREVIOUS", go, "OnPrevTeamClicked");
                Button(go, "nextTeamButton", "NEXT", go, "OnNextTeamClicked");
                Button(go, "homeAwayButton", "HOME / AWAY", go, "OnToggleHomeClicked");
                Button(go, "backButton", "BACK", go, "OnBackClicked");
            };
        }

        /// <summary>The uniform asset "TIER/SHORTNAME-Home|-Away" (the top tier is "A"; SHORTNAME is the
        /// franchise's main team): blank placeholder art tinted with that team's colours.</summary>
        static UnityEngine.Object Uniform(string path)
        {
            // The tier is whatever comes before the first '/', and the short name runs to the last
            // '-'. For "AA/XYZ-Away", slash is 2 and dash is 6, giving tier "AA" and name "XYZ".
            // Because the last '-' is used, a short name that itself contains '-' survives:
            // "AA/X-Y-Home" gives "X-Y".
            int slash = path.IndexOf('/'), dash = path.LastIndexOf('-');
            // A path without '-' has dash at -1, which is below any found slash, so it also
            // returns null. So does a path with no DataManager.
            if (slash < 0 || dash < slash || DataManager.Instance == null) return null;
            string tier = path.Substring(0, slash), main = path.Substring(slash + 1, dash - slash - 1);
            // Tier "A" is matched against one fixed Tier value; any other tier text must equal the
            // enum's ToString. The first matching team wins, and no match returns null.
            ITeam team = DataManager.Instance.TeamDataStore.GetTeams().FirstOrDefault(t => t.TeamFranchise.MainTeam.ShortName == main
                && (tier == "A" ? t.TeamTier == Tier.CYVERA : t.TeamTier.ToString() == tier));
            if (team == null) return null;
            // Only a path ending in "-Home" counts as home; "-Away" or any other suffix is treated
            // as away.
            bool home = path.EndsWith("-Home");
            Color C(ColorComponent c) => DataManager.Instance.ColourStore.GetUnityColor(team, c);
            // The images are read from disk on every call, and a missing file makes
            // File.ReadAllBytes throw.
            byte[] Art(string name) => File.ReadAllBytes(System.IO.Path.Combine(Resources.Root, "Uniforms", name + ".png"));
            // Every call builds new ScriptableObjects; nothing here caches a uniform per path.
            var u = ScriptableObject.CreateInstance<UniformTexture>();
            u.name = path;
            u.Data = Art("Decal");
            u.BaseTexture = ScriptableObject.CreateInstance<UniformBaseTexture>();
            u.BaseTexture.Data = Art("Base");
            u.NumberTexture = ScriptableObject.CreateInstance<NumberTexture>();
            u.NumberTexture.Data = Art("Numbers");
            u.BaseColourR = C(home ? ColorComponent.PrimaryColour : ColorComponent.SecondaryColour);
            u.BaseColourG = C(home ? ColorComponent.SecondaryColour : ColorComponent.PrimaryColour);
            u.BaseColourB = u.NumberColourB = C(ColorComponent.TertiaryColour);
            // The number colours reuse the base colours crossed over, so these lines must follow
            // the two above. Home gives base (primary, secondary, tertiary) and numbers
            // (secondary, primary, tertiary); away gives base (secondary, primary, tertiary) and
            // numbers (primary, secondary, tertiary).
            u.NumberColourR = u.BaseColourG;
            u.NumberColourG = u.BaseColourR;
            return u;
        }
    }
}
