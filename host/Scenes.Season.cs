// Season screens: rewards (trophies, milestones), promotion / relegation, milestones list and career statistics
// with their row prefabs.
using System.Linq;
using UnityEngine;

namespace Host
{
    public static partial class Scenes
    {
        /// <summary>
        /// Registers the StatRow prefab and the wiring for the Rewards, Promotion, Milestones and
        /// Career screens.
        /// </summary>
        static partial void RegisterSeason()
        {
            EngineLoop.RegisterPrefab("StatRow", () =>
            {
                // A row has a backing sprite and five cells: stat, year, yearRank, career and
                // careerRank. Each cell is stored twice, as a StatCell in statCells and as its
                // object in a field such as yearRankWidget.
                var go = new GameObject("StatRow", typeof(StatRow), typeof(BoxCollider));
                var row = go.GetComponent<StatRow>().Set("backing", Child<UISprite>(go, "backing"));
                var cells = new[] { "stat", "year", "yearRank", "career", "careerRank" }.Select(n =>
                {
                    var cell = Button(go, n, "").AddComponent<StatCell>();
                    row.Set(n + "Widget", cell.gameObject);
                    // Only the stat cell is marked as the row name. The cell's Base child must
                    // exist, since Transform.Find returns null otherwise.
                    return cell.Set("m_label", cell.GetComponent<UILabel>()).Set("m_teamColorHighlight", Child<UISprite>(cell.gameObject, "highlight"))
                               .Set("m_statCellBase", cell.transform.Find("Base").GetComponent<UISprite>()).Set("m_isRowName", n == "stat");
                }).ToArray();
                // ToArray runs the Select at once, so every cell is wired before the array is
                // stored.
                row.Set("statCells", cells);
                return go;
            });

            // The collect button sends OnCollectRewardClicked to the screen object.
            s_wiring["Rewards"] = go => go.GetComponent<Rewards>()
                .Set("m_headerLabel", Child<UILabel>(go, "header")).Set("m_bodyLabel", Child<UILabel>(go, "text")).Set("m_rewardLabel", Child<UILabel>(go, "reward"))
                .Set("m_button1", Button(go, "collectButton", "", go, "OnCollectRewardClicked").GetComponent<BoxButton>());

            // Both buttons target the screen object with an empty function name.
            s_wiring["Promotion"] = go => go.GetComponent<Promotion>()
                .Set("m_headerLabel", Child<UILabel>(go, "header")).Set("m_bodyLabel", Child<UILabel>(go, "text")).Set("m_teamLogo", Child<UITexture>(go, "logo"))
                .Set("m_button1", Button(go, "button1", "", go, "").GetComponent<BoxButton>())
                .Set("m_button2", Button(go, "button2", "", go, "").GetComponent<BoxButton>());

            s_wiring["Milestones"] = go =>
            {
                var screen = go.GetComponent<Milestones>();
                ScrollList(go, screen);
                var table = Child(go, "table");
                screen.Set("tableRoot", table);
                // Exactly 24 rows, row0 to row23. Each has icon, name, progress slider, value,
                // reward and gradient children.
                for (int i = 0; i < 24; i++)
                {
                    var row = Child<MilestoneRow>(table, "row" + i);
                    row.Set("icon", Child<UISprite>(row.gameObject, "icon")).Set("nameLabel", Child<UILabel>(row.gameObject, "name"))
                       .Set("progress", Child<UISlider>(row.gameObject, "progress")).Set("progressLabel", Child<UILabel>(row.gameObject, "value"))
                       .Set("rewardLabel", Child<UILabel>(row.gameObject, "reward")).Set("gradientStretch", Child<UIStretch>(row.gameObject, "gradient"));
                }
            };

            s_wiring["Career"] = go =>
            {
                var screen = go.GetComponent<Career>();
                var panel = ScrollList(go, screen);
                var tabs = Child<UITablePositioned>(go, "tabs");
                tabs.pivotPosition = UITablePositioned.PivotPosition.Center;
                // Each tab's name is prefixed with the child count of tabs at the moment it is
                // made. If Button places each tab under tabs, they come out 0tabStat to
                // 4tabCareerRank in list order. The Year and Career tabs get no handler.
                foreach (var (field, text, function) in new[] { ("tabStat", "STAT", "OnStatTabClicked"), ("tabYear", "YEAR", ""), ("tabYearRank", "YEAR RANK", "OnYearRankTabClicked"),
                                                                 ("tabCareer", "CAREER", ""), ("tabCareerRank", "CAREER RANK", "OnCareerRankTabClicked") })
                    screen.Set(field, Button(tabs.gameObject, tabs.transform.childCount + field, text, go, function).GetComponent<BoxButton>());
                // One sort arrow per tab, arrow0 to arrow4.
                screen.Set("sortArrows", Enumerable.Range(0, 5).Select(i => Child(go, "arrow" + i, typeof(UISprite))).ToArray());
                screen.Set("statRowPrefab", Resources.Load<GameObject>("StatRow"));
                var grid = Child<UIGrid>(panel, "rows");
                // Rows made from the StatRow prefab stack vertically, 56 apart, in sorted order.
                grid.arrangement = UIGrid.Arrangement.Vertical; grid.cellHeight = 56; grid.sorted = true;
                screen.Set("statRowGrid", grid);
            };
        }

        /// <summary>The scrolling panel and scroll bar a list screen lays out; returns the panel.</summary>
        static GameObject ScrollList(GameObject go, ScreenBase screen)
        {
            // The panel carries UIDraggablePanel for scrolling, and the bar's background sprite is
            // handed to the screen.
            var panel = Child(go, "scrollPanel", typeof(UIPanel), typeof(UIDraggablePanel));
            var bar = Child(go, "scrollBar", typeof(UIScrollBar));
            screen.Set("scrollPanel", panel.GetComponent<UIDraggablePanel>()).Set("scrollBarBackground", Child<UISprite>(bar, "background"));
            return panel;
        }
    }
}
