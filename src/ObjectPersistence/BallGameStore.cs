/*
 * Keeps every ball game in a dictionary keyed by game id and serves them through filter queries by
 * status, team, location, date and tier. Games come from an XML document (a string, a TextAsset,
 * or a file read across coroutine frames), from an encrypted binary file or raw bytes, or from
 * CreateBallGame. Every path that builds a game from data also registers it with its home and
 * visiting teams, so each loader needs the TeamStore and the teams must be loaded first.
 * SaveToFile writes the binary layout that LoadFromStream reads, and ToXDocument writes the XML
 * shape that LoadFromDocument reads, so each writer and its reader must change together.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.IO;
using System.Xml.Linq;
using System.Text;
using MoreLinq;
using UnityEngine;

namespace ObjectPersistence
{
	public class BallGameStore : IBallGameProvider
	{
		/// <summary>
		/// Written after the magic number; LoadFromStream rejects any file whose version differs.
		/// </summary>
		private const uint binaryVersion = 0;

		/// <summary>
		/// The starting point for getNextId's upward scan; it only ever grows.
		/// </summary>
		private int highestId = 1;
		private Dictionary<int, IBallGame> _games;
		/// <summary>
		/// Receives the document built by SerializeToXDocument.
		/// </summary>
		private XDocument XDocument;
		
		public BallGameStore ()
		{
			_games = new Dictionary<int, IBallGame>();
		}
		
		/// <summary>
		/// Builds a game from one BallGame element in the layout that XmlSerializeBallGame writes.
		/// Status is parsed by enum name, which matches Status.ToString() on save. Both teams get
		/// the game before it is returned.
		/// </summary>
		private static IBallGame ballGameAddedToTeams(XElement ballGameElement, ITeam homeclub, ITeam visitor)
		{
			IBallGame game = new BallGame(Convert.ToInt32(ballGameElement.Attribute("id").Value),
                                 			new BallGameDate() {
									    		Year = Convert.ToInt32(ballGameElement.Element("Date").Attribute("year").Value),
												Month = Convert.ToInt32(ballGameElement.Element("Date").Attribute("month").Value),
												Day = Convert.ToInt32(ballGameElement.Element("Date").Attribute("day").Value)
									    	},
											homeclub, visitor,
											(BallGameStatus)Enum.Parse(typeof(BallGameStatus), ballGameElement.Element("Status").Value),
											Convert.ToInt32(ballGameElement.Element("HomeclubScore").Value),
									   		Convert.ToInt32(ballGameElement.Element("AwayScore").Value));
			homeclub.AddBallGame(game);
			visitor.AddBallGame(game);
			return game;
		}
		
		/// <summary>
		/// Reads one game record in the exact order SaveToFile writes it: three Int32 ids, a UInt16
		/// year, byte month, byte day, byte status, then two UInt16 scores, 21 bytes in all. A team
		/// id missing from teams throws KeyNotFoundException.
		/// </summary>
		private static IBallGame ballGameAddedToTeams(BinaryReader reader, uint version, IDictionary<int, ITeam> teams)
		{
			int ballGameId = reader.ReadInt32();
			ITeam homeclub = teams[reader.ReadInt32()];
			ITeam visitor = teams[reader.ReadInt32()];
			BallGameDate date = new BallGameDate {
				Year = reader.ReadUInt16(),
				Month = reader.ReadByte(),
				Day = reader.ReadByte(),
			};
			BallGameStatus status = (BallGameStatus) reader.ReadByte();
			int home = reader.ReadUInt16();
			int away = reader.ReadUInt16();
			IBallGame game = new BallGame(ballGameId, date, homeclub, visitor, status, home, away);
			homeclub.AddBallGame(game);
			visitor.AddBallGame(game);
			return game;
		}
		
		private static XElement XmlSerializeBallGame(IBallGame ballGame)
		{
			return
				new XElement("BallGame",
			             new XAttribute("id", ballGame.Id),
			             new XElement("Homeclub", ballGame.HomeclubTeam.Id),
			             new XElement("Visitor", ballGame.VisitorTeam.Id),
			             new XElement("Date",
			                          new XAttribute("year", ballGame.Date.Year),
			                          new XAttribute("month", ballGame.Date.Month),
			                          new XAttribute("day", ballGame.Date.Day)
			             ),
			             new XElement("Status", ballGame.Status.ToString()),
			             new XElement("HomeclubScore", ballGame.HomeclubScore),
			             new XElement("AwayScore", ballGame.AwayScore)
				);
		}

		/// <summary>
		/// An empty skeleton with the CYVERA root and BallGames element, which ToXDocument and
		/// SerializeToXDocument fill.
		/// </summary>
		private static XDocument getTemplateDocument()
		{
			XDocument doc = 
				new XDocument(
			    	new XDeclaration("1.0","utf-8","yes"),
			        new XComment("BallGame storage"),
			        new XElement("CYVERA",
			               new XElement("BallGames")
				    )
				);
			return doc;
		}
		
		/// <summary>
		/// Scans up from highestId past 0 and past every id in use. highestId stays at the returned
		/// value, so the scan moves on only after that id has been added to _games; two calls
		/// before an add return the same id.
		/// </summary>
		private int getNextId()
		{
			while(highestId == 0 || _games.ContainsKey(highestId)) {
				highestId++;
			}
			
			return highestId;
		}
		
		public void LoadFromString(string text, TeamStore teamStore)
		{
			XDocument doc = XDocument.Parse(text, LoadOptions.None);
			LoadFromDocument(doc, teamStore);
		}
		
		/// <summary>
		/// Replaces _games with a new dictionary rather than merging, and duplicate game ids in the
		/// document make ToDictionary throw. The games are still added to the teams, so a team
		/// keeps its earlier games unless Clear was called first.
		/// </summary>
		private void LoadFromDocument(XDocument document, TeamStore teamStore)
		{
			Dictionary<int, ITeam> teamsById = teamStore.GetTeams().ToDictionary(x => x.Id);
			_games = document
					.Element("CYVERA")
					.Element("BallGames")
					.Elements("BallGame")
					.Select(gameElement =>
							ballGameAddedToTeams(
								gameElement,
								teamsById[Convert.ToInt32(gameElement.Element("Homeclub").Value)],
								teamsById[Convert.ToInt32(gameElement.Element("Visitor").Value)]
					)
			).ToDictionary(x => x.Id, x => x);
		}
		
		public IBallGame CreateBallGame(BallGameDate date, ITeam homeclub, ITeam visitor)
		{
			// The new id comes from getNextId, so it is never 0 and never an id already held.
			IBallGame game = new BallGame(getNextId(), 
			                              date, homeclub, visitor,
			                              BallGameStatus.Scheduled, 0, 0);
			homeclub.AddBallGame(game);
			visitor.AddBallGame(game);
			this.AddBallGame(game);
			return game;
		}

		/// <summary>
		/// Unlike ClearBallGames, this also empties each team's own game list.
		/// </summary>
		public void Clear(TeamStore teamStore)
		{
			foreach(ITeam team in teamStore.GetTeams())
			{
				team.ClearBallGames();
			}
			_games.Clear();
		}
		
		public void LoadFromFile(string pathToFile, TeamStore teamStore)
		{
			// A decrypting wrapper over the file stream; the BinaryReader in LoadFromStream
			// disposes it when done.
			Stream stream = Encryption.DecryptStream(File.OpenRead(pathToFile));
			LoadFromStream(stream, teamStore);
		}

		public void loadFromBytes(byte[] bytes, TeamStore teamStore)
		{
			Stream stream = new MemoryStream(bytes);
			LoadFromStream(stream, teamStore);
		}

		/// <summary>
		/// Adds to the existing _games rather than replacing it, so an id already present throws
		/// from Dictionary.Add.
		/// </summary>
		public void LoadFromStream(Stream stream, TeamStore teamStore)
		{
			using (Timer examineBallGamesFile = new Timer("LoadFromFile"))
			using (BinaryReader reader = new BinaryReader(stream))
			{
				// Both header checks throw ApplicationException before any game is read.
				uint magic = reader.ReadUInt32();

				if(magic != 0x01020304)
				{
					throw new ApplicationException("magic");
				}

				uint version = reader.ReadUInt32();

				if(version != binaryVersion)
				{
					throw new ApplicationException("version");
				}

				// This timer is disposed right after the lookup is built, so it measures only the
				// dictionary conversion.
				Timer dictionaryConversionTimer = new Timer("dictionary");
				var teamsById = teamStore.GetTeams().ToDictionary(x => x.Id);
				dictionaryConversionTimer.Dispose();
				int ballGameCount = reader.ReadInt32();
				for(int i = 0; i < ballGameCount; i++)
				{
					IBallGame game = ballGameAddedToTeams(reader, version, teamsById);
					_games.Add(game.Id, game);
				}
			}
		}

		public void LoadFromTextAsset(TextAsset asset, TeamStore store)
		{
			XDocument doc = XDocument.Parse(asset.text, LoadOptions.None);
			LoadFromDocument(doc, store);
		}

		/// <summary>
		/// Reads the file in fixed-size chunks and yields after each one, spreading the read over
		/// frames. The parse and the load at the end still run in a single step.
		/// </summary>
		public IEnumerator LoadAsCoroutine(string pathToFile, TeamStore teamStore)
		{
			char[] buffer = new char[0x2800];
			StringBuilder fileText = new StringBuilder();
			XDocument ballGamesDocument = null;
			StreamReader fileReader = new StreamReader(pathToFile);
			while (fileReader.Peek() > -1)
			{
				Array.Clear(buffer, 0 , 0x2800);
				int charsRead = fileReader.Read(buffer, 0, 0x2800);
				// Appends only charsRead characters, so a short final read adds nothing left over
				// from earlier chunks.
				fileText.Append(buffer, 0, charsRead);
				yield return null;
			}
			fileReader.Close();
			fileReader.Dispose();
			ballGamesDocument = XDocument.Parse(fileText.ToString(), LoadOptions.None);
			LoadFromDocument(ballGamesDocument, teamStore);
		}

		///<summary>
		///This method can be used to split the XML serialization so that it doesn't block Unity's
		///main thread.
		///</summary>
		private IEnumerator SerializeToXDocument()
		{
			// counter runs from 0 to 10. After the 11th game it exceeds 9, is set to -1 and then
			// incremented back to 0, so the method yields once per 11 games.
			int counter = 0;
			List<XElement> ballElements = new List<XElement>();
			foreach (IBallGame ballGame in _games.Values)
			{
				ballElements.Add(XmlSerializeBallGame(ballGame));
				if (counter > 9)
				{
					counter = -1;
					yield return null;
				}
				counter++;
			}
			XDocument ballGameDocument = getTemplateDocument();
			ballGameDocument.Element("CYVERA").Element("BallGames").Add(ballElements.ToArray());
			XDocument = ballGameDocument;
		}	
		
		public XDocument ToXDocument()
		{
			List<XElement> ballElements = _games.Values.Select(ballGame => XmlSerializeBallGame(ballGame)).ToList();
			XDocument ballGameDocument = getTemplateDocument();
			ballGameDocument.Element("CYVERA").Element("BallGames").Add(ballElements.ToArray());
			return ballGameDocument;
		}
		
		public void SaveToFile(string pathToFile)
		{
			// FileMode.Create replaces any existing file. The record order below must match the
			// BinaryReader overload of ballGameAddedToTeams.
			using (BinaryWriter writer = new BinaryWriter(Encryption.EncryptStream(File.Open(pathToFile, FileMode.Create, FileAccess.Write, FileShare.Write))))
            {
				writer.Write(0x01020304);
				writer.Write(binaryVersion);
				writer.Write(_games.Count);
				foreach (IBallGame ballGame in _games.Values)
				{
					writer.Write(ballGame.Id);
					writer.Write(ballGame.HomeclubTeam.Id);
					writer.Write(ballGame.VisitorTeam.Id);
					// Year and scores keep only their low 16 bits, and month, day and status only
					// their low 8 bits, so their values must stay in those ranges to load back
					// unchanged.
					writer.Write((ushort)ballGame.Date.Year);
					writer.Write((byte)ballGame.Date.Month);
					writer.Write((byte)ballGame.Date.Day);
					writer.Write((byte)ballGame.Status);
					writer.Write((ushort)ballGame.HomeclubScore);
					writer.Write((ushort)ballGame.AwayScore);
				}
				// The writer's buffer is pushed into the encrypting stream before
				// Encryption.FlushStream is called on it.
				writer.Flush();
				Encryption.FlushStream(writer.BaseStream);
            }
		}
		
		public void UpdateAllGamesWithTier(Tier tier)
		{
			foreach (IBallGame game in _games.Values)
			{
				// Replaces each side with its franchise's team at index (int)tier; the teams' own
				// game lists are left unchanged.
				game.VisitorTeam = game.VisitorTeam.TeamFranchise.Teams[(int)tier];
				game.HomeclubTeam = game.HomeclubTeam.TeamFranchise.Teams[(int)tier];
			}
		}

		public List<IBallGame> GetBallGamesByStatus(BallGameStatus status)
		{
			return _games.Values.Where(ballGame => ballGame.Status == status).ToList();
		}
		
		public IBallGame GetBallGameById(int id)
		{
			return _games[id];
		}
		
		public IEnumerable<IBallGame> GetBallGames()
		{
			return _games.Values;
		}
		
		public List<IBallGame> GetBallGamesByLocation(string location)
		{
			return _games.Values.Where(ballGame => ballGame.HomeclubTeam.Location == location ||
			            ballGame.VisitorTeam.Location == location).ToList();
		}
		
		public List<IBallGame> GetBallGamesByTeamMatch(ITeam teamOne, ITeam teamTwo)
		{
			return GetBallGamesByTeamMatch(teamOne.Id, teamTwo.Id);
		}
		
		public List<IBallGame> GetBallGamesByTeamMatch(int teamOneId, int teamTwoId)
		{
			return _games.Values.Where(ballGame => (ballGame.HomeclubTeam.Id == teamOneId && ballGame.VisitorTeam.Id == teamTwoId) ||
			            (ballGame.VisitorTeam.Id == teamOneId && ballGame.HomeclubTeam.Id == teamTwoId)).ToList();
		}
		
		public List<IBallGame> GetBallGamesWithTeam(ITeam team)
		{
			return GetBallGamesWithTeam(team.Id);
		}
		
		public List<IBallGame> GetBallGamesWithTeam(int teamId)
		{
			return _games.Values.Where(ballGame => ballGame.HomeclubTeam.Id == teamId ||
			            ballGame.VisitorTeam.Id == teamId).ToList();
		}
		
		public List<IBallGame> GetBallGamesWithHomeclubTeam(ITeam team)
		{
			return GetBallGamesWithHomeclubTeam(team.Id);
		}
		
		public List<IBallGame> GetBallGamesWithHomeclubTeam(int teamId)
		{
			return _games.Values.Where(ballGame => ballGame.HomeclubTeam.Id == teamId).ToList();
		}
		
		public List<IBallGame> GetBallGamesWithVisitorTeam(ITeam team)
		{
			return GetBallGamesWithVisitorTeam(team.Id);
		}
		
		public List<IBallGame> GetBallGamesWithVisitorTeam(int teamId)
		{
			return _games.Values.Where(ballGame => ballGame.VisitorTeam.Id == teamId).ToList();
		}
		
		/// <summary>
		/// Uses BallGameDate.Equals, so Day, Month and Year must all match.
		/// </summary>
		public List<IBallGame> GetBallGamesByDate(BallGameDate date)
		{
			return _games.Values.Where(ballGame => ballGame.Date.Equals(date)).ToList();
		}
		
		public List<IBallGame> GetBallGamesInTier(Tier tier)
		{
			// Tier is judged by the home club only.
			return _games.Values.Where(ballGame => ballGame.HomeclubTeam.TeamTier == tier).ToList();
		}
		
		public List<IBallGame> GetBallGamesInTierByDate(BallGameDate date, Tier tier)
		{
			return _games.Values.Where(ballGame => ballGame.Date.Equals(date) && ballGame.HomeclubTeam.TeamTier == tier).ToList();
		}
		
		public void AddBallGame(IBallGame game)
		{
			// Only a negative id gets a fresh one. An id of 0, or one already in the store, goes
			// straight to Dictionary.Add, which throws on a duplicate.
			if(game.Id < 0)
			{
				game.Id = getNextId();
			}
			
			_games.Add(game.Id, game);
		}
		
		public void RemoveBallGame(int gameId)
		{
			// Removes the game from the store only, so the teams keep it; an unknown id is
			// ignored.
			_games.Remove(gameId);
		}
		
		public void RemoveBallGame(IBallGame game)
		{
			RemoveBallGame(game.Id);
		}
		
		public void ClearBallGames()
		{
			_games.Clear();
		}
	}
}
