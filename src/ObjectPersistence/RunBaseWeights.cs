/*
 * Picks how many bases, 0 to 4, a runner tries to take once a ball is fielded. LoadFromString
 * reads four XML tables once. GetRunBaseOutcome then looks up the ball-location and
 * runner-location rows and evaluates the two skill matrices for fielder and runner. It multiplies
 * the four five-way weight vectors element by element and draws one index in proportion to the
 * product. RunBaseWeight is the value type doing that arithmetic, and its sum sets the range of
 * the random draw. The tables must be loaded before any outcome is asked for, or the matrix fields
 * are still null.
 */
using UnityEngine;
using System;
using System.Linq;
using System.Xml.Linq;
using System.Collections.Generic;
using System.Globalization;

namespace ObjectPersistence {
	/// <summary>
	/// Relative weights for how many bases a runner tries to take, 0 to 4.
	/// </summary>
	public struct RunBaseWeight : IWeight<RunBaseWeight> {
		/// <summary>
		/// One weight per count of bases; only their ratios matter, since the draw runs over their
		/// sum.
		/// </summary>
		public float Base0, Base1, Base2, Base3, Base4;

		/// <summary>
		/// The total that bounds the draw; when every weight is 0 the draw is 0 and the first test
		/// 0 &lt;= 0 yields 0 bases.
		/// </summary>
		public float Range() {
			return Base0 + Base1 + Base2 + Base3 + Base4;
		}

		public float[] ToArray() {
			return new float[] { Base0, Base1, Base2, Base3, Base4 };
		}

		public RunBaseWeight Add(RunBaseWeight v) {
			return new RunBaseWeight { Base0 = Base0 + v.Base0, Base1 = Base1 + v.Base1, Base2 = Base2 + v.Base2, Base3 = Base3 + v.Base3, Base4 = Base4 + v.Base4 };
		}

		public RunBaseWeight Subtract(RunBaseWeight v) {
			// Element-wise difference, built as this plus v scaled by -1.
			return Add(v.Scale(-1f));
		}

		public RunBaseWeight Scale(float f) {
			return new RunBaseWeight { Base0 = Base0 * f, Base1 = Base1 * f, Base2 = Base2 * f, Base3 = Base3 * f, Base4 = Base4 * f };
		}

		/// <summary>
		/// Element-wise product, which is how the factors combine: a 0 in any factor rules that
		/// count out, e.g. (1,2,1,0,0) times (2,1,1,1,1) gives (2,2,1,0,0).
		/// </summary>
		public RunBaseWeight Multiply(RunBaseWeight v) {
			return new RunBaseWeight { Base0 = Base0 * v.Base0, Base1 = Base1 * v.Base1, Base2 = Base2 * v.Base2, Base3 = Base3 * v.Base3, Base4 = Base4 * v.Base4 };
		}

		/// <summary>
		/// All five attributes are required: a missing one makes Attribute return null and .Value
		/// throw. The invariant culture keeps "0.5" parsing the same under any device locale.
		/// </summary>
		public static RunBaseWeight FromElement(XElement elem) {
			return new RunBaseWeight {
				Base0 = Convert.ToSingle(elem.Attribute("base0").Value, CultureInfo.InvariantCulture),
				Base1 = Convert.ToSingle(elem.Attribute("base1").Value, CultureInfo.InvariantCulture),
				Base2 = Convert.ToSingle(elem.Attribute("base2").Value, CultureInfo.InvariantCulture),
				Base3 = Convert.ToSingle(elem.Attribute("base3").Value, CultureInfo.InvariantCulture),
				Base4 = Convert.ToSingle(elem.Attribute("base4").Value, CultureInfo.InvariantCulture)
			};
		}
	}

	/// <summary>
	/// The base-running decision when a ball is fielded, the sibling of StealAttemptWeightStore. The
	/// factors (ball location, runner location, fielder skills, runner skills) multiply, then one
	/// count of bases is drawn by weight. Layout:
	/// &lt;CYVERA&gt;&lt;ByBallLocation&gt;&lt;Weight location="DeepLeftOutfield" base0 base1 base2 base3 base4/&gt;
	/// &lt;ByRunnerLocation&gt;&lt;Weight runnerLocation="0..3" .../&gt; &lt;ByFielderSkill&gt; and
	/// &lt;ByRunnerSkill&gt;&lt;Weight skill="SPD" level="50" .../&gt;
	/// </summary>
	public class RunBaseWeights {
		Dictionary<BallLocation, RunBaseWeight> _ballLocationWeights = new Dictionary<BallLocation, RunBaseWeight>();
		Dictionary<int, RunBaseWeight> _runnerLocationWeights = new Dictionary<int, RunBaseWeight>();
		SkillMatrix<RunBaseWeight> _fielderWeights;
		SkillMatrix<RunBaseWeight> _runnerWeights;

		/// <summary>
		/// Dictionary.Add throws on a duplicate key and the two dictionaries are never cleared, so
		/// a second call on the same instance throws for any row already loaded. A missing section
		/// element gives null and a NullReferenceException.
		/// </summary>
		public void LoadFromString(string text) {
			XElement root = XDocument.Parse(text).Element("CYVERA");

			foreach (XElement elem in root.Element("ByBallLocation").Elements("Weight")) {
				// Location names must match BallLocation exactly, as this parse is case-sensitive.
				_ballLocationWeights.Add((BallLocation)Enum.Parse(typeof(BallLocation), elem.Attribute("location").Value), RunBaseWeight.FromElement(elem));
			}
			foreach (XElement elem in root.Element("ByRunnerLocation").Elements("Weight")) {
				_runnerLocationWeights.Add(Convert.ToInt32(elem.Attribute("runnerLocation").Value), RunBaseWeight.FromElement(elem));
			}
			_fielderWeights = ParseMatrix(root.Element("ByFielderSkill"));
			_runnerWeights = ParseMatrix(root.Element("ByRunnerSkill"));
		}

		static SkillMatrix<RunBaseWeight> ParseMatrix(XElement section) {
			var dict = new Dictionary<SkillLevel, RunBaseWeight>();
			// Skill names are upper-cased before parsing, so skill="spd" works; a repeated skill
			// and level pair throws.
			foreach (XElement elem in section.Elements("Weight")) {
				dict.Add(new SkillLevel {
					Skill = (SkillType)Enum.Parse(typeof(SkillType), elem.Attribute("skill").Value.ToUpper()),
					Level = Convert.ToInt32(elem.Attribute("level").Value)
				}, RunBaseWeight.FromElement(elem));
			}
			return new SkillMatrix<RunBaseWeight>(dict);
		}

		/// <summary>
		/// Returns the bases the runner on runnerLocation tries to take. The batting buff helps the
		/// runner and the catching buff the fielder.
		/// </summary>
		public int GetRunBaseOutcome(int inning, bool isBottom, int outs, int runDifference, BallLocation? location,
		                             IPlayer fielder, float fielderMorale, IPlayer runner, float runnerMorale, int runnerLocation,
		                             float batBuff, float catchBuff, bool debugLog, Match match) {
			// location must have a value and both keys must be loaded, or Value or the indexer
			// throws. Example: ball (1,2,1,0,0), runner place (1,1,1,1,1), fielder (1,1,1,1,1) and
			// runner skills (1,1,2,1,1) give total (1,2,2,0,0).
			RunBaseWeight total = _ballLocationWeights[location.Value]
				.Multiply(_runnerLocationWeights[runnerLocation])
				.Multiply(_fielderWeights.Evaluate(fielder, fielderMorale, catchBuff, match))
				.Multiply(_runnerWeights.Evaluate(runner, runnerMorale, batBuff, match));

			float[] weights = total.ToArray();
			// With that total the range is 5; a draw of 2.5 passes 0 bases (2.5 > 1, leaving 1.5)
			// and stops at 1 base (1.5 <= 2). A draw exactly on a boundary goes to the lower
			// count.
			float draw = UnityEngine.Random.Range(0f, total.Range());
			// Starts at the last count so a draw left over after the loop, as float rounding can
			// leave, still yields a value.
			int bases = weights.Length - 1;
			for (int i = 0; i < weights.Length; ++i) {
				if (draw <= weights[i]) {
					bases = i;
					break;
				}
				draw -= weights[i];
			}

			if (debugLog) {
				Debug.Log("Run base weights: " + string.Join(", ", weights.Select(w => w.ToString()).ToArray()) + " -> " + bases);
			}
			// Metrics are written only inside a match and when simulation metrics are switched on.
			if (match != null && DataManager.Instance.SimulationMetrics) {
				Metrics.Instance.PrintLineToFile(match, Metrics.Hash(
					Metric.RunBaseDecision, "1",
					Metric.RunBaseDecision_BallLocation, location.ToString(),
					Metric.RunBaseDecision_RunnerLocation, runnerLocation,
					Metric.RunBaseDecision_Total_0Base, total.Base0, Metric.RunBaseDecision_Total_1Base, total.Base1,
					Metric.RunBaseDecision_Total_2Base, total.Base2, Metric.RunBaseDecision_Total_3Base, total.Base3,
					Metric.RunBaseDecision_Total_4Base, total.Base4,
					Metric.RunBaseDecision_Result, bases));
			}
			return bases;
		}
	}
}
