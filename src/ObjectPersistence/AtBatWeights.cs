using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Xml.Linq;

namespace ObjectPersistence
{
	/// <summary>
	/// At-bat outcome, hit depth and hit direction tables. Skill tables of the players involved
	/// multiply, then one outcome is drawn by weight. Layout:
	/// &lt;CYVERA&gt;&lt;AtBat&gt;&lt;ByBatterSkill|ByPitcherSkill|ByCatcherSkill&gt;&lt;Weight skill level out walk hitBall hitByPitch wildPitch/&gt;
	/// &lt;HitDepth&gt;&lt;ByBatterSkill&gt;&lt;Weight skill level bunt infield outfield deepOutfield homeRun popFly/&gt;
	/// &lt;HitDirection&gt;&lt;Weight pitcher="Right" batter="Left" farLeft left center right farRight/&gt;
	/// </summary>
	public class AtBatWeights
	{
		SkillMatrix<AtBatWeight> _batterWeights, _pitcherWeights, _catcherWeights;
		SkillMatrix<HitDepthWeight> _depthWeights;
		Dictionary<HandednessOfPlayers, HitDirectionWeight> _directionWeights = new Dictionary<HandednessOfPlayers, HitDirectionWeight>();

		public void LoadFromString(string text)
		{
			XElement root = XDocument.Parse(text).Element("CYVERA");
			XElement atBat = root.Element("AtBat");
			Func<XElement, AtBatWeight> atBatWeight = e => new AtBatWeight {
				Out = F(e, "out"), Walk = F(e, "walk"), HitBall = F(e, "hitBall"), HitByPitch = F(e, "hitByPitch"), WildPitch = F(e, "wildPitch")
			};
			_batterWeights = Matrix(atBat.Element("ByBatterSkill"), atBatWeight);
			_pitcherWeights = Matrix(atBat.Element("ByPitcherSkill"), atBatWeight);
			_catcherWeights = Matrix(atBat.Element("ByCatcherSkill"), atBatWeight);
			_depthWeights = Matrix(root.Element("HitDepth").Element("ByBatterSkill"), e => new HitDepthWeight {
				Bunt = F(e, "bunt"), Infield = F(e, "infield"), Outfield = F(e, "outfield"),
				DeepOutfield = F(e, "deepOutfield"), HomeRun = F(e, "homeRun"), PopFly = F(e, "popFly")
			});
			foreach (XElement e in root.Element("HitDirection").Elements("Weight"))
			{
				_directionWeights.Add(new HandednessOfPlayers(
					(Handedness)Enum.Parse(typeof(Handedness), e.Attribute("pitcher").Value, true),
					(Handedness)Enum.Parse(typeof(Handedness), e.Attribute("batter").Value, true)),
					new HitDirectionWeight { FarLeft = F(e, "farLeft"), Left = F(e, "left"), Center = F(e, "center"), Right = F(e, "right"), FarRight = F(e, "farRight") });
			}
		}

		internal static float F(XElement e, string name)
		{
			return Convert.ToSingle(e.Attribute(name).Value, CultureInfo.InvariantCulture);
		}

		internal static SkillMatrix<T> Matrix<T>(XElement section, Func<XElement, T> parse) where T : IWeight<T>, new()
		{
			var dict = new Dictionary<SkillLevel, T>();
			foreach (XElement e in section.Elements("Weight"))
			{
				dict.Add(new SkillLevel {
					Skill = (SkillType)Enum.Parse(typeof(SkillType), e.Attribute("skill").Value.ToUpper()),
					Level = Convert.ToInt32(e.Attribute("level").Value)
				}, parse(e));
			}
			return new SkillMatrix<T>(dict);
		}

		/// <summary>
		/// Index drawn in proportion to the weights: 3 and 1 give index 0 three times in four.
		/// </summary>
		internal static int Draw(float[] weights)
		{
			float draw = UnityEngine.Random.Range(0f, weights.Sum());
			for (int i = 0; i < weights.Length; i++)
			{
				if (draw <= weights[i]) return i;
				draw -= weights[i];
			}
			return weights.Length - 1;
		}

		internal static float[] Multiply(params float[][] factors)
		{
			float[] total = factors[0].ToArray();
			foreach (float[] factor in factors.Skip(1))
			{
				for (int i = 0; i < total.Length; i++) total[i] *= factor[i];
			}
			return total;
		}

		/// <summary>
		/// The batter's table against the pitcher's and the catcher's; the buff (pitch quality)
		/// raises the pitcher's effective level.
		/// </summary>
		public AtBat? GetAtBatOutcome(IPlayer batter, IPlayer pitcher, IPlayer catcher, float batMorale, float fieldMorale, float buff, Match match = null)
		{
			return (AtBat)Draw(Multiply(
				_batterWeights.Evaluate(batter, batMorale, 0f, match).ToArray(),
				_pitcherWeights.Evaluate(pitcher, fieldMorale, buff, match).ToArray(),
				_catcherWeights.Evaluate(catcher, fieldMorale, 0f, match).ToArray()));
		}

		public HitDepth? GetHitDepthOutcome(IPlayer batter, int inning, bool bottom, int outs, int scoreDifference, bool[] bases, float buff, Match match)
		{
			return (HitDepth)Draw(_depthWeights.Evaluate(batter, 1f, buff, match).ToArray());
		}

		public HitDirection? GetHitDirectionOutCome(Handedness pitcherHand, Handedness batterHand, Match match)
		{
			return (HitDirection)Draw(_directionWeights[new HandednessOfPlayers(pitcherHand, batterHand)].ToArray());
		}

		/// <summary>
		/// Where a hit lands, as the batting game maps it; a bunt stays by the pitcher and a home
		/// run leaves over the deep outfield.
		/// </summary>
		public BallLocation? GetBallLocationByHit(HitDepth? depth, HitDirection? direction)
		{
			bool left = direction == HitDirection.FarLeft || direction == HitDirection.Left;
			bool right = direction == HitDirection.FarRight || direction == HitDirection.Right;
			switch (depth)
			{
			case HitDepth.PopFly: return BallLocation.CatcherZone;
			case HitDepth.Bunt: return BallLocation.PitcherZone;
			case HitDepth.Infield:
				if (direction == HitDirection.FarLeft) return BallLocation.FarLeftInfield;
				if (direction == HitDirection.Left) return BallLocation.LeftInfield;
				if (direction == HitDirection.Right) return BallLocation.RightInfield;
				if (direction == HitDirection.FarRight) return BallLocation.FarRightInfield;
				return BallLocation.PitcherZone;
			case HitDepth.Outfield:
				return left ? BallLocation.ShallowLeftOutfield : right ? BallLocation.ShallowRightOutfield : BallLocation.ShallowCenterOutfield;
			case HitDepth.DeepOutField:
			case HitDepth.HomeRun:
				return left ? BallLocation.DeepLeftOutfield : right ? BallLocation.DeepRightOutfield : BallLocation.DeepCenterOutfield;
			}
			return null;
		}
	}
}
