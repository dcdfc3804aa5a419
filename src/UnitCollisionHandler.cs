/*
 * Toggles its own GameObject through NGUITools and forwards trigger entries to the linked
 * UnitPlayer.
 */
using UnityEngine;

public class UnitCollisionHandler : MonoBehaviour {

	public UnitPlayer m_player;

	public void SetEnabled( bool bValue )
	{
		NGUITools.SetActive( this.gameObject, bValue );
	}

	void OnTriggerEnter(Collider other)
	{
		m_player.HandleTriggerEnter( other );
	}
}
