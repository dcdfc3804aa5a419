/*
 * On Android, releasing the back key opens a modal exit popup centred at the origin; a Yes result
 * only closes it, any other result quits.
 */
using UnityEngine;

public class AndroidEscape : MonoBehaviour
{
	// Update is called once per frame
	void Update ()
	{
		if (Application.platform == RuntimePlatform.Android && Input.GetKeyUp(KeyCode.Escape)) {
			ModalPopup popup = PopupFactory.CreateModalPopup("Would you like to exit CYVERA.com Franchise MVP?", 
				"QUIT", PopupFactory.DefaultSize, PopupButtons.YesNo, UIWidget.Pivot.Center);
			// The no button is labelled Quit and the yes button Cancel.
			ButtonWrapper quit = popup.noButton.GetComponent<ButtonWrapper> ();
			quit.Text = "Quit";
			ButtonWrapper cancel = popup.yesButton.GetComponent<ButtonWrapper> ();
			cancel.Text = "Cancel";
		
			float z = popup.transform.parent.localScale.z;
			// A parent z scale of 1 gives z = -100.
			z *= -100;
			popup.transform.position = new Vector3 (0, 0, z);
		
			StartCoroutine (popup.GetResult (result => {
				if (result == PopupResult.Yes) {
					popup.Close ();
				} 
				else {

					// Reached on any result other than Yes.
					popup.Close ();
					Application.Quit ();
				}
			}));
		}
	}
}
