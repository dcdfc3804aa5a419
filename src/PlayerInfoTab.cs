/*
 * Shows one tab of the player info tab strip as selected or unselected by swapping its button
 * sprites and its team color lookup; PlayerInfoTabPanel decides which tab is active.
 */
using UnityEngine;

public class PlayerInfoTab : MonoBehaviour
{
    private static readonly string UnselectedSprite = "btn_unselected";
    private static readonly string SelectedSprite = "btn_selected";

    /// <summary>
    /// Serialized so a tab can start selected; Start applies that look after Awake has found the
    /// button.
    /// </summary>
    [SerializeField] private bool isActive;
    [SerializeField] private TeamColorWidget spriteColor;
    [SerializeField] private string tabName = "Unnamed";
    private UIImageButton imageButton;
    private UILabel label;
    [SerializeField] private UIFont unselectedFont;
    [SerializeField] private UIFont selectedFont;

    public string TabName
    {
        get { return tabName; }
    }

    private void Awake()
    {
        imageButton = GetComponent<UIImageButton>();
        // Takes the first UILabel found on this object or its children.
        label = GetComponentInChildren<UILabel>();
    }

    private void Start()
    {
        if (isActive)
        {
            MakeActive();
        }
    }

    public void MakeActive()
    {
        isActive = true;
        imageButton.normalSprite = SelectedSprite;
        imageButton.hoverSprite = SelectedSprite;
        imageButton.pressedSprite = SelectedSprite;
        imageButton.target.spriteName = SelectedSprite;
        spriteColor.colorLookup = TeamUI.ColorLookup.IconOnHighlight;
        spriteColor.UpdateWidget();
    }

    public void MakeInactive()
    {
        isActive = false;
        imageButton.normalSprite = UnselectedSprite;
        imageButton.hoverSprite = UnselectedSprite;
        // The pressed sprite stays the selected one, so pressing an unselected tab already shows
        // it highlighted.
        imageButton.pressedSprite = SelectedSprite;
        imageButton.target.spriteName = UnselectedSprite;
        spriteColor.colorLookup = TeamUI.ColorLookup.IconOnBlack;
        spriteColor.UpdateWidget();
    }
}
