/*
 * Wraps an iTween color tween as a serializable settings object: Run builds the shared TweenBase
 * hash, adds the target color and starts iTween.ColorTo on the given object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class ColorToTween : TweenBase
{
	[SerializeField]
	Color color = iTween.Defaults.color;

	public Color Color
	{
		get { return color; }
		set { color = value; }
	}
	
	protected override Hashtable GetTweenHash()
	{
		Hashtable hashTable = base.GetTweenHash();
		hashTable.Add("color", Color);
		
		return hashTable;
	}
	
	public override void Run(GameObject target)
	{
		iTween.ColorTo(target, GetTweenHash());
	}
	
	public override void Stop(GameObject target)
	{
		// Passes only the target, not TweenName, so the stop is not limited to this tween.
		iTween.Stop(target);
	}
	
	public override void Stop(GameObject target, bool includeChildren)
	{
		iTween.Stop(target, includeChildren);
	}
}
