/*
 * Draws a player-position badge from a diamond, star, banner and label; the star's offset and the
 * label text both follow from the player role, and SetAlpha fades all four parts together.
 */
using UnityEngine;
using ObjectPersistence;

public class PositionIcon : MonoBehaviour {
	#region attributes
	[SerializeField]
	private UISprite diamond = null;
	[SerializeField]
	private UISprite star = null;
	[SerializeField]
	private UISprite banner = null;
	[SerializeField]
	private UILabel positionLabel = null;
	
	/// <summary>
	/// Indexed by the role's integer value, so the order must match the role enumeration.
	/// </summary>
	private Vector3[] starOffsets = { new Vector3(-7.5f, -8f, 0.0f),
									new Vector3(0.5f, -2.5f, 0.0f),
									new Vector3(0.5f, -9f, 0.0f),
									new Vector3(7.5f, -2.0f, 0.0f),
									new Vector3(2f, -0.5f, 0.0f),
									new Vector3(-6.5f, -2f, 0.0f),
									new Vector3(-2f, 0.5f, 0.0f),
									new Vector3(-8f, 4f, 0.0f),
									new Vector3(0.5f, 8f, 0.0f),
									new Vector3(8f, 4f, 0.0f),
									new Vector3(8.5f, -8f, 0.0f)
	};
	#endregion
	
	#region methods
	// Use this for initialization
	void Start () {
		
	}
	
	public void SetAlpha(float val)
	{
		diamond.alpha = val;
		star.alpha = val;
		banner.alpha = val;
		positionLabel.alpha = val;
	}
	
	public void SetUpPositionIcon(PlayerRole pos)
	{
		// A role beyond the offset table falls back to None for both the star offset and the
		// label.
		if ((int)pos >= starOffsets.Length)
			pos = PlayerRole.None;
		
		star.transform.localPosition = starOffsets[(int)pos];
		positionLabel.text = Constants.RoleToShortString(pos);
	}
	#endregion
}
