using UnityEngine;
using ObjectPersistence;

/// <summary>
/// One stat row of the legacy PostEvent stats list: the game value and the season value.
/// </summary>
public class PostEventSeasonStat : MonoBehaviour
{
	[SerializeField] private UILabel m_nameLabel;
	[SerializeField] private UILabel m_gameLabel;
	[SerializeField] private UILabel m_seasonLabel;

	public static readonly float RowHeight = 30f;

	public static PostEventSeasonStat Create(GameObject parent, GameObject prefab, IPlayerStat game, IPlayerStat season, int index)
	{
		GameObject row = NGUITools.AddChild(parent, prefab);
		row.transform.localPosition = new Vector3(0f, -index * RowHeight, 0f);

		PostEventSeasonStat stat = row.GetComponent<PostEventSeasonStat>();
		stat.m_nameLabel.text = game.DisplayName;
		stat.m_gameLabel.text = game.DisplayValue;
		stat.m_seasonLabel.text = season.DisplayValue;
		return stat;
	}
}
