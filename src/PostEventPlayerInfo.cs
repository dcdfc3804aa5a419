using UnityEngine;
using ObjectPersistence;

/// <summary>
/// The human player's name, role and team on the legacy PostEvent screen.
/// </summary>
public class PostEventPlayerInfo : MonoBehaviour
{
	[SerializeField] private UILabel m_nameLabel;
	[SerializeField] private UILabel m_roleLabel;
	[SerializeField] private UILabel m_teamLabel;

	public void Show()
	{
		IPlayer player = CYVERAGameState.Instance.HumanPlayer;
		m_nameLabel.text = player.Name;
		m_roleLabel.text = player.Role.ToString();
		m_teamLabel.text = player.Team.Location + " " + player.Team.Name;
		NGUITools.SetActive(gameObject, true);
	}

	public void Hide()
	{
		NGUITools.SetActive(gameObject, false);
	}
}
