using UnityEngine;
using System.Linq;
using ObjectPersistence;

/// <summary>
/// Created to cache image data for user interface.  Things like team logos and player uniforms/numbers.
/// Developer can decide when it's best to load these assets (which can cause performance hitches), and
/// when it makes sense to cache them.
/// </summary>
public class UiAssetCache : MonoBehaviour
{
	private static readonly string LogoSpriteName = "team_logo";

	private static UiAssetCache instance;

	/// <summary>
	/// The last UiAssetCache to wake replaces any earlier instance.
	/// </summary>
	void Awake()
	{
		instance = this;
	}

	private string cachedUniformName = string.Empty;
	private UniformTexture uniformSource;
	private Texture uniformTexture, numberTexture;

	/// <summary>
	/// -1 means no logo is cached yet, since it never matches a team Id the cache has stored.
	/// </summary>
	private int cachedTeamLogoId = -1;
	private Texture2D playerTeamLogo;

	/// <summary>
	/// Set only during CachePlayerUniformAsTeam so CachePlayerUniform builds another team's kit; it
	/// is cleared afterwards.
	/// </summary>
	private ITeam forceTeam;
	private bool forceTeamHome = true;

	/// <summary>
	/// Direct access to the cached player uniform source
	/// </summary>
	public static UniformTexture PlayerUniformSource
	{
		get
		{ 
			ValidateInstance();
			return instance.uniformSource;
		}
		set
		{
			ValidateInstance();
			instance.uniformSource = value;
		}
	}
	/// <summary>
	/// Direct access to the cached player uniform texture
	/// </summary>
	public static Texture PlayerUniformTexture
	{
		get
		{ 
			ValidateInstance();
			return instance.uniformTexture;
		}
		set
		{
			ValidateInstance();
			instance.uniformTexture = value;
		}
 	}
	/// <summary>
	/// Direct access to the cached player number texture
	/// </summary>
	public static Texture PlayerNumberTexture
	{
		get
		{ 
			ValidateInstance();
			return instance.numberTexture;
		}
		set
		{
			ValidateInstance();
			instance.numberTexture = value;
		}
	}
	/// <summary>
	/// Direct access to the cached player uniform name (used to prevent reloading)
	/// </summary>
	public static string CachedUniformName
	{
		get 
		{ 
			ValidateInstance();
			return instance.cachedUniformName; 
		}
		set
		{
			ValidateInstance();
			instance.cachedUniformName = value;
		}
	}
	/// <summary>
	/// Direct access to the team logo will load the logo, if it hasn't been loaded
	/// </summary>
	public static Texture2D PlayerTeamLogo
	{
		get
		{
			ValidateInstance();
			// Lazy load; it assumes HumanPlayer is not null whenever the game state exists.
			if (instance.playerTeamLogo == null && CYVERAGameState.Instance != null)
			{
				CachePlayerTeamLogo(CYVERAGameState.Instance.HumanPlayer.Team);
			}
			return instance.playerTeamLogo;
		}
	}

	/// <summary>
	/// Creates a hidden host object on demand so the static accessors work without a cache placed
	/// in the scene.
	/// </summary>
	private static void ValidateInstance()
	{
		if (instance == null)
		{
			var go = new GameObject("UiAssetCache");
			instance = go.AddComponent<UiAssetCache>();
		}
	}

	/// <summary>
	/// Loads the player team logo, given a specific team.  Used to load the 
	/// opponent's logo, rather than the player, for example.
	/// </summary>
	/// <param name="team">Team.</param>
	public static void CachePlayerTeamLogo(ITeam team)
	{
		ValidateInstance();

		// A logo is reused only when the same team is asked for again; otherwise the old one is
		// unloaded before loading the next.
		if (instance.playerTeamLogo != null)
		{
			if (instance.cachedTeamLogoId == team.Id)
				return;
			else
				Resources.UnloadAsset(instance.playerTeamLogo); // just in case Resources still has a reference to the texture
		}

		instance.cachedTeamLogoId = team.Id;
		instance.playerTeamLogo = LoadTeamLogo(team);
	}

	public static Texture2D LoadTeamLogo(ITeam team)
	{
		ValidateInstance();

		// pad four spaces 0 out to the left
		string path = string.Format("tl_{0:D4}", team.Id);
		var texture = (Texture2D)Resources.Load(path, typeof(Texture2D));

		// A missing logo returns null with only a warning, so callers must handle null.
		if (texture == null)
			Debug.LogWarning("Team logo not found: " + path + " (" + team.Name + " - " + team.TeamTier.ToString() + ")");
		return texture;
	}

	/// <summary>
	/// The forced team and home flag apply only for this one call; later calls fall back to the
	/// player's own team at home.
	/// </summary>
	public static void CachePlayerUniformAsTeam(ITeam team, bool home)
	{
		ValidateInstance();
		instance.forceTeam = team;
		instance.forceTeamHome = home;
		CachePlayerUniform();
		instance.forceTeam = null;
		instance.forceTeamHome = true;
	}

	public static void CachePlayerUniform()
	{
		ValidateInstance();
		// access through instance so that uses the default instantiation logic
		var player = CYVERAGameState.Instance.HumanPlayer;
		var team = player.Team;
		if (instance.forceTeam != null)
		{
			team = instance.forceTeam;
		}

		// CYVERA franchise teams use the "A" uniform folder, e.g. "A/<ShortName>-Home".
		var levelString = team.TeamTier.ToString();
		if (team.TeamTier == Tier.CYVERA)
		{
			levelString = "A";
		}
		var awayHome = "-Away";
		if (instance.forceTeamHome)
		{
			awayHome = "-Home";
		}
		var uniformString = levelString + "/" + team.TeamFranchise.MainTeam.ShortName + awayHome;

		// Skips reloading when the same uniform is already built, but the old number texture is
		// rebuilt whenever the uniform changes.
		if (PlayerUniformTexture)
		{
			if (CachedUniformName == uniformString)
			{
				return;
			}
			// delete the old asset, to make room
			Destroy(PlayerUniformTexture);
		}

		if (PlayerNumberTexture)
		{
			Destroy(PlayerNumberTexture);
		}


		// load the prefab uniform texture, delete once we get the number
		CachedUniformName = uniformString;
		PlayerUniformSource = (UniformTexture)Resources.Load(uniformString, typeof(UniformTexture));
		PlayerUniformTexture = PlayerUniformSource.CreateTexture(true, false);
		// Each digit of the player number becomes a decal index, e.g. number 27 gives 2 and 7.
		PlayerNumberTexture = PlayerUniformSource.CreateDecalTexture(player.Number.ToString().Select<char, int>(x => x - '0'), true, false);
	}
}
