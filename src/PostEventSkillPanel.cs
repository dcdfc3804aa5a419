/*
 * Shows the human player's skills after a training session as rows added one by one, and removes
 * them again on Hide.
 */
using System.Collections;
using UnityEngine;
using ObjectPersistence;

/// <summary>
/// Lists the human player's skills after training, one row at a time, old level to new level.
/// </summary>
public class PostEventSkillPanel : MonoBehaviour
{
	[SerializeField] private GameObject m_rowParent;
	[SerializeField] private GameObject m_rowPrefab;

	private static readonly float RowHeight = 30f;
	private static readonly float RowAnimTime = 0.2f;

	/// <summary>
	/// Coroutine: row i sits at y = -30i and a 0.2 s wait follows each row, so three skills give
	/// rows at 0, -30 and -60 over 0.6 s. oldSkills must hold no null entries; the array from
	/// TrainingStore.apply has one per SkillType.
	/// </summary>
	public IEnumerator Show(Skill[] oldSkills)
	{
		NGUITools.SetActive(gameObject, true);

		IPlayer player = CYVERAGameState.Instance.HumanPlayer;
		for (int i = 0; i < oldSkills.Length; ++i)
		{
			// Read live from the human player, so that player must be the one who trained.
			Skill newSkill = player.GetSkill(oldSkills[i].Type);
			GameObject row = NGUITools.AddChild(m_rowParent, m_rowPrefab);
			row.transform.localPosition = new Vector3(0f, -i * RowHeight, 0f);
			row.GetComponentInChildren<UILabel>().text = oldSkills[i].Type + " " + oldSkills[i].ToLevel() + " > " + newSkill.ToLevel();
			yield return new WaitForSeconds(RowAnimTime);
		}
	}

	public void Hide()
	{
		// Runs backwards because NGUITools.Destroy takes each child out of its parent at once,
		// which shrinks childCount.
		for (int i = m_rowParent.transform.childCount - 1; i >= 0; i--)
		{
			NGUITools.Destroy(m_rowParent.transform.GetChild(i).gameObject);
		}
		NGUITools.SetActive(gameObject, false);
	}
}
