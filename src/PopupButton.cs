/*
 * Carries the PopupResult a popup button stands for, chosen in the Inspector.
 */
using UnityEngine;
using ObjectPersistence;

public class PopupButton : MonoBehaviour
{
	[SerializeField]
	private PopupResult result;

	public PopupResult Result
	{
		get { return result; }
	}
}
