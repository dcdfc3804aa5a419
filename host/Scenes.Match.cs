// Match scenes: the MatchSimulator prefab (MatchSimulation driven by its state graph Fsm/MatchSimulator) and the
// wiring of the pre-match lobby, match, post-match summary, calendar and standings screens.
using System;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers the match prefabs with EngineLoop under the same names the wiring callbacks
        /// below pass to Resources.Load, so a name changed in one place must change in the other.
        /// Each s_wiring entry is keyed by a screen name and receives that screen's root object to
        /// fill in its fields.
        /// </summary>
        static partial void RegisterMatch()
        {
            // The PlayMakerFSM is added through the constructor, so it is already on the object
            // when MatchSimulation is added beside it.
            EngineLoop.RegisterPrefab("MatchSimulator", () =>
            {
                var go = new GameObject("MatchSimulator", typeof(PlayMakerFSM));
                go.AddComponent<MatchSimulation>().m_bUseDatabase = true;   // the bat, catch and throw actions read the weight tables
                return go;
            });
            // Each play-by-play line is a label child named "line". The BoxCollider on the same
            // object goes to the item's "collider" field, and Set returns the item so that further
            // fields chain.
            EngineLoop.RegisterPrefab("PlayByPlayItem", () =>
            {
                var go = new GameObject("play", typeof(PlayByPlayItem), typeof(BoxCollider));
                go.GetComponent<PlayByPlayItem>().Set("m_label", Child<UILabel>(go, "line")).Set("collider", go.GetComponent<BoxCollider>());
                return go;
            });
            EngineLoop.RegisterPrefab("MatchPlayerMarker", () =>
            {
                // The event and home-run labels are both children of the "text" container, which
                // the marker holds as m_textContainer.
                var go = new GameObject("runner", typeof(MatchPlayerMarker));
                var marker = go.GetComponent<MatchPlayerMarker>();
                marker.m_textContainer = Child(go, "text");
                marker.m_eventText = Child(marker.m_textContainer, "event", typeof(UILabel));
                marker.m_homeRunText = Child(marker.m_textContainer, "runs", typeof(UILabel));
                return go;
            });

            s_wiring["PreMatchLobby"] = go =>
            {
                // Passing the lobby root as both screen and parent puts the use-item panel
                // directly under the lobby and sends slot taps to the lobby itself.
                UseItems(go, go);
                go.GetComponent<PreMatchLobby>().Set("tutorial", Tutorial(go));
            };
            s_wiring["MatchScreen"] = go =>
            {
                var screen = go.GetComponent<MatchScreen>();
                Child<Scoreboard>(go, "Scoreboard");
                // Each Button sends its message to the screen root, so a tap on continueButton
                // calls OnContinueBtnClicked. The tip backing and the results scaling are made
                // manual so that the screen starts them, and the results object carries
                // PostMatchResults and its TransitionScale together.
                screen.Set("m_bigActionButton", Button(go, "continueButton", "CONTINUE", go, "OnContinueBtnClicked"))
                      .Set("m_bigPlayButton", Button(go, "playButton", "PLAY BALL", go, "OnPlayBtnClicked"))
                      .Set("m_bigPlayButtonBacking", Child(go, "playBacking", typeof(UISprite)))
                      .Set("m_preGameTip", Child(go, "tip", typeof(UILabel)))
                      .Set("m_preGameTipBacking", Manual(Child<TransitionTranslation>(go, "tipBacking")))
                      .Set("m_postMatchResults", Manual(Child(go, "results", typeof(PostMatchResults), typeof(TransitionScale)).GetComponent<TransitionScale>()).GetComponent<PostMatchResults>());
                // Transform.Find with a plain name looks only at direct children, so this relies
                // on Button having created "playButton" directly under the screen root.
                screen.transform.Find("playButton").gameObject.AddComponent<UISprite>();

                var pbp = Child<PlayByPlay>(go, "PlayByPlay");
                // The plays list sits two levels down (PlayByPlay, then list, then plays) and
                // carries the panel, grid, drag and limiter components on one object.
                var list = Child(Child(pbp.gameObject, "list"), "plays", typeof(UIPanel), typeof(UIGrid), typeof(UIDraggablePanel), typeof(PlayByPlayItemLimiter));
                Grid(list, 1, 320, 20);
                // With one play per row and each row 320 by 20, the 320 by 200 clip window shows
                // ten rows (200 / 20) before the list has to be dragged.
                list.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 320, 200);
                // The item prefab is the PlayByPlayItem registered above. The scrollbar backing
                // sits at PlayByPlay, then scrollbar, then backing.
                pbp.Set("m_playByPlayPanel", list).Set("m_playByPlayItemPrefab", Resources.Load<GameObject>("PlayByPlayItem"))
                   .Set("m_scrollbarBacking", Child(Child(pbp.gameObject, "scrollbar"), "backing"));
                screen.Set("m_playByPlay", pbp);

                var chart = Child<DepthChart>(go, "bases");
                // The four base locators are children named "0" to "3" and are listed in index
                // order, so locator i is the object named i.
                chart.m_baseLocators = Enumerable.Range(0, 4).Select(i => Child(chart.gameObject, i.ToString())).ToList();
                chart.m_playerMarkerPrefab = Resources.Load<GameObject>("MatchPlayerMarker");
                screen.Set("m_depthChart", chart);

                var bar = Child<MatchButtonBar>(go, "buttonBar");
                var buttons = Child(bar.gameObject, "buttons", typeof(UIGrid));
                BoxButton BarButton(string name, string text, params string[] icons)
                {
                    // Each bar button sends "On" plus its name to the bar object, so "Effort"
                    // gives OnEffortClicked. It also gets one sprite child for each icon name.
                    var b = Button(buttons, name, text, bar.gameObject, "On" + name + "Clicked");
                    foreach (string icon in icons) Child(b, icon, typeof(UISprite));
                    return b.GetComponent<BoxButton>();
                }
                // The bar's m_target is the screen root, with the same three message names, and
                // m_buttons keeps the order Effort, UseItem, SimSpeed.
                bar.Set("m_target", go).Set("m_onEffortClicked", "OnEffortClicked").Set("m_onUseItemClicked", "OnUseItemClicked")
                   .Set("m_onSimSpeedClicked", "OnSimSpeedClicked").Set("m_itemActivatedForNumOuts", 3f).Set("m_buttonContainer", buttons)
                   .Set("m_buttons", new[] { BarButton("Effort", "EFFORT", "Arrow1", "Arrow2", "Arrow3"), BarButton("UseItem", "ITEM", "BallIcon"),
                                             BarButton("SimSpeed", "SPEED", "Arrow1", "Arrow2", "Arrow3") });
                screen.Set("m_matchButtonBar", bar);
                // Three buff slots, buff0 to buff2. When a slot's tween runs, it scales the
                // container over 0.3 s and then calls HideAnimationFinished on the buff object.
                screen.Set("m_buffItems", Enumerable.Range(0, 3).Select(i =>
                {
                    var buff = Child<BuffItem>(go, "buff" + i);
                    var shrink = Child<TweenScale>(buff.gameObject, "container");
                    // The tween is disabled at build time because an NGUI tween plays while it is
                    // enabled. Left on, it would start scaling the container as soon as the screen
                    // exists.
                    shrink.enabled = false; shrink.duration = 0.3f; shrink.eventReceiver = buff.gameObject; shrink.callWhenFinished = "HideAnimationFinished";
                    return buff.Set("m_container", shrink.gameObject);
                }).ToArray());
                // Here the panel sits under a "useItems" child. Slot taps still go to the screen
                // root, and the panel also receives the button bar.
                UseItems(go, Child(go, "useItems")).Set("m_matchButtonBar", bar);
                screen.Set("tutorial", Tutorial(go));
            };
            s_wiring["PostMatchSummary"] = go =>
            {
                go.AddComponent<BoxCollider>();
                var summary = go.GetComponent<PostMatchSummary>();
                var stats = Child(go, "stats", typeof(UIPanel));
                // Six stat items, stat0 to stat5, are created under the stats panel. The summary
                // reaches them only through statPanel.
                for (int i = 0; i < 6; i++) Child<PMSStatItem>(stats, "stat" + i);
                var energyForm = Child(go, "energyForm", typeof(EnergyFormPanel), typeof(TransitionTargets)).GetComponent<EnergyFormPanel>();
                // The energy bar and the form bar are both built under the energy-form panel, one
                // of each EnergyFormBar type.
                energyForm.Set("energyBar", EnergyForm(energyForm.gameObject, EnergyFormBar.Type.Energy)).Set("formBar", EnergyForm(energyForm.gameObject, EnergyFormBar.Type.Form));
                // skillItems holds skill0 and skill1 in that order. Each skill item and the career
                // panel also carry TransitionTargets.
                summary.Set("statPanel", stats.GetComponent<UIPanel>()).Set("efPanel", energyForm)
                       .Set("skillItems", new[] { 0, 1 }.Select(i => Child(go, "skill" + i, typeof(PMSSkillItem), typeof(TransitionTargets)).GetComponent<PMSSkillItem>()).ToArray())
                       .Set("careerProgression", Child(go, "career", typeof(PMSCareerProgression), typeof(TransitionTargets)).GetComponent<PMSCareerProgression>());
            };
            EngineLoop.RegisterPrefab("CalendarCell", () =>
            {
                var go = new GameObject("day", typeof(CalendarCell), typeof(BoxCollider));
                go.GetComponent<CalendarCell>().Set("m_dayLabel", Child<UILabel>(go, "day")).Set("m_resultLabel", Child<UILabel>(go, "result"));
                return go;
            });
            EngineLoop.RegisterPrefab("GamesOnDayRow", () =>
            {
                var go = new GameObject("game", typeof(GamesOnDayRow));
                // m_trophyIcon lists home first: index 0 is homeWon and index 1 is awayWon.
                go.GetComponent<GamesOnDayRow>().Set("m_awayTeam", Child<UILabel>(go, "away")).Set("m_vsLabel", Child<UILabel>(go, "vs"))
                  .Set("m_homeTeam", Child<UILabel>(go, "home")).Set("m_trophyIcon", new[] { Child(go, "homeWon"), Child(go, "awayWon") });
                return go;
            });
            s_wiring["Calendar"] = go =>
            {
                var calendar = go.GetComponent<Calendar>();
                var month = Child<MonthlyCalendar>(go, "month");
                // Seven cells per line lays the month out one week per row, with each cell 40 by
                // 30. Grid returns the grid object itself, and that object becomes m_cellRoot.
                month.Set("m_cellRoot", Grid(Child(month.gameObject, "days", typeof(UIGrid)), 7, 40, 30)).Set("m_cellPrefab", Resources.Load<GameObject>("CalendarCell"));
                var games = Child<GamesOnDay>(go, "games");
                var simming = Child(games.gameObject, "simming");
                // Game rows run one per line at 300 by 20. The simming group holds its label and a
                // CANCEL button that sends OnCancelSimmingClicked to the calendar root.
                games.Set("m_rowRoot", Grid(Child(games.gameObject, "rows", typeof(UIGrid)), 1, 300, 20)).Set("m_rowPrefab", Resources.Load<GameObject>("GamesOnDayRow"))
                     .Set("m_simmingRoot", simming).Set("m_simmingLabel", Child<UILabel>(simming, "simmingLabel"))
                     .Set("m_cancelButton", Button(simming, "cancelButton", "CANCEL", go, "OnCancelSimmingClicked").GetComponent<BoxButton>());
                var tabs = Child(go, "tabs", typeof(UITablePositioned));
                // Tabs are built from (name, text, message) triples in the order previous, month,
                // next. The month tab has no message of its own, so it falls back to
                // OnTodayClicked: ("monthName", "", null) becomes Button(tabs, "monthName", "",
                // go, "OnTodayClicked"). m_tabIcons follows the same three-slot order.
                calendar.Set("m_calendar", month).Set("m_gamesOnDay", games)
                        .Set("m_tabs", new[] { ("prevMonth", "<", "OnPrevMonthClicked"), ("monthName", "", null), ("nextMonth", ">", "OnNextMonthClicked") }
                            .Select(t => Button(tabs, t.Item1, t.Item2, go, t.Item3 ?? "OnTodayClicked").GetComponent<BoxButton>()).ToArray())
                        .Set("m_tabIcons", new[] { "prevIcon", "monthIcon", "nextIcon" }.Select(n => Child(tabs, n, typeof(UISprite), typeof(TeamColorWidget)).GetComponent<TeamColorWidget>()).ToArray());
            };
            EngineLoop.RegisterPrefab("TeamStatHeader", () =>
            {
                var go = new GameObject("division", typeof(TeamStatHeader));
                // Four header columns, each 40 by 20, on one line. Each label is both named and
                // titled with its column: W, L, PCT and GB.
                var columns = Grid(Child(go, "columns", typeof(UIGrid)), 4, 40, 20);
                foreach (string c in new[] { "W", "L", "PCT", "GB" }) Child<UILabel>(columns, c).text = c;
                // The header backing uses 0.95 of the screen, the same value the team rows use.
                go.GetComponent<TeamStatHeader>().Set("m_divisionName", Child<UILabel>(go, "division")).Set("m_statsContainer", columns).Set("m_backingPercentOfScreen", 0.95f);
                return go;
            });
            // Prefab builds the spacer with only a UIWidget.
            Prefab("TeamStatSpacer", typeof(UIWidget));
            EngineLoop.RegisterPrefab("TeamStatRow", () =>
            {
                var go = new GameObject("team", typeof(TeamStatRow));
                var stats = Child(go, "stats");
                var row = go.GetComponent<TeamStatRow>().Set("m_statsContainer", stats).Set("m_backingPercentOfScreen", 0.95f);
                // The team city and name labels sit on the row itself, and the four numbers sit
                // under "stats". Each label's name is its field name without "m_", lowercased, so
                // m_teamCity looks up "teamcity" and m_winPercent looks up "winpercent".
                foreach (string f in new[] { "m_teamCity", "m_teamName", "m_wins", "m_losses", "m_winPercent", "m_gamesBehind" })
                    row.Set(f, Child<UILabel>(f.StartsWith("m_team") ? go : stats, f.Substring(2).ToLowerInvariant()));
                return go;
            });
            s_wiring["Standings"] = go =>
            {
                var standings = go.GetComponent<Standings>();
                var scroll = Child(go, "scroll", typeof(UIPanel), typeof(UIDraggablePanel));
                var tabs = Child(go, "tabs", typeof(UITablePositioned));
                // The standings list is a single-column table inside the draggable scroll panel.
                var list = Child(scroll, "list", typeof(UITablePositioned));
                list.GetComponent<UITablePositioned>().columns = 1;
                // The row, header and spacer prefabs are loaded by the names registered above.
                // Each tab is named "tab" plus its label, and its message uses the second item, so
                // ("A", "AAdvanced") gives a tab "tabA" that shows "A" and sends
                // OnAAdvancedTabClicked.
                standings.Set("m_scrollPanel", scroll.GetComponent<UIDraggablePanel>()).Set("m_statListRoot", list)
                         .Set("m_scrollBarBackground", Child<UISprite>(Child(go, "scrollBar", typeof(UIScrollBar)), "background"))
                         .Set("m_teamStatRowPrefab", Resources.Load<GameObject>("TeamStatRow")).Set("m_teamStatHeaderPrefab", Resources.Load<GameObject>("TeamStatHeader"))
                         .Set("m_teamStatSpacerPrefab", Resources.Load<GameObject>("TeamStatSpacer"))
                         .Set("m_tabs", new[] { ("A", "AAdvanced"), ("AA", "AA"), ("AAA", "AAA"), ("CYVERA", "CYVERA") }
                             .Select(t => Button(tabs, "tab" + t.Item1, t.Item1, go, "On" + t.Item2 + "TabClicked").GetComponent<BoxButton>()).ToArray());
            };
        }

        /// <summary>A grid of that many cells a line, of that size, within the screen.</summary>
        static GameObject Grid(GameObject go, int perLine, float width, float height)
        {
            // GetComponent only finds a grid that is already on the object, so every caller
            // creates it with typeof(UIGrid). Returning the object lets the call sit inside Set or
            // Child.
            var grid = go.GetComponent<UIGrid>();
            grid.maxPerLine = perLine; grid.cellWidth = width; grid.cellHeight = height;
            return go;
        }

        /// <summary>A transition the screen's code starts itself, not the screen's show and hide.</summary>
        static T Manual<T>(T transition) where T : TransitionBase { transition.PlayOnShow = false; return transition; }

        /// <summary>The use-item panel with its three slots: a tap on a slot reaches the screen, USE the panel.</summary>
        static UseItemPanel UseItems(GameObject screen, GameObject parent)
        {
            // The panel's translation is made manual, so it does not slide in when the screen is
            // shown.
            var panel = Child(parent, "UseItemPanel", typeof(UseItemPanel), typeof(TransitionTranslation));
            Manual(panel.GetComponent<TransitionTranslation>());
            var slots = StoreItemSlots(panel);
            // GetComponentInChildren takes the first UIButtonMessage on the slot or below it, and
            // only that one is retargeted to the screen.
            foreach (ItemSlot slot in slots) slot.GetComponentInChildren<UIButtonMessage>().target = screen;
            return panel.GetComponent<UseItemPanel>().Set("m_itemSlots", slots);
        }
    }
}
