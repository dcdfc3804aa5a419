using System.IO;
using System.Text;
using UnityEngine;

/// <summary>
/// Appends simulation metrics to a text file: one line per decision with the match situation, and a
/// summary line per game. Callers only use it while DataManager.SimulationMetrics is set.
/// </summary>
public class Metrics
{
	private static Metrics s_instance = null;

	public static Metrics Instance
	{
		get
		{
			if (s_instance == null)
			{
				s_instance = new Metrics();
			}
			return s_instance;
		}
	}

	/// <summary>
	/// Turns metric/value pairs into "Metric=value;" text.
	/// </summary>
	public static string Hash(params object[] keyValues)
	{
		StringBuilder text = new StringBuilder();
		for (int i = 0; i < keyValues.Length; i += 2)
		{
			text.Append(keyValues[i]).Append('=');
			if (i + 1 < keyValues.Length)
			{
				text.Append(keyValues[i + 1]);
			}
			text.Append(';');
		}
		return text.ToString();
	}

	public void PrintLineToFile(Match match)
	{
		PrintLineToFile(match, string.Empty);
	}

	public void PrintLineToFile(Match match, string line)
	{
		WriteLine(Situation(match) + line);
	}

	public void SummarizeGame(Match match)
	{
		WriteLine("Summary;" + Hash("Home", match.HomeTeam.Name, "Away", match.AwayTeam.Name,
			"HomeScore", match.HomeScore, "AwayScore", match.AwayScore, "Innings", match.CurrentInning + 1,
			"HomeHits", match.HomeHitCount, "AwayHits", match.AwayHitCount,
			"HomeErrors", match.HomeErrorCount, "AwayErrors", match.AwayErrorCount));
	}

	private static string Situation(Match match)
	{
		return Hash("Inning", match.CurrentInning + 1, "Bottom", match.IsInningBottom, "Outs", match.BattingTeamOuts,
			"Batting", match.BattingTeamTotalRuns, "Fielding", match.FieldingTeamTotalRuns);
	}

	private static void WriteLine(string line)
	{
		File.AppendAllText(System.IO.Path.Combine(Application.persistentDataPath, "SimMetrics.txt"), line + "\n");
	}
}
