/*
 * Computes batting average on each read as hits (singles, doubles, triples, home runs) over
 * at-bats from the provider, caching nothing. It shows a dash when there are no at-bats.
 */
using System;

namespace ObjectPersistence {
public class AveragePlayerStat : IPlayerStat
{
	private PlayerStatType _type;
	private IStatProvider _player;

	public AveragePlayerStat(PlayerStatType type, IStatProvider player)
	{
		this._player = player;
		this._type = type;
	}

	public PlayerStatType Type
	{
		get { return _type; }
	}

	public float Value
	{
		get
		{
      // The near-zero test keeps the division below from yielding infinity or NaN; with no at-bats
      // the value is 0.
      if (_player.GetStat(PlayerStatType.AtBats).Value < 0.0001f)
        return 0;

			return (_player.GetStat(PlayerStatType.Singles).Value + 
						  _player.GetStat(PlayerStatType.Doubles).Value + 
						  _player.GetStat(PlayerStatType.Triples).Value + 
						  _player.GetStat(PlayerStatType.HomeRuns).Value)
						  / _player.GetStat(PlayerStatType.AtBats).Value;
		}
	}

	public string DisplayValue
	{
		get
		{
      if (_player.GetStat(PlayerStatType.AtBats).Value < 0.0001f)
        return "--";

      // Example: 5 hits in 20 at-bats gives 0.25, shown as ".250" because the # drops the leading
      // zero.
      return Value.ToString("#.000");
		}
	}

	public string DisplayName
	{
		get	{ return PlayerStat.GetDisplayName(_type); }
	}

	public string ShortName
	{
		get { return PlayerStat.GetShortName(_type); }
	}
}
}
