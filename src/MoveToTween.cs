/*
 * Holds serializable settings for an iTween move and turns them into the hash passed to
 * iTween.MoveTo, either toward one position or along a path of points. Run rebuilds the hash on
 * every call, so properties changed between runs apply to the next run.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
internal class MoveToTween : TweenBase
{
	[SerializeField]
	Vector3 position = Vector3.zero;

	[SerializeField]
	bool isLocal = true;

	[SerializeField]
	Vector3[] path;

	[SerializeField]
	bool moveToPath;

	public Vector3 Position
	{
		get { return position; }
		set { position = value; }
	}

	public Vector3[] Path
	{
		get { return path; }
		set { path = value; }
	}
	
	public bool IsLocal
	{
		get { return isLocal; }
		set { isLocal = value; }
	}
	
	public bool MoveToPath
	{
		get { return moveToPath; }
		set { moveToPath = value; }
	}
	
	protected override Hashtable GetTweenHash()
	{
		Hashtable hashTable = base.GetTweenHash();
		hashTable.Add("islocal", IsLocal);
		hashTable.Add("movetopath", MoveToPath);

		// A non-empty path replaces the position: a null or zero-length array sends Position
		// instead, so only one of the two keys is present.
		if(path != null && path.Length > 0)
		{
			hashTable.Add("path", Path);
		}
		else
		{
			hashTable.Add("position", Position);
		}

		return hashTable;
	}
	
	
	public override void Run(GameObject target)
	{
		iTween.MoveTo(target, GetTweenHash());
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
