/*
 * Ad tile in the same ticker as news items. GenerateItem fills it with the next news-feed ad from
 * AdManager, and ScrollBy moves, reports and wraps it the same way news items do. GoToAddress logs
 * a click event with the ad's texture name and link, then opens the link.
 */
using UnityEngine;
using System.Collections.Generic;

public class NewsFeedAdItem : MonoBehaviour
{
    [SerializeField]
    UITexture texture;

    NewsFeedPanel newsFeedPanel;
    float rawX;
    bool triggeredCallback;
    string link;

    float itemWidth;

    public static NewsFeedAdItem GenerateItem(GameObject parent, GameObject prefab, float x)
    {
        var itemInstance = NGUITools.AddChild(parent, prefab);
        var newsFeedAdItem = itemInstance.GetComponent<NewsFeedAdItem>();

        AdManager.ClickableAd ad = AdManager.Instance.GetNewsFeedAd();
        // The texture reference is taken from the spawned children, replacing the serialized one.
        newsFeedAdItem.texture = itemInstance.GetComponentInChildren<UITexture>();
        newsFeedAdItem.texture.mainTexture = ad.m_texture;
        newsFeedAdItem.link = ad.m_link;

        // Sizing and the 2-unit downward nudge happen before the bounds are measured, so ItemWidth
        // reflects the final layout.
        newsFeedAdItem.texture.MakePixelPerfect();
        newsFeedAdItem.texture.transform.localPosition += new Vector3(0, -2, 0);

        var bounds = NGUIMath.CalculateRelativeWidgetBounds(newsFeedAdItem.transform);
        newsFeedAdItem.itemWidth = bounds.size.x;

        var pos = itemInstance.transform.localPosition;
        pos.x = x;
        itemInstance.transform.localPosition = pos;
        // rawX holds the position that ScrollBy accumulates, and the transform is rewritten from
        // it on every scroll.
        newsFeedAdItem.rawX = x;

        return newsFeedAdItem;
    }

    public float ItemWidth
    {
        get
        {
            return itemWidth;
        }
    }

    void GoToAddress()
    {
        Dictionary<string, string> flurryParams = new Dictionary<string, string>()
        {
            { FlurryEvents.Ad_Clicked_PName, texture.mainTexture.name },
            { FlurryEvents.Ad_Clicked_PAddress, link }
        };
        FlurryEvents.LogEvent(FlurryEvents.Ad_Clicked, flurryParams);

        Application.OpenURL(link);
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

        // The panel is told once, the first time the tile's right edge is inside the screen width.
        if (rawX + itemWidth <= ScreenManager.ScreenDipWidth && !triggeredCallback)
        {
            triggeredCallback = true;
            newsFeedPanel.OnNewsItemFullyVisible();
        }

        // Once the tile is a full width past the left edge, it wraps right by the panel's total
        // item width, but only when no news is left to add.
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
}
