/*
 * Moves a notification panel between its Show and Hide transition targets through static calls on
 * the single instance set in Awake; Start forces it to Hide first.
 */
using UnityEngine;

public class NotificationPanel : MonoBehaviour {

	// Singleton reference
	private static NotificationPanel instance;
	private TransitionTargets transitions;
	
	// Use this for initialization
	void Awake () {
		instance = this;
		transitions = GetComponent<TransitionTargets>();
	}
	
	void Start () {
		transitions.ForceToTarget("Hide");
	}
	
	public static void Show()
	{
		instance.DoShow();
	}
	
	private void DoShow()
	{
		transitions.TransitionToTarget("Show");
	}
	
	public static void Hide()
	{
		instance.DoHide();
	}
	
	private void DoHide()
	{
		transitions.TransitionToTarget("Hide");
	}
}
