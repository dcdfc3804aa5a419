/*
 * Defines the shared settings the tween wrappers serialize and converts them into the Hashtable
 * that iTween methods take. Subclasses override GetTweenHash by calling this version first and
 * adding their own keys, then pass the result to an iTween call in Run. Each callback is described
 * by a TweenFunction naming a target object, a method name and an optional parameter object.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public abstract class TweenBase
{
	[SerializeField]
	string tweenName = string.Empty;

	[SerializeField]
	float time = iTween.Defaults.time;

	[SerializeField]
	float delay = iTween.Defaults.delay;

	[SerializeField]
	iTween.EaseType easeType = iTween.Defaults.easeType;

	[SerializeField]
	iTween.LoopType loopType = iTween.Defaults.loopType;

	[SerializeField]
	TweenFunction startFunction = null;

	[SerializeField]
	TweenFunction updateFunction = null;

	[SerializeField]
	TweenFunction completeFunction = null;

	[SerializeField]
	bool ignoreTimeScale = false;
	
	public string TweenName
	{
		get { return tweenName; }
		set { tweenName = value; }
	}
	
	public float Time
	{
		get { return time; }
		set { time = value; }
	}
	
	public float Delay
	{
		get { return delay; }
		set { delay = value; }
	}
	
	public iTween.EaseType EaseType
	{
		get { return easeType; }
		set { easeType = value; }
	}
	
	public iTween.LoopType LoopType
	{
		get { return loopType; }
		set { loopType = value; }
	}

	public TweenFunction StartFunction
	{
		get { return startFunction; }
		set { startFunction = value; }
	}

	public TweenFunction UpdateFunction
	{
		get { return updateFunction; }
		set { updateFunction = value; }
	}

	public TweenFunction CompleteFunction
	{
		get { return completeFunction; }
		set { completeFunction = value; }
	}
	public bool IgnoreTimeScale
	{
		get { return ignoreTimeScale; }
		set { ignoreTimeScale = value; }
	}
	
	protected virtual Hashtable GetTweenHash()
	{
		// Timing, easing, looping and time-scale keys are always present; the name is sent even
		// when it is the empty default.
		Hashtable hashTable = iTween.Hash("name", TweenName, "time", Time, "delay", Delay, "easetype", EaseType, "looptype", LoopType, "ignoretimescale", IgnoreTimeScale);

		// A callback is added only when it exists, has a target object and a non-empty method
		// name; otherwise all its keys are left out, so a half-filled TweenFunction is silently
		// ignored.
		if(StartFunction != null && StartFunction.TargetObject != null && string.IsNullOrEmpty(StartFunction.TargetFunctionName) == false )
		{
			hashTable.Add("onstarttarget", StartFunction.TargetObject);
			hashTable.Add("onstart", StartFunction.TargetFunctionName);

			// Parameters are optional and added only when set.
			if(StartFunction.TargetFunctionParams != null)
			{
				hashTable.Add("onstartparams", StartFunction.TargetFunctionParams);
			}
		}

		if(UpdateFunction != null && UpdateFunction.TargetObject != null && string.IsNullOrEmpty(UpdateFunction.TargetFunctionName) == false)
		{
			hashTable.Add("onupdatetarget", UpdateFunction.TargetObject);
			hashTable.Add("onupdate", UpdateFunction.TargetFunctionName);

			if(UpdateFunction.TargetFunctionParams != null)
			{
				hashTable.Add("onupdateparams", UpdateFunction.TargetFunctionParams);
			}
		}
		
		if(CompleteFunction != null && CompleteFunction.TargetObject != null && string.IsNullOrEmpty(CompleteFunction.TargetFunctionName) == false)
		{
			hashTable.Add("oncompletetarget", CompleteFunction.TargetObject);
			hashTable.Add("oncomplete", CompleteFunction.TargetFunctionName);
			
			if(CompleteFunction.TargetFunctionParams != null)
			{
				hashTable.Add("oncompleteparams", CompleteFunction.TargetFunctionParams);
			}
		}

		// Hashtable.Add throws on a duplicate key, so subclasses adding to this table must use
		// keys not already set here.
		return hashTable;
	}

	public abstract void Run(GameObject target);
	public abstract void Stop(GameObject target);
	public abstract void Stop(GameObject target, bool includeChildren);
}

/// <summary>
/// Names a method for iTween to call on a target object at a tween event, with an optional Unity
/// object passed as its argument.
/// </summary>
[System.Serializable]
public class TweenFunction
{
	[SerializeField]
	GameObject targetObject;

	[SerializeField]
	string targetFunctionName;

	[SerializeField]
	Object targetFunctionParams;

	public GameObject TargetObject
	{
		get { return targetObject; }
		set { targetObject = value; }
	}

	public string TargetFunctionName
	{
		get { return targetFunctionName; }
		set { targetFunctionName = value; }
	}

	public Object TargetFunctionParams
	{
		get { return targetFunctionParams; }
		set { targetFunctionParams = value; }
	}
}
