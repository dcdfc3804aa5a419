/*
 * Keeps a scrolling play-by-play list aimed at its newest entry and can deactivate entries far
 * outside the visible range. UpdateLastItemFocusing must run first to read the clip height and
 * cell height from the panel and grid. ItemAdded then either queues a spring toward the last item,
 * carried out in LateUpdate, or fires the position callback straight away. LateUpdate also works
 * out from the list's y position which children are in view each frame.
 */
using UnityEngine;

public class PlayByPlayItemLimiter : MonoBehaviour
{
    private bool m_bReadyForNextSpring = true;

    private PanelInPosition m_onPanelInPosition;
    /// <summary>
    /// Setting a new callback first invokes any pending one, so a waiting caller is not dropped.
    /// The new callback runs when the next spring completes.
    /// </summary>
    public PanelInPosition OnPanelInPosition
    {
        set
        {
            if (m_onPanelInPosition != null)
            {
                m_onPanelInPosition.Invoke();
            }
            m_onPanelInPosition = value;
        }
    }

    /// <summary>
    /// When true, children more than m_numExtraItems beyond the visible range are switched off as
    /// the list scrolls.
    /// </summary>
    public bool m_limitNumVisibileItems = false;
    private bool m_bRefocusLastItem = false;
    int m_numItemsThatFit = 0;
    float m_maxYOfItemInsidePanel = 0;
    float m_panelFocusLastItemOffsetY = 0;
    float m_gridCellHeight = 0;

    int m_topItemIndex = 0;
    int m_bottomItemIndex = 0;
    const int m_numExtraItems = 6;

    UIDraggablePanel m_draggablePanel = null;
    const float OffsetExtraPadding = 8;
	// Use this for initialization
	void Start () {
        m_draggablePanel = gameObject.GetComponent<UIDraggablePanel>();
	}

    // need to call this if the screen closes when it didn't finish springing,
    // so it doesn't do any callbacks after the gui is hidden
    public void ResetCallback()
    {
        m_onPanelInPosition = null;
    }

    private void LateUpdate()
    {
        if (m_bRefocusLastItem)
        {
            m_bRefocusLastItem = false;
            Vector3 lastItemFocussedPosition = m_draggablePanel.gameObject.transform.localPosition;
            lastItemFocussedPosition.y = GetPanelOffsetYToFocusLastItem();
            SpringPanel.Begin(m_draggablePanel.gameObject, lastItemFocussedPosition, 10).onFinished = SpringPanelOnComplete;
        }

        // With a cell height of 40 and y at 130, the top index is 3, and with 5 items fitting the
        // bottom index is 8. The bottom index is clamped to the last child.
        int topItemIndex = Mathf.FloorToInt(gameObject.transform.localPosition.y / m_gridCellHeight);
        int bottomItemIndex = topItemIndex + m_numItemsThatFit;
        if (bottomItemIndex > gameObject.transform.childCount - 1)
        {
            bottomItemIndex = gameObject.transform.childCount - 1;
        }

        // Only indices between the old and new ranges, widened by the extra margin, are touched.
        // Scrolling toward later items hides those now above the margin and shows those below it,
        // and scrolling back does the reverse.
        if (m_topItemIndex != topItemIndex || m_bottomItemIndex != bottomItemIndex)
        {
            if (m_limitNumVisibileItems)
            {
                int minIndex = Mathf.Min(m_topItemIndex, topItemIndex) - m_numExtraItems;
                minIndex = minIndex < 0 ? 0 : minIndex;
                int maxIndex = Mathf.Max(m_bottomItemIndex, bottomItemIndex) + m_numExtraItems;
                maxIndex = maxIndex > gameObject.transform.childCount - 1 ? gameObject.transform.childCount - 1 : maxIndex;
                for (int i = minIndex; i <= maxIndex; ++i)
                {
                    if (topItemIndex > m_topItemIndex)
                    {
                        if (i < topItemIndex - m_numExtraItems)
                        {
                            gameObject.transform.GetChild(i).gameObject.SetActive(false);
                        }
                        else if (i > m_bottomItemIndex + m_numExtraItems)
                        {
                            gameObject.transform.GetChild(i).gameObject.SetActive(true);
                        }
                    }
                    else
                    {
                        if (i < m_topItemIndex - m_numExtraItems)
                        {
                            gameObject.transform.GetChild(i).gameObject.SetActive(true);
                        }
                        else if (i > bottomItemIndex + m_numExtraItems)
                        {
                            gameObject.transform.GetChild(i).gameObject.SetActive(false);
                        }
                    }
                }

            }

            m_topItemIndex = topItemIndex;
            m_bottomItemIndex = bottomItemIndex;
        }
    }

    public void ItemAdded()
    {
        // Items stack downward with falling y. Once the last one lies below
        // m_maxYOfItemInsidePanel, the panel must spring to reveal it.
        if (GetLastItem().transform.localPosition.y < m_maxYOfItemInsidePanel)
        {
            m_bRefocusLastItem = true;
        }
        else
        {
            SpringPanelOnComplete();
        }
    }

    /// <summary>
    /// Fires the callback once and then clears it, so a later spring cannot repeat it.
    /// </summary>
    private void SpringPanelOnComplete()
    {
        if (m_onPanelInPosition != null)
        {
            m_onPanelInPosition.Invoke();
            m_onPanelInPosition = null;
        }
    }

    public void UpdateLastItemFocusing()
    {
        float clipHeight = gameObject.GetComponent<UIPanel>().clipRange.w;
        m_gridCellHeight = gameObject.GetComponent<UIGrid>().cellHeight;
        // A clip height of 300 and a cell height of 40 give a threshold of -260 and 7 items that
        // fit.
        m_maxYOfItemInsidePanel = -(clipHeight - m_gridCellHeight);
        m_numItemsThatFit = Mathf.FloorToInt(clipHeight / m_gridCellHeight);
        m_panelFocusLastItemOffsetY = clipHeight - m_numItemsThatFit * m_gridCellHeight;
    }

    GameObject GetLastItem()
    {
        return gameObject.transform.GetChild(gameObject.transform.childCount - 1).gameObject;
    }

    float GetPanelOffsetYToFocusLastItem()
    {
        int numChildren = gameObject.transform.childCount;
        float clipSoftness = gameObject.GetComponent<UIPanel>().clipSoftness.y;
        // Scrolls past every row beyond those that fit, plus the clip softness and padding. For
        // example, 10 children with 7 fitting and 40-high cells give 120, plus the softness, plus
        // 8.
        float offset = m_gridCellHeight * (numChildren - m_numItemsThatFit) + clipSoftness + OffsetExtraPadding;
        return offset;
    }

    public delegate void PanelInPosition();
}
