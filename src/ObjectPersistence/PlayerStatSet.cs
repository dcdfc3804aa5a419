using System.Collections.Generic;

namespace ObjectPersistence {
	public class PlayerStatSet {
		/// <summary>
		/// Both maps start empty; a stat type may appear in either.
		/// </summary>
		public Dictionary<PlayerStatType, IPlayerStat> StoredStats;	// Stats that we persist to storage
		public Dictionary<PlayerStatType, IPlayerStat> CalculatedStats;	// Stats that we calculate from the rest of the stats

		public PlayerStatSet()
		{
			StoredStats = new Dictionary<PlayerStatType, IPlayerStat>();
			CalculatedStats = new Dictionary<PlayerStatType, IPlayerStat>();
		}
	}
}
