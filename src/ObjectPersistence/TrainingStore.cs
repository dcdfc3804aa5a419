/*
 * Holds the training options read from XML and carries out a training session on a player.
 * LoadFromString turns each SkillGroup, Skill, RoleGroup, Super and Rest element into an Entry
 * with its training object, energy and form fractions, cost and skills to raise. The Train, Super
 * and Rest calls all go through apply, which snapshots every skill, raises the entry's skills,
 * changes energy and form and stamps the training date in the shared game state. The getters
 * expose cost, energy and form before a session takes place.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;
using System.Globalization;
using UnityEngine;

namespace ObjectPersistence
{
	/// <summary>
	/// Training choices read from XML. Energy and form are fractions of their maximum (negative =
	/// spent); the skill gain is the raw BaseEffect scaled by the consecutive-days multiplier. Layout:
	/// &lt;CYVERA&gt;&lt;Training&gt;&lt;SkillGroup group effect energy form days="1,1.1"&gt;&lt;Cost type amount/&gt;&lt;/SkillGroup&gt;
	/// &lt;Skill skill .../&gt; &lt;RoleGroup group league skills="CON,POW" .../&gt; &lt;Super skills .../&gt; &lt;Rest energy form days&gt;&lt;Cost/&gt;&lt;/Rest&gt;
	/// </summary>
	public class TrainingStore
	{
		/// <summary>
		/// One parsed row: the training object supplies BaseEffect and the consecutive-days
		/// multiplier, while Energy and Form are signed fractions of their maximum.
		/// </summary>
		class Entry
		{
			public AbstractTraining Training;
			public float Energy, Form;
			public Cost Cost;
			public SkillType[] Skills;
		}

		Dictionary<SkillGroupType, Entry> _groups = new Dictionary<SkillGroupType, Entry>();
		Dictionary<SkillType, Entry> _skills = new Dictionary<SkillType, Entry>();
		Dictionary<PlayerRoleGroup, Entry> _roleGroups = new Dictionary<PlayerRoleGroup, Entry>();
		/// <summary>
		/// Stay null when the XML has no Super or Rest element, and every call that reads them then
		/// throws.
		/// </summary>
		Entry _super, _rest;

		public void LoadFromString(string text)
		{
			XElement root = XDocument.Parse(text).Element("CYVERA").Element("Training");
			// Rows are stored by indexer, so a repeated group, skill or role group replaces the
			// earlier row instead of throwing; enum names are matched ignoring case.
			foreach (XElement e in root.Elements("SkillGroup"))
			{
				var group = (SkillGroupType)Enum.Parse(typeof(SkillGroupType), e.Attribute("group").Value, true);
				_groups[group] = parse(e, new SkillGroupTraining(attr(e, "effect"), group, days(e)),
				                       SkillGroup.SkillsForGroup.ContainsKey(group) ? SkillGroup.SkillsForGroup[group] : new SkillType[0]);
			}
			foreach (XElement e in root.Elements("Skill"))
			{
				var skill = (SkillType)Enum.Parse(typeof(SkillType), e.Attribute("skill").Value, true);
				_skills[skill] = parse(e, new SkillTraining(attr(e, "effect"), skill, days(e)), new SkillType[] { skill });
			}
			foreach (XElement e in root.Elements("RoleGroup"))
			{
				var roleGroup = (PlayerRoleGroup)Enum.Parse(typeof(PlayerRoleGroup), e.Attribute("group").Value, true);
				// A missing league attribute gives null. With no skills attribute the entry lists
				// no skills, so apply changes only energy, form and the date.
				_roleGroups[roleGroup] = parse(e, new AllTraining(attr(e, "effect"), (string)e.Attribute("league"), roleGroup, days(e)), new SkillType[0]);
			}
			XElement s = root.Element("Super"), r = root.Element("Rest");
			if (s != null) _super = parse(s, new BasicTraining(attr(s, "effect"), TrainingType.Super, days(s)), new SkillType[0]);
			// Rest is built with effect 0.
			if (r != null) _rest = parse(r, new BasicTraining(0f, TrainingType.Rest, days(r)), new SkillType[0]);
		}

		// An optional skills="CON,POW" attribute overrides the default skills of the entry.
		static Entry parse(XElement e, AbstractTraining training, SkillType[] skills)
		{
			if (e.Attribute("skills") != null)
			{
				// Names are trimmed and matched ignoring case, so skills="CON, pow" gives CON and
				// POW.
				skills = e.Attribute("skills").Value.Split(',').Select(x => (SkillType)Enum.Parse(typeof(SkillType), x.Trim(), true)).ToArray();
			}
			return new Entry {
				Training = training, Energy = attr(e, "energy"), Form = attr(e, "form"), Skills = skills,
				Cost = e.Element("Cost") != null ? Cost.CreateCost(e.Element("Cost")) : new Cost(0, CurrencyType.Free, -1f)
			};
		}

		static float attr(XElement e, string name)
		{
			// A missing attribute reads as 0, so an entry without energy leaves energy unchanged.
			return e.Attribute(name) == null ? 0f : Convert.ToSingle(e.Attribute(name).Value, CultureInfo.InvariantCulture);
		}

		static float[] days(XElement e)
		{
			// A missing days attribute gives the single factor 1; days="1,1.1" gives [1, 1.1].
			return e.Attribute("days") == null ? new float[] { 1f } : e.Attribute("days").Value.Split(',').Select(x => Convert.ToSingle(x.Trim(), CultureInfo.InvariantCulture)).ToArray();
		}

		public Cost GetCostForTraining(SkillGroupType group) { return _groups[group].Cost; }
		public Cost GetCostForRestTraining() { return _rest.Cost; }
		/// <summary>
		/// Returns a fraction of the maximum, not yet multiplied by Constants.MaxEnergy as apply
		/// does; the energy-loss reduction is applied here, while the form and rest getters use the
		/// raw fraction.
		/// </summary>
		public float GetEnergy(SkillGroupType group, int consecutiveDays = 1) { return spent(_groups[group].Energy) * _groups[group].Training.ConsecutiveDaysMultiplier(consecutiveDays); }

		// Energy spent (negative) shrinks by the active energy-loss reductions, e.g. 0.05 makes -0.15 into -0.1425.
		static float spent(float energy) { return energy < 0 ? energy * (1 - CYVERAGameState.Instance.GetEffectValueSum<EnergyLossReductionEffect>(null)) : energy; }
		public float GetForm(SkillGroupType group, int consecutiveDays) { return _groups[group].Form * _groups[group].Training.ConsecutiveDaysMultiplier(consecutiveDays); }
		public float GetRestEnergy(int consecutiveDays) { return _rest.Energy * _rest.Training.ConsecutiveDaysMultiplier(consecutiveDays); }
		public float GetRestForm(int consecutiveDays) { return _rest.Form * _rest.Training.ConsecutiveDaysMultiplier(consecutiveDays); }

		/// <summary>
		/// A key that was not loaded throws KeyNotFoundException.
		/// </summary>
		public Skill[] Train(IPlayer player, SkillGroupType group) { return apply(player, _groups[group]); }
		public Skill[] Train(IPlayer player, SkillType skill) { return apply(player, _skills[skill]); }
		public Skill[] Train(IPlayer player, PlayerRoleGroup roleGroup) { return apply(player, _roleGroups[roleGroup]); }
		public Skill[] Super(IPlayer player) { return apply(player, _super); }
		public Skill[] Rest(IPlayer player) { return apply(player, _rest); }

		/// <summary>
		/// Returns the skills as they were before training, indexed by SkillType, then raises the
		/// entry's skills, changes energy and form and marks today as trained.
		/// </summary>
		Skill[] apply(IPlayer player, Entry entry)
		{
			// Indexed by (int)st, so SkillType values must run from 0 without gaps or one falls
			// outside the array.
			Skill[] oldSkills = new Skill[Enum.GetValues(typeof(SkillType)).Length];
			foreach (SkillType st in Enum.GetValues(typeof(SkillType)))
			{
				// Taken before any raise, so a caller such as PostEventSkillPanel.Show can set
				// each old level beside the player's current one.
				oldSkills[(int)st] = new Skill(player.GetSkill(st));
			}

			PlayerTraining state = CYVERAGameState.Instance.Training;
			// A streak of 0 counts as day 1.
			float multiplier = entry.Training.ConsecutiveDaysMultiplier(Mathf.Max(1, state.ConsecutiveTrainingDays));
			foreach (SkillType st in entry.Skills)
			{
				player.GetSkill(st).IncreaseInTraining(entry.Training.BaseEffect * multiplier);
			}

			// Example: Energy -0.15 with no reduction and multiplier 1.1 gives -0.165 times
			// Constants.MaxEnergy, which is negative and so goes to DecreaseEnergy as a positive
			// amount.
			float energy = spent(entry.Energy) * multiplier * Constants.MaxEnergy;
			float form = entry.Form * multiplier * Constants.MaxForm;
			if (energy >= 0) player.IncreaseEnergy(energy); else player.DecreaseEnergy(-energy);
			if (form >= 0) player.IncreaseFormInGame(form); else player.DecreaseFormInGame(-form);

			// Only the date is written here; the consecutive-days count is read, not changed.
			state.LastTrainingDate = new BallGameDate(CYVERAGameState.Instance.CurrentDate);
			return oldSkills;
		}
	}
}
