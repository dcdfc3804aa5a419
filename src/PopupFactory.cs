/*
 * A singleton factory that instantiates modal and label popup prefabs under the scene's UIRoot and
 * tracks live label popups so they can be closed together. Awake must run before any static Create
 * call, since each reads the instance set there. A label popup that expires without its own
 * callback runs DefaultExpirationFunction, which closes every tracked label popup and shows an
 * OK-only failure dialog in their place.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using ObjectPersistence;

public class PopupFactory : MonoBehaviour
{
	public GameObject modalPopupPrefab;
	public GameObject labelPopupPrefab;

	public static Vector2 DefaultSize = new Vector2(200f,200f);

	private static PopupFactory instance = null;

	private Transform popupParent;
	private List<LabelPopup> labelPopups = new List<LabelPopup>();

	[SerializeField]
	private UIRoot uiRoot;

	void Awake()
	{
		instance = this;

		// Without an Inspector reference, the first UIRoot found in the scene becomes the parent
		// for all popups.
		if (uiRoot == null)
		{
			uiRoot = FindObjectOfType(typeof(UIRoot)) as UIRoot;
			popupParent = uiRoot.transform;
		}
		else
		{
			popupParent = uiRoot.transform;
		}
	}

	public static PopupFactory Instance
	{
		get
		{
			return instance;
		}
	}

	public Transform PopupParent
	{
		get
		{
			return popupParent;
		}
	}

	public static void CloseAllLabelPopups()
	{
		foreach (var popup in instance.labelPopups)
		{
			popup.Close();
		}
		instance.labelPopups.Clear();
	}

	public static ModalPopup CreateModalPopup(string text, string caption, Vector2 size, PopupButtons buttons, UIWidget.Pivot pivot = UIWidget.Pivot.Center)
	{
		var go = (GameObject)Instantiate(Instance.modalPopupPrefab);
		var localPosition = go.transform.localPosition;
		// Assigning parent keeps the world position, so the prefab's local offset is restored
		// afterwards and the scale reset to one.
		go.transform.parent = Instance.PopupParent;
		go.transform.localPosition = localPosition;
		go.transform.localScale = Vector3.one;

		var popup = go.GetComponentInChildren<ModalPopup>();
		popup.Text = text;
		popup.Caption = caption;
		popup.Width = size.x;
		popup.Height = size.y;
		popup.textLabel.pivot = pivot;

		// intentionally evaluating against the scale of the first button, expecting it to be the widest
		var buttonWSize = popup.okButton.GetComponent<ButtonWrapper>().Size;
		switch (buttons)
		{
			case PopupButtons.OK:
				NGUITools.SetActive(popup.okButton.gameObject, true);
				buttonWSize.x *= 2f; // just for looks, if we switch prefabs to be the same width as the .66 buttons, change this to be 1x
				popup.okButton.GetComponent<ButtonWrapper>().Size = buttonWSize;
				NGUITools.SetActive(popup.cancelButton.gameObject, false);
				NGUITools.SetActive(popup.yesButton.gameObject, false);
				NGUITools.SetActive(popup.noButton.gameObject, false);
				break;
			case PopupButtons.OKCancel:
				NGUITools.SetActive(popup.okButton.gameObject, true);
				NGUITools.SetActive(popup.cancelButton.gameObject, true);
				NGUITools.SetActive(popup.yesButton.gameObject, false);
				NGUITools.SetActive(popup.noButton.gameObject, false);
				break;
			case PopupButtons.YesNo:
				NGUITools.SetActive(popup.okButton.gameObject, false);
				NGUITools.SetActive(popup.cancelButton.gameObject, false);
				NGUITools.SetActive(popup.yesButton.gameObject, true);
				NGUITools.SetActive(popup.noButton.gameObject, true);
				break;
			case PopupButtons.YesNoCancel:
                NGUITools.SetActive(popup.okButton.gameObject, false);
                buttonWSize.x *= 2f / 3f;
                popup.cancelButton.GetComponent<ButtonWrapper>().Size = buttonWSize;
                popup.yesButton.GetComponent<ButtonWrapper>().Size = buttonWSize;
                popup.noButton.GetComponent<ButtonWrapper>().Size = buttonWSize;
				NGUITools.SetActive(popup.cancelButton.gameObject, true);
				NGUITools.SetActive(popup.yesButton.gameObject, true);
				NGUITools.SetActive(popup.noButton.gameObject, true);
				break;
			default:
				break;
		}
		// Re-lays out the table after buttons were shown or hidden, so visible buttons close the
		// gaps.
		popup.buttonTable.Reposition();

		return popup;
	}

	public static void DefaultExpirationFunction(string expirationText)
	{
		CloseAllLabelPopups();
		var popup = PopupFactory.CreateModalPopup(expirationText, "Failure", new Vector2(200f, 200f),  PopupButtons.OK);
		AudioController.Play("UI_Error");
		// The dialog closes itself once any result is set.
		popup.StartCoroutine(popup.GetResult(result => {
			popup.Close();
		}));
	}



	public static LabelPopup CreateLabelPopup(string text, float expirationTime, string expirationText, Action<string> expirationCallback = null)
	{
		var go = (GameObject)Instantiate(Instance.labelPopupPrefab);
		var localPosition = go.transform.localPosition;
		go.transform.parent = Instance.PopupParent;
		go.transform.localPosition = localPosition;
		go.transform.localScale = Vector3.one;

		var popup = go.GetComponentInChildren<LabelPopup>();
		popup.Label = text;
		popup.ExpirationTime = expirationTime;
		popup.ExpirationText = expirationText;
		// Without a callback, expiry falls back to DefaultExpirationFunction, which shows
		// expirationText as the failure message.
		if (expirationCallback != null)
		{
			popup.ExpirationCallback = expirationCallback;
		}
		else
		{
			popup.ExpirationCallback = DefaultExpirationFunction;
		}
		// Tracked so CloseAllLabelPopups can reach it.
		instance.labelPopups.Add(popup);
		return popup;
	}
}
