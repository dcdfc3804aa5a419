using UnityEngine;

/// <summary>
/// Player info tab of the career creation screen: first and last name entry. Each edit is applied
/// to the player at once and re-checks the CONFIRM button.
/// </summary>
public class STPlayerInfoPanel : MonoBehaviour
{
	[SerializeField] private UIInput firstNameInput;
	[SerializeField] private UIInput lastNameInput;

	private string shownFirstName;
	private string shownLastName;

	public string FirstName
	{
		get { return firstNameInput.text; }
	}

	public string LastName
	{
		get { return lastNameInput.text; }
	}

	void Start()
	{
		shownFirstName = FirstName;
		shownLastName = LastName;
	}

	void Update()
	{
		if (FirstName != shownFirstName || LastName != shownLastName)
		{
			shownFirstName = FirstName;
			shownLastName = LastName;

			NewSelectTeam selectTeam = NGUITools.FindInParents<NewSelectTeam>(gameObject);
			selectTeam.UpdatePlayer();
			selectTeam.ShowNavBar();
		}
	}
}
