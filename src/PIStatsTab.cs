/*
 * Fills the stats table for the human player. Rows are named 00_StatItem, 01_StatItem and so on,
 * so existing rows are found by name and reused, and the prefab is instantiated only for missing
 * names. PopulateStats resets the scroll position and fills each row with alternating frame
 * colours. It then repositions the table and keeps the drag panel within bounds.
 */
using System.Linq;
using ObjectPersistence;
using UnityEngine;


public class PIStatsTab : MonoBehaviour
{
    /// <summary>
    /// Odd rows are plain translucent black and even rows slightly lighter, giving alternating
    /// stripes.
    /// </summary>
    private static readonly Color OddLineColor = new Color(0f, 0f, 0f, 0.25f);
    private static readonly Color EvenLineColor = new Color(0.05f, 0.05f, 0.05f, 0.25f);
    [SerializeField]
    private GameObject statItemPrefab;
    [SerializeField]
    private UILabel statHeadingLabel;
    [SerializeField]
    private UILabel seasonHeadingLabel;
    [SerializeField]
    private UILabel careerHeadingLabel;
    private UITablePositioned table;
    private UIDraggablePanel dragPanel;


    void Start()
    {
        table = GetComponentInChildren<UITablePositioned>();
        dragPanel = GetComponentInChildren<UIDraggablePanel>();
    }

    public void PopulateStats()
    {
        // Calling Start again only repeats the component lookups, so PopulateStats also works when
        // it runs before Unity has called Start.
        Start();
        dragPanel.ResetPosition();

        var stats = CYVERAGameState.Instance.HumanPlayer.Stats.ToArray();
        for (int i = 0; i < stats.Length; ++i)
        {
			var playerStat = stats[i];
			// The zero-padded index makes each stat map to the same row name on every call, which
			// is how rows are reused.
			string name = string.Format("{0:D2}_StatItem", i);
            Transform statItemTransform = table.transform.FindChild(name);
            GameObject statItemGo = null;
            if (statItemTransform == null)
            {
                statItemGo = NGUITools.AddChild(table.gameObject, statItemPrefab);
                statItemGo.name = name;
            }
            else
            {
                statItemGo = statItemTransform.gameObject;
            }
           
            UISlicedSprite frame = statItemGo.transform.FindChild("Frame").GetComponent<UISlicedSprite>();
            // Row 0, 2, 4 and so on get EvenLineColor, and rows 1, 3, 5 get OddLineColor.
            if (i % 2 == 0)
            {
                frame.color = EvenLineColor;
            }
            else
            {
                frame.color = OddLineColor;
            }
                
            PIStatItem statItem = statItemGo.GetComponent<PIStatItem>();
            statItem.SetInfo(playerStat.Type.ToString(), playerStat.Value.ToString(), playerStat.Value.ToString());
        }

        // The table is laid out after all rows exist, so the drag panel is clamped to the final
        // content size.
        table.Reposition();
        dragPanel.RestrictWithinBounds(true);
    }
}
