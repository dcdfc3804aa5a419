// Match scenes: the MatchSimulator prefab (MatchSimulation driven by its state graph Fsm/MatchSimulator) and the
// wiring of the pre-match lobby, match, post-match summary, calendar and standings screens.
using System;
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        static partial void RegisterMatch()
        {
            EngineLoop.RegisterPrefab("MatchSimulator", () =>
            {
                var go = new GameObject("MatchSimulator", typeof(PlayMakerFSM));
                go.AddComponent<MatchSimulation>().m_bDisableMiniGames = true;
                return go;
            });
            EngineLoop.RegisterPrefab("PlayByPlayItem", () =>
            {
                var go = new GameObject("play", typeof(PlayByPlayItem), typeof(BoxCollider));
                go.GetComponent<PlayByPlayItem>().Set("m_label", Child<UILabel>(go, "line")).Set("collider", go.GetComponent<BoxCollider>());
                return go;
            });
            EngineLoop.RegisterPrefab("MatchPlayerMarker", () =>
            {
                var go = new GameObject("runner", typeof(MatchPlayerMarker));
                var marker = go.GetComponent<MatchPlayerMarker>();
                marker.m_textContainer = Child(go, "text");
                marker.m_eventText = Child(marker.m_textContainer, "event", typeof(UILabel));
                marker.m_homeRunText = Child(marker.m_textContainer, "runs", typeof(UILabel));
                return go;
            });

            s_wiring["PreMatchLobby"] = go => UseItems(go, go);
            s_wiring["MatchScreen"] = go =>
            {
                var screen = go.GetComponent<MatchScreen>();
                Child<Scoreboard>(go, "Scoreboard");
                screen.Set("m_bigActionButton", Button(go, "continueButton", "CONTINUE", go, "OnContinueBtnClicked"))
                      .Set("m_bigPlayButton", Child(go, "playButton", typeof(UISprite), typeof(UILabel), typeof(TweenAlpha), typeof(TweenScale)))
                      .Set("m_bigPlayButtonBacking", Child(go, "playBacking", typeof(UISprite)))
                      .Set("m_preGameTip", Child(go, "tip", typeof(UILabel)))
                      .Set("m_postMatchResults", Child(go, "results", typeof(PostMatchResults), typeof(TransitionScale)).GetComponent<PostMatchResults>());
                go.transform.Find("playButton").GetComponent<UILabel>().text = "PLAY BALL";

                var pbp = Child<PlayByPlay>(go, "PlayByPlay");
                var list = Child(Child(pbp.gameObject, "list"), "plays", typeof(UIPanel), typeof(UIGrid), typeof(UIDraggablePanel), typeof(PlayByPlayItemLimiter));
                list.GetComponent<UIGrid>().cellHeight = 20;
                list.GetComponent<UIPanel>().clipRange = new Vector4(0, 0, 320, 200);
                pbp.Set("m_playByPlayPanel", list).Set("m_playByPlayItemPrefab", Resources.Load<GameObject>("PlayByPlayItem"))
                   .Set("m_scrollbarBacking", Child(Child(pbp.gameObject, "scrollbar"), "backing"));
                screen.Set("m_playByPlay", pbp);

                var chart = Child<DepthChart>(go, "bases");
                chart.m_baseLocators = Enumerable.Range(0, 4).Select(i => Child(chart.gameObject, i.ToString())).ToList();
                chart.m_playerMarkerPrefab = Resources.Load<GameObject>("MatchPlayerMarker");
                screen.Set("m_depthChart", chart);

                var bar = Child<MatchButtonBar>(go, "buttonBar");
                var buttons = Child(bar.gameObject, "buttons", typeof(UIGrid));
                BoxButton BarButton(string name, string text, params string[] icons)
                {
                    var b = Button(buttons, name, text, bar.gameObject, "On" + name + "Clicked");
                    foreach (string icon in icons) Child(b, icon, typeof(UISprite));
                    return b.GetComponent<BoxButton>();
                }
                bar.Set("m_target", go).Set("m_onEffortClicked", "OnEffortClicked").Set("m_onUseItemClicked", "OnUseItemClicked")
                   .Set("m_onSimSpeedClicked", "OnSimSpeedClicked").Set("m_itemActivatedForNumOuts", 3f).Set("m_buttonContainer", buttons)
                   .Set("m_buttons", new[] { BarButton("Effort", "EFFORT", "Arrow1", "Arrow2", "Arrow3"), BarButton("UseItem", "ITEM", "BallIcon"),
                                             BarButton("SimSpeed", "SPEED", "Arrow1", "Arrow2", "Arrow3") });
                screen.Set("m_matchButtonBar", bar);
                screen.Set("m_buffItems", Enumerable.Range(0, 3).Select(i => Child<BuffItem>(go, "buff" + i)).ToArray());
                UseItems(go, Child(go, "useItems"));
            };
        }

        /// <summary>The use-item panel with its three slots: a tap on a slot reaches the screen, USE the panel.</summary>
        static void UseItems(GameObject screen, GameObject parent)
        {
            var panel = Child(parent, "UseItemPanel", typeof(UseItemPanel), typeof(TransitionTranslation));
            var slots = StoreItemSlots(panel);
            foreach (ItemSlot slot in slots) slot.GetComponentInChildren<UIButtonMessage>().target = screen;
            panel.GetComponent<UseItemPanel>().Set("m_itemSlots", slots);
        }
    }
}
