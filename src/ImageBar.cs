/*
 * Manages a horizontal row of sprite bars spaced barSpacing apart, such as a meter. Callers can
 * set each bar's sprite, fill the row with full and empty sprites up to a count, and grow or
 * shrink the row, which creates or destroys sprite objects under this one.
 */
using UnityEngine;
using System;
using ObjectPersistence;
public class ImageBar : MonoBehaviour
{
	#region Serialized
	[SerializeField] UIAtlas atlas;
	[SerializeField] string baseSpriteName = "form_full";
    [SerializeField] float barSpacing = 13f;
	[SerializeField] UISprite[] bars = new UISprite[0];
	#endregion

	/// <summary>
	/// Index 3 gives Bar_03.
	/// </summary>
	static readonly string NameFormat = "Bar_{0:D2}";

	#region API
	public void SetBarSprite(int index, string spriteName)
	{
		// A null or empty name hides the bar instead of setting a sprite.
		if(String.IsNullOrEmpty(spriteName))
		{
			bars[index].gameObject.SetActive(false);
		}
		else
		{
			bars[index].gameObject.SetActive(true);
			bars[index].spriteName = spriteName;
			bars[index].MakePixelPerfect();
		}
	}

	public void FillBars(string fullSprite, string emptySprite, int numFull)
	{
		// numFull is clamped to 0..bars.Length; with 5 bars and numFull 3, bars 0 to 2 get the
		// full sprite and bars 3 and 4 the empty one.
		if(numFull < 0) numFull = 0;
		if(numFull > bars.Length) numFull = bars.Length;
		for(int i = 0; i < numFull; i++)
		{
			bars[i].spriteName = fullSprite;
		}
		for(int i = numFull; i < bars.Length; i++)
		{
			bars[i].spriteName = emptySprite;
		}
	}

	public int GetNumBars()
	{
		return bars.Length;
	}

	public void SetNumBars(int numBars)
	{
		int previousLength = bars.Length;
		// Growing adds new sprites at x = barSpacing * index. Shrinking destroys the extra bars'
		// objects before trimming the array, and an equal length changes nothing.
		if(bars.Length < numBars)
		{
			Array.Resize(ref bars, numBars);
			for(int i = previousLength; i < numBars; i++)
			{
				UISprite bar = NGUITools.AddSprite(gameObject, atlas, baseSpriteName);
				bar.name = string.Format(NameFormat, i);
				bar.transform.localPosition = new Vector3(barSpacing * i, 0, 0);
				bar.MakePixelPerfect();
				bars[i] = bar;
			}
		}
		else if(bars.Length > numBars)
		{
			for(int i = numBars; i < previousLength; i++)
			{
				NGUITools.DestroyImmediate(bars[i].gameObject);
			}
			Array.Resize(ref bars, numBars);
		}
	}

	public void Reposition()
	{
		for(int i = 0; i < bars.Length; i++)
		{
			bars[i].transform.localPosition = new Vector3(barSpacing * i, 0, 0);
		}
	}
	#endregion
}
