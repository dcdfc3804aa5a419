using System;
using System.Collections.Generic;
using UnityEngine;

namespace ObjectPersistence {
/// <summary>
/// Keeps one stat object per stat type for a player, plus energy and form counts. It acts as the
/// IStatProvider the calculated stats read from.
/// </summary>
public class StatRecord : IStatProvider
{
	public int Energy;
	public int Form;

	private Dictionary<PlayerStatType, IPlayerStat> _stats = new Dictionary<PlayerStatType, IPlayerStat>();

  public Dictionary<PlayerStatType, IPlayerStat> Stats {
    get { return _stats; }
  }

	public void AddStat(IPlayerStat stat)
	{
		// The indexer overwrites an existing entry of the same type instead of throwing, so a
		// later stat replaces an earlier one.
		_stats[stat.Type] = stat;
	}

	public void AddStats(IEnumerable<IPlayerStat> stats)
	{
		foreach (IPlayerStat stat in stats)
		{
			this.AddStat(stat);
		}
	}

	public IPlayerStat GetStat(PlayerStatType type)
	{
		// A missing type is created with value 0 and kept, so reads never fail, and the calculated
		// stats' zero checks then return their fallbacks.
		if (!_stats.ContainsKey(type))
		{
			_stats.Add(type, new PlayerStat(type, 0));
		}

		return _stats[type];
	}
}
}
