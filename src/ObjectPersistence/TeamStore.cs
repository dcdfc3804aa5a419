using System;
using System.Xml.Linq;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;

namespace ObjectPersistence
{
	public class TeamStore : ITeamProvider
	{
		private Dictionary<int, ITeam> _teams;
		private int highestId = 1;

		public TeamStore()
		{
			_teams = new Dictionary<int, ITeam>();
		}

		/**
		 * Serialize a team from this class to XML, including stats
		 */
		private static XElement XmlSerializeTeam(ITeam team)
		{
			var teamStatsElement = new XElement("Stats");

			foreach (var stat in team.StoredStats)
			{
				// Element names come from the enum names, which is what the loader parses back, so
				// renaming a TeamStatType member breaks older saves.
				teamStatsElement.Add(new XElement(stat.StatType.ToString(), stat.Value));
			}

			return 
				new XElement ("Team",
					new XAttribute ("id", team.Id),
					new XAttribute ("active", true),
					new XElement ("Name", new XAttribute ("short", team.ShortName), team.Name),
					team.TeamFranchise != null ? new XElement ("Franchise", team.TeamFranchise.Id) : null,
					new XElement ("Tier", team.TeamTier.ToString()),
					new XElement ("Location", team.Location), 
					new XElement ("Division", team.Division),
					new XElement ("League", team.League),
					teamStatsElement);
		}

		/**
		 * Deserialize a team from XML, including stats. Add it to the parent franchise
		 */
		private static ITeam teamAddedToFranchise(XElement teamElement, IFranchise franchise)
		{
			// Parsed case-insensitively; the tier's numeric value is the slot index into
			// franchise.Teams, so enum order must match that array.
			var franchiseTier = (Tier)Enum.Parse (typeof(Tier), teamElement.Element ("Tier").Value, true);
			int franchiseTierId = Convert.ToInt32 (franchiseTier);

			// Each child element name must be a TeamStatType member spelled exactly (this parse is
			// case-sensitive) and hold an integer, or loading throws.
			ITeamStat[] stats = teamElement.Element ("Stats").Elements ().Select (stat => {
				return new TeamStat(
					(TeamStatType)Enum.Parse(typeof(TeamStatType), stat.Name.ToString()),
					Convert.ToInt32(stat.Value));
			}).ToArray ();

			ITeam team = new Team (
				             Convert.ToInt32 (teamElement.Attribute ("id").Value),
				             teamElement.Element ("Name").Value,
				             teamElement.Element ("Name").Attribute ("short").Value,
				             teamElement.Element ("Location").Value,
				             (Tier)Enum.Parse (typeof(Tier), teamElement.Element ("Tier").Value, true),
				             teamElement.Element ("League").Value,
				             teamElement.Element ("Division").Value,
				             stats
			             );

			// Assign this team to the franchise at the right point
			if (franchise != null)
			{
				// Overwrites whatever team already sat in this tier slot of the franchise.
				franchise.Teams [franchiseTierId] = team;
				team.TeamFranchise = franchise;
			}

			return team;
		}

		/**
		 * Return a new XDocument as a template for serializing, including empty elements. Avoid string-based serialization as much as possible. 
		 */
		private static XDocument getTemplateDocument()
		{
			return new XDocument (
				new XDeclaration ("1.0", "utf-8", "yes"),
				new XComment ("Team storage"),               
				new XElement ("CYVERA", 
					new XElement ("Teams")
				)
			);
		}

		/**
		 * Get the next free ID from a team etc.
		 */
		private int getNextId()
		{
			// Ids start at 1 and a taken id is never reused; zero is skipped, so a store with
			// teams 1..3 hands out 4.
			while (highestId == 0 || _teams.ContainsKey(highestId))
			{
				highestId++;
			}

			return highestId;
		}

		/**
		 * Load an entire team entry hierarchy from a string
		 */
		public void LoadFromString(string text, FranchiseStore store)
		{
			XDocument document = XDocument.Parse (text, LoadOptions.None);
			LoadFromDocument (document, store);
		}

		/**
		 * Deserialize a document into this team store
		 */
		public void LoadFromDocument(XDocument document, FranchiseStore store)
		{
			// Select a flat list of teams, each with a franchise they belong to
			var teamsEnumerable = from teamElement in document.Element ("CYVERA").Element ("Teams").Elements ("Team")
				              from franchise in store.GetFranchises ()
				                  select new { teamElement, franchise };
			
			// Teams without a Franchise element are dropped here, so they never load even though
			// the team itself could be built without one.
			var onlyMyTeams = from team in teamsEnumerable
				where team.teamElement.Element ("Franchise") != null
					where team.franchise.Id == Convert.ToInt32 (team.teamElement.Element ("Franchise").Value)
				              select team;			
			
			// The active attribute must be present on every matched team; a missing one throws
			// rather than counting as inactive.
			var onlyActive = from team in onlyMyTeams
				where team.teamElement.Attribute ("active").Value.ToUpper().Equals("TRUE")
				                       select team;

			// create an actual team and assign it to the franchise 
			var deserializedList = from team in onlyActive
				                   select teamAddedToFranchise(team.teamElement, team.franchise);

			// ToDictionary throws if two active teams in the document share an id, and the
			// previous contents of the store are replaced, not merged.
			this._teams = deserializedList.ToDictionary (x => x.Id, x => x);
		}

		/**
		 * Create a new team with the next free ID, including statistics, and add it to this store.
		 */
		public ITeam CreateTeam (string name, string shortName, string location, Tier tier, string league, string division, ITeamStat[] stats)
		{
			ITeam team = new Team (getNextId (), name, shortName, location, tier, league, division, stats);
			AddTeam (team);
			return team;
		}

		public ITeam CreateTeam (string name, string shortName, string location, Tier tier, string league, string division, ITeamStat[] stats, IFranchise franchise)
		{
			ITeam team = CreateTeam (name, shortName, location, tier, league, division, stats);

			int tierId = Convert.ToInt32 (tier);
			// Same tier-to-slot rule as loading; the team is already in the store before the
			// franchise is touched.
			franchise.Teams [tierId] = team;
			team.TeamFranchise = franchise;

			return team;
		}

		/**
		 * Load an entire team entry hierarchy from an embedded resource
		 */
		public void LoadFromTextAsset(TextAsset asset, FranchiseStore store)
		{
			XDocument document = XDocument.Parse (asset.text, LoadOptions.None);
			LoadFromDocument (document, store);
		}

		/**
		 * Save serialized version of this TeamStore. Serialization is manual
		 */
		public void SaveToFile(string pathToFile)
		{
			List<XElement> teamElements = _teams.Values.Select (
				team => XmlSerializeTeam (team)
			).ToList();

			XDocument document = getTemplateDocument ();
			document.Element ("CYVERA").Element ("Teams").Add(teamElements.ToArray()); 

			Encryption.EncryptAndSaveXDocument (document, pathToFile);
		}

		public ITeam GetTeamById (int id)
		{
			// Throws KeyNotFoundException for an unknown id rather than returning null.
			return _teams [id];
		}

		public IEnumerable<ITeam> GetTeams ()
		{
			// Returns the live value collection, so callers see later additions and must not add
			// or remove while enumerating it.
			return _teams.Values;
		}

		public List<ITeam> GetTeamsByName (string name)
		{
			return _teams.Values.Where (team => team.Name == name).ToList ();
		}

		public List<ITeam> GetTeamsByLocation (string location)
		{
			return _teams.Values.Where (team => team.Location == location).ToList ();
		}

		public List<ITeam> GetTeamsByFranchise (int franchiseId)
		{
			return _teams.Values.Where (team => (team.TeamFranchise != null) && team.TeamFranchise.Id == franchiseId).ToList ();
		}

		public List<ITeam> GetTeamsByLeague (string league)
		{
			return _teams.Values.Where (team => team.League == (league)).ToList ();
		}

		public List<ITeam> GetTeamsByLeague (eLeague league)
		{
			return _teams.Values.Where (team => team.LeagueEnum == league).ToList ();
		}

		public List<ITeam> GetTeamsByDivision (string division)
		{
			return _teams.Values.Where (team => team.Division == (division)).ToList ();
		}

		public List<ITeam> GetTeamsByDivision (eDivision division)
		{
			return _teams.Values.Where (team => team.DivisionEnum == division).ToList ();
		}

		/** 
		 * Get teams of a certain type: eLeague enum (AL, NL), eDivision (East, West), and Tier.
		 */
		public List<ITeam> GetTeams (Tier tier, eLeague league, eDivision division)
		{
			return _teams.Values.Where (team => 
				tier == team.TeamTier
				&& team.LeagueEnum == league
				&& team.DivisionEnum == division).ToList ();
		}

		public void AddTeam (ITeam team)
		{
			// A negative id means unassigned; any non-negative id is kept as given, and Add throws
			// if that id is already stored.
			if (team.Id < 0) {
				team.Id = getNextId ();
			}

			_teams.Add (team.Id, team);
		}

		public void RemoveTeam (int teamId)
		{
			_teams.Remove (teamId);
		}

		public void RemoveTeam (ITeam team)
		{
			RemoveTeam (team.Id);
		}
	}
}
