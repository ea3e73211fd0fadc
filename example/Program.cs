using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

/// <summary>
/// The engine's part: builds ExampleScene, then runs frames from lines of standard input ("N [KEY ...]": N frames
/// of 1/60 s with those keys held) and prints after each line what the screen would show.
/// Arguments: the player's name for the high-score table, and a seed for Random.
/// </summary>
static class Program
{
	static void Main(string[] args)
	{
		string playerName = args.Length > 0 ? args[0] : "Player";
		UnityEngine.Random.InitState(args.Length > 1 ? int.Parse(args[1]) : 7);
		ExampleScene.Build();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			string[] words = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
			var keys = new List<KeyCode>();
			bool valid = words.Length > 0 && int.TryParse(words[0], out int frames) && frames >= 0;
			foreach (string word in words.Skip(1))
			{
				string keyName = Enum.GetNames<KeyCode>().FirstOrDefault(n => n.Equals(word, StringComparison.OrdinalIgnoreCase));
				if (keyName == null)
					valid = false;
				else
					keys.Add(Enum.Parse<KeyCode>(keyName));
			}
			if (!valid)
			{
				Console.WriteLine("? \"" + line + "\": expected N [KEY ...], keys being " + string.Join(" ", Enum.GetNames<KeyCode>()));
				continue;
			}
			for (int i = int.Parse(words[0]); i > 0 && Game.Instance.state != Game.State.GameOver; i--)
				Engine.Frame(1f / 60f, keys.ToArray());
			Console.WriteLine(Status());
			if (Game.Instance.state == Game.State.GameOver)
			{
				GameOver(playerName);
				return;
			}
		}
	}

	/// <summary>What the screen shows: states, score, labels, the buildings or windows near the ball, notices and menus.</summary>
	static string Status()
	{
		Player player = Player.Instance;
		var labels = UnityEngine.Object.FindObjectsOfType(typeof(dfLabel)).Cast<dfLabel>().ToList();
		string s = string.Format("t={0:F2} {1} {2} lane {3} ${4} x{5:F2} timer [{6}] [{7}]", Time.time, Game.Instance.state, player.state,
			player.currentLane, player.score.money, player.score.multiplier, Text<UITimer>(labels), Text<UIDebugRenderInfoSimple>(labels));
		if (player.state == Player.State.Freefall)
			foreach (WindowLanes face in UnityEngine.Object.FindObjectsOfType(typeof(WindowLanes)))
				s += string.Format(" | face x {0:F1} z {1:F1} top {2:F1}", face.position.x, face.position.z, face.position.y);
		else
			for (int lane = 0; lane < 3; lane++)
			{
				var heights = player.m_attachedLanes.windows[lane].Select(w => w.position.y).OrderBy(Math.Abs).ToList();
				s += " | L" + lane + (heights.Count > 0 ? string.Format(" window {0:+0.0;-0.0}", heights[0]) : " no window");
			}
		foreach (dfLabel label in labels.Where(l => l.transform.parent == UILaneMessage.Instance.transform))
			s += string.Format("\n  notice \"{0}\" at {1}", label.Text, (Vector2)label.RelativePosition);
		foreach (dfLabel label in labels.Where(l => l.transform.parent == UIMessageDisplay.Instance.transform && l.IsVisible))
			s += string.Format("\n  message \"{0}\" opacity {1:F2}", label.Text, label.Opacity);
		if (Game.Instance.pauseMenu.IsVisible)
			s += "\n  [ PAUSED - Escape to resume ]";
		return s;
	}

	static string Text<T>(List<dfLabel> labels) where T : MonoBehaviour
	{
		return labels.First(l => l.GetComponent<T>() != null).Text;
	}

	/// <summary>The game-over menu: the message, and the player's entry in the high-score table when it earns one.</summary>
	static void GameOver(string playerName)
	{
		Console.WriteLine("GAME OVER: " + Game.Instance.gameOverMessage);
		int money = Player.Instance.score.money;
		if (Hiscores.isHighscore(money))
			Console.WriteLine("New high score for " + playerName + ": rank " + (Hiscores.addHighscore(money, playerName) + 1));
		int rank = 1;
		foreach (Hiscores.HighscoreEntry entry in Hiscores.getHighscores().Where(e => e.username != string.Empty))
			Console.WriteLine(string.Format("  {0,2}. {1,-16} ${2}", rank++, entry.username, entry.score));
	}
}
