/*
 * Runs the sound and music settings panel. Showing it refreshes the button highlights from saved
 * PlayerPrefs volumes and tucks, hides or peeks the other hub panels, and hiding it brings them
 * back. A button click saves the new volume, applies it to the matching audio category and
 * refreshes the highlights. Resize requests are flagged and handled in LateUpdate, where the Show
 * target is rebuilt for the new screen height.
 */
using UnityEngine;

public class OptionsPanel : MonoBehaviour {

	// Singleton reference
	private static OptionsPanel instance;
	
	private bool isVisible = false;
	private TransitionTargets transition;
	
	private bool resizeTransitions = false;
	
	[SerializeField]
	private OptionButton soundOffButton;
	[SerializeField]
	private OptionButton soundLowButton;
	[SerializeField]
	private OptionButton soundHighButton;
	
	[SerializeField]
	private OptionButton musicOffButton;
	[SerializeField]
	private OptionButton musicLowButton;
	[SerializeField]
	private OptionButton musicHighButton;
	
	// Use this for initialization
	void Awake () {
		instance = this;
		transition = GetComponent<TransitionTargets>();
	}
	
	void Start () {
		ResetPanel();
	}
	
	/// <summary>
	/// Forces the panel to Hide and clears isVisible; static, so it acts on the instance from
	/// Awake.
	/// </summary>
	public static void ResetPanel()
	{
		instance.isVisible = false;
		instance.transition.ForceToTarget("Hide");
	}
	
	// Handle screen/UI resize
	public static void OnUIResized()
	{
		instance.DoOnUIResized();
	}
	
	private void DoOnUIResized()
	{
		resizeTransitions = true;
	}
	
	void LateUpdate()
	{
		if (resizeTransitions)
		{
			ResizeTransitions();
			resizeTransitions = false;
		}
	}
	
	private void ResizeTransitions()
	{
		// The Show target depends on screen height, so it is rebuilt after a resize and the panel
		// is snapped to the target that matches isVisible, so an open panel stays open.
		transition.SetTarget("Show", new Vector3(0, ScreenManager.ScreenDipHeight - 40.0f, 0));
		transition.ForceToTarget(isVisible ? "Show" : "Hide");
	}

	/// <summary>
	/// Buckets each saved volume into one of three buttons: 0.95 or more selects high, 0.45 up to
	/// 0.95 selects low, anything lower selects off. An unset key reads as 1.0 and shows high; 0.5
	/// shows low.
	/// </summary>
	private void UpdateInfo()
	{
		float volume = PlayerPrefs.GetFloat("SoundVolume", 1.0f);
		if (volume >= 0.95f)
		{
			soundOffButton.SetSelected(false);
			soundLowButton.SetSelected(false);
			soundHighButton.SetSelected(true);
		}
		else if (volume >= 0.45f)
		{
			soundOffButton.SetSelected(false);
			soundLowButton.SetSelected(true);
			soundHighButton.SetSelected(false);
		}
		else {
			soundOffButton.SetSelected(true);
			soundLowButton.SetSelected(false);
			soundHighButton.SetSelected(false);
		}
		
		volume = PlayerPrefs.GetFloat("MusicVolume", 1.0f);
		if (volume >= 0.95f)
		{
			musicOffButton.SetSelected(false);
			musicLowButton.SetSelected(false);
			musicHighButton.SetSelected(true);
		}
		else if (volume >= 0.45f)
		{
			musicOffButton.SetSelected(false);
			musicLowButton.SetSelected(true);
			musicHighButton.SetSelected(false);
		}
		else {
			musicOffButton.SetSelected(true);
			musicLowButton.SetSelected(false);
			musicHighButton.SetSelected(false);
		}
	}
	
	/// <summary>
	/// Reached from the option buttons; whichOption picks the PlayerPrefs key and audio category,
	/// and optionValue is stored and applied as it is.
	/// </summary>
	private void OnOptionButtonClicked(GameObject go)
	{
		var item = go.GetComponent<OptionButton>();
		
		switch (item.whichOption)
		{
			case OptionButton.WhichOption.Sound:
				PlayerPrefs.SetFloat("SoundVolume", item.optionValue);
				AudioController.SetCategoryVolume("USER_SFX", item.optionValue);
				break;

			case OptionButton.WhichOption.Music:
				PlayerPrefs.SetFloat("MusicVolume", item.optionValue);
				AudioController.SetCategoryVolume("USER_MUSIC", item.optionValue);
				// The main menu music starts only when the new music volume is above zero and that
				// track isn't already playing.
				if (item.optionValue > 0.0f && !AudioController.IsPlaying("MainMenu"))
				{
					AudioController.PlayMusic("MainMenu");
				}
				break;
		}
		
		// PlayerPrefs.Save writes the change out at once; UpdateInfo then re-reads the stored
		// volumes to move the highlight.
		PlayerPrefs.Save();
		
		UpdateInfo();
	}
	
	// Visibility
	
	public static void Show()
	{
		instance.DoShow();
	}
	
	private void DoShow()
	{
		UpdateInfo();
		transition.TransitionToTarget("Show");
		isVisible = true;
		CalendarPanel.Tuck();
		StorePanel.Hide();
		// The news panel is sent off upward: (0, 1, 0) is scaled by screen height in
		// NewsPanel.DoHide.
		NewsPanel.Hide(new Vector3(0, 1, 0));
		CareerPanel.Hide();
		PlayerInfoPanel.Hide();
		AudioController.Play("UI_Panel", 1f, 0f, 0f);
	}
	
	public static void Hide()
	{
		instance.DoHide();
	}
	
	private void DoHide()
	{
		transition.TransitionToTarget("Hide");
		isVisible = false;
		CalendarPanel.Peek();
		StorePanel.Peek();
		NewsPanel.Show();
		CareerPanel.Peek();
		PlayerInfoPanel.Peek();
		AudioController.Play("UI_Panel", 1f, 0f, 0f);
	}
}
