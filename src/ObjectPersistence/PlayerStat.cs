/*
 * Stores a single raw stat value and provides static helpers shared by every stat class. The
 * helpers look up localized names, classify a stat type as raw or calculated, and list the raw
 * inputs a calculated stat reads. DisplayValue picks a number format by stat type, so ratios,
 * per-nine figures, innings and counts print differently.
 */
using System;
using System.Collections.Generic;

namespace ObjectPersistence {
public class PlayerStat : IPlayerStat
{
	private float _value = -1;
	private PlayerStatType _type;

	public PlayerStat(PlayerStatType type, float statValue)
	{
		_type = type;
		_value = statValue;
	}

	/// <summary>
	/// Without a value, -1 is stored, the same figure the field starts with.
	/// </summary>
	public PlayerStat(PlayerStatType type) : this(type, -1f) { }

	public PlayerStatType Type
	{
		get { return _type; }
	}

	public float Value
	{
		get { return _value; }
    set { _value = value; }
	}

	public static string GetDisplayName(PlayerStatType type, bool singular = false)
	{
		if (singular)
			return Language.Get("Stat_" + type.ToString() + "_Singular", "Terms");

		return Language.Get("Stat_" + type.ToString(), "Terms");
	}

	public static string GetShortName(PlayerStatType type)
	{
		return Language.Get("StatShort_" + type.ToString(), "Terms");
	}

	/// <summary>
	/// These six types are the ones computed by the dedicated classes (Average, Hits and so on)
	/// rather than stored directly.
	/// </summary>
	public static bool IsCalculatedStat(PlayerStatType type)
	{
		switch (type)
		{
			case PlayerStatType.FieldingChances:
			case PlayerStatType.FieldingPercentage:
			case PlayerStatType.RangeFactor:
			case PlayerStatType.EarnedRunsAllowed:
			case PlayerStatType.Average:
			case PlayerStatType.Hits:
				return true;
			default:
				return false;
		}

	}

	/// <summary>
	/// Returns the raw stats each calculated type reads; they match the GetStat calls in the
	/// matching classes. A raw type gets an empty list.
	/// </summary>
	public static List<PlayerStatType> CalculatedStatFromTypes(PlayerStatType type)
	{
		List<PlayerStatType> types = new List<PlayerStatType>();

		if (IsCalculatedStat(type))
		{
			switch (type)
			{
				case PlayerStatType.Runs:
					break;
				case PlayerStatType.Average:
					types.Add(PlayerStatType.Singles);
					types.Add(PlayerStatType.Doubles);
					types.Add(PlayerStatType.Triples);
					types.Add(PlayerStatType.HomeRuns);
					types.Add(PlayerStatType.AtBats);
					break;
				case PlayerStatType.FieldingChances:
					types.Add(PlayerStatType.PlayersPutOut);
					types.Add(PlayerStatType.FieldingAssists);
					types.Add(PlayerStatType.Errors);
					break;
				case PlayerStatType.FieldingPercentage:
					types.Add(PlayerStatType.PlayersPutOut);
					types.Add(PlayerStatType.FieldingAssists);
					types.Add(PlayerStatType.Errors);
					break;
				case PlayerStatType.RangeFactor:
					types.Add(PlayerStatType.PlayersPutOut);
					types.Add(PlayerStatType.FieldingAssists);
					types.Add(PlayerStatType.InningsFielded);
					break;
				case PlayerStatType.EarnedRunsAllowed:
					types.Add(PlayerStatType.EarnedRuns);
					types.Add(PlayerStatType.InningsPitched);
					break;
				case PlayerStatType.Hits:
					types.Add(PlayerStatType.Singles);
					types.Add(PlayerStatType.Doubles);
					types.Add(PlayerStatType.Triples);
					types.Add(PlayerStatType.HomeRuns);
					break;
			}
		}

		return types;
	}

	public static bool IsRawStat(PlayerStatType type)
	{
		return !IsCalculatedStat(type);
	}

	public string DisplayValue
	{
		get
		{
			// Branch order decides the format: ratios first with "#.000" (0.25 becomes ".250"),
			// then per-nine stats with "0.00" (4.5 becomes "4.50"), then other calculated stats
			// with default formatting.
			if (_type == PlayerStatType.Average || _type == PlayerStatType.FieldingPercentage)
				return _value.ToString("#.000");
			else if (_type == PlayerStatType.RangeFactor || _type == PlayerStatType.EarnedRunsAllowed)
				return _value.ToString("0.00");
			else if (IsCalculatedStat(_type))
				return _value.ToString();
      else if (_type == PlayerStatType.InningsFielded || _type == PlayerStatType.InningsPitched) {
        // Innings are floored before printing, so 6.67 innings prints as "6".
        return UnityEngine.Mathf.Floor(_value).ToString();
      }

			return _value.ToString();
		}
	}

	public string DisplayName
	{
		get	{ return GetDisplayName(_type);}
	}

	public string ShortName
	{
		get { return GetShortName(_type); }
	}
}
}
