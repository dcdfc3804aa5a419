/*
 * Ticker item for a news headline. GenerateItem creates it under a parent at a given x, and the
 * owning NewsFeedPanel then moves it with ScrollBy. ScrollBy reports when the item first fits on
 * screen and wraps it back to the right once it has left on the left.
 */
using UnityEngine;

public class NewNewsFeedItem : MonoBehaviour
{
    [SerializeField]
    UISprite icon;
    [SerializeField]
    UILabel label;
    [SerializeField]
    UISprite divider;

    NewsFeedPanel newsFeedPanel;
    /// <summary>
    /// Position accumulated by ScrollBy, copied to the transform on every call.
    /// </summary>
    float rawX;
    bool triggeredCallback;

    float itemWidth;

    public static NewNewsFeedItem GenerateItem(GameObject parent, GameObject prefab, float x, string iconName, string labelText)
    {
        var itemInstance = NGUITools.AddChild(parent, prefab);
        var newsItem = itemInstance.GetComponent<NewNewsFeedItem>();

        newsItem.icon.spriteName = iconName;
        newsItem.icon.MakePixelPerfect();

        newsItem.label.text = labelText;

        var pos = itemInstance.transform.localPosition;
        pos.x = x;
        itemInstance.transform.localPosition = pos;
        newsItem.rawX = x;

        // Width is measured after the icon and label are set, since both affect the widget bounds.
        var bounds = NGUIMath.CalculateRelativeWidgetBounds(newsItem.transform);
        newsItem.itemWidth = bounds.size.x;

        return newsItem;
    }

    void Start()
    {
        newsFeedPanel = NGUITools.FindInParents<NewsFeedPanel>(gameObject);
    }

    void Update()
    {

    }

    public void ScrollBy(float amount)
    {
        rawX += amount;

        // Fires once per item, when its right edge first comes within the screen width.
        if (rawX + itemWidth <= ScreenManager.ScreenDipWidth && !triggeredCallback)
        {
            triggeredCallback = true;
            newsFeedPanel.OnNewsItemFullyVisible();
        }

        // Only when the panel has no more news queued is the item moved right by the total width
        // of all items, looping the ticker. Otherwise it keeps scrolling off to the left.
        if (rawX < -itemWidth)
        {
            if (!newsFeedPanel.IsNewsRemaining)
            {
                rawX += newsFeedPanel.TotalItemWidth;
            }
        }

        var pos = transform.localPosition;
        pos.x = rawX;
        transform.localPosition = pos;
    }

    public float ItemWidth
    {
        get
        {
            return itemWidth;
        }
    }
}
