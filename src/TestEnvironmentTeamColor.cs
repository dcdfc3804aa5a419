using UnityEngine;

/// <summary>
/// Put this on there scene and is sets us styles to the playe's team
/// </summary>
public class TestEnvironmentTeamColor : MonoBehaviour {
	/// <summary>
	/// Applies team styling once when the scene starts.
	/// </summary>
	void Start () 
	{
		TeamUI.UpdateUI();
	}
}
