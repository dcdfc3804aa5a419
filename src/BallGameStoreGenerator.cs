/*
 * Builds a fresh BallGameStore of scheduled games from an XML schedule template rooted at CYVERA.
 * The string, TextAsset and XDocument entry points all lead to the five-argument
 * GenerateBallGameStoreFromDocument. That method first maps template team ids to real teams, group
 * by group, from the Order section. It then walks ScheduleTemplate and creates one game for each
 * GameTemplate whose two team ids are both positive. BallGameStore.CreateBallGame also registers
 * each game on both of its teams, so the optional clearing of previous games on every team has to
 * run before the schedule is built.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml.Linq;

using ObjectPersistence;
using UnityEngine;

public class BallGameStoreGenerator
{
	public BallGameStoreGenerator ()
	{
	}
	
	/// <summary>
	/// Shuffles in place from the back: at each step the slot at maxVal is swapped with a random
	/// slot in maxVal..Count-1, because Next's upper bound is exclusive. With three teams the draws
	/// come from [2,3), [1,3) and [0,3), so the first draw is always a self-swap. An empty list
	/// skips the loop at once.
	/// </summary>
	static void shuffle(List<ITeam> teamList)
	{
		System.Random generator = new System.Random();
		int maxVal = teamList.Count();
		
		ITeam temp = null;
		while(maxVal >= 1) {
			maxVal--;
			
			int swapVal = generator.Next(maxVal, teamList.Count());
			temp = teamList[swapVal];
			teamList[swapVal] = teamList[maxVal];
			teamList[maxVal] = temp;
		}
	}
	
	public BallGameStore GenerateBallGameStoreFromString(string text, TeamStore teamStore, bool incrementYear)
	{
		XDocument doc = XDocument.Parse(text, LoadOptions.None);
		return GenerateBallGameStoreFromDocument(doc, teamStore, incrementYear);
	}
	
	/// <summary>
	/// Takes the year from the caller instead of the template, and always clears previous games.
	/// </summary>
	public BallGameStore GenerateBallGameStoreFromString(string text, TeamStore teamStore, bool incrementYear, int currentYear)
	{
		XDocument doc = XDocument.Parse(text, LoadOptions.None);
		return GenerateBallGameStoreFromDocument(doc, teamStore, incrementYear, true, currentYear);
	}

	public BallGameStore GenerateBallGameStoreFromTextAsset(TextAsset textAsset, TeamStore teamStore, bool incrementYear)
	{
		XDocument doc = XDocument.Parse(textAsset.text, LoadOptions.None);
		return GenerateBallGameStoreFromDocument(doc, teamStore, incrementYear);
	}

	public BallGameStore GenerateBallGameStoreFromDocument(XDocument doc, TeamStore teamStore, bool incrementYear)
	{
		return GenerateBallGameStoreFromDocument(doc, teamStore, incrementYear, true);
	}

	/// <summary>
	/// A currentYear at or below zero, such as the default -1, means each game's year is read from
	/// its template Date, and the game state's current year is used when incrementing.
	/// </summary>
	public BallGameStore GenerateBallGameStoreFromDocument(XDocument doc, TeamStore teamStore, bool incrementYear, bool clearPreviousGames, int currentYear = -1)
	{
		//Reading from the templates file
		XDocument ballGameTemplatesDoc = doc;
		XElement rootElement = ballGameTemplatesDoc.Element("CYVERA");
		
		List<XElement> orderElements = rootElement
			.Element("Order")
				.Elements("Group")
			.Select(groupElement =>
				        groupElement
			).ToList();
		
		Dictionary<int, ITeam> teamsById = new Dictionary<int, ITeam>();
		
		List<ITeam> currentLeagueTeams = null;
		string currentLeague = null;
		string currentDivision = null;
		
		IEnumerable<ITeam> allTeams = teamStore.GetTeams();
		
		if(clearPreviousGames)
		{
			//Clear previous game data from Teams
			foreach(ITeam currentTeam in allTeams)
			{
				currentTeam.ClearBallGames();
			}
		}
		
		int currentStoredYear;
		
		// A positive currentYear overrides the game-state year, which is the base that
		// incrementYear moves games forward from.
		if( currentYear > 0 )
		{
			currentStoredYear = currentYear;
		}
		else
		{
			currentStoredYear = CYVERAGameState.Instance.CurrentDate.Year;
		}
		
		//since each team start division isn't in the loadout we have to shuffle and move around 
		//the teams to keep it consistent at the beginning of a career
		foreach(XElement currentGroupElement in orderElements)
		{
			currentLeague = currentGroupElement.Attribute("league").Value;
			currentDivision = currentGroupElement.Attribute("division").Value;
			
			// A team's league and division are matched to the group's attributes ignoring case.
			currentLeagueTeams = allTeams.Where(
				(ITeam team) => team.League.ToUpper() == currentLeague.ToUpper() &&
				team.Division.ToUpper() == currentDivision.ToUpper()
			).ToList() as List<ITeam>;
			
			List<ITeam> shuffledTeams = new List<ITeam>(currentLeagueTeams);
			
			if(incrementYear)
			{
				shuffle(shuffledTeams);
			}
			
			for(int teamCounter = 0; teamCounter < currentLeagueTeams.Count(); teamCounter++)
			{
				// The key is the shuffled team's id and the value is the team at the same position
				// in the unshuffled list. A template id X therefore resolves to whichever team sat
				// in the slot that X's team was moved to, and without shuffling each id maps to
				// its own team. Dictionary.Add throws if one team id appears in two groups.
				teamsById.Add(shuffledTeams[teamCounter].Id, currentLeagueTeams[teamCounter]);
			}
		}
		
		List<XElement> templateElements = rootElement
			.Element("ScheduleTemplate")
				.Elements("GameTemplate")
			.Select(gameElement =>
				gameElement
			).ToList();

		BallGameStore store = new BallGameStore();
		BallGameDate bgDate;
		ITeam homeclub;
		ITeam visitor;
		foreach (XElement gameElement in templateElements)
		{
			//Construct the date
			if( currentYear > 0 )
			{
				// Month and day come from the template, but the year comes from currentYear.
				bgDate = new BallGameDate() {
					Year = Convert.ToInt32(currentYear),
					Month = Convert.ToInt32(gameElement.Element("Date").Attribute("month").Value),
					Day = Convert.ToInt32(gameElement.Element("Date").Attribute("day").Value)
				};	
			}
			else
			{
				bgDate = new BallGameDate() {
					Year = Convert.ToInt32(gameElement.Element("Date").Attribute("year").Value),
					Month = Convert.ToInt32(gameElement.Element("Date").Attribute("month").Value),
					Day = Convert.ToInt32(gameElement.Element("Date").Attribute("day").Value)
				};
			}
			
			int homeTeamTemplateId = Convert.ToInt32(gameElement.Element("Homeclub").Value);
			int visitorTeamTemplateId = Convert.ToInt32(gameElement.Element("Visitor").Value);
			
			// A template with a zero or negative team id is skipped. Any positive id that no Order
			// group placed throws KeyNotFoundException.
			if (homeTeamTemplateId > 0 && visitorTeamTemplateId > 0)
			{
				homeclub = teamsById[homeTeamTemplateId];
				visitor = teamsById[visitorTeamTemplateId];
				if(incrementYear)
				{
					// With incrementYear the year is replaced by the stored year plus one,
					// overriding the year chosen above; for example, a stored year of 3 schedules
					// the game in year 4.
					bgDate = new BallGameDate(bgDate.Day, bgDate.Month, currentStoredYear + 1);
				}
				store.CreateBallGame(bgDate, homeclub, visitor);
			}
		}
		
		return store;
	}
}
