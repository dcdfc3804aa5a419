/*
 * Steps through tutorial pages as a coroutine. ShowTutorial shows each page's objects and cover,
 * waits until OnAdvance sets readyToAdvance, then hides the page and moves on. After the last page
 * it disables the collider and the cover, marks the tutorial as seen and saves the game state to
 * CYVERAGameState.xml under persistentDataPath. When hasIntroPage is set, the first page is left
 * out of the tip count.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObjectPersistence;

public class OnRampTutorial : MonoBehaviour {

	/// <summary>
	/// Serializable so pages can be filled in the inspector: the objects to show, plus the rect and
	/// anchor passed to CoverBacking.
	/// </summary>
	[System.Serializable]
	private class TutorialPage {
		public List<GameObject> objects = new List<GameObject>();
		public CoverBacking.Anchor coverAnchor;
		public Rect coverArea;
	}
	
	[SerializeField]
	private List<TutorialPage> pages = new List<TutorialPage>();
	[SerializeField]
	private CoverBacking cover;
	[SerializeField]
	private UILabel tipCountLabel;
	
	[SerializeField]
	private ButtonWrapper nextButton;
	
	[SerializeField]
	private bool hasIntroPage = true;
	
	private int currentPage = 0;
	private bool readyToAdvance = false;
	
	private bool tutorialIsActive;
	
	public bool TutorialIsActive {
		get {
			return tutorialIsActive;
		}
		set {
			tutorialIsActive = value;
		}
	}
	
	public IEnumerator ShowTutorial() {
		readyToAdvance = false;
		currentPage = 0;
		// This object's collider stays enabled for as long as the tutorial runs.
		collider.enabled = true;
		nextButton.Text = "NEXT";
		
		tutorialIsActive = true;
		
		while (currentPage < pages.Count) {
			SetPageActive(currentPage, true);
			yield return StartCoroutine(WaitForAdvance());
			SetPageActive(currentPage, false);
			// Cleared after each page, so the next page waits for a fresh OnAdvance.
			readyToAdvance = false;
			currentPage++;
		}
		
		collider.enabled = false;
		cover.DisableCover();
		
		tutorialIsActive = false;
		
		CYVERAGameState.Instance.HasSeenOnRampTutorial = true;
		CYVERAGameState.Instance.SaveAsThread(Application.persistentDataPath + "/CYVERAGameState.xml");
	}
	
	private void SetPageActive(int page, bool active) {
		foreach (GameObject g in pages[page].objects) {
			g.SetActive(active);
			// CoverArea runs once per object on the page, so a page with no objects leaves the
			// cover where it was.
			cover.CoverArea(pages[page].coverArea, pages[page].coverAnchor);
		}
		
		// With an intro page and 5 pages, page 1 reads "1 of 4 TIPS" and page 4 reads "4 of 4
		// TIPS". The last page's button changes to TAP TO CONTINUE.
		if (hasIntroPage && page > 0) {
			tipCountLabel.text = string.Format("{0} of {1} TIPS", page, pages.Count - 1);
			
			if (page == pages.Count - 1) {
				nextButton.Text = "TAP TO CONTINUE";
			}
		}
		else {	
			tipCountLabel.text = string.Format("{0} of {1} TIPS", page + 1, pages.Count);
		
			if (page == pages.Count - 1) {
				nextButton.Text = "TAP TO CONTINUE";
			}
		}
	}
	
	private IEnumerator WaitForAdvance() {
		// Checks once per frame until OnAdvance sets the flag.
		while (!readyToAdvance) {
			yield return null;
		}
	}
	
	private void OnAdvance() {
		readyToAdvance = true;
	}
}
