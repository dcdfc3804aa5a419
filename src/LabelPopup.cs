/*
 * Shows a short-lived text label with an optional spinning loading icon. Once its accumulated
 * active time passes ExpirationTime, it hands ExpirationText to ExpirationCallback and closes
 * itself. The popup factory fills these fields right after instantiation, after Awake has reset
 * them.
 */
using System;
using UnityEngine;
using ObjectPersistence;

public class LabelPopup : MonoBehaviour
{
	public UISprite loadingIcon;
	public UILabel label;
	private bool showLoadingIcon;
	public Action<string> ExpirationCallback;
	private float activeTime;
	private float loadingIconSpeed;

	public string ExpirationText { get; set; }
	public string Label
	{
		get
		{
			return label.text;
		}
		set
		{
			label.text = value;
			label.MakePixelPerfect();
		}
	}
	public float ExpirationTime { get; set; }
	public bool ShowLoadingIcon
	{
		get
		{
			return showLoadingIcon;
		}
		set
		{
			showLoadingIcon = value;
			NGUITools.SetActive(loadingIcon.gameObject, showLoadingIcon);
		}
	}

	public void Close()
	{
		gameObject.SetActive(false);
		Destroy(gameObject, 0.2f);
	}

	private void Awake()
	{
		activeTime = 0f;
		ExpirationTime = 0f;
		ShowLoadingIcon = true;
		loadingIconSpeed = -180f;
	}
	
	private void Update()
	{
		activeTime += Time.deltaTime;

		// Awake leaves ExpirationTime at 0, so a popup whose time is never set expires on its
		// first Update.
		if (activeTime > ExpirationTime)
		{
			if (ExpirationCallback != null)
			{
				ExpirationCallback(ExpirationText);
			}
			Close();
		}
		
		if (ShowLoadingIcon)
		{
			loadingIcon.transform.Rotate(0, 0, (Time.deltaTime * loadingIconSpeed));
		}
	}
	
}
