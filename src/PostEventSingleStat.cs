using UnityEngine;

/// <summary>
/// One label and value row of the legacy PostEvent stats list (salary, minigame score, MVP).
/// </summary>
public class PostEventSingleStat : MonoBehaviour
{
	[SerializeField] private UILabel m_nameLabel;
	[SerializeField] private UILabel m_valueLabel;

	public static PostEventSingleStat Create(GameObject parent, GameObject prefab, string label, string value, int index)
	{
		GameObject row = NGUITools.AddChild(parent, prefab);
		row.transform.localPosition = new Vector3(0f, -index * PostEventSeasonStat.RowHeight, 0f);

		PostEventSingleStat stat = row.GetComponent<PostEventSingleStat>();
		stat.m_nameLabel.text = label;
		stat.m_valueLabel.text = value;
		return stat;
	}
}
