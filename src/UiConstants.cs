/*
 * Shared sprite names for the up, down and close navigation buttons, each with a white variant,
 * plus the colors a navigation button uses for its open and close states.
 */
using UnityEngine;

public static class UiConstants
{
    public static readonly string NavButtonSpriteUp = "navbtn_up";
    public static readonly string NavButtonSpriteUpWhite = "navbtn_up_white";

    public static readonly string NavButtonSpriteDown = "navbtn_down";
    public static readonly string NavButtonSpriteDownWhite = "navbtn_down_white";

    public static readonly string NavButtonSpriteX = "navbtn_x";
    public static readonly string NavButtonSpriteXWhite = "navbtn_x_white";

    public static readonly Color NavButtonOpenColor = Color.white;
    public static readonly Color NavButtonCloseColor = Color.red;
}
