/*
 * Uses an item from the UI after vetting it. A null item gets an error popup. An agent item during
 * the playoffs, or a boost aimed only at form or energy that is already full, is refused with a
 * message. Otherwise the item is used, an activation popup shows, the game state is saved and
 * OnRefresh is broadcast. The checks run before item.Use, so a refused item is never used.
 */
using UnityEngine;

using ObjectPersistence;
public static class UseItemUI
{
   /// <summary>
   /// animCompleteCallback goes only to the activation popup, so it is not invoked on the null or
   /// refused paths.
   /// </summary>
   public static void Use( Item item, System.Action animCompleteCallback = null )
   {
      if( item == null )
      {
         ModalPopup popup = PopupFactory.CreateModalPopup( "Attempting to use null item.", "Error", PopupFactory.DefaultSize, PopupButtons.OK );
         popup.StartCoroutine( popup.GetResult( ( result ) =>
         {
            popup.Close();
         } ) );
         return;
      }

      if( CheckForAgentItem( item ) == true )
      {
         return;
      }

      if( CheckForMaxFormOrEnergy( item ) == true )
      {
         return;
      }

      item.Use();

      InfoPopup.Show( string.Format( "{0} ACTIVATED!", item.Title.ToUpper() ), 0.5f, null, animCompleteCallback );
      CYVERAGameState.Instance.SaveAsThread( Application.persistentDataPath + "/CYVERAGameState.xml" );
      NGUITools.Broadcast( "OnRefresh" );
   }

   /// <summary>
   /// Refuses any item with a PreventDemotionEffect while SimManager reports the playoffs.
   /// </summary>
   static bool CheckForAgentItem( Item item )
   {
      if( SimManager.Instance.IsPlayoffs == true )
      {
         foreach( IEffect effect in item.Effects )
         {
            if( effect.EffectType == EffectType.PreventDemotionEffect )
            {
               InfoPopup.Show( "CAN'T USE AGENTS DURING PLAYOFFS!" );
               NGUITools.Broadcast( "OnRefresh" );
               return true;
            }
         }
      }

      return false;
   }

   /// <summary>
   /// With both full, this refuses a two-effect item whose effects are each form or energy boosts,
   /// or a single PlayerStateBoostEffect. With only form full it refuses a lone FormBoostEffect,
   /// and with only energy full a lone EnergyBoostEffect. A form-and-energy item still passes when
   /// only one of the two is full.
   /// </summary>
   static bool CheckForMaxFormOrEnergy( Item item )
   {
      bool formMaxed = CYVERAGameState.Instance.HumanPlayer.Form >= Constants.MaxForm;
      bool energyMaxed = CYVERAGameState.Instance.HumanPlayer.Energy >= Constants.MaxEnergy;

      if( formMaxed == true && energyMaxed == true )
      {
         if( item.Effects.Length == 2 )
         {
            if( item.Effects[0].EffectType == EffectType.FormBoostEffect || item.Effects[0].EffectType == EffectType.EnergyBoostEffect )
            {
               if( item.Effects[1].EffectType == EffectType.FormBoostEffect || item.Effects[1].EffectType == EffectType.EnergyBoostEffect )
               {
                  InfoPopup.Show( "FORM AND ENERGY FULL!" );
                  return true;
               }
            }
         }
         else if( item.Effects.Length == 1 )
         {
            if( item.Effects[0].EffectType == EffectType.PlayerStateBoostEffect )
            {
               InfoPopup.Show( "FORM AND ENERGY FULL!" );
               return true;
            }
         }
      }

      if( formMaxed == true )
      {
         if( item.Effects.Length == 1 && item.Effects[0].EffectType == EffectType.FormBoostEffect )
         {
            InfoPopup.Show( "FORM ALREADY FULL!" );
            return true;
         }
      }

      if( energyMaxed == true )
      {
         if( item.Effects.Length == 1 && item.Effects[0].EffectType == EffectType.EnergyBoostEffect )
         {
            InfoPopup.Show( "ENERGY ALREADY FULL!" );
            return true;
         }
      }

      return false;
   }
}
