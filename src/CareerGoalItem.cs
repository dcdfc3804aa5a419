/*
 * SetInfo writes fixed text to the name, description and reward labels of one goal row.
 */
using UnityEngine;
using ObjectPersistence;

public class CareerGoalItem : MonoBehaviour
{

	[SerializeField]
	private UILabel nameLabel;

	[SerializeField]
	private UILabel descriptionLabel;
	
	[SerializeField]
	private UILabel rewardLabel;

	public void SetInfo(object goal)
	{
		nameLabel.text = "GOAL NAME";
		descriptionLabel.text = "The description of this goal.";
		rewardLabel.text = "(mlbuckicon) 500";
	}
	
	
}
