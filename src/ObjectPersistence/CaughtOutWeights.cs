using System;
using System.Collections.Generic;
using System.Xml.Linq;

namespace ObjectPersistence
{
	/// <summary>
	/// Relative weights of the three fielding results, in FieldResult order.
	/// </summary>
	public struct CaughtOutWeight : IWeight<CaughtOutWeight>
	{
		public float CaughtOut, Fielded, Error;

		public float Range() { return CaughtOut + Fielded + Error; }
		public float[] ToArray() { return new[] { CaughtOut, Fielded, Error }; }
		public CaughtOutWeight Add(CaughtOutWeight v) { return new CaughtOutWeight { CaughtOut = CaughtOut + v.CaughtOut, Fielded = Fielded + v.Fielded, Error = Error + v.Error }; }
		public CaughtOutWeight Subtract(CaughtOutWeight v) { return Add(v.Scale(-1f)); }
		public CaughtOutWeight Scale(float f) { return new CaughtOutWeight { CaughtOut = CaughtOut * f, Fielded = Fielded * f, Error = Error * f }; }

		public static CaughtOutWeight FromElement(XElement e)
		{
			return new CaughtOutWeight { CaughtOut = AtBatWeights.F(e, "caughtOut"), Fielded = AtBatWeights.F(e, "fielded"), Error = AtBatWeights.F(e, "error") };
		}
	}

	/// <summary>
	/// Fielding result of a ball in play: the hit's depth and kind, the fielder's skills and the
	/// batter's skills multiply. Only the batting micro game marks a grounder, so the NO rows serve
	/// every simulated ball in play. Layout:
	/// &lt;CYVERA&gt;&lt;ByHitDepth&gt;&lt;Weight depth="Infield" grounder="YES" caughtOut fielded error/&gt;
	/// &lt;ByFielderSkill|ByBatterSkill&gt;&lt;Weight skill level caughtOut fielded error/&gt;
	/// </summary>
	public class CaughtOutWeights
	{
		Dictionary<KeyValuePair<HitDepth, bool>, CaughtOutWeight> _depthWeights = new Dictionary<KeyValuePair<HitDepth, bool>, CaughtOutWeight>();
		SkillMatrix<CaughtOutWeight> _fielderWeights, _batterWeights;

		public void LoadFromString(string text)
		{
			XElement root = XDocument.Parse(text).Element("CYVERA");
			foreach (XElement e in root.Element("ByHitDepth").Elements("Weight"))
			{
				_depthWeights.Add(new KeyValuePair<HitDepth, bool>(
					(HitDepth)Enum.Parse(typeof(HitDepth), e.Attribute("depth").Value, true),
					e.Attribute("grounder").Value.ToUpper() == "YES"), CaughtOutWeight.FromElement(e));
			}
			_fielderWeights = AtBatWeights.Matrix(root.Element("ByFielderSkill"), CaughtOutWeight.FromElement);
			_batterWeights = AtBatWeights.Matrix(root.Element("ByBatterSkill"), CaughtOutWeight.FromElement);
		}

		/// <summary>
		/// A depth with no row counts as even; the buff helps the batter.
		/// </summary>
		public FieldResult? GetCaughtOutOutcome(IPlayer fielder, IPlayer batter, float fieldingMorale, float battingMorale, HitDepth? depth, bool isGrounder, float buff, Match match)
		{
			CaughtOutWeight byDepth;
			if (!depth.HasValue || !_depthWeights.TryGetValue(new KeyValuePair<HitDepth, bool>(depth.Value, isGrounder), out byDepth))
			{
				byDepth = new CaughtOutWeight { CaughtOut = 1f, Fielded = 1f, Error = 1f };
			}
			return (FieldResult)AtBatWeights.Draw(AtBatWeights.Multiply(
				byDepth.ToArray(),
				_fielderWeights.Evaluate(fielder, fieldingMorale, 0f, match).ToArray(),
				_batterWeights.Evaluate(batter, battingMorale, buff, match).ToArray()));
		}
	}
}
