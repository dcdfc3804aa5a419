/*
 * Computes range factor: putouts plus assists per nine innings fielded, read from the provider on
 * each access. It displays two decimals, or a dash when no innings were fielded.
 */
using System;

namespace ObjectPersistence {
public class RangeFactorPlayerStat : IPlayerStat
{
	
	private PlayerStatType _type;
	private IStatProvider _player;

	public RangeFactorPlayerStat(PlayerStatType type, IStatProvider player)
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
			float score = 0;
			float innings = _player.GetStat(PlayerStatType.InningsFielded).Value;
      
      // The near-zero check guards the division; it uses the same threshold as DisplayValue, so a
      // 0 here always shows as "--".
      if (innings < 0.0001f) {
        score = 0; //no Innings, not determinable
      } else {
        // Example: 12 putouts and 6 assists over 27 innings gives 9 × 18 / 27 = 6.0, displayed as
        // "6.00".
        score =  9 *
							(	_player.GetStat(PlayerStatType.PlayersPutOut).Value +
								_player.GetStat(PlayerStatType.FieldingAssists).Value) /
							innings;
      }

			return score;
		}
	}

	public string DisplayValue
	{
		get
		{
      if (_player.GetStat(PlayerStatType.InningsFielded).Value < 0.0001f)
        return "--";

      return Value.ToString("0.00");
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
