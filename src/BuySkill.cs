/*
 * Offers to raise one player skill by one level in exchange for MLBucks. SetupForSkill runs on the
 * instance stored by OnAwake, works out the cost and fills in the prompt and button labels.
 * Confirming deducts the cost and raises the skill only if the balance still covers it. Both
 * buttons then return to the Hub screen.
 */
using UnityEngine;
using ObjectPersistence;

public class BuySkill : ScreenBase 
{
   static BuySkill instance;

   [SerializeField]
   UILabel console;

   [SerializeField]
   UILabel confirmLabel;

   [SerializeField]
   UILabel cancelLabel;

   Skill skillToTrain;
   int cost;

   public override void OnAwake() 
   {
      instance = this;
   }

   public static void SetupForSkill(Skill skill)
   {
      instance.skillToTrain = skill;
      // The cost is the next level times (1 − percentageNeededForNextLevel) to the power 20/21,
      // rounded up. At level 3 with 0.5 that is 4 × 0.517 ≈ 2.07, so 3; with 0 it is the full 4.
      instance.cost = Mathf.CeilToInt( ( skill.ToLevel() + 1 ) * Mathf.Pow( 1.0f - skill.percentageNeededForNextLevel(), 20.0f / 21.0f ) );
      string consoleText = string.Empty;
      if( CYVERAGameState.Instance.MLBucks >= instance.cost )
      {
        consoleText = "Would you like to increase [ffff00]" + skill.Type.ToString() + "[-]";
        consoleText += " to " + (skill.ToLevel() +1) + " for ";
        consoleText += instance.cost + " MLBuck" + ( instance.cost != 1 ? "s" : string.Empty ) + "?";
        instance.confirmLabel.text = "Yes";
        instance.cancelLabel.text = "No";
      }
      else
      {
        consoleText = "Increasing [ffff00]" + skill.Type.ToString() + "[-]";
        consoleText += " to " + (skill.ToLevel() +1) + " would cost ";
        consoleText += instance.cost + " MLBuck" + ( instance.cost != 1 ? "s" : string.Empty ) +", ";
        consoleText += "but you have " + CYVERAGameState.Instance.MLBucks + ".";
        instance.confirmLabel.text = "Buy (NYI)";
        instance.cancelLabel.text = "Back";
      }

      instance.console.text = consoleText;
   }

   void OnConfirmClicked()
   {
      // The balance is checked again here, so with too few MLBucks this button only returns to the
      // Hub.
      if( CYVERAGameState.Instance.MLBucks >= cost )
      {
         CYVERAGameState.Instance.MLBucks -= cost;
         skillToTrain.RawValue = (int)Skill.LevelToRawValue( skillToTrain.ToLevel() + 1 ) + 1;
      }
         
      ScreenManager.ShowScreen( "Hub" );
   }

   void OnCancelClicked()
   {
      ScreenManager.ShowScreen( "Hub" );  
   }
}
