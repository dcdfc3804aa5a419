/*
 * Keeps every player in memory, keyed by id, and moves them to and from storage. Players load
 * either from an XML document, each one attached to its team from a TeamStore, or from an
 * encrypted binary file whose layout SaveToFile writes and LoadFromFile reads back field for
 * field. Stats live in a second binary file: LoadPlayerStats parses it into pending dictionaries
 * held in fields, and LinkStatsToPlayers must then run, after the players are loaded, to hand
 * those stats to the matching players. Both binary formats begin with the same magic number and
 * version, which are checked before anything else is read.
 */
using ObjectPersistence;
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Xml.Linq;
using UnityEngine;

namespace ObjectPersistence
{



	public class PlayerStore : IPlayerProvider
	{
		/// <summary>
		/// Every binary file written here starts with this value and then binaryVersion; a loader
		/// throws an ApplicationException when either does not match exactly.
		/// </summary>
		private const uint BinaryMagic = 0x01020304;
		private const uint binaryVersion = 0;
		/// <summary>
		/// Lower bound for the next generated id; getNextId only ever moves it upward, never back
		/// down.
		/// </summary>
		private int highestId = 1;

		/// <summary>
		/// All players by id. LoadFromDocument replaces this map, while LoadFromFile and AddPlayer
		/// add to it and throw on a duplicate id.
		/// </summary>
		private Dictionary<int, IPlayer> _players;

		//BinaryStat containers
		private Dictionary<int, Dictionary<Tier, IPlayerStat[]>> playerStats;
		/// <summary>
		/// This and the other stat maps here are filled together by LoadPlayerStats, keyed by
		/// player id, and stay null until such a load completes; the parameterless
		/// LinkStatsToPlayers reads them.
		/// </summary>
		private Dictionary<int, IPlayerStat[]> latestStats;
		private Dictionary<int, IPlayerStat[]> smoothedStats;
		private Dictionary<int, Dictionary<Tier, IPlayerStat[]>> seasonStats;
		private Dictionary<int, int> energyStats;
		private Dictionary<int, int> formStats;
		private XDocument XDocument;

		public PlayerStore()
		{
			_players = new Dictionary<int, IPlayer>();
		}

		/// <summary>
		/// Name of the root element LoadFromDocument expects.
		/// </summary>
		private static readonly string CYVERA_ROOT_XML = "CYVERA";


		/// <summary>
		/// Create the player, add it to the team, then return it
		/// </summary>
		static IPlayer playerAddedToTeam(XElement playerElement, ITeam team)
		{


			// Each child of Skills is one skill: its element name is parsed as a SkillType
			// (case-sensitive) and its text as the raw integer value.
			Skill[] skills = playerElement.Element("Skills")
				.Elements()
				.Select(skillElement => new Skill()
				{
					Type = (SkillType)Enum.Parse(typeof(SkillType), skillElement.Name.ToString()),
					RawValue = Convert.ToInt32(skillElement.Value)
				})
				.ToArray();

			// Stats are read the same way, with the element name as the PlayerStatType and the
			// text as a float parsed with the invariant culture, so a decimal point is expected
			// whatever the device locale.
			PlayerStat[] latestStats = playerElement.Element("LatestRecord")
				.Element("Stats")
				.Elements()
				.Select(statsElement => new PlayerStat((PlayerStatType)Enum.Parse(typeof(PlayerStatType), statsElement.Name.ToString()), Convert.ToSingle(statsElement.Value, CultureInfo.InvariantCulture)))
				.ToArray();

			//If smoothed record is null, copy latest
			PlayerStat[] smootedStats = null;
			// Without a SmoothedRecord element the smoothed stats are a second array built from
			// LatestRecord, with new PlayerStat objects, so the two records share no stat
			// instances.
			if (playerElement.Element("SmoothedRecord") == null)
			{
				smootedStats = playerElement.Element("LatestRecord")
				.Element("Stats")
				.Elements()
				.Select(statsElement => new PlayerStat((PlayerStatType)Enum.Parse(typeof(PlayerStatType), statsElement.Name.ToString()), Convert.ToSingle(statsElement.Value, CultureInfo.InvariantCulture)))
				.ToArray();
			}
			else
			{
				smootedStats = playerElement.Element("SmoothedRecord")
				.Element("Stats")
				.Elements()
				.Select(statsElement => new PlayerStat((PlayerStatType)Enum.Parse(typeof(PlayerStatType), statsElement.Name.ToString()), Convert.ToSingle(statsElement.Value, CultureInfo.InvariantCulture)))
				.ToArray();
			}

			int playerNumber = 0;
			// A missing or empty Number gets a shirt number derived from the id attribute; see
			// randomNumberbasedOnId.
			if (playerElement.Element ("Number") == null || string.IsNullOrEmpty (playerElement.Element ("Number").Value)) {
				playerNumber = randomNumberbasedOnId (Convert.ToInt32 (playerElement.Attribute ("id").Value));
			} else {
				playerNumber = Convert.ToInt32 (playerElement.Element ("Number").Value);
			}


			SkinTone skinTone;
			// A missing or empty SkinTone is picked at random below the count of SkinTone values;
			// a present one is parsed ignoring case, unlike the other enums here.
			if (playerElement.Element ("SkinTone") == null || string.IsNullOrEmpty (playerElement.Element ("SkinTone").Value)) {
				skinTone = (SkinTone)new System.Random().Next(Enum.GetValues(typeof(SkinTone)).Length);
			} else {
				skinTone = (SkinTone)Enum.Parse (typeof(SkinTone), playerElement.Element ("SkinTone").Value, true);
			}

			// Name, Age, Handedness and FieldPosition are required and throw when absent; the
			// buffs and performance values are optional, falling back to 0 or
			// Player.PerformanceAvgSmoothedDefault. The form buff is passed before the energy
			// buff.
			Player result = new Player(Convert.ToInt32(playerElement.Attribute("id").Value),
				playerElement.Element("Name").Value,
				Convert.ToInt32(playerElement.Element("Age").Value),
				playerNumber,
				(Handedness)Enum.Parse(typeof(Handedness), playerElement.Element("Handedness").Value),
				skinTone,
				(PlayerRole)Enum.Parse(typeof(PlayerRole), playerElement.Element("FieldPosition").Value),
				skills,
				null,
				team, playerElement.Element ("FormTrainingBuff") == null ? 0f : Convert.ToSingle(playerElement.Element ("FormTrainingBuff").Value, CultureInfo.InvariantCulture),
				playerElement.Element ("EnergyTrainingBuff") == null ? 0f : Convert.ToSingle(playerElement.Element ("EnergyTrainingBuff").Value, CultureInfo.InvariantCulture),
				playerElement.Element ("PerformanceAvg") == null ? 0f : Convert.ToSingle(playerElement.Element ("PerformanceAvg").Value, CultureInfo.InvariantCulture),
				playerElement.Element ("PerformanceAvgSmoothed") == null ? Player.PerformanceAvgSmoothedDefault : Convert.ToSingle(playerElement.Element ("PerformanceAvgSmoothed").Value, CultureInfo.InvariantCulture),
				playerElement.Element ("PerformanceScoreLatest") == null ? 0 : Convert.ToSingle(playerElement.Element ("PerformanceScoreLatest").Value, CultureInfo.InvariantCulture),
				playerElement.Element ("PerformanceCount") == null ? 0 : Convert.ToInt32 (playerElement.Element ("PerformanceCount").Value)
			);

			// Missing multipliers default to 0.
			result.EnergyIncreaseMultiplier = Convert.ToSingle (playerElement.Element ("EnergyIncreaseMultiplier") == null ? "0.0" : playerElement.Element ("EnergyIncreaseMultiplier").Value, CultureInfo.InvariantCulture);
			result.EnergyDecreaseMultiplier = Convert.ToSingle (playerElement.Element ("EnergyDecreaseMultiplier") == null ? "0.0" : playerElement.Element ("EnergyDecreaseMultiplier").Value, CultureInfo.InvariantCulture);
			result.FormIncreaseMultiplier = Convert.ToSingle (playerElement.Element ("FormIncreaseMultiplier") == null ? "0.0" : playerElement.Element ("FormIncreaseMultiplier").Value, CultureInfo.InvariantCulture);
			result.FormDecreaseMultiplier = Convert.ToSingle (playerElement.Element ("FormDecreaseMultiplier") == null ? "0.0" : playerElement.Element ("FormDecreaseMultiplier").Value, CultureInfo.InvariantCulture);

			// Energy, Form and LatestRecord with its Energy and Form are required; the stat arrays
			// are attached to the records only after the player exists.
			result.Energy = Convert.ToInt32 (playerElement.Element ("Energy").Value);
			result.Form = Convert.ToInt32 (playerElement.Element ("Form").Value);
			result.LatestRecord.Energy = Convert.ToInt32 (playerElement.Element ("LatestRecord").Element ("Energy").Value);
			result.LatestRecord.Form = Convert.ToInt32 (playerElement.Element ("LatestRecord").Element ("Form").Value);
			result.LatestRecord.AddStats(latestStats);
			result.SmoothedRecord.AddStats(smootedStats);


			// The player joins its team here; the store's own map is filled by the caller.
			team.AddPlayer(result);

			return result;
		}

		/// <summary>
		/// Returns the lowest unused id at or above highestId, skipping 0, without reserving it.
		/// Example: highestId 3 with ids 3 and 4 taken returns 5, and highestId stays 5, so the
		/// next call returns 5 again unless that id has been added.
		/// </summary>
		int getNextId()
		{
			while (highestId == 0 || _players.ContainsKey(highestId))
				highestId++;
			return highestId;
		}

		private static int randomNumberbasedOnId(int id)
		{
			// id % 18 gives 0 to 17 and Next(9) gives 0 to 8, so for a non-negative id the number
			// is between 1 and 98. Example: id 25 with a draw of 3 gives 7 + 30 + 1 = 38. A new
			// Random is created on each call.
			int playerNumber = id % 18;
			int result = new System.Random().Next(9);

			return Convert.ToInt32(playerNumber + (10 * result) + 1);
		}


		/// <summary>
		/// The Player constructor takes the form buff before the energy buff, so the two arguments
		/// change places on the way in. AddPlayer assigns a fresh id when the new player's id is
		/// negative.
		/// </summary>
		public IPlayer CreatePlayer(string name, int age, int number, Handedness hand, SkinTone tone, PlayerRole role, Skill[] skills, Dictionary<Tier, IPlayerStat[]> stats, ITeam team, float energyBuff, float formBuff)
		{
			Player player = new Player(name, age, number, hand, tone, role, skills, stats, team, formBuff, energyBuff);
			AddPlayer(player);
			return player;
		}

		/// <summary>
		/// Same as the overload above, but the player gets no team.
		/// </summary>
		public IPlayer CreatePlayer(string name, int age, int number, Handedness hand, SkinTone tone, PlayerRole role, Skill[] skills, Dictionary<Tier, IPlayerStat[]> stats, float energyBuff, float formBuff)
		{
			Player player = new Player(name, age, number, hand, tone, role, skills, stats, formBuff, energyBuff);
			AddPlayer(player);
			return player;
		}

		/// <summary>
		/// Parses the text as XML and loads players from it; see LoadFromDocument.
		/// </summary>
		public void LoadFromString(string text, TeamStore teamStore)
		{
			XDocument doc = XDocument.Parse(text);
			LoadFromDocument (doc, teamStore);
		}

		/// <summary>
		/// Replaces every stored player with those under the first Players element of the root.
		/// Each Player's Team must name a team in teamStore, or the lookup throws; a duplicate id
		/// makes ToDictionary throw. ToDictionary also forces the Select, so each player is added
		/// to its team during this call.
		/// </summary>
		void LoadFromDocument(XDocument document, TeamStore teamStore) {
			Dictionary<int, ITeam> teamsById = teamStore.GetTeams().ToDictionary(x => x.Id);

			_players = document.Element(CYVERA_ROOT_XML)
				.Elements("Players")
				.First()
				.Elements("Player")
				.Select(playerElement => playerAddedToTeam(playerElement, teamsById[Convert.ToInt32(playerElement.Element("Team").Value)]))
				.ToDictionary(x => x.Id, x => x);
		}

		/// <summary>
		/// The bytes are read as-is with no decryption, so they must already hold the plain stats
		/// layout.
		/// </summary>
		public void LoadPlayerStats(byte[] bytes)
		{
			var stream = new MemoryStream(bytes);
			LoadPlayerStats (stream);
		}

		/// <summary>
		/// Per player the stream holds the id and a flag; when the flag is set there follow a tier
		/// count, the career stats per tier (tier byte, stat count, then type and float pairs), the
		/// latest stats, the latest energy and form, the smoothed stats, and the season stats for
		/// the same number of tiers. Everything is built in local maps and copied to the fields
		/// only at the end, so a read that throws leaves the previous stats in place.
		/// </summary>
		public void LoadPlayerStats(Stream stream)
		{
			var stats = new Dictionary<int, Dictionary<Tier, IPlayerStat[]>>();
			var seasonStats = new Dictionary<int, Dictionary<Tier, IPlayerStat[]>>();
			var latestStats = new Dictionary<int, IPlayerStat[]>();
			var smoothedStats = new Dictionary<int, IPlayerStat[]>();
			var energyStats = new Dictionary<int, int>();
			var formStats = new Dictionary<int, int>();

			using (new Timer("PlayerStore.LoadPlayerStats"))
			using (var reader = new BinaryReader(stream))
			{
				var magic = reader.ReadUInt32();
				if (magic != BinaryMagic) throw new ApplicationException("magic");

				var version = reader.ReadUInt32();
				if (version != binaryVersion) throw new ApplicationException("version");

				var playerCount = reader.ReadInt32();
				// The count from the stream only sets starting capacities.
				stats = new Dictionary<int, Dictionary<Tier, IPlayerStat[]>>(playerCount);
				seasonStats = new Dictionary<int, Dictionary<Tier, IPlayerStat[]>>(playerCount);
				latestStats = new Dictionary<int, IPlayerStat[]>(playerCount);
				smoothedStats = new Dictionary<int, IPlayerStat[]>(playerCount);
				energyStats = new Dictionary<int, int>(playerCount);
				formStats = new Dictionary<int, int>(playerCount);


				for (int i = 0; i < playerCount; i++)
				{
					var playerId = reader.ReadInt32();

					//We've updated the stats to only store information for the human player, so leave the others empty
					bool hasInfo = reader.ReadBoolean ();
					// Players without the flag get no entry in any map, and LinkStatsToPlayers
					// then leaves them alone.
					if (hasInfo) {

						var statsByTierCount = reader.ReadUInt16();
						var dict = new Dictionary<Tier, IPlayerStat[]>(statsByTierCount);

						for (ushort j = 0; j < statsByTierCount; j++)
						{
							var tier = (Tier)reader.ReadByte();

							var playerStatCount = reader.ReadUInt32();
							var playerStats = new PlayerStat[playerStatCount];
							bool hasPlayerOfGame = false;
							bool hasFieldingPlays = false;
							for (uint k = 0; k < playerStatCount; k++)
							{
								var type = (PlayerStatType)reader.ReadUInt16();
								var value = reader.ReadSingle();
								playerStats[k] = new PlayerStat(type, value);
								if (type == PlayerStatType.PlayerOfGame)
									hasPlayerOfGame = true;
												
								else if (type == PlayerStatType.SuccessfulFieldingPlays)
									hasFieldingPlays = true;
							}
							// Older saves may lack some stat types, so zeros are appended.
							// Example: ten stats with neither PlayerOfGame nor
							// SuccessfulFieldingPlays become thirteen, adding PlayerOfGame,
							// SuccessfulFieldingPlays and Shutouts. The season stats below get no
							// such padding.
							if (!hasPlayerOfGame)
							{
							playerStatCount++;
							Array.Resize(ref playerStats, (int)playerStatCount);
							playerStats[playerStatCount -1] = new PlayerStat(PlayerStatType.PlayerOfGame, 0);
							}

									//Add some extra fields for players who had saves before fielding plays and shutouts were tracked
							if (!hasFieldingPlays)
							{
							playerStatCount += 2;
							Array.Resize(ref playerStats, (int)playerStatCount);
							playerStats [playerStatCount - 2] = new PlayerStat (PlayerStatType.SuccessfulFieldingPlays, 0);
							playerStats [playerStatCount - 1] = new PlayerStat (PlayerStatType.Shutouts, 0);
							}


							dict.Add(tier, playerStats);
						}
						stats.Add(playerId, dict);

						var latestStatCount = reader.ReadUInt32();

						var latestStatArray = new PlayerStat[latestStatCount];

						//Latest Stats
						for (uint j = 0; j < latestStatCount; j++)
						{
							var type = (PlayerStatType)reader.ReadUInt16();
							var value = reader.ReadSingle();
							latestStatArray[j] = new PlayerStat(type, value);
						}

						//Energy and Form
						energyStats.Add(playerId, reader.ReadInt32());
						formStats.Add(playerId, reader.ReadInt32());

						var smoothedStatCount = reader.ReadUInt32();

						var smoothedStatArray = new PlayerStat[smoothedStatCount];

						//Smoothed Stats
						for (uint j = 0; j < smoothedStatCount; j++)
						{
							var type = (PlayerStatType)reader.ReadUInt16();
							var value = reader.ReadSingle();
							smoothedStatArray[j] = new PlayerStat(type, value);
						}

						// The season section carries no tier count of its own; it reuses the
						// career count, which matches because SaveStats writes every Tier in both
						// sections.
						var seasonStatsDict = new Dictionary<Tier, IPlayerStat[]>(statsByTierCount);

						for (ushort j = 0; j < statsByTierCount; j++)
						{
							var tier = (Tier)reader.ReadByte();
							var playerStatCount = reader.ReadUInt32();
							var playerStats = new PlayerStat[playerStatCount];
							for (uint k = 0; k < playerStatCount; k++)
							{
								var type = (PlayerStatType)reader.ReadUInt16();
								var value = reader.ReadSingle();
								playerStats[k] = new PlayerStat(type, value);
							}
							seasonStatsDict.Add(tier, playerStats);
						}

						seasonStats.Add(playerId, seasonStatsDict);

						latestStats.Add(playerId, latestStatArray);
						smoothedStats.Add(playerId, smoothedStatArray);
					}
				}
			}

			this.playerStats = stats;
			this.latestStats = latestStats;
			this.smoothedStats = smoothedStats;
			this.seasonStats = seasonStats;
			this.energyStats = energyStats;
			this.formStats = formStats;
		}

		/// <summary>
		/// Opens the file, decrypts it through Encryption and reads the player layout from the
		/// result.
		/// </summary>
		public void LoadFromFile(string pathToFile, TeamStore teamStore) {
			using (Stream stream = Encryption.DecryptStream(File.OpenRead(pathToFile))) {
				LoadFromFile (stream, teamStore);
			}
		}

		/// <summary>
		/// Reads the bytes without decryption, so they must already be in the plain player layout.
		/// </summary>
		public void LoadFromBytes(byte[] bytes, TeamStore store)
		{
			var stream = new MemoryStream(bytes);
			LoadFromFile (stream, store);
		}

		/// <summary>
		/// Adds players to the existing map rather than replacing it, and a duplicate id throws.
		/// Fields are read in exactly the order SaveToFile writes them, so the two methods must
		/// change together.
		/// </summary>
		public void LoadFromFile(Stream stream, TeamStore teamStore)
		{
			using (new Timer("PlayerStore.LoadFromFile"))
			using (var reader = new BinaryReader(stream)) {
					var magic = reader.ReadUInt32();
					if (magic != BinaryMagic) throw new ApplicationException("magic");

					var version = reader.ReadUInt32();
					if (version != binaryVersion) throw new ApplicationException("version");

					var teamsById = teamStore.GetTeams().ToDictionary(x => x.Id);
					var playerCount = reader.ReadInt32();

					for (int i = 0; i < playerCount; i++)
					{
						var id = reader.ReadInt32();

						var teamId = reader.ReadInt32();
						// A team id of -1 means no team; any other id must exist in teamStore or
						// the lookup throws.
						ITeam team = teamId == -1 ? null : teamsById[teamId];

						// Players other than the human are saved with zero skills, so they load
						// with an empty array.
						var skillCount = reader.ReadUInt32();

						var skills = new Skill[skillCount];
						for (uint ii = 0; ii < skillCount; ii++)
						{
							var skillType = (SkillType)reader.ReadUInt16();
							var skillRawValue = reader.ReadInt32();
							skills[ii] = new Skill
							{
								Type = skillType,
								RawValue = skillRawValue
							};
						}

						var name = reader.ReadString();
						var age = reader.ReadUInt16();
						var number = reader.ReadUInt16();
						var hand = (Handedness)reader.ReadByte();
						var tone = (SkinTone)reader.ReadByte();
						var role = (PlayerRole)reader.ReadByte();
						// The form buff comes before the energy buff, as SaveToFile writes them.
						var fromBuff = reader.ReadSingle();
						var energyBuff = reader.ReadSingle();
						var perfAvg = reader.ReadSingle();
						var perfSmoothed = reader.ReadSingle();
						var perfLatest = reader.ReadSingle();
						var perfCount = reader.ReadInt32();

						Player p = new Player(id, name, age, number, hand, tone, role, skills, null, team,
							                     fromBuff, energyBuff, perfAvg, perfSmoothed, perfLatest, perfCount);

						p.Energy = reader.ReadInt32();
						p.EnergyIncreaseMultiplier = reader.ReadSingle();
						p.EnergyDecreaseMultiplier = reader.ReadSingle();

						p.Form = reader.ReadInt32();
						p.FormIncreaseMultiplier = reader.ReadSingle();
						p.FormDecreaseMultiplier = reader.ReadSingle();

						// A teamless player is still stored.
						if (team != null)
							team.AddPlayer(p);
						_players.Add(id, p);
					}
				}
		}

		/// <summary>
		/// Writes the stats file for the human player only, so the player count is always 1; the
		/// layout is the one LoadPlayerStats reads. FileMode.Create replaces any existing file.
		/// </summary>
		public void SaveStats(string pathToFile)
		{
			using (new Timer ("PlayerStore.SaveStats"))
			using (BinaryWriter writer = new BinaryWriter(Encryption.EncryptStream(File.Open(pathToFile, FileMode.Create, FileAccess.Write, FileShare.Write)))) {
				writer.Write(BinaryMagic);
				writer.Write(binaryVersion); 

				IPlayer[] playerOnly = new IPlayer[] { CYVERAGameState.Instance.HumanPlayer };

				writer.Write(playerOnly.Length);

				foreach (var player in playerOnly)
				{
					//AI don't actually record any stats (apart from saves)
					//So we can just skip them entirely, which saves having to play through old stats
					var playerModel = player as Player;

					writer.Write (player.Id); 

					if (CYVERAGameState.Instance.HumanPlayer == player) {
						writer.Write (true);

						// Career stats: the tier count as a ushort, then each tier as a byte
						// followed by its stored stats as type and float pairs.
						writer.Write((ushort)Enum.GetValues(typeof(Tier)).Length);

						foreach (Tier tier in (Tier[])Enum.GetValues(typeof(Tier)))
						{
							writer.Write((byte)tier);

							writer.Write((uint)playerModel.GetStatProviderByTier(tier).StoredStats.Count);
							foreach (var stat in playerModel.GetStatProviderByTier(tier).StoredStats.Values)
							{
								writer.Write((ushort)stat.Type);
								writer.Write(stat.Value);
							}
						}

						//Latest stat array. A calculated stat's Value adds the raw stats it reads to the
						// record, so the loops run over a copy taken before any Value is read.
						writer.Write((uint)player.LatestRecord.Stats.Count);
						foreach (var stat in player.LatestRecord.Stats.Values.ToList())
						{
							writer.Write((ushort)stat.Type);
							writer.Write(stat.Value);
						}
						//Latest Energy and Form
						writer.Write(player.LatestRecord.Energy);
						writer.Write(player.LatestRecord.Form);

						//Smoothed stat array
						writer.Write((uint)player.SmoothedRecord.Stats.Count);
						foreach (var stat in player.SmoothedRecord.Stats.Values.ToList())
						{
							writer.Write((ushort)stat.Type);
							writer.Write(stat.Value);
						}

						//Season stat array
						foreach (Tier tier in (Tier[])Enum.GetValues(typeof(Tier)))
						{
							writer.Write((byte)tier);

							writer.Write((uint)playerModel.GetSeasonStatProviderByTier(tier).StoredStats.Count);
							foreach (var stat in playerModel.GetSeasonStatProviderByTier(tier).StoredStats.Values)
							{
								writer.Write((ushort)stat.Type);
								writer.Write(stat.Value);
							}
						}
					} else {
						writer.Write (false);
					}
				}

				// Flushes the writer so every buffered byte reaches the encrypting stream, then
				// lets Encryption flush that stream before it is disposed.
				writer.Flush();
				Encryption.FlushStream(writer.BaseStream);
			}
		}

		/// <summary>
		/// Writes every stored player, in dictionary order, in the layout LoadFromFile reads; when
		/// saveStats is set the stats file follows, once the player file is closed.
		/// </summary>
		public void SaveToFile(string pathToFile, string pathToStatsFile, bool saveStats)
		{
			using (new Timer ("PlayerStore.SaveToFile"))
			using (BinaryWriter writer = new BinaryWriter(Encryption.EncryptStream(File.Open(pathToFile, FileMode.Create, FileAccess.Write, FileShare.Write)))) {
				writer.Write(BinaryMagic);
				writer.Write(binaryVersion); 

				var players = _players.Values;

				writer.Write(players.Count);

				foreach (var player in players)
				{
					// -1 stands for no team.
					writer.Write(player.Id); writer.Write(player.Team != null ? player.Team.Id : -1);
					//Skills will be stored for the human but assigned new skills for players from rosters - only the human needs to save skills
					if (player == CYVERAGameState.Instance.HumanPlayer) {
						writer.Write((uint)player.Skills.Count);
						foreach (var skill in player.Skills.Values)
						{
							writer.Write((ushort)skill.Type);
							writer.Write(skill.RawValue);
						}
					} else {
						writer.Write ((uint)0);
					}

					writer.Write(player.Name); writer.Write((ushort)player.Age); writer.Write((ushort)player.Number); writer.Write((byte)player.Hand); writer.Write((byte)player.Tone);
					writer.Write((byte)player.Role); writer.Write(player.FormTrainingBuff); writer.Write(player.EnergyTrainingBuff);
					writer.Write(player.PerformanceAvg); writer.Write(player.PerformanceAvgSmoothed); writer.Write(player.PerformanceScoreLatest); writer.Write(player.PerformanceCount);
					// The uncapped energy is what gets saved here.
					writer.Write(player.EnergyUncapped);
					writer.Write(player.EnergyIncreaseMultiplier); writer.Write(player.EnergyDecreaseMultiplier);
					writer.Write(player.Form);
					writer.Write(player.FormIncreaseMultiplier); writer.Write(player.FormDecreaseMultiplier);
				}

				writer.Flush();
				Encryption.FlushStream(writer.BaseStream);
			}

			if (saveStats) {
				SaveStats(pathToStatsFile);
			}
		}

		/// <summary>
		/// Must run after both LoadPlayerStats and a player load; before a stats load the fields
		/// are null and this throws.
		/// </summary>
		public void LinkStatsToPlayers()
		{
			LinkStatsToPlayers(playerStats, latestStats, smoothedStats, seasonStats, energyStats, formStats);
		}

		/// <summary>
		/// Each player id in playerStats must be in the store and in every other map, or an indexer
		/// throws; LoadPlayerStats always fills all six maps for the same ids. The calculated stats
		/// handed over are chosen by the player's role.
		/// </summary>
		public void LinkStatsToPlayers(Dictionary<int, Dictionary<Tier, IPlayerStat[]>> playerStats, Dictionary<int, IPlayerStat[]> latestRecordStats, Dictionary<int, IPlayerStat[]> smoothedRecordStats, Dictionary<int, Dictionary<Tier, IPlayerStat[]>> seasonStats, Dictionary<int, int> energyRecords, Dictionary<int, int> formRecords)
		{
			foreach (var playerId in playerStats.Keys)
			{
				_players[playerId].SetupStats(playerStats[playerId], Player.GetCalcStatsForPos(_players[playerId].Role, (IStatProvider)_players[playerId]), latestRecordStats[playerId], smoothedRecordStats[playerId], seasonStats[playerId], energyRecords[playerId], formRecords[playerId]);
			}
		}

		#region Queries

		/// <summary>
		/// A live view of the map; changing the store while enumerating it throws.
		/// </summary>
		public IEnumerable<IPlayer> GetPlayers()
		{
			return _players.Values;
		}

		public IPlayer GetPlayerById(int id)
		{
			// Throws KeyNotFoundException for an unknown id.
			return _players[id];
		}

		public List<IPlayer> GetPlayersByName(string name)
		{
			return GetPlayers().Where(player => player.Name == name).ToList();
		}

		public List<IPlayer> GetPlayersByAge(int age)
		{
			return GetPlayers().Where(player => player.Age == age).ToList();
		}

		public List<IPlayer> GetPlayersByTeam(int teamId)
		{
			// Players with no team are never matched.
			return GetPlayers().Where(player => player.Team != null && player.Team.Id == teamId).ToList();
		}

		public List<IPlayer> GetPlayersByTeam(ITeam team)
		{
			return GetPlayersByTeam(team.Id);
		}

		/// <summary>
		/// Matches by the tier of the player's team; teamless players are skipped.
		/// </summary>
		public List<IPlayer> GetPlayersByTier(Tier tier) {
			return GetPlayers().Where (player => player.Team != null && player.Team.TeamTier == tier).ToList();
		}

		#endregion

		/// <summary>
		/// A negative id is replaced by getNextId; any other id, including 0, is kept as given, and
		/// a duplicate throws.
		/// </summary>
		public void AddPlayer(IPlayer player)
		{
			if (player.Id < 0)
				player.Id = getNextId();
			_players.Add(player.Id, player);
		}

		/// <summary>
		/// Does nothing for an unknown id; only the store's map changes, not any team roster.
		/// </summary>
		public void RemovePlayer(int playerId)
		{
			_players.Remove(playerId);
		}

		public void RemovePlayer(IPlayer player)
		{
			RemovePlayer(player.Id);
		}


	}




	
}
