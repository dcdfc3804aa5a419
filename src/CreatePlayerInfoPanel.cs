using UnityEngine;

/// <summary>
/// Name entry of the legacy team select screen; its create button finishes the player.
/// </summary>
public class CreatePlayerInfoPanel : MonoBehaviour
{
	[SerializeField] private UIInput firstNameInput;
	[SerializeField] private UIInput lastNameInput;

	public string FirstName
	{
		get { return firstNameInput.text; }
	}

	public string LastName
	{
		get { return lastNameInput.text; }
	}

	public void ResetCreation()
	{
		firstNameInput.text = string.Empty;
		lastNameInput.text = string.Empty;
	}

	private void OnCreateClicked()
	{
		// Does nothing until both names are given, as NewSelectTeam's CONFIRM.
		if (string.IsNullOrEmpty(FirstName) || string.IsNullOrEmpty(LastName))
		{
			return;
		}
		NGUITools.FindInParents<SelectTeam>(gameObject).CreatePlayer();
	}
}
