/*
 * Holds the high and low bounds for one player stat at a role, optionally per league. League is
 * null when the position string carries no league token.
 */
using System;
using SmartFoxClientAPI.Data;

namespace ObjectPersistence
{
	public class StatRequirement
	{
		public StatRequirement(string league, PlayerRole role, PlayerStatType type, float highValue, float lowValue)
		{
			League = league;
			Role = role;
			Type = type;
			HighValue = highValue;
			LowValue = lowValue;
		}

		public string League { get; set; }
		public PlayerRole Role { get; set; }
		public PlayerStatType Type { get; set; }
		public float HighValue { get; set; }
		public float LowValue { get; set; }
	}
}
