/*
 * Scrolls a block of credit names upward at a constant speed and hides it when the scroll ends.
 * AddName puts one label per name under the names panel, so it must be called before StartRolling,
 * which counts those children to get the block height. StartRolling resets the group to a fixed
 * start height, places the horizontal rule under the last name and runs a linear tween whose
 * length depends on that height. The tween calls OnRollingComplete on this object when it ends,
 * and that deactivates the group.
 */
using UnityEngine;

public class CreditsGroup : MonoBehaviour
{
	public UILabel m_GroupLabel;
	public GameObject m_HorizontalRule;
	public GameObject m_NamesPanel;
	public GameObject m_CreditsNamePrefab;

	/// <summary>
	/// Set only by StartRolling, so it and GroupBottomPos are zero-based until the group first
	/// rolls.
	/// </summary>
	private float m_groupHeight;
	private MoveToTween m_moveTween = new MoveToTween();
    /// <summary>
    /// Speed in local units per second; travel time is distance divided by this.
    /// </summary>
    private static readonly float m_creditRollSpeed = 35.0f;

	public Vector3 LocalPosition
	{
		get { return gameObject.transform.localPosition; }
	}

	public float GroupHeight
	{
		get { return m_groupHeight; }
	}

	public float GroupBottomPos
	{
		// Bottom edge is the top's local y minus the block height.
		get { return gameObject.transform.localPosition.y - m_groupHeight; }
	}

	public void AddName(string name)
	{
		var obj = NGUITools.AddChild(m_NamesPanel, m_CreditsNamePrefab);
		// Copies the prefab's scale onto the new child so every name label matches the prefab.
		obj.transform.localScale = m_CreditsNamePrefab.transform.localScale;
		obj.GetComponent<UILabel>().text = name;
	}

	public void StartRolling()
	{
		gameObject.SetActive(true);

		Vector3 currentPos = gameObject.transform.localPosition;
		currentPos.y = -125.0f;
		gameObject.transform.localPosition = currentPos;

		m_NamesPanel.GetComponent<UIGrid>().Reposition();
		int childCount = m_NamesPanel.transform.childCount;
		// Each name takes 23 units plus 15 extra; with 10 names this is -245, giving a height of
		// 245.
		float namesHeight = (childCount * (-23.0f) - 15.0f);
		m_groupHeight = namesHeight * (-1.0f);
		// Start y is -125 and end y is 150 + height, so the distance is height + 275; for 10 names
		// that is 520 units, or about 14.9 seconds at 35 per second.
		float travelDistance = m_groupHeight + 275.0f;


		float travelTime = travelDistance / m_creditRollSpeed;

		Vector3 nextPos = m_HorizontalRule.transform.localPosition;
		nextPos.y = namesHeight;
		m_HorizontalRule.transform.localPosition = nextPos;

		m_moveTween.Time = travelTime;
		
		Vector3 endPos = currentPos;
		endPos.y = 150.0f + m_groupHeight;
		m_moveTween.Position = endPos;
		m_moveTween.EaseType = iTween.EaseType.linear;
		// The tween calls these methods by name on this gameObject.
		m_moveTween.UpdateFunction = new TweenFunction() { TargetObject = gameObject, TargetFunctionName = "OnRollingUpdate" };
		m_moveTween.CompleteFunction = new TweenFunction() { TargetObject = gameObject, TargetFunctionName = "OnRollingComplete" };
		
		m_moveTween.Run(gameObject);
	}

	public void StopRolling()
	{
    }

    private void OnRollingUpdate()
    {
    }

	private void OnRollingComplete()
	{
		gameObject.SetActive(false);
	}
}
