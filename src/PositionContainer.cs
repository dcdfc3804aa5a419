/*
 * A clickable position entry: the Selected setter switches icon and backings, and a click raises
 * an event whose arguments carry positionId, which Role parses back to a PlayerRole.
 */
using System;
using UnityEngine;
using ObjectPersistence;

/// <summary>
/// One selectable position entry in the position picker; positionId is the PlayerRole name, and
/// clicks are reported through the event carrying that id.
/// </summary>
public class PositionContainer : MonoBehaviour
{
	/// <summary>
	/// Must be an exact PlayerRole name; Role parses it case-sensitively and throws on anything
	/// else.
	/// </summary>
	public string positionId;

	[SerializeField] private UILabel positionLabel;
	[SerializeField] private UISprite activatedIcon;
	[SerializeField] private UISlicedSprite normalBacking;
	[SerializeField] private UISlicedSprite selectedBacking;

	private bool isSelected;

	public event EventHandler<PositionContainerEventArgs> PositionContainerClickedEventHandler;

	public PlayerRole Role
	{
		get { return (PlayerRole)Enum.Parse(typeof(PlayerRole), positionId); }
	}

	public string PositionName
	{
		set { positionLabel.text = value; }
	}

	public bool Selected
	{
		get { return isSelected; }
		set
		{
			isSelected = value;
			// The icon and the selected backing follow the flag and the normal backing the
			// opposite, so one backing is shown at a time.
			NGUITools.SetActiveSelf(activatedIcon.gameObject, isSelected);
			NGUITools.SetActiveSelf(normalBacking.gameObject, !isSelected);
			NGUITools.SetActiveSelf(selectedBacking.gameObject, isSelected);
		}
	}

	/// <summary>
	/// NGUI sends OnClick to the clicked object; with no subscriber nothing happens.
	/// </summary>
	private void OnClick()
	{
		if (PositionContainerClickedEventHandler != null)
		{
			PositionContainerClickedEventHandler(this, new PositionContainerEventArgs(positionId));
		}
	}
}

public class PositionContainerEventArgs : EventArgs
{
	public PositionContainerEventArgs(string positionId)
	{
		PositionID = positionId;
	}

	public string PositionID { get; private set; }
}
