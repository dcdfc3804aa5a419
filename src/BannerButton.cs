using UnityEngine;

/// <summary>
/// A banner that sends functionName to target like UIButtonMessage, with a label, an icon and
/// cost elements. An empty sprite name hides that sprite.
/// </summary>
public class BannerButton : UIButtonMessage
{
    [SerializeField] private UISprite bannerSprite;
    [SerializeField] private UISprite iconSprite;
    [SerializeField] private UILabel label;
    [SerializeField] private GameObject costRoot;
    [SerializeField] private UILabel costLabel;
    [SerializeField] private UISprite currencyIconSprite;

    public string BannerSpriteName { set { bannerSprite.spriteName = value; } }

    public string IconSpriteName { set { SetSprite(iconSprite, value); } }

    public string LabelText { set { label.text = value; } }

    public string CostLabelText { set { costLabel.text = value; } }

    public string CurrencyIconSpriteName { set { SetSprite(currencyIconSprite, value); } }

    public void EnableCostElements()
    {
        costRoot.SetActive(true);
    }

    public void DisableCostElements()
    {
        costRoot.SetActive(false);
    }

    private static void SetSprite(UISprite sprite, string spriteName)
    {
        sprite.spriteName = spriteName;
        sprite.gameObject.SetActive(!string.IsNullOrEmpty(spriteName));
    }
}
