/*
 * Lets callers swap the icon, background and frame sprites by name. An empty icon name hides the
 * icon, and any other name shows it at pixel-perfect size. Enabling copies the frame's team color
 * into its color tween's end color.
 */
using UnityEngine;

public class IconButton : MonoBehaviour {
	[SerializeField] UISprite background;
	[SerializeField] UISprite icon;
	[SerializeField] UISprite frame;

	public string IconName {
		get { return icon.spriteName; }
		set {
			icon.spriteName = value;
			if (string.IsNullOrEmpty(value)) {
				icon.gameObject.SetActive(false);
			} else {
				icon.gameObject.SetActive(true);
				icon.MakePixelPerfect();
			}
		}
	}

	public string IconBackground {
		get { return background.spriteName; }
		set { background.spriteName = value; }
	}

	public string IconFrame {
		get { return frame.spriteName; }
		set { frame.spriteName = value; }
	}

	void OnEnable () {
		UpdateTeamColor();
	}

	public void UpdateTeamColor() {
		TeamColorWidget teamColor = frame.GetComponent<TeamColorWidget>();
		TweenColor tween = frame.GetComponent<TweenColor>();
		tween.to = TeamUI.GetColor(teamColor.colorLookup);
	}
}
