/*
 * Drives one shop entry for a currency item: its setters fill the name, description, banner and
 * icon, and a banner click starts a purchase. Items priced in real money go to the in-app purchase
 * plugin when the network reports a connection; without one, an OK-only error popup is shown.
 * Other items open the buy popup for a quantity of one, and its callback marks the enclosing
 * CurrencyPopup as having made a purchase. SetIsPurchased hides the banner and switches the frame
 * to the purchased sprite.
 */
using System;
using UnityEngine;
using ObjectPersistence;

public class CurrencyUIItem : MonoBehaviour
{
	// Fields
	[SerializeField] UILabel nameLabel;
	[SerializeField] UILabel descriptionLabel;
	[SerializeField] UILabel bannerText;
	[SerializeField] BannerButton bannerObject;
	[SerializeField] UISprite frame;
	[SerializeField] UISprite icon;
	CurrencyItem currencyItem;
	Color defaultFrameColor = Color.white;
	string defaultFrameSpriteName = string.Empty;
	[SerializeField] string purchasedFrameSpriteName = "TeamColouredButton";

	// Accessors
	public CurrencyItem CurrencyItem { get { return currencyItem; } set { currencyItem = value; icon.spriteName = currencyItem.IconName; icon.MakePixelPerfect(); } }
	/// <summary>
	/// Stored upper-cased, so the getter returns the upper-case text.
	/// </summary>
	public string ItemName { get { return nameLabel.text; } set { nameLabel.text = value.ToUpper(); } }
	public string ItemDescription { get { return descriptionLabel.text; } set { descriptionLabel.text = value; } }
	public string BannerText { get { return bannerText.text; } set { bannerText.text = value; } }
	public BannerButton BannerObject { get { return bannerObject; } set { bannerObject = value; } }

	// Functions
	void OnBannerItemClicked(GameObject banner)
	{
		// Check for real money
		if (CurrencyItem.Cost.CurrencyType == CurrencyType.RealMoney)
		{
			BuyRealMoneyItem();
		}
		else
		{
			PurchasePopup.ShowBuy(CurrencyItem, 1, delegate(object target)
			{
				// Searches upward from this item, so the item must sit beneath a CurrencyPopup for
				// the flag to be set.
				var popup = NGUITools.FindInParents<CurrencyPopup>(this.gameObject);
				popup.didMakePurchase = true;
			});
		}
	}

	public void SetIsPurchased()
	{
		bannerObject.gameObject.SetActive(false);
		frame.spriteName = purchasedFrameSpriteName;		
	}
	
	void Start()
	{
		// Records the frame's look as the scene set it, before any purchase changes the sprite.
		defaultFrameColor = frame.color;
		defaultFrameSpriteName = frame.spriteName;
	}
	
	void BuyRealMoneyItem() {

		if (CYVERA.Network.DynastyNetwork.Instance.HasInternetConnection())  {
			PopupFactory.CreateLabelPopup("Connecting to in-app purchase server...", 
				10, 
				"Failed to connect to in-app purchase server");
			
			// The product ID is lower-cased before it is sent to the store.
			GoogleIAB.purchaseProduct(CurrencyItem.ProductID.ToLower());			
		}
		else
		{
			var popup = PopupFactory.CreateModalPopup("Unable to connect to the network.", 
				"Error", new UnityEngine.Vector2(200, 200), 
				PopupButtons.OK, 
				UIWidget.Pivot.Center);
			
			// Runs on the popup itself and closes it whatever result comes back.
			popup.StartCoroutine(popup.GetResult(delegate(PopupResult result) {
				popup.Close();
			}));
		}
	}
}
