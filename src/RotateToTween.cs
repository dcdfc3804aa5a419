/*
 * Serializable settings for an iTween rotation: Run merges the shared TweenBase keys with the
 * target rotation and the local flag, then starts iTween.RotateTo.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
internal class RotateToTween : TweenBase
{
	[SerializeField]
	Vector3 rotation = Vector3.zero;
	
	/// <summary>
	/// Unlike MoveToTween, the local flag defaults to false here.
	/// </summary>
	[SerializeField]
	bool isLocal = false;
	
	public Vector3 Rotation
	{
		get { return rotation; }
		set { rotation = value; }
	}
	
	public bool IsLocal
	{
		get { return isLocal; }
		set { isLocal = value; }
	}

	
	protected override Hashtable GetTweenHash()
	{
		Hashtable hashTable = base.GetTweenHash();
		hashTable.Add("islocal", IsLocal);
		hashTable.Add("rotation", Rotation);
		
		return hashTable;
	}
	
	
	public override void Run(GameObject target)
	{
		iTween.RotateTo(target, GetTweenHash());
	}
	
	public override void Stop(GameObject target)
	{
		iTween.Stop(target);
	}
	
	public override void Stop(GameObject target, bool includeChildren)
	{
		// Forwards includeChildren so tweens on child objects can be stopped as well.
		iTween.Stop(target, includeChildren);
	}
}
