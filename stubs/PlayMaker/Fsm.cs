// Stands in for PlayMaker's Fsm (namespace HutongGames.PlayMaker): the graph behind a PlayMakerFSM; BroadcastEvent sends to every FSM.
using UnityEngine;

namespace HutongGames.PlayMaker
{
	public class Fsm
	{
		readonly PlayMakerFSM owner;
		public Fsm(PlayMakerFSM owner) { this.owner = owner; }
		public void BroadcastEvent(string fsmEventName, bool excludeSelf)
		{
			foreach (PlayMakerFSM f in Object.FindObjectsOfType(typeof(PlayMakerFSM)))
				if (!excludeSelf || f != owner) f.SendEvent(fsmEventName);
		}
	}
}
