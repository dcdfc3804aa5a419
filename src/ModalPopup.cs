/*
 * Displays a captioned message box whose result is a PopupResult set by the button click handlers.
 * Callers start GetResult as a coroutine and receive the result once it leaves None. Sizing goes
 * through the backing sprite's local scale, which also sets the text label's wrap width.
 */
using System;
using System.Collections;
using UnityEngine;
using ObjectPersistence;

public class ModalPopup : MonoBehaviour
{
	public UILabel captionLabel;
	public UILabel textLabel;
	public UISlicedSprite backing;
	public PopupButton okButton;
	public PopupButton cancelButton;
	public PopupButton yesButton;
	public PopupButton noButton;
	public UITablePositioned buttonTable;

	public event Action<PopupResult> PopupResultHandler;

	public string Caption
	{
		get
		{
			return captionLabel.text;
		}
		set
		{
			captionLabel.text = value;
			captionLabel.MakePixelPerfect();
		}
	}

	public string Text
	{
		get
		{
			return textLabel.text;
		}
		set 
		{ 
			textLabel.text = value; 
			// Wrap width follows the backing's scale, rounded, so a backing 200.4 wide wraps text
			// at 200.
			textLabel.lineWidth = Mathf.RoundToInt(backing.transform.localScale.x);
			textLabel.MakePixelPerfect();
		}
	}

	public float Width
	{
		get
		{
			return backing.transform.localScale.x;
		}
		set
		{
			backing.transform.localScale = new Vector3(value, backing.transform.localScale.y, backing.transform.localScale.z);
			textLabel.lineWidth = Mathf.RoundToInt(backing.transform.localScale.x);
			backing.MakePixelPerfect();
		}
	}

	public float Height
	{
		get { return backing.transform.localScale.y; }
		set { backing.transform.localScale = new Vector3(backing.transform.localScale.x, value, backing.transform.localScale.z); backing.MakePixelPerfect(); }
	}

	public PopupResult Result { get; set; }

	public IEnumerator GetResult(Action<PopupResult> callback)
	{
		// Polls once per frame, so if Result is never set the callback never runs; the coroutine
		// stops with the popup's object when Close destroys it.
		while (Result == PopupResult.None)
			yield return null;

		callback(Result);
	}

	public void Close()
	{
		gameObject.SetActive(false);
		Destroy(gameObject);
	}
	private void OnOKClicked()
	{
		Result = PopupResult.OK;
	}
	private void OnCancelClicked()
	{
		Result = PopupResult.Cancel;
	}
	private void OnYesClicked()
	{
		Result = PopupResult.Yes;
	}
	private void OnNoClicked()
	{
		Result = PopupResult.No;
	}
}
