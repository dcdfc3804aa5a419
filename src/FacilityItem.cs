/*
 * Fills one facility row from a Facility: icon, name, level, description and a purchase banner.
 * The banner shows BUY, UPGRADE or nothing at the maximum level.
 */
using UnityEngine;
using ObjectPersistence;

public class FacilityItem : MonoBehaviour
{
	[SerializeField]
	private UISprite frame;
	
	[SerializeField]
	private UISprite icon;

	[SerializeField]
	private UILabel nameLabel;
	
	[SerializeField]
	private UILabel levelLabel;

	[SerializeField]
	private UILabel descriptionLabel;

	[SerializeField]
	private BannerButton banner;

	private static readonly string FrameFullUpgradeSprite = "HintBacking1";

	private UIAudioSFX audioScript;

	public Facility facility;

	public void SetInfo(Facility facility)
	{
		this.facility = facility;
		icon.spriteName = facility.IconName;
		icon.MakePixelPerfect();
		audioScript = banner.GetComponent<UIAudioSFX>();
		nameLabel.text = facility.Title.ToUpper();

		// Level 0 hides the level label. The icon is only activated in the other branch.
		if(facility.DurabilityRating == 0)
		{
			levelLabel.gameObject.SetActive(false);
		}else{
			icon.gameObject.SetActive(true);
			levelLabel.gameObject.SetActive(true);
			levelLabel.text = string.Format("LVL {0}", facility.DurabilityRating);
		}

		// Miscellaneous facilities top out at MaxMiscLevel and all others at MaxLevel. Reaching
		// that level hides the banner, swaps the frame sprite and shows LVL MAX.
		if((facility.FacilityType == ItemType.Miscellaneous && facility.DurabilityRating == Facility.MaxMiscLevel) ||
			(facility.FacilityType != ItemType.Miscellaneous && facility.DurabilityRating == Facility.MaxLevel))
		{
			banner.gameObject.SetActive(false);
			frame.spriteName = FrameFullUpgradeSprite;
			levelLabel.text = "LVL MAX";
		}else{
			
			string upgradeTxt = "UPGRADE";
			
			// A facility at level 0 is offered as BUY, and any other level below the maximum as
			// UPGRADE; both show the facility's cost.
			if(facility.DurabilityRating == 0)
			{
				upgradeTxt = "BUY";
			}
			
			
			banner.LabelText = upgradeTxt;
			audioScript.buttonType = UIAudioSFX.ButtonType.purchase;
			banner.gameObject.SetActive(true);
			Cost cost = facility.Cost;
			banner.CostLabelText = cost.ToString();
			banner.IconSpriteName = string.Empty;
			banner.EnableCostElements();
		}
		
		descriptionLabel.text = facility.Description;
		
	}
}
