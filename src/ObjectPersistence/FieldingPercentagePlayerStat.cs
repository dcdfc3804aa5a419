/*
 * Computes fielding percentage as successful plays (putouts plus assists) over those plays plus
 * errors. It returns 0 and displays a dash when there are no successful plays.
 */
using System;

namespace ObjectPersistence {
public class FieldingPercentagePlayerStat : IPlayerStat
{
	private PlayerStatType _type;
	private IStatProvider _player;

	public FieldingPercentagePlayerStat(PlayerStatType type, IStatProvider player)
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
			float chances = _player.GetStat(PlayerStatType.PlayersPutOut).Value +
							        _player.GetStat(PlayerStatType.FieldingAssists).Value;

      // Testing only putouts plus assists also covers the zero denominator: if they are near zero
      // the method returns 0 even when errors are recorded.
      if (chances < 0.00001f)
        return 0f;
        
			// Example: 40 putouts and 8 assists with 2 errors gives 48 / 50 = 0.96.
			return chances / (chances + _player.GetStat(PlayerStatType.Errors).Value);
		}
	}

	public string DisplayValue
	{
		get
		{
		  // This repeats the chances sum from Value, so both checks must stay in step for the dash
		  // and the number to agree.
		  float chances = _player.GetStat(PlayerStatType.PlayersPutOut).Value +
									    _player.GetStat(PlayerStatType.FieldingAssists).Value;

      if (chances < 0.00001f)
        return "--";

      return Value.ToString("#.000");
		}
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
