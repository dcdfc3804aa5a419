/*
 * Loads point values from XML: per category, points for named play results, and per stat, a weight
 * multiplied by the stat's value. LoadFromString registers the instance as the static Instance and
 * must run before either score method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System.Xml.Linq;
using System.Globalization;

namespace ObjectPersistence {
	public class PerformanceValueStore {
		public static PerformanceValueStore Instance { get; private set; }

		public enum Category {
			Batting,
			Pitching,
			Throwing,
			Catching,
		}

		/// <summary>
		/// One result-to-points dictionary per Category, indexed by the enum's integer value.
		/// </summary>
		Dictionary<String, int>[] mappings = new Dictionary<string, int>[Enums.Length<Category>()];
		Dictionary<PlayerStatType, float> statMappings = new Dictionary<PlayerStatType, float>();

		public void LoadFromString(string text)
		{
			Instance = this;
			var doc = XDocument.Parse(text);

			XElement root = doc.Element("CYVERA").Element("PerformanceValues");

			mappings[(int)Category.Batting] = ParseCategory(root, Category.Batting);
			mappings[(int)Category.Pitching] = ParseCategory(root, Category.Pitching);
			mappings[(int)Category.Throwing] = ParseCategory(root, Category.Throwing);
			mappings[(int)Category.Catching] = ParseCategory(root, Category.Catching);


			root = doc.Element("CYVERA").Element("PerformanceStatValues");
			ParseStatMappings(root);
		}

		public int GetScoreForResult(Category category, string result)
		{
			// Unknown results log an error and score 0 instead of throwing.
			if (!mappings[(int)category].ContainsKey(result))
			{
				Debug.LogError("Performance Value Store for " + category.ToString() + " does not contain result " + result);
				return 0;
			}

			return this.mappings[(int)category][result];
		}
		//<Mapping type="Batting" result="Home Run" points="5"/>
		private Dictionary<String, int> ParseCategory(XElement root, Category category)
		{
			// Keeps only Mapping elements whose type attribute equals the category's enum name; a
			// repeated result within one category throws from Dictionary.Add.
			var categoryMappings =
				          root.Elements("Mapping").Where(e => e.Attribute("type").Value == category.ToString()).ToArray();

			var dict = new Dictionary<String, int>(categoryMappings.Length);
			foreach (var mapping in categoryMappings)
			{
				dict.Add(mapping.Attribute("result").Value, int.Parse(mapping.Attribute("points").Value));
			}

			return dict;
		}

		private void ParseStatMappings(XElement root)
		{
			foreach (var mapping in root.Elements("Mapping"))
			{
				// float.Parse uses the invariant culture, so decimal separators in the file are dots.
				statMappings.Add((PlayerStatType)Enum.Parse(typeof(PlayerStatType), mapping.Attribute("stat").Value), float.Parse(mapping.Attribute("points").Value, CultureInfo.InvariantCulture));
			}
		}

		public float GetScoreForStat(IPlayerStat stat)
		{
			if (!statMappings.ContainsKey(stat.Type))
			{
				return 0.0f;
			}

			// Weight times value, e.g. a weight of 0.5 and a stat value of 4 give 2; stats without
			// a mapping score 0.
			var score = statMappings[stat.Type] * stat.Value;

			return score;
		}
	}
}
