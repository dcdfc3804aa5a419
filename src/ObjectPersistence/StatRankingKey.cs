using System;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;
using Type = System.Type;
using Nullable = System.Nullable;
using String = System.String;
using StringBuilder = System.Text.StringBuilder;
using Math = System.Math;
using Array = System.Array;
namespace ObjectPersistence
{
	/// <summary>
	/// Class to manage a per tier, per stat ranking key.  It can be used to build a key from information about the
	/// ranking to be queried or stored.
	/// </summary>
	public class StatRankingKey
	{
		public Tier Tier;
		public PlayerStatType Stat;
		public bool IsFirst;
		

		/// <summary>
		/// Gets a debug string of the values in this instance.
		/// </summary>
		public string ToDebugString()
		{
			return "[StatRankingKey(Tier: " + Tier + ", Stat: " + Stat + ", IsFirst: " + IsFirst + ")]";
		}

		/// <summary>
		/// Gets the integer hash for this structure.
		/// </summary>
		public override int GetHashCode()
		{
			// XOR lets different keys share a hash, for example Tier 2, Stat 3, IsFirst true gives
			// 2^3^1 = 0, but Equals still tells them apart. Fields are mutable, so a key changed
			// while stored in a dictionary is lost.
			return (int)Tier ^ (int)Stat ^ (IsFirst ? 1 : 0);
		}

		/// <summary>
		/// Determines whether this object is equal to another object of the same type.
		/// </summary>
		public override bool Equals(object obj)
		{
			// A non-key or null object becomes null here, which gives false.
			return Equals(obj as StatRankingKey);
		}

		/// <summary>
		/// Determines whether this object is equal to another object of the same type.
		/// </summary>
        public bool Equals(StatRankingKey obj)
		{
			return ((!ReferenceEquals(obj, null)) && (Tier == obj.Tier) && (Stat == obj.Stat) && (IsFirst == obj.IsFirst));
		}

		/// <summary>
		/// Determines whether objLeft is equal to objRight.
		/// </summary>
        public static bool operator ==(StatRankingKey objLeft, StatRankingKey objRight)
		{
			// ReferenceEquals avoids recursing into this operator. Two nulls compare equal, and a
			// null on one side only gives false.
			return (ReferenceEquals(objLeft, objRight) || (!ReferenceEquals(objLeft, null) && objLeft.Equals(objRight)));
		}

		/// <summary>
		/// Determines whether objLeft is not equal to objRight.
		/// </summary>
        public static bool operator !=(StatRankingKey objLeft, StatRankingKey objRight)
		{
			return (!(objLeft == objRight));
		}
	}
}
