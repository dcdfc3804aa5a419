/*
 * Credits a PlayHaven reward to the game state's in-game currency or MLBucks, then saves that
 * state.
 */
using UnityEngine;
using PlayHaven;
using ObjectPersistence;

public class PlayHavenReward : MonoBehaviour 
{
	void OnPlayHavenRewardGiven(Reward reward)
	{	
		if (reward.name == "coins")
			CYVERAGameState.Instance.InGameCurrency += reward.quantity;
		else if (reward.name == "mlbucks")
			CYVERAGameState.Instance.MLBucks += reward.quantity;
		// The save runs even when the reward name matches neither currency.
		CYVERAGameState.Instance.SaveAsThread (Application.persistentDataPath+"/CYVERAGameState.xml");
	}

}
