/*
 * Shows and hides a shared "Background" overlay through ScreenManager. When it is shown, it tints
 * the overlay to the requested Opacity level. Show passes the level as the overlay's first
 * argument, and OnShow turns it into a grey colour and runs the colour transition.
 */
using UnityEngine;

public class Background : ScreenBase
{
   public enum Opacity
   {
      SuperDark,
      Dark,
      Dim,
      Bright
   }

   [SerializeField]
   TransitionColor transitionColor;

   /// <summary>
   /// These are the grey levels for each Opacity. Each value is used for red, green and blue alike
   /// with alpha 1, so Dim gives Color(0.65, 0.65, 0.65, 1).
   /// </summary>
   static readonly float SuperDark = 0.1f;
   static readonly float Dark = 0.4f;
   static readonly float Dim = 0.65f;
   static readonly float Bright = 1;

   public static void Show( Opacity opacity )
   {
      ScreenManager.ShowOverlay( "Background", opacity );
   }
 
   protected override void OnShow( params object[] args )
   {
      // With no arguments, neither the colour nor the transition changes.
      if( args.Length > 0 )
      {
         Opacity opacity = (Opacity)args[0];
         switch( opacity )
         {
            case Opacity.SuperDark:
               transitionColor.ColorIn.Color = new Color( SuperDark, SuperDark, SuperDark, 1 );
               break;

            case Opacity.Dark:
               transitionColor.ColorIn.Color = new Color( Dark, Dark, Dark, 1 );
               break;

            case Opacity.Dim:
               transitionColor.ColorIn.Color = new Color( Dim, Dim, Dim, 1 );
               break;

            case Opacity.Bright:
               transitionColor.ColorIn.Color = new Color( Bright, Bright, Bright, 1 );
               break;
         }

         transitionColor.ColorIn.Run( transitionColor.gameObject );
      }
   }
 
   public static void Hide()
   {
      ScreenManager.HideOverlay( "Background" );
   }
}
