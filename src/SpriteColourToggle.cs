/*
 * Switches the attached UISprite between two inspector colours. RequireComponent ensures that
 * Awake finds the sprite.
 */
using UnityEngine;

[RequireComponent(typeof(UISprite))]
public class SpriteColourToggle : MonoBehaviour {
	
	private UISprite item;
		
	/// <summary>
	/// Both colours default to opaque white, so toggling changes nothing until one is set in the
	/// inspector.
	/// </summary>
	[SerializeField]
	private Color32 selectedColour = new Color32(255, 255, 255, 255);
	
	[SerializeField]
	private Color32 defaultColour = new Color32(255, 255, 255, 255);

	void Awake()
	{
		item = GetComponent<UISprite>();
	}
	
	public void SetToSelectedColour()
	{
		item.color = selectedColour;
	}
	
	public void SetToDefaultColour()
	{
		item.color = defaultColour;
	}
}
