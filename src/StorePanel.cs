/*
 * Runs a slide-in store panel whose static instance lets other panels call Toggle, Expand, Peek
 * and Hide. Those calls move the panel and its tab between named transition targets and record the
 * state. Choosing a category or filter calls UpdateInfo, which clears the table and restarts a
 * throttled coroutine adding one row plus one hidden description per entry. Clicking a row opens
 * its description, and Buy charges, grants, closes and saves. Resizes only set a flag that
 * LateUpdate acts on.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using ObjectPersistence;
using UnityEngine;

public class StorePanel : MonoBehaviour {
	/// <summary>
	/// Set in Awake and used by every static method, so those calls need this component to have
	/// woken first; a second StorePanel would replace it.
	/// </summary>
	static StorePanel instance;

	/// <summary>
	/// Read by DoToggle to choose between expanding and peeking; only ResetPanel, DoExpand, DoPeek
	/// and DoHide write it.
	/// </summary>
	Hub.PanelState panelState;

	TransitionTargets transition;
	TransitionTargets tabTransition;

	[SerializeField] GameObject tab;
	[SerializeField] UILabel tabLabel;

	[SerializeField] GameObject storeItemPrefab;
	[SerializeField] GameObject storeItemDescriptionPrefab;
	[SerializeField] UITablePositioned table;

	[SerializeField] UISprite selectedCategorySprite;
	[SerializeField] GameObject categories;

	[SerializeField] GameObject listRoot;
	[SerializeField] ButtonWrapper skillFilterButton;
	[SerializeField] StoreFilter skillFilter;
	/// <summary>
	/// In the gear category this also names the skill group, parsed as a SkillGroupType.
	/// </summary>
	ItemType currentSkillFilter;

	[SerializeField] ButtonWrapper gearFilterButton;
	[SerializeField] StoreFilter gearFilter;
	EquipmentType currentGearFilter;

	[SerializeField] UILabel filteredLabel;
	/// <summary>
	/// Number of fixed-update waits after each built row, so a long list is built over many physics
	/// steps instead of in one frame.
	/// </summary>
	static readonly int ThrottleFrameDelay = 3;
	/// <summary>
	/// Vertical row spacing: row n is first placed at y = -76 * n, so row 3 sits at -228.
	/// </summary>
	static readonly float StoreItemHeight = 76f;

	UIDraggablePanelWithSwipes dragPanel;

	[SerializeField] StoreCategoryButton[] storeCategoryButtons = new StoreCategoryButton[0];
	StoreCategoryButton currentCategory;

	[SerializeField] float topMargin     = 120;
	[SerializeField] float bottomMargin  = 120;

	[SerializeField] float doubleFilterSpread = 80;
	bool showFacilityUpgrades = true;

	/// <summary>
	/// Width of the tab sliver: hidden sits this much further left than peeking, and the tucked tab
	/// this much left of the poked tab.
	/// </summary>
	static readonly float TabSize = 16f;

	DataManager dataMangager;

	/// <summary>
	/// Starts true so the first LateUpdate sizes the transitions to the current screen.
	/// </summary>
	bool resizeTransitions = true;

	void Awake () {
		instance = this;
		transition = GetComponent<TransitionTargets>();
		tabTransition = tab.GetComponent<TransitionTargets>();
	}

	void Start () {
		dataMangager = FindObjectOfType(typeof(DataManager)) as DataManager;
		ResetPanel();
		dragPanel = GetComponentsInChildren<UIDraggablePanelWithSwipes>(true)[0];
		dragPanel.onSwipe = OnSwipe;
		// Selecting the first category also builds its list through UpdateInfo, so dataMangager
		// and dragPanel must be set before this.
		OnCategoryClicked(storeCategoryButtons[0].gameObject);
	}

	public static void ResetPanel() {
		instance.panelState = Hub.PanelState.Hide;
		instance.transition.ForceToTarget("Hide");
	}

	public static void OnUIResized() {
		instance.DoOnUIResized();
	}

	void DoOnUIResized() {
		// Only flags the work; LateUpdate resizes once however many calls arrive in a frame.
		resizeTransitions = true;
	}

	void LateUpdate() {
		if (resizeTransitions) {
			ResizeTransitions();
			resizeTransitions = false;
		}
	}

	void ResizeTransitions () {
		// With ScreenDipWidth 1024, Hide is x = -1040 and Peek x = -1024, so hiding moves the
		// panel one extra tab width off screen.
		transition.SetTarget("Hide", new Vector3(-ScreenManager.ScreenDipWidth-TabSize, 0, 0));
		transition.SetTarget("Peek", new Vector3(-ScreenManager.ScreenDipWidth, 0, 0));
		Vector3 tabLocation = tab.transform.localPosition;
		// Tab targets keep the tab's current y and z; with width 1024 Poke is x = 512 and Tuck x =
		// 496.
		tabLocation.x = ScreenManager.ScreenDipWidth/2;
		tabTransition.SetTarget("Poke", tabLocation);
		tabLocation.x = tabLocation.x - TabSize;
		tabTransition.SetTarget("Tuck", tabLocation);
		tabTransition.ForceToTarget("Tuck");

		tabLabel.text = "STORE";

		// Snaps straight to Hide with no animation, so a resize leaves the store hidden.
		transition.ForceToTarget("Hide");

		// Pins the list top and the category bar to fixed margins from the screen edges; height
		// 768 gives y = 264 and y = -264.
		listRoot.transform.localPosition = new Vector3(0, (ScreenManager.ScreenDipHeight / 2) - topMargin, 0);
		categories.transform.localPosition = new Vector3(0, (-ScreenManager.ScreenDipHeight / 2) + bottomMargin, 0);

		UIPanel panel = dragPanel.GetComponent<UIPanel>();
		// Visible list height is what the margins leave minus a further 64; height 768 gives 768 -
		// 120 - 120 - 64 = 464, so the clip rect is centred at y = -232 with height 464, running
		// from the panel origin down.
		float totalHeight = ScreenManager.ScreenDipHeight - topMargin - bottomMargin - 64;
		Vector4 range = panel.clipRange;
		range.y = -totalHeight/2;
		range.w = totalHeight;
		panel.clipRange = range;
		dragPanel.RestrictWithinBounds(false);
	}

	void UpdateInfo() {
		// Closes any open filter drop-down before the list is rebuilt.
		skillFilter.gameObject.SetActive(false);
		gearFilter.gameObject.SetActive(false);
		// Stopping by name works because the coroutine is also started by name below; this cancels
		// a half-built list so two builds never add rows together.
		StopCoroutine("UpdateInfoCoroutine");
		// UGLY: Do this because a huddled coroutine will have its cleanup
		// happen after this one.
		for (int i=0; i<table.transform.GetChildCount(); i++) {
			table.transform.GetChild(i).gameObject.SetActive(false);
			// Destroy takes effect at frame end, so the child count stays fixed during this loop,
			// while deactivating hides each row at once.
			Destroy(table.transform.GetChild(i).gameObject);
		}
		StartCoroutine("UpdateInfoCoroutine");
	}
	IEnumerator UpdateInfoCoroutine() {
		filteredLabel.gameObject.SetActive(false);

		// The gear branch parses this value's name into SkillGroupType with Enum.Parse, which
		// throws for an unknown name; Miscellaneous is replaced by Fielding before that.
		if (currentCategory.tabId == "gear" && currentSkillFilter == ItemType.Miscellaneous) {
			currentSkillFilter = ItemType.Fielding;
		}
		skillFilterButton.Text = currentSkillFilter.ToString().ToUpper();
		gearFilterButton.Text = currentGearFilter.ToString().ToUpper();
		// Facility filters choose upgrades versus owned facilities, so the button shows that
		// choice instead of an ItemType name.
		if (currentCategory.tabId == "facility") {
			if (showFacilityUpgrades) {
				skillFilterButton.Text = "UPGRADES";
			} else {
				skillFilterButton.Text = "CURRENT";
			}
		}

		// Springs the scroll back to the top and waits briefly before rows are added.
		SpringPanel.Begin(dragPanel.gameObject, Vector3.zero, 100f);
		yield return new WaitForSeconds(0.1f);

		int index = 0;
		switch (currentCategory.tabId) {
		case "items":
			skillFilterButton.gameObject.SetActive(true);
			skillFilterButton.transform.localPosition = Vector3.zero;
			skillFilter.transform.localPosition = new Vector3 (0, 0, -30);
			gearFilterButton.gameObject.SetActive(false);

			foreach(Item item in dataMangager.ItemStore.GetVisibleItems()) {
				// Filter out by the drop-down selection
				if (item.ItemType != currentSkillFilter) { continue; }

				GameObject siGo = NGUITools.AddChild(table.gameObject, storeItemPrefab);
				// Zero-padded index with a then b keeps each row and its description adjacent and
				// in list order by name, e.g. index 7 gives "007a_Item (...)" then "007b_Desc
				// (...)".
				siGo.name = string.Format("{0:D3}a_Item ({1})", index, item.Title);
				StoreItem si = siGo.GetComponent<StoreItem>();
				si.transform.localPosition = new Vector3(0, -StoreItemHeight * index, 0);

				GameObject sidGo = NGUITools.AddChild(table.gameObject, storeItemDescriptionPrefab);
				sidGo.name = string.Format("{0:D3}b_Desc ({1})", index, item.Title);
				StoreItemDescription sid = sidGo.GetComponent<StoreItemDescription>();

				// Row and description are linked both ways, with this panel's object passed in
				// too; the description starts hidden until OnItemClicked opens it.
				si.SetInfoForItem(gameObject, sid, item);
				sid.SetInfo(gameObject, si);
				sidGo.SetActive(false);
				index += 1;
				// Only yield after a certain frame interval for better performance
				for (int i=0; i<ThrottleFrameDelay; i++) { yield return new WaitForFixedUpdate(); }
			}
			if (index == 0) {
				filteredLabel.gameObject.SetActive(true);
			}
			break;
		case "facility":
			skillFilterButton.gameObject.SetActive(true);
			skillFilterButton.transform.localPosition = Vector3.zero;
			skillFilter.transform.localPosition = new Vector3 (0, 0, -30);
			gearFilterButton.gameObject.SetActive(false);

			if (showFacilityUpgrades) {
				foreach (Facility facility in dataMangager.FacilityStore.GetVisibleFacilities()) {

					GameObject siGo = NGUITools.AddChild(table.gameObject, storeItemPrefab);
					siGo.name = string.Format("{0:D3}a_Facility ({1})", index, facility.Title);
					StoreItem si = siGo.GetComponent<StoreItem>();
					si.transform.localPosition = new Vector3(0, -StoreItemHeight * index, 0);

					GameObject sidGo = NGUITools.AddChild(table.gameObject, storeItemDescriptionPrefab);
					sidGo.name = string.Format("{0:D3}b_Desc ({1})", index, facility.Title);
					StoreItemDescription sid = sidGo.GetComponent<StoreItemDescription>();

					si.SetInfoForFacility(gameObject, sid, facility);
					sid.SetInfo(gameObject, si);
					sidGo.SetActive(false);
					index += 1;
					// Only yield after a certain frame interval for better performance
					for (int i=0; i<ThrottleFrameDelay; i++) { yield return new WaitForFixedUpdate(); }
				}
			} else {
				// The CURRENT choice walks every facility, not only visible ones, and keeps the
				// purchased ones.
				foreach (Facility facility in dataMangager.FacilityStore.GetFacilities()) {
					// Only show owned facilities
					if (!facility.HasBeenPurchased()) { continue; }

					GameObject siGo = NGUITools.AddChild(table.gameObject, storeItemPrefab);
					siGo.name = string.Format("{0:D3}a_Facility ({1})", index, facility.Title);
					StoreItem si = siGo.GetComponent<StoreItem>();
					si.transform.localPosition = new Vector3(0, -StoreItemHeight * index, 0);

					GameObject sidGo = NGUITools.AddChild(table.gameObject, storeItemDescriptionPrefab);
					sidGo.name = string.Format("{0:D3}b_Desc ({1})", index, facility.Title);
					StoreItemDescription sid = sidGo.GetComponent<StoreItemDescription>();

					si.SetInfoForFacility(gameObject, sid, facility);
					sid.SetInfo(gameObject, si);
					sidGo.SetActive(false);
					index += 1;
					// Only yield after a certain frame interval for better performance
					for (int i=0; i<ThrottleFrameDelay; i++) { yield return new WaitForFixedUpdate(); }
				}
			}
			if (index == 0) {
				filteredLabel.gameObject.SetActive(true);
			}
			break;
		case "gear":
			skillFilterButton.gameObject.SetActive(true);
			// Gear shows both drop-downs, 80 units either side of centre: skill on the right, gear
			// type on the left.
			skillFilterButton.transform.localPosition = new Vector3(doubleFilterSpread, 0, 0);
			skillFilter.transform.localPosition = new Vector3 (doubleFilterSpread, 0, -30);

			gearFilterButton.gameObject.SetActive(true);
			gearFilterButton.transform.localPosition = new Vector3(-doubleFilterSpread, 0, 0);
			gearFilter.transform.localPosition = new Vector3 (-doubleFilterSpread, 0, -30);

			// Skills the human player has in the group named by the skill filter; only these
			// decide which equipment is shown below.
			Skill[] filteredSkills = CYVERAGameState.Instance.HumanPlayer.GetSkillsInGroup((SkillGroupType)Enum.Parse(typeof(SkillGroupType), currentSkillFilter.ToString()));
			foreach (Equipment equipment in dataMangager.EquipmentStore.GetEquipment()) {
				// Filter out by the drop-down selection
				if (equipment.EquipmentType != currentGearFilter) { continue; }

				// Filter out gear that doesn't affect any of the skills that it relates to
				bool isVisible = false;
				foreach (Skill skill in filteredSkills) {
					// Equipment is listed if any of its original effects targets one of those
					// skills; one match is enough.
					if (equipment.originalEffectValues.ContainsKey(skill.Type)) {
						isVisible = true;
						break;
					}
				}
				if (!isVisible) { continue; }

				GameObject siGo = NGUITools.AddChild(table.gameObject, storeItemPrefab);
				siGo.name = string.Format("{0:D3}a_Facility ({1})", index, equipment.Name);
				StoreItem si = siGo.GetComponent<StoreItem>();
				si.transform.localPosition = new Vector3(0, -StoreItemHeight * index, 0);

				GameObject sidGo = NGUITools.AddChild(table.gameObject, storeItemDescriptionPrefab);
				sidGo.name = string.Format("{0:D3}b_Desc ({1})", index, equipment.Name);
				StoreItemDescription sid = sidGo.GetComponent<StoreItemDescription>();

				si.SetInfoForEquipment(gameObject, sid, equipment);
				sid.SetInfo(gameObject, si);
				sidGo.SetActive(false);
				index += 1;
				// Only yield after a certain frame interval for better performance
				for (int i=0; i<ThrottleFrameDelay; i++) { yield return new WaitForFixedUpdate(); }
			}
			if (index == 0) {
				filteredLabel.gameObject.SetActive(true);
			}

			break;
		case "currency":
			// Currency has no filters, so every currency item is listed.
			skillFilterButton.gameObject.SetActive(false);
			gearFilterButton.gameObject.SetActive(false);

			foreach (CurrencyItem currency in dataMangager.CurrencyStore.GetCurrencyItems()) {
				GameObject siGo = NGUITools.AddChild(table.gameObject, storeItemPrefab);
				siGo.name = string.Format("{0:D3}a_Facility ({1})", index, currency.Title);
				StoreItem si = siGo.GetComponent<StoreItem>();
				si.transform.localPosition = new Vector3(0, -StoreItemHeight * index, 0);

				GameObject sidGo = NGUITools.AddChild(table.gameObject, storeItemDescriptionPrefab);
				sidGo.name = string.Format("{0:D3}b_Desc ({1})", index, currency.Title);
				StoreItemDescription sid = sidGo.GetComponent<StoreItemDescription>();

				si.SetInfoForCurrency(gameObject, sid, currency);
				sid.SetInfo(gameObject, si);
				sidGo.SetActive(false);
				index += 1;
				// Only yield after a certain frame interval for better performance
				for (int i=0; i<ThrottleFrameDelay; i++) { yield return new WaitForFixedUpdate(); }
			}
			if (index == 0) {
				filteredLabel.gameObject.SetActive(true);
			}
			break;
		}

		// Lays the rows out once all are added; a build cancelled by UpdateInfo never reaches
		// this.
		table.Reposition();
	}

	void OnSwipe (UIDraggablePanelWithSwipes.SwipeDirection direction) {
		if (direction == UIDraggablePanelWithSwipes.SwipeDirection.Right) {
			Toggle();
		}
	}

	void OnSkillFilterClicked (GameObject go) {
		skillFilter.gameObject.SetActive(true);
		if (currentCategory.tabId == "facility") {
			// Facilities get the upgrades or current choice; other categories get the skill list,
			// with a flag saying whether the category is gear.
			skillFilter.PopulateForFacilities(showFacilityUpgrades);
		} else {
			skillFilter.Populate("skill", currentCategory.tabId == "gear", currentSkillFilter, currentGearFilter);
		}
	}

	void OnGearFilterClicked (GameObject go) {
		gearFilter.gameObject.SetActive(true);
		gearFilter.Populate("gear", currentCategory.tabId == "gear", currentSkillFilter, currentGearFilter);
	}

	public void OnSkillFilterItemClicked(GameObject go) {
		StoreFilterItem filterItem = go.GetComponent<StoreFilterItem>();
		if (currentCategory.tabId == "facility") {
			showFacilityUpgrades = (filterItem.filterId == "upgrades");
		} else {
			// filterId must be an ItemType name; Enum.Parse throws otherwise.
			currentSkillFilter = (ItemType)Enum.Parse(typeof(ItemType), filterItem.filterId);
		}
		UpdateInfo();
	}

	public void OnGearFilterItemClicked(GameObject go) {
		StoreFilterItem filterItem = go.GetComponent<StoreFilterItem>();
		currentGearFilter = (EquipmentType)Enum.Parse(typeof(EquipmentType), filterItem.filterId);
		UpdateInfo();
	}

	void OnCategoryClicked (GameObject source) {
		StoreCategoryButton button = source.GetComponent<StoreCategoryButton>();
		Vector3 newPos = selectedCategorySprite.transform.localPosition;
		// Slides the highlight under the clicked button, keeping its own y and z.
		newPos.x = button.transform.localPosition.x;
		selectedCategorySprite.transform.localPosition = newPos;

		foreach (StoreCategoryButton b in storeCategoryButtons) {
			// Exactly one button ends selected: the one whose object is the click source.
			b.SetSelected(b.gameObject == source);
		}
		currentCategory = button;
		UpdateInfo();
	}

	void OnItemClicked (GameObject source) {
		StoreItem si = source.GetComponent<StoreItem>();

		// A second click on an open row closes it; opening one closes every other open
		// description, so at most one is open.
		if (si.description.gameObject.activeSelf) {
			si.description.gameObject.SetActive(false);
			si.SetSelected(false);
		} else {
			si.description.gameObject.SetActive(true);
			si.SetSelected(true);
			StoreItem[] items = GetComponentsInChildren<StoreItem>(false);
			foreach(StoreItem i in items) {
				if (i.gameObject == si.gameObject) { continue; }
				if (i.description.gameObject.activeSelf) {
					i.description.gameObject.SetActive(false);
					i.SetSelected(false);
				}
			}
		}

		table.Reposition();
		// After re-layout, scrolls so the clicked row's y lands at the panel top: a row at y =
		// -228 gives a target y of 228.
		SpringPanel.Begin(dragPanel.gameObject, new Vector3(dragPanel.transform.localPosition.x, -source.transform.localPosition.y, 0), 13f);
	}

	void OnBuyClicked (GameObject source) {
		// The buy button sits under a description, which holds the row being bought.
		StoreItem si = NGUITools.FindInParents<StoreItemDescription>(source).storeItem;

		switch(si.cost.CurrencyType) {
		case CurrencyType.InGameCurrency:
			// Too little currency jumps to the fourth category button and returns before anything
			// is charged or granted.
			if (si.cost.Amount > CYVERAGameState.Instance.InGameCurrency) {
				OnCategoryClicked(storeCategoryButtons[3].gameObject);
				return;
			}
			CYVERAGameState.Instance.InGameCurrency -= Mathf.RoundToInt(si.cost.Amount);
			break;
		case CurrencyType.MLBucks:
			if (si.cost.Amount > CYVERAGameState.Instance.MLBucks) {
				OnCategoryClicked(storeCategoryButtons[3].gameObject);
				return;
			}
			CYVERAGameState.Instance.MLBucks -= Mathf.RoundToInt(si.cost.Amount);
			break;
		case CurrencyType.RealMoney:
			// Real-money prices return here: nothing is charged, granted or saved.
			return;
		}

		switch(si.type) {
		case StoreItem.Type.Item:
			CYVERAGameState.Instance.AddItem(si.item);
			Debug.Log("Buy: " + si.item.Title);
			break;
		case StoreItem.Type.Facility:
			Debug.Log("Buy: " + si.facility.Title);
			CYVERAGameState.Instance.PurchaseFacility(si.facility);
			break;
		case StoreItem.Type.Equipment:
			Debug.Log("Buy: " + si.equipment.Name);
			// The copy returned here is what gets equipped below; si.equipment is used only for
			// the checks.
			Equipment boughtEquipment = CYVERAGameState.Instance.PurchaseEquipment(si.equipment);

			ModalPopup popup = PopupFactory.CreateModalPopup(
				"Would you like to equip " + si.equipment.Name + " now?",
				"EQUIP NOW?",
				new Vector2(180, 200),
				PopupButtons.YesNo
			);
			StartCoroutine(popup.GetResult(
				delegate(PopupResult result) {
					if (result == PopupResult.Yes) {
						// When the slot cannot take it, something is removed first so the new
						// piece can go on.
						if (!CYVERAGameState.Instance.CanEquipmentBePutOn(si.equipment)) {
							// UGLY: Special case for accessories:
							// Replace the accessory slot with the least beneficial effects
							// If there are multiple in that state, then the first one will be chosen.
							if (si.equipment.EquipmentType == EquipmentType.Accessory) {
								List<Equipment> accessories = CYVERAGameState.Instance.HumanPlayer.EquipmentList.FindAll(delegate(Equipment e) {
									return e.EquipmentType == EquipmentType.Accessory;
								});
								// Picks the accessory whose effect values sum lowest; sums 3 and
								// -1 remove the -1 one, and on a tie the first stays chosen
								// because the test is strict.
								float effect = float.MaxValue;
								Equipment replaceMe = null;
								foreach(Equipment a in accessories) {
									float effectCheck = 0;
									foreach(float f in a.EffectValues.Values) {
										effectCheck += f;
									}
									if (effectCheck < effect) {
										effect = effectCheck;
										replaceMe = a;
									}
								}
								CYVERAGameState.Instance.TakeOffEquipment(replaceMe);
							} else {
								CYVERAGameState.Instance.TakeOffEquipmentByType(si.equipment.EquipmentType);
							}
						}
						CYVERAGameState.Instance.PutOnEquipment(boughtEquipment);
						UpdateInfo();
					}
					popup.Close();
					// Saving happens here, after the answer, for both Yes and No; equipment
					// purchases are skipped by the save at the end of this method.
					CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");
				})
			);
			break;
		case StoreItem.Type.Currency:
			Debug.Log("Buy: " + si.currency.Title);
			if (si.currency.Effect.EffectType == EffectType.CoinPurchase) {
				// Coin purchases add the effect value as whole coins to the in-game balance; other
				// effect types change nothing.
				CYVERAGameState.Instance.InGameCurrency += Convert.ToInt64(si.currency.Effect.EffectValue);
			}
			break;
		}

		// The description is open while Buy is clicked, so this toggle closes it and deselects the
		// row.
		OnItemClicked(NGUITools.FindInParents<StoreItemDescription>(source).storeItem.gameObject);
		if (si.type != StoreItem.Type.Equipment) {
			CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");
		}
	}

	void OnCancelClicked (GameObject source) {
		OnItemClicked(NGUITools.FindInParents<StoreItemDescription>(source).storeItem.gameObject);
	}

	public static void Toggle() {
		instance.DoToggle();
	}

	void DoToggle() {
		// From Peek or Tuck the other panels move aside and the store expands; from Expand they
		// and Hub's side panels peek. In Hide nothing moves, but the sound still plays.
		if (panelState == Hub.PanelState.Peek || panelState == Hub.PanelState.Tuck) {
			CalendarPanel.Tuck();
			NewsPanel.Hide(new Vector3(0,1,0));
			CareerPanel.Hide();
			PlayerInfoPanel.Tuck();
			DoExpand();
		} else if (panelState == Hub.PanelState.Expand) {
			CalendarPanel.Peek();
			NewsPanel.Show();
			CareerPanel.Peek();
			PlayerInfoPanel.Peek();
			Hub.PeekSidePanels();
		}
		AudioController.Play("UI_Panel");
	}

	public static void Expand() {
		instance.DoExpand();
	}

	void DoExpand() {
		UpdateInfo();
		transition.TransitionToTarget("Expand");
		tabTransition.TransitionToTarget("Tuck");

		// While expanded the tab is turned 180 degrees and relabelled; DoPeek turns it back.
		tabLabel.transform.localRotation = Quaternion.Euler(0, 0, 180);
		tabLabel.text = "NEWSFEED";
		panelState = Hub.PanelState.Expand;
	}

	public static void Peek() {
		instance.DoPeek();
	}

	void DoPeek() {
		transition.TransitionToTarget("Peek");
		tabTransition.TransitionToTarget("Poke");

		tabLabel.transform.localRotation = Quaternion.identity;
		tabLabel.text = "STORE";
		panelState = Hub.PanelState.Peek;
	}

	public static void Hide() {
		instance.DoHide();
	}

	void DoHide() {
		transition.TransitionToTarget("Hide");
		tabTransition.TransitionToTarget("Tuck");
		panelState = Hub.PanelState.Hide;
	}
}
