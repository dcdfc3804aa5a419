/*
 * Serializable settings for an iTween scale: Run adds the target scale to the shared TweenBase
 * keys and starts iTween.ScaleTo.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
internal class ScaleToTween : TweenBase
{
	/// <summary>
	/// Defaults to 0.01 on each axis, so an unconfigured tween shrinks the target to a hundredth of
	/// unit scale.
	/// </summary>
	[SerializeField]
	Vector3 scaleTo = new Vector3(0.01f, 0.01f, 0.01f);

	public Vector3 ScaleTo
	{
		get { return scaleTo; }
		set { scaleTo = value; }
	}
	
	protected override Hashtable GetTweenHash()
	{
		Hashtable hashTable = base.GetTweenHash();
		hashTable.Add("scale", ScaleTo);
		
		return hashTable;
	}
	
	public override void Run(GameObject target)
	{
		iTween.ScaleTo(target, GetTweenHash());
	}
	
	public override void Stop(GameObject target)
	{
		iTween.Stop(target);
	}
	
	public override void Stop(GameObject target, bool includeChildren)
	{
		iTween.Stop(target, includeChildren);
	}
}
