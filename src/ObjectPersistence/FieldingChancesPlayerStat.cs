/*
 * Reports fielding chances as the sum of putouts, assists and errors, read live from the provider
 * on each access.
 */
using System;

namespace ObjectPersistence {
public class FieldingChancesPlayerStat : IPlayerStat
{
	private PlayerStatType _type;
	private IStatProvider _player;

	public FieldingChancesPlayerStat(PlayerStatType type, IStatProvider player)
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
			return _player.GetStat(PlayerStatType.PlayersPutOut).Value +
				_player.GetStat(PlayerStatType.FieldingAssists).Value +
				_player.GetStat(PlayerStatType.Errors).Value;
		}
	}

	public string DisplayValue
	{
		// Default float formatting, so a whole count such as 12 prints as "12" with no decimals.
		get { return Value.ToString(); }
	}

	public string DisplayName
	{
		get { return PlayerStat.GetDisplayName(_type); }
	}

	public string ShortName
	{
		get { return PlayerStat.GetShortName(_type); }
	}
}
}
