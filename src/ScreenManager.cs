using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Lives in the Master scene for the whole session. Screens are scenes named after the screen,
/// loaded additively by screen group; each holds a root object of the same name carrying a
/// ScreenBase. One non-overlay screen is shown at a time, overlays stack on top of it.
/// </summary>
public class ScreenManager : MonoBehaviour
{
	public enum LoadMode
	{
		Replace,
		Additive
	}

	/// <summary>
	/// A shown screen and the arguments it was shown with, so it can be shown again the same way.
	/// </summary>
	public class ScreenData
	{
		public readonly string Name;
		public readonly object[] Args;

		public ScreenData(string name, object[] args)
		{
			Name = name;
			Args = args;
		}
	}

	[SerializeField] private string initialScreenGroup = "BootFlowScreenGroup";
	[SerializeField] private Camera uiCamera;
	[SerializeField] private GameObject loadingScreen;
	[SerializeField] private UITexture loadingScreenAd;
	[SerializeField] private GameObject inputBlocker;

	private static ScreenManager instance;
	private static bool isTestEnvironment;

	private Dictionary<string, ScreenBase> loadedScreens = new Dictionary<string, ScreenBase>();
	private ScreenData currentScreen;
	private bool blockInput;

	public static event Action<ScreenGroup> ScreenGroupLoaded;

	public static ScreenManager Instance { get { return instance; } }
	public static bool IsTestEnvironment { get { return isTestEnvironment; } }
	public static ScreenData PreviousScreen { get; set; }

	/// <summary>
	/// Density-independent size of the screen (Android dips: pixels at 160 dpi).
	/// </summary>
	public static float ScreenDipWidth { get { return Screen.width / DipScale; } }
	public static float ScreenDipHeight { get { return Screen.height / DipScale; } }
	private static float DipScale { get { return (Screen.dpi > 0) ? Screen.dpi / 160f : 1f; } }

	/// <summary>
	/// While set, the blocker in front of every screen swallows touches.
	/// </summary>
	public bool BlockInput
	{
		get { return blockInput; }
		set
		{
			blockInput = value;
			if (inputBlocker != null)
			{
				NGUITools.SetActive(inputBlocker, value);
			}
		}
	}

	void Awake()
	{
		instance = this;
		DontDestroyOnLoad(gameObject);
		if (loadingScreen != null)
		{
			NGUITools.SetActive(loadingScreen, false);
		}
		BlockInput = false;
	}

	void Start()
	{
		if (!isTestEnvironment && !string.IsNullOrEmpty(initialScreenGroup))
		{
			LoadScreenGroup(initialScreenGroup, LoadMode.Replace);
		}
	}

	/// <summary>
	/// Lets one screen scene run on its own: a bare manager that finds the screens already in the
	/// scene by name.
	/// </summary>
	public static void CreateTestEnvironment()
	{
		isTestEnvironment = true;
		new GameObject("ScreenManager").AddComponent<ScreenManager>();
	}

	public static void LoadScreenGroup(string groupName, LoadMode mode)
	{
		ScreenGroup group = Resources.Load(groupName, typeof(ScreenGroup)) as ScreenGroup;
		instance.StartCoroutine(instance.LoadScreenGroupCoroutine(group, mode));
	}

	private IEnumerator LoadScreenGroupCoroutine(ScreenGroup group, LoadMode mode)
	{
		if (mode == LoadMode.Replace)
		{
			foreach (ScreenBase screen in loadedScreens.Values)
			{
				NGUITools.SetActive(screen.gameObject, false);
				Destroy(screen.gameObject);
			}
			loadedScreens.Clear();
			currentScreen = null;
			PreviousScreen = null;
		}

		List<string> newScreens = new List<string>();
		foreach (string screenName in group.Screens)
		{
			if (!loadedScreens.ContainsKey(screenName))
			{
				newScreens.Add(screenName);
				Application.LoadLevelAdditive(screenName);
			}
		}

		// Additive loads finish at the end of the frame.
		yield return null;

		foreach (string screenName in newScreens)
		{
			ScreenBase screen = FindScreenInScene(screenName);
			if (screen == null)
			{
				Debug.LogError("Screen not found after loading: " + screenName);
				continue;
			}
			loadedScreens[screenName] = screen;
			screen.SetCamera(uiCamera);
		}

		// One frame active so every new screen runs Start (and its first resize) before it is
		// switched off.
		yield return null;

		foreach (string screenName in newScreens)
		{
			ScreenBase screen;
			if (loadedScreens.TryGetValue(screenName, out screen) && !screen.IsVisible)
			{
				NGUITools.SetActive(screen.gameObject, false);
			}
		}

		if (!string.IsNullOrEmpty(group.DefaultScreen))
		{
			ShowScreen(group.DefaultScreen);
		}

		if (ScreenGroupLoaded != null)
		{
			ScreenGroupLoaded(group);
		}
	}

	private static ScreenBase FindScreenInScene(string screenName)
	{
		ScreenBase[] screens = FindObjectsOfType(typeof(ScreenBase)) as ScreenBase[];
		foreach (ScreenBase screen in screens)
		{
			if (screen.gameObject.name == screenName)
			{
				return screen;
			}
		}
		return null;
	}

	/// <summary>
	/// Null when no screen of that name is loaded. A screen already in the scene (test
	/// environment) is registered on first use.
	/// </summary>
	public static ScreenBase GetLoadedScreen(string screenName)
	{
		ScreenBase screen;
		if (instance == null)
		{
			return null;
		}
		if (instance.loadedScreens.TryGetValue(screenName, out screen) && screen != null)
		{
			return screen;
		}

		screen = FindScreenInScene(screenName);
		if (screen != null)
		{
			instance.loadedScreens[screenName] = screen;
		}
		return screen;
	}

	/// <summary>
	/// Hides the current screen, remembers it as the previous one and shows the named screen with
	/// the arguments (none runs OnShow(), any runs OnShow(args)).
	/// </summary>
	public static void ShowScreen(string screenName, params object[] args)
	{
		ScreenBase screen = GetLoadedScreen(screenName);
		if (screen == null)
		{
			Debug.LogError("Screen not loaded: " + screenName);
			return;
		}

		ScreenData current = instance.currentScreen;
		if (current != null && current.Name != screenName)
		{
			PreviousScreen = current;
			ScreenBase currentScreen = GetLoadedScreen(current.Name);
			if (currentScreen != null)
			{
				currentScreen.Hide();
			}
		}

		instance.currentScreen = new ScreenData(screenName, args);
		screen.Show(args);
	}

	public static void ShowPreviousScreen()
	{
		if (PreviousScreen != null)
		{
			ShowScreen(PreviousScreen.Name, PreviousScreen.Args);
		}
	}

	/// <summary>
	/// Shows an overlay over the current screen; showing a visible overlay again reconfigures it.
	/// A missing overlay is ignored.
	/// </summary>
	public static void ShowOverlay(string screenName, params object[] args)
	{
		ScreenBase overlay = GetLoadedScreen(screenName);
		if (overlay != null)
		{
			overlay.Show(args);
		}
	}

	public static void HideOverlay(string screenName)
	{
		ScreenBase overlay = GetLoadedScreen(screenName);
		if (overlay != null)
		{
			overlay.Hide();
		}
	}

	/// <summary>
	/// Called when a screen finishes coming in (and when an overlay finishes leaving): once a full
	/// screen is in, the loading screen goes.
	/// </summary>
	public static void ScreenTransitionInComplete(ScreenBase screen)
	{
		if (!screen.IsOverlay && screen.IsVisible)
		{
			HideLoadingScreen();
		}
	}

	public static void ShowLoadingScreen()
	{
		if (instance.loadingScreen == null)
		{
			return;
		}
		NGUITools.SetActive(instance.loadingScreen, true);
		if (instance.loadingScreenAd != null && AdManager.Instance != null)
		{
			instance.loadingScreenAd.mainTexture = AdManager.Instance.GetLoadingScreenAd().m_texture;
		}
	}

	public static void HideLoadingScreen()
	{
		if (instance.loadingScreen != null)
		{
			NGUITools.SetActive(instance.loadingScreen, false);
		}
	}
}
