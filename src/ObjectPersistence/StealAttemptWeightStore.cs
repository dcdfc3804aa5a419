/*
 * Picks a steal-attempt Outcome by multiplying weight pairs read from XML. Initialize fills lookup
 * tables keyed by inning, base and runner state, outs and score difference, plus skill matrices
 * for catcher and runner. GetStealAttemptOutcome fetches one pair per factor, multiplies them, and
 * draws a random point to choose between the two products. A load method must run before any
 * lookup, and only once per instance, because Dictionary.Add throws on a key it already holds.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using System;
using System.Text;
using System.IO;
using System.Globalization;

namespace ObjectPersistence {
	public class StealAttemptWeightStore {
		/// <summary>
		/// Innings are float keys: the top of inning n is n and the bottom is n + 0.5, so lookups
		/// are clamped to the range 1 through 10 for the top or 10.5 for the bottom.
		/// </summary>
		private static readonly float MIN_INNING = 1;
		private static readonly float MAX_TOP_INNING = 10;
		private static readonly float MAX_BOTTOM_INNING = 10.5f;
		
		/// <summary>
		/// Run differences beyond ±6 are looked up as ±6.
		/// </summary>
		private static readonly int MIN_RUN_DIFFERENCE = -6;
		private static readonly int MAX_RUN_DIFFERENCE = 6;
		
		private static readonly string POSITIVE_STR = "positive";
		private static readonly string NEGATIVE_STR = "negative";
		
		List<XElement> _byBaseStatus, _byInning, _byOuts, _byScoreDifference;
		
		Dictionary<float, BasicWeight> _inningWeights;
		Dictionary<BaseStatusAndRunnerLocation, BasicWeight> _baseStatusWeights;
		Dictionary<int, BasicWeight> _outsWeights;
		Dictionary<int, BasicWeight> _scoreDifferenceWeights;

		SkillMatrix<BasicWeight> _runnerWeights;
		SkillMatrix<BasicWeight> _catcherWeights;

		bool isDebugOn = false;
		
		public StealAttemptWeightStore(bool isDebugOn)
		{
			this.isDebugOn = isDebugOn;
			_inningWeights = new Dictionary<float, BasicWeight>();
			_outsWeights = new Dictionary<int, BasicWeight>();
			_scoreDifferenceWeights = new Dictionary<int, BasicWeight>();
			_baseStatusWeights = new Dictionary<BaseStatusAndRunnerLocation, BasicWeight>();
		}

		private void DebugLogIfEnabled(string str) {
			if (isDebugOn) {
				Debug.Log(str);
			}
		}

		private XDocument _stealAttemptData;
		
		/// <summary>
		/// Walks cumulative bands [0, v0], [v0, v0+v1], and so on, returning the first index whose
		/// band contains randomValue. A value on a shared edge goes to the lower index, and a value
		/// past every band returns the last index. Example: values {2, 3} and a draw of 2.5: band 0
		/// is [0, 2], which misses, and band 1 is [2, 5], which hits, so the result is 1. An empty
		/// array throws at the first read.
		/// </summary>
		private static int GetChoice(float randomValue, float[] allValues) {
			float lowerBound = 0;
			float upperBound = allValues[0];
			int toReturn = -1;
			int i = 0;
			
			while (toReturn == -1) {
				if (randomValue >= lowerBound && randomValue <= upperBound) {
					toReturn = i;
				}
				else {
					i++;
					
					if (i < allValues.Length) {
						lowerBound = upperBound;
						upperBound += allValues[i];
					}
					else {
						toReturn = allValues.Length - 1;
					}
				}
			}
			
			return toReturn;
		}
		
		public void LoadFromFile(string fileName) {
			var document = XDocument.Load(fileName);
			this.Initialize(document);
		}
		
		public void Initialize(XDocument stealAttemptData) {
			// Each Weight element needs inning, positive and negative attributes. Floats are
			// parsed with the invariant culture, so "0.5" reads the same in any locale, and a
			// repeated inning throws.
			var inningElements = (from inningElem in stealAttemptData.Element("CYVERA").Element("ByInning").Elements("Weight") select inningElem).ToList<XElement>();
			
			foreach (var inningElem in inningElements) {
				_inningWeights.Add(attributeAsFloat(inningElem, "inning"), 
				                   new BasicWeight {
					Positive = attributeAsFloat(inningElem, StealAttemptWeightStore.POSITIVE_STR), 
					Negative = attributeAsFloat(inningElem, StealAttemptWeightStore.NEGATIVE_STR)
				});
			}
			
			inningElements = null;
			
			var baseStatusElements = (from baseStatusElem in stealAttemptData.Element("CYVERA").Element("ByBaseStatus").Elements("Weight") select baseStatusElem).ToList<XElement>();
			
			foreach (var baseStatusElem in baseStatusElements) {
				// A base flag is true only when its attribute reads "yes" in any letter case; any
				// other text counts as false.
				_baseStatusWeights.Add(new BaseStatusAndRunnerLocation {
					RunnerLocation = int.Parse(baseStatusElem.Attribute("runnerLocation").Value),
					OnFirst = (baseStatusElem.Attribute("onFirst").Value.ToUpper() == "YES"),
					OnSecond = (baseStatusElem.Attribute("onSecond").Value.ToUpper() == "YES"),
					OnThird = (baseStatusElem.Attribute("onThird").Value.ToUpper() == "YES")
				}, new BasicWeight {
					Positive = attributeAsFloat(baseStatusElem, StealAttemptWeightStore.POSITIVE_STR),
					Negative = attributeAsFloat(baseStatusElem, StealAttemptWeightStore.NEGATIVE_STR),
				});
			}
			
			baseStatusElements = null;
			
			var outsElements = (from outsElem in stealAttemptData.Element("CYVERA").Element("ByOuts").Elements("Weight") select outsElem).ToList<XElement>();
			
			foreach (var outsElem in outsElements) {
				_outsWeights.Add(attributeAsInt(outsElem, "outs"),
				                 new BasicWeight {
					Positive = attributeAsFloat(outsElem, StealAttemptWeightStore.POSITIVE_STR), 
					Negative = attributeAsFloat(outsElem, StealAttemptWeightStore.NEGATIVE_STR)
				});
			}
			
			outsElements = null;
			
			var scoreDiffElements = (from scoreDiffElem in stealAttemptData.Element("CYVERA").Element("ByScoreDifference").Elements("Weight") select scoreDiffElem).ToList();
			
			foreach (var scoreDiffElem in scoreDiffElements) {
				_scoreDifferenceWeights.Add(attributeAsInt(scoreDiffElem, "scoreDifference"), new BasicWeight {
					Positive = attributeAsFloat(scoreDiffElem, StealAttemptWeightStore.POSITIVE_STR),
					Negative = attributeAsFloat(scoreDiffElem, StealAttemptWeightStore.NEGATIVE_STR) });
			}
			
			scoreDiffElements = null;

			// Reads skill and level rows from the named element into a SkillMatrix. The skill
			// attribute is upper-cased first, so it matches the all-caps SkillType names whatever
			// its case. An unknown name makes Enum.Parse throw.
			var parseMatrix = new Func<string, SkillMatrix<BasicWeight>>(
				(elementName) => {
					var dict = new Dictionary<SkillLevel,BasicWeight>();
					
					foreach (var elem in stealAttemptData.Element("CYVERA").Element(elementName).Elements("Weight")) {
						dict.Add(new SkillLevel {
							Skill = (SkillType) Enum.Parse(typeof(SkillType), elem.Attribute("skill").Value.ToUpper()),
							Level = attributeAsInt(elem, "level")
						}, new BasicWeight {
							Positive = attributeAsFloat(elem, POSITIVE_STR),
							Negative = attributeAsFloat(elem, NEGATIVE_STR)
						});
					}

					return new SkillMatrix<BasicWeight>(dict);
				}
			);

			_catcherWeights = parseMatrix("ByCatcherSkill");
			_runnerWeights = parseMatrix("ByRunnerSkill");
		}
		
		public void LoadFromString(string text) {
			var document = XDocument.Parse(text);
			this.Initialize(document);
		}
		
		public void LoadFromTextAsset(TextAsset asset) {
			var document = XDocument.Parse(asset.text);
			this.Initialize(document);
		}
		
		/// <summary>
		/// Reads the file in chunks of 10,240 characters and yields after each one, spreading a
		/// large file across frames. Parsing and Initialize happen in the final step, after the
		/// reader is closed, so the tables stay empty until the coroutine has run to completion.
		/// </summary>
		public IEnumerator LoadAsCoroutine(string pathToFile) {
			char[] buffer = new char[1024 * 10];
			StringBuilder fileText = new StringBuilder();
			var fileReader = new StreamReader(pathToFile);
			XDocument stealAttemptData;
			
			while (fileReader.Peek() > -1) {
				Array.Clear(buffer, 0, 1024*10);
				int charsRead = fileReader.Read(buffer, 0, 1024*10);
				fileText.Append(buffer, 0, charsRead);
				yield return null;
			}
			
			fileReader.Close();
			fileReader.Dispose();
			
			stealAttemptData = XDocument.Parse(fileText.ToString());
			
			fileText = null;
			
			this.Initialize(stealAttemptData);
		}
		
		/// <summary>
		/// Example: 0 becomes 1, 11 becomes 10, and 12.5 becomes 10.5 because its floor is below
		/// it. Values from 1 to 10 are used unchanged, so the XML needs a key for each one reached,
		/// such as 3.5, or the lookup throws KeyNotFoundException.
		/// </summary>
		public BasicWeight GetWeightByInning(float inning) {
			if (inning < StealAttemptWeightStore.MIN_INNING) {
				inning = StealAttemptWeightStore.MIN_INNING;
			}
			else if (inning > StealAttemptWeightStore.MAX_TOP_INNING) {
				if (Mathf.Floor(inning) < inning) {
					inning = StealAttemptWeightStore.MAX_BOTTOM_INNING;
				}
				else {
					inning = StealAttemptWeightStore.MAX_TOP_INNING;
				}
			}
			
			return _inningWeights[inning];
		}
		
		public BasicWeight GetWeightByBaseStatus(int runnerLocation, bool onFirst, bool onSecond, bool onThird) {
			return _baseStatusWeights[new BaseStatusAndRunnerLocation(runnerLocation, onFirst, onSecond, onThird)];
		}
		
		/// <summary>
		/// Outs are not clamped; each count passed in must have its own row.
		/// </summary>
		public BasicWeight GetWeightByOuts(int outs) {
			return _outsWeights[outs];
		}
		
		public BasicWeight GetWeightByScoreDifference(int runDifference) {
			if (runDifference < StealAttemptWeightStore.MIN_RUN_DIFFERENCE) {
				runDifference = StealAttemptWeightStore.MIN_RUN_DIFFERENCE;
			}
			else if (runDifference > StealAttemptWeightStore.MAX_RUN_DIFFERENCE) {
				runDifference = StealAttemptWeightStore.MAX_RUN_DIFFERENCE;
			}
			
			return _scoreDifferenceWeights[runDifference];
		}
		
		public BasicWeight GetWeightByRunnerSkill(IPlayer runner, float morale) {
			return this._runnerWeights.Evaluate(runner, morale);
		}
		
		public BasicWeight GetWeightByCatcherSkill(IPlayer catcher, float morale) {
			return this._catcherWeights.Evaluate(catcher, morale);
		}
		
		/// <summary>
		/// Multiplies six weight pairs, starting from (1, 1), then draws uniformly in [0, Positive
		/// + Negative]. GetChoice over {Positive, Negative} returns index 0 or 1, which is cast to
		/// Outcome. Example: products of 0.2 and 0.6 give a range of 0.8; a draw of 0.1 picks 0 and
		/// a draw of 0.5 picks 1, so index 0 comes up about a quarter of the time. Any zero factor
		/// removes its side entirely.
		/// </summary>
		public Outcome GetStealAttemptOutcome(int outs, int inning, bool isBottom, int runDifference,
		                                      IPlayer catcher, float catcherMorale, IPlayer runner, float runnerMorale, int runnerLocation, bool[] bases, Match match) {
			List<BasicWeight> allBWeights = new List<BasicWeight>(6);
			float magicInning;
			BasicWeight aggregatedWeight;
			Outcome toReturn;
			
			// Example: the bottom of the 7th becomes the inning key 7.5.
			magicInning = Convert.ToSingle(inning);
			
			if (isBottom) {
				magicInning += 0.5f;
			}
			
			allBWeights.Add(GetWeightByOuts(outs));
			allBWeights.Add(GetWeightByInning(magicInning));
			allBWeights.Add(GetWeightByScoreDifference(runDifference));
			allBWeights.Add(GetWeightByCatcherSkill(catcher, catcherMorale));
			allBWeights.Add(GetWeightByRunnerSkill(runner, runnerMorale));
			// bases must hold at least three entries, in the order first, second, third.
			allBWeights.Add(GetWeightByBaseStatus(runnerLocation, bases[0], bases[1], bases[2]));
			
			aggregatedWeight = new BasicWeight {
				Positive = 1.0f,
				Negative = 1.0f
			};
			
			foreach (BasicWeight weight in allBWeights) {
				aggregatedWeight.Positive *= weight.Positive;
				aggregatedWeight.Negative *= weight.Negative;
			}
			
			toReturn = (Outcome) GetChoice(UnityEngine.Random.Range(0, aggregatedWeight.Range()), aggregatedWeight.ToArray());
			
			DebugLogIfEnabled(aggregatedWeight.ToDebugString());
			DebugLogIfEnabled("Steal choice: " + toReturn.ToString());
			
			// Metrics are written only when a match is given and simulation metrics are enabled.
			// The per-player weights are fetched again through the skill lookups rather than taken
			// from the list.
			if (match != null && DataManager.Instance.SimulationMetrics) {
				Metrics.Instance.PrintLineToFile(match, Metrics.Hash(
					Metric.StealAttempt, "1",
					Metric.StealAttempt_Runner_Location, runnerLocation.ToString(),
					Metric.StealAttempt_Runner_SPD, runner.GetSkill(SkillType.SPD).ToLevel(),
					Metric.StealAttempt_Runner_SLD, runner.GetSkill(SkillType.SLD).ToLevel(),
					Metric.StealAttempt_Runner_STL, runner.GetSkill(SkillType.STL).ToLevel(),
					Metric.StealAttempt_Runner_FORM, runner.GetSkill(SkillType.FORM).Calculated(),
					Metric.StealAttempt_Runner_ENERGY, runner.GetSkill(SkillType.ENERGY).Calculated(),
					Metric.StealAttempt_Runner_YES, GetWeightByRunnerSkill(runner, runnerMorale).Positive,
					Metric.StealAttempt_Runner_NO, GetWeightByRunnerSkill(runner, runnerMorale).Negative,
					Metric.StealAttempt_Catcher_THR, catcher.GetSkill(SkillType.THR).ToLevel(),
					Metric.StealAttempt_Catcher_FORM, catcher.GetSkill(SkillType.FORM).Calculated(),
					Metric.StealAttempt_Catcher_ENERGY, catcher.GetSkill(SkillType.ENERGY).Calculated(),
					Metric.StealAttempt_Catcher_YES, GetWeightByCatcherSkill(catcher, catcherMorale).Positive,
					Metric.StealAttempt_Catcher_NO, GetWeightByCatcherSkill(catcher, catcherMorale).Negative,
					Metric.StealAttempt_Total_YES, aggregatedWeight.Positive,
					Metric.StealAttempt_Total_NO, aggregatedWeight.Negative,
					Metric.StealAttempt_Result, toReturn.ToString()));
			}

			return toReturn;
		}
		
		private static float attributeAsFloat(XElement element, string attribute) {
			return Convert.ToSingle(element.Attribute(attribute).Value, CultureInfo.InvariantCulture);
		}
		
		public static int attributeAsInt(XElement element, string attribute) {
			return Convert.ToInt32(element.Attribute(attribute).Value);
		}
		
		private static float calculateWeight(int level, int low, float lowValue, int high, float highValue) {
			if (low == high) {
				return lowValue;
			}
			
			float alpha = ((float)(level - low))/((float)(high - low));
			
			return ((highValue - lowValue) * alpha) + lowValue;
		}
	}
}
