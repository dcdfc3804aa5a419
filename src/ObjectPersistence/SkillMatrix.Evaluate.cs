using System.Collections.Generic;

namespace ObjectPersistence {
	public partial class SkillMatrix<T> where T : IWeight<T>, new() {
		/// <summary>
		/// Sums, over every tabulated skill, the weight interpolated at the player's effective level
		/// (calculated level scaled by morale and 1+buff); levels outside the table take the end rows.
		/// </summary>
		public T Evaluate(IPlayer player, float morale, float buff, Match match) {
			T total = new T();
			foreach (var kv in skillMap) {
				List<LevelValue<T>> levels = kv.Value;
				Skill skill = player.GetSkill(kv.Key);
				int level = (int)(skill.valueToLevelFloat(skill.Calculated()) * morale * (1.0f + buff));
				LevelValue<T> low = levels[0], high = levels[levels.Count - 1];
				if (level <= low.Level) {
					high = low;
				}
				else if (level >= high.Level) {
					low = high;
				}
				else {
					for (int i = 1; i < levels.Count; i++) {
						if (levels[i].Level >= level) {
							low = levels[i - 1];
							high = levels[i];
							break;
						}
					}
				}
				total = total.Add(calculateWeight(level, low.Level, low.Value, high.Level, high.Value));
			}
			return total;
		}
	}
}
