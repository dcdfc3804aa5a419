/*
 * Derives total hits as singles plus doubles plus triples plus home runs, pulled from the provider
 * on every read.
 */
using System;

namespace ObjectPersistence {
public class HitsPlayerStat : IPlayerStat
{
	private PlayerStatType _type;
	private IStatProvider _player;

	public HitsPlayerStat(PlayerStatType type, IStatProvider player)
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
			return _player.GetStat(PlayerStatType.Singles).Value +
						 _player.GetStat(PlayerStatType.Doubles).Value +
						 _player.GetStat(PlayerStatType.Triples).Value +
						 _player.GetStat(PlayerStatType.HomeRuns).Value;
		}
	}

	public string DisplayValue
	{
		// Example: 3 singles and 2 home runs give 5, printed as "5".
		get { return Value.ToString(); }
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
