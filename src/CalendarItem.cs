/*
 * Renders one calendar cell: an optional team logo, a day number and a frame. The frame's look
 * depends on whether the day is in the displayed month and whether it is highlighted. Awake caches
 * the TeamColorWidget on the frame and on the date label, and SetInfo then retargets them.
 */
using UnityEngine;

public class CalendarItem : MonoBehaviour
{
    [SerializeField]
    private UISprite teamLogo;

    [SerializeField]
    private UISlicedSprite frame;
    
    [SerializeField]
    private UILabel dateLabel;

    private TeamColorWidget frameColor;

    private TeamColorWidget dateColor;

    private void Awake()
    {
        frameColor = frame.GetComponent<TeamColorWidget>();
        dateColor = dateLabel.GetComponent<TeamColorWidget>();
    }
    
    public void SetInfo(string teamLogoName, int monthOffset, int date, bool highlight = false)
    {
        // A null or empty logo name hides the logo sprite.
        if (string.IsNullOrEmpty(teamLogoName))
        {
            teamLogo.gameObject.SetActive(false);
        }
        else
        {
            teamLogo.gameObject.SetActive(true);
            teamLogo.spriteName = teamLogoName;
            teamLogo.MakePixelPerfect();
        }

        // Zero marks a day of the displayed month. Any other offset dims the frame to 0.6 alpha
        // with a black tint and normal text.
        if(monthOffset == 0)
        {
            
            // The highlighted day lets the frame's widget apply the button highlight colour. Other
            // days switch that widget off so the plain black colour stays.
            if(highlight)
            {
                frameColor.enabled = true;
                frameColor.colorLookup = TeamUI.ColorLookup.ButtonHighlightBackground;
                frameColor.UpdateWidget();
                dateColor.colorLookup = TeamUI.ColorLookup.ButtonHighlightText;
                dateColor.UpdateWidget();
            }
            else
            {
                frameColor.enabled = false;
                frame.color = Color.black;
                dateColor.colorLookup = TeamUI.ColorLookup.HighlightText;
                dateColor.UpdateWidget();
            }
            
            frame.alpha = 1;
        }else{
            frame.alpha = 0.6f;
            frame.color = Color.black;
            dateColor.colorLookup = TeamUI.ColorLookup.NormalText;
            dateColor.UpdateWidget();
        }
        
        dateLabel.text = date.ToString();
    }
}
