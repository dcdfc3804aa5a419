/*
 * Runs the tab strip inside the player info panel. It slides in and out with Show and Hide,
 * remembers the active PlayerInfoTab across hides, and moves a selection marker under that tab.
 * Clicks and ActivateTab both clear the previous tab's highlight before activating the new one.
 * Clicks forward the tab name to PlayerInfoPanel, which switches the content.
 */
using UnityEngine;

public class PlayerInfoTabPanel : MonoBehaviour
{
    private TransitionTargets transition;

    [SerializeField] private PlayerInfoTab defaultActiveTab;
    private PlayerInfoTab activeTab;
    [SerializeField] private UISprite selectedSprite;

    private static PlayerInfoTabPanel instance = null;

    private void Awake()
    {
        instance = this;
        transition = GetComponent<TransitionTargets>();
    }

    private void Start() 
    {
        ResetPanel();
    }

    public static void ResetPanel()
    {
        instance.transition.ForceToTarget("Hide");
        if( null != instance.activeTab )
        {
            instance.activeTab.MakeInactive();
        }
        instance.activeTab = instance.defaultActiveTab;
        // The default tab is only remembered here, not highlighted; DoShow makes it active on the
        // next Show. OnTabClicked and DoActivateTab repeat this marker offset formula.
        instance.selectedSprite.transform.localPosition = new Vector3(instance.activeTab.transform.localPosition.x - 128, -64, 0);
    }

    public static void Show()
    {
        instance.DoShow();
    }

    private void DoShow()
    {
        transition.TransitionToTarget("Show");
        if( null != activeTab )
        {
            activeTab.MakeActive();
            PlayerInfoPanel.SelectInfoTab(activeTab.TabName);
        }
    }

    public static void Hide()
    {
        instance.DoHide();
    }

    private void DoHide()
    {
        transition.TransitionToTarget("Hide");
    }

    /// <summary>
    /// Receives the clicked tab's GameObject, which must carry a PlayerInfoTab, or MakeActive below
    /// throws.
    /// </summary>
    private void OnTabClicked(GameObject source)
    {

        PlayerInfoTab t = source.GetComponent<PlayerInfoTab>();
        if( null != activeTab )
        {
            activeTab.MakeInactive();
        }
        activeTab = t;
        activeTab.MakeActive();
        PlayerInfoPanel.SelectInfoTab(activeTab.TabName);

        selectedSprite.transform.localPosition = new Vector3(activeTab.transform.localPosition.x - 128, -64, 0);
    }

    public static void ActivateTab(string tabName)
    {
        instance.DoActivateTab(tabName);
    }

    private void DoActivateTab(string tabName)
    {
        // Searches inactive children too and stops at the first name match; no match leaves the
        // current tab as it is. It does not call SelectInfoTab, since that method is the one that
        // calls here.
        foreach (PlayerInfoTab tab in GetComponentsInChildren<PlayerInfoTab>(true))
        {
            if (tab.TabName == tabName)
            {
                if (null != activeTab)
                {
                    activeTab.MakeInactive();
                }

                activeTab = tab;
                activeTab.MakeActive();
                selectedSprite.transform.localPosition = new Vector3(activeTab.transform.localPosition.x - 128, -64, 0);
                return;
            }
        }
    }
}
