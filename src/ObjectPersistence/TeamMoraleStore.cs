/*
 * Looks up a win percentage for a game situation from XML rows. LoadFromDocument files each Morale
 * element under home or away batting, then under one of ten innings.
 * GetWinningPercentageByGameSituation normalizes the situation and searches that inning's rows,
 * relaxing base matching step by step when no exact row exists. A load must come before any query,
 * because Batting is null until then.
 */
using UnityEngine;
using System.Xml.Linq;
using System.Linq;
using System;
using System.Collections.Generic;
using System.Globalization;

namespace ObjectPersistence {
	public class TeamMoraleElement {
		public bool[] Bases { get; set; }
		
		public int Outs;
		public int ScoreDifference;
		public float WinPercentage;
	}

	public class InningMorale {
		public List<TeamMoraleElement> Elements = new List<TeamMoraleElement>();
	}

	public class BattingMorale {
		public InningMorale[] Inning;

		public BattingMorale() {
			// Slots 0 to 9 hold innings 1 to 10; an inning attribute outside 1 to 10 makes the
			// load throw IndexOutOfRangeException.
			Inning = new InningMorale[10];
			for (int i = 0; i < Inning.Length; i++) {
				Inning[i] = new InningMorale();
			}
		}
	}

	public class TeamMoraleStore
	{
		Dictionary<bool, BattingMorale> Batting;
		
		public TeamMoraleStore ()
		{ 
		}

		public void LoadFromTextAsset(TextAsset asset) {
			var document = XDocument.Parse(asset.text);
			LoadFromDocument(document);
		}

		public void LoadFromString(string text) {
			LoadFromDocument(XDocument.Parse(text));
		}

		public void LoadFromDocument(XDocument doc) {
			Batting = new Dictionary<bool, BattingMorale>();
			Batting[true] = new BattingMorale();
			Batting[false] = new BattingMorale();
			
			var elements = doc.Element("CYVERA").Element("MoraleElements").Elements("Morale").ToArray();
			
			foreach (var element in elements) {
				// "H" in any letter case means the home side; any other value is filed as away.
				var isHome = element.Attribute("batting").Value.ToUpper() == "H";
				var inning = attributeAsInt(element, "inning");
				
				Batting[isHome].Inning[inning-1].Elements.Add(CreateMoraleElement(element));
			}
		}
		
		private static float attributeAsFloat(XElement element, string attribute) {
			return Convert.ToSingle(element.Attribute(attribute).Value, CultureInfo.InvariantCulture);
		}
		
		private static int attributeAsInt(XElement element, string attribute) {
			return Convert.ToInt32(element.Attribute(attribute).Value);
		}

		public static TeamMoraleElement CreateMoraleElement(XElement element) {
			return new TeamMoraleElement {
				Outs = attributeAsInt(element, "outs"),
				ScoreDifference = attributeAsInt(element, "scoreDifference"),
				WinPercentage = attributeAsFloat(element, "winningPercentage"),
				Bases = new bool[] {
					element.Attribute("onFirst").Value.ToUpper() == "YES",
					element.Attribute("onSecond").Value.ToUpper() == "YES",
					element.Attribute("onThird").Value.ToUpper() == "YES"
				}
			};
		}

		public float GetWinningPercentageByGameSituation(bool homeclub, int outs, int inning, bool[] bases, int scoreDifference) {
			// Three or more outs roll over to the next inning with bases cleared; this writes into
			// the caller's bases array. Innings are clamped only from above, so inning 0 would
			// index slot -1.
			if (outs > 2) {
				outs = 0;
				inning++;
				bases[0] = false; bases[1] = false; bases[2] = false;
			}

			if (inning > 10) {
				inning = 10;
			}

			if (scoreDifference > 6) {
				scoreDifference = 6;
			} else if (scoreDifference < -6) {
				scoreDifference = -6;
			}

			var elements = Batting[homeclub].Inning[inning-1].Elements;

			float result = 0f;
			int count = 0;
			bool[] ignore = new bool[4];

			// Pass 0 requires all three bases to match and returns the first exact row. After each
			// pass with no match, ignore[i] is set, so pass 1 ignores first base, pass 2 also
			// ignores second, and pass 3 ignores all bases. On a relaxed pass, every matching row
			// is averaged. Example: with no exact row, two rows with 0.4 and 0.6 that differ only
			// on first base give 0.5. Outs and score difference must match on every pass.
			for (int i = 0; i < 4; i++) {
				foreach (var morale in elements) {
					var match = 
						(ignore[0] || bases[0] == morale.Bases[0]) && 
						(ignore[1] || bases[1] == morale.Bases[1]) &&
						(ignore[2] || bases[2] == morale.Bases[2]) &&
						morale.ScoreDifference == scoreDifference &&
						morale.Outs == outs;
					if (match) {
						if (!ignore[0]) {
							return morale.WinPercentage;
						}
						result += morale.WinPercentage;
						count += 1;
					}
				}
				
				ignore[i] = true;

				if (count > 0) {
					break;
				}
			}
			
			// No match at all, or matches whose percentages sum to zero, falls back to 0.01.
			if (count == 0f || result == 0f) {
				return 0.01f;
			}
			
			return result / count;
		}
	}
}
