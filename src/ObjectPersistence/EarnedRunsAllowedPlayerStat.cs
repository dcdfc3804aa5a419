/*
 * Derives earned run average from the provider's earned runs and innings pitched, scaled to nine
 * innings. It formats the result to two decimals, or a dash when no innings were pitched.
 */
using System;

namespace ObjectPersistence {
public class EarnedRunsAllowedPlayerStat : IPlayerStat
{
	private PlayerStatType _type;
	private IStatProvider _player;

	public EarnedRunsAllowedPlayerStat(PlayerStatType type, IStatProvider player)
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
			float value = 0;
			float earnedRuns = _player.GetStat(PlayerStatType.EarnedRuns).Value;
			float innings	 = _player.GetStat(PlayerStatType.InningsPitched).Value;

      if (innings < 0.0001f) {
        value = 9.99f; //no innings pitched, not determinable, assume worst score
      } else {
        // Example: 4 earned runs over 12 innings gives 36 / 12 = 3.0, displayed as "3.00".
        value = (earnedRuns * 9) / innings;
      }

			return value;
		}
	}

	public string DisplayValue
	{
		get
		{
      // The display checks innings itself, so the 9.99 fallback from Value is never shown; the
      // user sees "--" instead.
      if (_player.GetStat(PlayerStatType.InningsPitched).Value < 0.0001f)
        return "--";

      return Value.ToString("0.00");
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
