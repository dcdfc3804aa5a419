/*
 * Shows a promotion or relegation popup for the human player's team and lets the player confirm,
 * decline or pay to stay. CheckForAndShow decides whether to open the screen and passes the target
 * tier, a direction and the return screen, plus the pre-item tier on the item-expiry path. OnShow
 * picks one of three setup methods, which apply the tier change at once, fill the labels and logo,
 * and bind the buttons to click handlers by name through FunctionName. The handlers settle the
 * tier and PromotionScore, and GoBackScreen marks the promotion confirmed and returns to the
 * stored screen.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObjectPersistence;

public class Promotion : ScreenBase
{
	#region Serialized Field

	[SerializeField]
	private UILabel m_headerLabel;

    [SerializeField]
	private UILabel m_bodyLabel;

    [SerializeField]
	private BoxButton m_button1;

    [SerializeField]
	private BoxButton m_button2;

    [SerializeField]
    private UISprite m_backing;

    [SerializeField]
    private UISprite[] m_spritesTeamColorSec;

    [SerializeField]
    private UITexture m_teamLogo;

    [SerializeField]
    private TweenScale m_logoTween;

    [SerializeField]
    private TweenRotation m_sunBurstTween;

    [SerializeField]
    private TweenAlpha m_sunBurstTween2;

    [SerializeField]
    private ParticleSystem m_behindLogoEmitter;

    [SerializeField]
    private ParticleSystem m_fireworksEmitter;

    [SerializeField]
    private ParticleSystem m_fireworksBurstEmitter;

	#endregion

	#region Variables

	private string				m_returnToScreen;
	private ObjectPersistence.Tier	m_tierBeforeItemDisabled;
	/// <summary>
	/// Indexed by the integer value of m_curTier when pricing a renegotiation, so it holds prices
	/// for tier values 0 to 3.
	/// </summary>
	private float[]				m_costToStayInTier = { 0.0f, 5.0f, 10.0f, 15.0f };

	private ObjectPersistence.Tier	m_curTier;
	private ObjectPersistence.Tier	m_newTier;
	private ObjectPersistence.ITeam		m_newTeam;

	/// <summary>
	/// X offset for button one in two-button layouts; single-button layouts centre it at zero
	/// instead and double its width.
	/// </summary>
	private float				m_button1XPos = -70.0f;
	[SerializeField]
	private Vector2				m_button1DefaultScale = new Vector2(140, 32);

	private bool				promotedViaItem;
	/// <summary>
	/// Cleared on every OnShow, set only when a promotion not gained through an item is accepted,
	/// and read in TransitionOutComplete.
	/// </summary>
	private bool				showRateMePopup;

	#endregion

	#region Static Methods

	/// <summary>
	/// Returns true only when it opened the screen. Once HasConfirmedPromotion is true, both
	/// branches fail and it returns false.
	/// </summary>
	public static bool CheckForAndShow( string returnToScreen )
	{
		// Item-expiry path: if the tier now differs from the tier the sim started in, the screen
		// opens with direction -1 and the start tier as the fourth argument.
		if (SimManager.Instance.SimToDateCancelReason == SimManager.eSimToDateCancelReason.PromotionItemExpired && !CYVERAGameState.Instance.HasConfirmedPromotion)
		{
			if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier != SimManager.Instance.SimStartTier )
			{
				ScreenManager.ShowScreen("Promotion", new object[] {
					CYVERAGameState.Instance.HumanPlayer.Team.TeamTier,
					-1,
					returnToScreen,
					SimManager.Instance.SimStartTier
				});
				return true;
			}
		}
		else if (!CYVERAGameState.Instance.HasConfirmedPromotion)
		{
			// Season cutoff: a team outside CYVERA gets no screen from month 9 on, while a CYVERA
			// team is still checked in month 9 and skipped from month 10.
			if (CYVERAGameState.Instance.HumanPlayer.Team.TeamTier != Tier.CYVERA
				&& CYVERAGameState.Instance.CurrentDate.Month >= 9)
				{
					return false;
				}

			if ( CYVERAGameState.Instance.HumanPlayer.Team.TeamTier == Tier.CYVERA
				&& CYVERAGameState.Instance.CurrentDate.Month >= 10)
				{
					return false;
			}

			// The initial value is replaced by the out argument of GetTransferDirection.
			Tier to = Tier.CYVERA;
			int direction = Promoter.Instance.GetTransferDirection(CYVERAGameState.Instance.HumanPlayer, out to);
			// A positive direction opens a promotion and a negative one a relegation; zero means
			// no move.
			if( direction != 0 )
			{
				ScreenManager.ShowScreen("Promotion", new object[]{
					to,
					direction,
					returnToScreen
				});
				return true;
			}
		}

		return false;
	}

	#endregion

	#region ScreenBase Overrides

	protected override void OnShow()
	{
		// With no arguments the screen shows as a relegation to the CYVERA tier, and A_Advanced as
		// the fourth value leaves m_curTier at the team's own tier.
		OnShow(Tier.CYVERA, -1, string.Empty, Tier.A_Advanced);
	}

	// arg0 == newTier
	// arg1 == direction
	// arg2 == returnToScreen
	// arg3 == m_tierBeforeItemDisabled
	protected override void OnShow( params object[] args )
	{
		showRateMePopup = false;

		// The casts need at least three arguments in the order Tier, boxed int and string. A
		// missing argument or a different boxed type throws.
		m_newTier = ( Tier )args[0];
		int direction = ( int )args[1];
		m_returnToScreen = ( string )args[2];
		m_tierBeforeItemDisabled = Tier.A_Advanced;
		if (args.Length > 3)
		{
			m_tierBeforeItemDisabled = ( Tier )args[3];
		}

		// Teams is indexed by the tier's integer value, which gives the franchise's team in the
		// target tier.
		m_newTeam = CYVERAGameState.Instance.HumanPlayer.Team.TeamFranchise.Teams[(int)m_newTier];

		m_curTier = CYVERAGameState.Instance.HumanPlayer.Team.TeamTier;
		// Example: if the fourth argument holds a tier greater than the team's current one and is
		// not CYVERA, that tier becomes m_curTier. Decline and renegotiate then restore it, and
		// its price is used.
		if (m_tierBeforeItemDisabled != Tier.CYVERA && m_tierBeforeItemDisabled > m_curTier)
		{
			// special case where the user got a promotion/relegation item
			m_curTier = m_tierBeforeItemDisabled;
		}

		// Clears effects left over from an earlier showing. TeamLogoTweenFinished and
		// SetupForDemotion turn them back on.
		m_behindLogoEmitter.Stop();
		m_fireworksEmitter.Stop();

		m_sunBurstTween.gameObject.SetActive(false);

		// The target tier already matches the team's tier on the item-expiry path, where direction
		// -1 shows a relegation. With direction 0 and a different tier, no setup runs and the
		// labels keep their earlier content.
		if (m_newTier == CYVERAGameState.Instance.HumanPlayer.Team.TeamTier)
		{
			// use item
			if (direction < 0)
			{
				SetupForDemotion();
			}
			else
			{
				SetUpForPromotionViaItem();
			}
		}
		else if( direction > 0 ) // Promotion
		{
			SetupForPromotion();
		}
		else if( direction < 0 ) // Demotion
		{
			SetupForDemotion();
		}
	}

    /// <summary>
    /// Stops and rewinds the sunburst tweens and particles, then asks for a rating only when
    /// showRateMePopup was set by accepting a promotion.
    /// </summary>
    public override void TransitionOutComplete()
    {
		base.TransitionOutComplete();
        m_sunBurstTween.enabled = false;
        m_sunBurstTween2.enabled = false;

        m_sunBurstTween.Reset();
        m_sunBurstTween2.Reset();
		
		m_behindLogoEmitter.Stop();
		m_fireworksEmitter.Stop();

		if (showRateMePopup)
		{
			string message = "We value your feedback. Please do us a favor and rate us on the Google Play Store!";
			RateMe.askToRate(CYVERAGameState.BundleID, "", message, "Yes", "Remind Me Later", "No");
		}
    }

	#endregion

    /// <summary>
    /// The tier is changed as soon as the popup shows, so Decline has to change it back. The logo
    /// resource name pads the team id to four digits, so id 42 loads "tl_0042".
    /// </summary>
    private void SetupForPromotion()
    {
		promotedViaItem = false;
        CYVERAGameState.Instance.ChangeTier(m_newTier);
        m_headerLabel.text = "PROMOTION";
        string format = "You have been promoted to the {0} {1}!";
        m_bodyLabel.text = string.Format(format, m_newTeam.Location, m_newTeam.Name);
        string resourceName = string.Format("tl_{0}", m_newTeam.Id.ToString("D4"));
        m_teamLogo.mainTexture = Resources.Load(resourceName, typeof(Texture2D)) as Texture2D;

        m_button1.gameObject.GetComponent<ButtonWrapper>().Text = "DECLINE";
        m_button1.FunctionName = "OnDeclinePromotionClicked";
        m_button2.gameObject.GetComponent<ButtonWrapper>().Text = "ACCEPT";
        m_button2.FunctionName = "OnAcceptPromotionClicked";

        // button one default setting for promotions and demotions w/ greater than one button
        m_button1.gameObject.transform.localPosition = new Vector3(m_button1XPos, 0.0f, 0.0f);
		m_button1.gameObject.GetComponent<ButtonWrapper>().Size = new Vector2(m_button1DefaultScale.x, m_button1DefaultScale.y);
        m_button2.gameObject.SetActive(true);

        AudioController.Play("UI_Promotion");

        m_logoTween.Reset();
        m_logoTween.enabled = true;
    }

    /// <summary>
    /// Also applies the new tier at once. If a promotion item expired, RENEGOTIATE is hidden, so
    /// the player can only accept. The sunburst is shown straight away, with no logo tween.
    /// </summary>
    private void SetupForDemotion()
    {
        CYVERAGameState.Instance.ChangeTier(m_newTier);
        m_headerLabel.text = "RELEGATION";
        string format = "You have been relegated to the {0} {1}.";
        m_bodyLabel.text = string.Format(format, m_newTeam.Location, m_newTeam.Name);
        string resourceName = string.Format("tl_{0}", m_newTeam.Id.ToString("D4"));
        m_teamLogo.mainTexture = Resources.Load(resourceName, typeof(Texture2D)) as Texture2D;

        m_button1.gameObject.GetComponent<ButtonWrapper>().Text = "OKAY";
        m_button1.FunctionName = "OnOkayDemotionClicked";

        // if we're not forcing the user to stay an extra game
        if (SimManager.Instance.SimToDateCancelReason != SimManager.eSimToDateCancelReason.PromotionItemExpired)
        {
            m_button2.gameObject.GetComponent<ButtonWrapper>().Text = "RENEG" + // Differentiating where the string splits for localization of shorted strings
                                                        "OTIATE";
            m_button2.FunctionName = "OnRenegotiateDemotionClicked";

            // button one default setting for promotions and demotions w/ greater than one button
            m_button1.gameObject.transform.localPosition = new Vector3(m_button1XPos, 0.0f, 0.0f);
			m_button1.gameObject.GetComponent<ButtonWrapper>().Size = new Vector2(m_button1DefaultScale.x, m_button1DefaultScale.y);
            m_button2.gameObject.SetActive(true);
        }
        else
        {
            // button 1 is shifted to the right for a single button popup
            m_button1.gameObject.transform.localPosition = Vector3.zero;
			// With the default 140 by 32 size, the single centred button becomes 280 by 32.
			m_button1.gameObject.GetComponent<ButtonWrapper>().Size = new Vector2(m_button1DefaultScale.x * 2, m_button1DefaultScale.y);
            m_button2.gameObject.SetActive(false);
        }

        m_sunBurstTween.gameObject.SetActive(true);
        AudioController.Play("UI_Relegation");
    }

	/// <summary>
	/// The team already sits in m_newTier here, so only a single OKAY button is shown and
	/// promotedViaItem is set.
	/// </summary>
	private void SetUpForPromotionViaItem()
	{
		promotedViaItem = true;
		CYVERAGameState.Instance.ChangeTier(m_newTier);
		m_headerLabel.text = "PROMOTION";

		string format = "Your agent has gotten you a promotion to the {0} {1}.";
		m_bodyLabel.text = string.Format(format, m_newTeam.Location, m_newTeam.Name);

		string resourceName = string.Format("tl_{0}", m_newTeam.Id.ToString("D4"));
		m_teamLogo.mainTexture = Resources.Load(resourceName, typeof(Texture2D)) as Texture2D;

        m_button1.gameObject.GetComponent<ButtonWrapper>().Text = "OKAY";
        m_button1.FunctionName = "OnOkayItemUsageClicked";

        m_button1.gameObject.transform.localPosition = Vector3.zero;
		m_button1.gameObject.GetComponent<ButtonWrapper>().Size = new Vector2(m_button1DefaultScale.x * 2, m_button1DefaultScale.y);
        m_button2.gameObject.SetActive(false);

		AudioController.Play("UI_Promotion");

		m_logoTween.Reset();
		m_logoTween.enabled = true;
	}

    /// <summary>
    /// Runs after the logo scale-in and starts the sunburst tweens and particle effects. The burst
    /// colour is read from the team's secondary colour at that moment.
    /// </summary>
    private void TeamLogoTweenFinished()
    {
        m_logoTween.enabled = false;
		m_sunBurstTween.gameObject.SetActive(true);
        m_sunBurstTween.enabled = true;
        m_sunBurstTween2.enabled = true;

		m_fireworksBurstEmitter.startColor = TeamUI.GetColor(TeamUI.ColorLookup.TeamSecondary);
		m_behindLogoEmitter.Play();
		m_fireworksEmitter.Play();
    }

    /// <summary>
    /// Reverts to m_curTier, which may be the pre-item tier, and sets the score to the demotion
    /// buffer.
    /// </summary>
    private void OnDeclinePromotionClicked()
    {
        CYVERAGameState.Instance.ChangeTier(m_curTier);
        CYVERAGameState.Instance.PromotionScore = Promoter.Instance.GetDemotionBuffer();

        Dictionary<string, string> eventParams = new Dictionary<string, string>()
        {
            {
				FlurryEvents.Player_Declined_Promotion_Tier, 
                m_curTier.ToString()
            }
        };
        FlurryEvents.LogEvent(FlurryEvents.Player_Declined_Promotion, eventParams, false);

        GoBackScreen();
    }

	/// <summary>
	/// Re-applies the new tier, caches the new logo and saves before logging. The rating prompt is
	/// armed only for promotions not gained through an item.
	/// </summary>
	private void OnAcceptPromotionClicked()
    {
        CYVERAGameState.Instance.ChangeTier(m_newTier);
        CYVERAGameState.Instance.PromotionScore = Promoter.Instance.GetPromotionBuffer();
		UiAssetCache.CachePlayerTeamLogo(CYVERAGameState.Instance.HumanPlayer.Team);
		SimManager.Instance.SaveState();

        Dictionary<string, string> eventParams = new Dictionary<string, string>()
        {
            {
                FlurryEvents.Player_Promotion_Date, 
                CYVERAGameState.Instance.CurrentDate.ToString()
            },
            {
                FlurryEvents.Player_Destination_League, 
                m_newTier.ToString()
            }
        };
        FlurryEvents.LogEvent(FlurryEvents.Player_Promoted, eventParams, false);

		if (!promotedViaItem)
		{
			showRateMePopup = true;
		}
        GoBackScreen();
    }
		
    private void OnOkayDemotionClicked()
    {
        CYVERAGameState.Instance.ChangeTier(m_newTier);

        // After an item expiry the PromotionScore is left unchanged, and only the tier change is
        // saved.
        if (SimManager.Instance.SimToDateCancelReason != SimManager.eSimToDateCancelReason.PromotionItemExpired)
        {
            CYVERAGameState.Instance.PromotionScore = Promoter.Instance.GetDemotionBuffer();
        }
		
        SimManager.Instance.SaveState();

        Dictionary<string, string> eventParams = new Dictionary<string, string>()
        {
            {
                FlurryEvents.Player_Demotion_Date, 
                CYVERAGameState.Instance.CurrentDate.ToString()
            },
            {
                FlurryEvents.Player_Destination_League, 
                m_newTier.ToString()
            }
        };
        FlurryEvents.LogEvent(FlurryEvents.Player_Demoted, eventParams, false);

        GoBackScreen();
    }
	
    /// <summary>
    /// The price comes from m_curTier, so a tier value of 2 costs 10.0 MLBucks. The screen closes
    /// only in the purchase callback, which restores m_curTier and sets the promotion buffer. The
    /// cancel callback is null, so cancelling leaves the popup open.
    /// </summary>
    private void OnRenegotiateDemotionClicked()
    {
        PurchasePopup.ShowBuy(
            new PurchasePopup.BasicPopupData("RENEG" + // Differentiating where the string splits for localization of shorter strings
                                        "OTIATE", "Pay an agent to renegotiate your stay on the current team?", new Cost(m_costToStayInTier[(int)m_curTier], CurrencyType.MLBucks, 0), "Renegotiate", "AFewMLBucks"),
            1,
            (System.Object purchased) =>
            {
                CYVERAGameState.Instance.ChangeTier(m_curTier);
                CYVERAGameState.Instance.PromotionScore = Promoter.Instance.GetPromotionBuffer();
                FlurryEvents.LogEvent(FlurryEvents.Player_Renegotiated, false);
                GoBackScreen();
            },
            null
        );

		// This reset runs as soon as the purchase popup opens, not after the purchase. m_curTier
		// was already derived, so this popup's price and callback are unaffected.
		m_tierBeforeItemDisabled = Tier.A_Advanced;
    }

	private void OnOkayItemUsageClicked()
	{
		// The tier was already applied before the screen opened, so this path only resets today's
		// game before returning.
		SimManager.Instance.ResetUserGameForToday();
        GoBackScreen();
	}

	private void GoBackScreen()
	{
		// The logo is cached again because the team's tier may have changed. Setting
		// HasConfirmedPromotion stops CheckForAndShow from reopening the screen while the flag
		// stays true.
		UiAssetCache.CachePlayerTeamLogo(CYVERAGameState.Instance.HumanPlayer.Team);
		CYVERAGameState.Instance.HasConfirmedPromotion = true;
		ScreenManager.ShowScreen(m_returnToScreen);
	}
}
