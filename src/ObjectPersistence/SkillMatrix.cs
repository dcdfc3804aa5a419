/*
 * Stores per-skill tables of level and weight points and blends between neighbouring levels by
 * linear interpolation. The constructor groups the input entries by skill and sorts each list by
 * ascending level. BasicWeight supplies the add, subtract and scale arithmetic that this
 * interpolation needs. The default-argument Evaluate forwards to an overload that takes a fourth
 * argument, passing null.
 */
using System;
using System.Collections.Generic;

namespace ObjectPersistence {
	public class SkillLevel {
		public SkillType Skill;
		public int Level;

		public SkillLevel() {

		}
	}

	public partial class SkillMatrix<T> where T : IWeight<T>, new() {
		Dictionary<SkillType, List<LevelValue<T>>> skillMap = new Dictionary<SkillType, List<LevelValue<T>>>();

		/// <summary>
		/// SkillLevel is a class without an Equals override here, so two entries with the same
		/// skill and level are distinct keys and both land in that skill's list.
		/// </summary>
		public SkillMatrix(Dictionary<SkillLevel, T> values) {
			foreach (var kv in values) {
				if (!skillMap.ContainsKey(kv.Key.Skill)) {
					skillMap.Add(kv.Key.Skill, new List<LevelValue<T>>());
				}
				skillMap[kv.Key.Skill].Add(new LevelValue<T>(kv.Key.Level, kv.Value));
			}

			foreach (var list in skillMap.Values) {
				list.Sort(
					(LevelValue<T> x, LevelValue<T> y) => {
						// Subtracting levels gives ascending order; this is fine for small level
						// numbers.
						return x.Level - y.Level;
					}
				);
			}
		}

		static T calculateWeight(int level, int low, T lowValue, int high, T highValue) {
			// Equal bounds return lowValue directly, which also avoids dividing by zero below.
			if (low == high) {
				return lowValue;
			}

			// Example: level 5 between low 4 (value A) and high 8 (value B) gives alpha 0.25, so
			// the result is A + 0.25 × (B − A).
			float alpha = ((float)(level - low))/((float)(high - low));
			return highValue.Subtract(lowValue).Scale(alpha).Add(lowValue);
		}
		
		public T Evaluate(IPlayer player, float morale = 1.0f, float buff = 0.0f) {
			return Evaluate(player, morale, buff, null);
		}
	}
	
	public struct BasicWeight : IWeight<BasicWeight> {
		public float Positive;
		public float Negative;
		
		/// <summary>
		/// The sum of both weights is the upper bound for the random draw that picks between them.
		/// </summary>
		public float Range() {
			return Positive+Negative;
		}
		
		public float[] ToArray() {
			return new float[] { Positive, Negative };
		}
		
		public string ToDebugString() {
			return "No steal: " + Negative + " - Steal: " + Positive;
		}
		
		public BasicWeight Add(BasicWeight value) {
			return new BasicWeight {
				Positive = Positive+value.Positive,
				Negative = Negative+value.Negative
			};
		}
		
		public BasicWeight Subtract(BasicWeight value) {
			return new BasicWeight {
				Positive = Positive-value.Positive,
				Negative = Negative-value.Negative
			};
		}
		
		public BasicWeight Scale(float value) {
			return new BasicWeight {
				Positive = Positive*value,
				Negative = Negative*value
			};
		}
	}
	
	public struct BaseStatus {
		public bool OnFirst, OnSecond, OnThird;

		public BaseStatus(bool onFirst, bool onSecond, bool onThird) {
			OnFirst = onFirst;
			OnSecond = onSecond;
			OnThird = onThird;
		}
	}
}
