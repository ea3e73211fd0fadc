/*
 * Keeps a ten-entry high score table in PlayerPrefs, with one name key and one score key per
 * index. Unset entries read as an empty name and zero. addHighscore reads the table, inserts the
 * new entry ahead of the first lower score, writes the table back and returns the entry's index,
 * or -1 if it beats no entry.
 */
using UnityEngine;
using System.Collections.Generic;

public class Hiscores
{
	public const string highscorePrefix = "highscore";
	public const string highscoreNamePrefix = "highscoreName";
	public const int highscoreCount = 10;
	
	public struct HighscoreEntry
	{
		public string username;
		public int score;
	}

	public static List<HighscoreEntry> getHighscores()
	{
		var highscores = new List<HighscoreEntry>();
		for (int i = 0; i < highscoreCount; i++) {
			highscores.Add(new HighscoreEntry()	{
				username = PlayerPrefs.GetString(highscoreNamePrefix+i, string.Empty),
				score = PlayerPrefs.GetInt(highscorePrefix+i,0)
			});
		}
		return highscores;
	}

	public static bool isHighscore(int score)
	{
		for (int i = 0; i < highscoreCount; i++) {
			// True if the score beats any stored entry, so any positive score qualifies while any
			// slot is still unset.
			if (score > PlayerPrefs.GetInt(highscorePrefix+i,0))
				return true;
		}

		return false;
	}

	public static void setHighscores(List<HighscoreEntry> highscores)
	{
		for (int i = 0; i < highscoreCount; i++) {
			PlayerPrefs.SetString(highscoreNamePrefix+i, highscores[i].username);
			PlayerPrefs.SetInt(highscorePrefix+i, highscores[i].score);
		}
	}

	public static int addHighscore(int value, string username)
	{
		return addHighscore(new HighscoreEntry()	{
			username = username,
			score = value
		});
	}

	public static int addHighscore(HighscoreEntry entry)
	{
		var highscores = getHighscores();

		int pos = 0;
		foreach (HighscoreEntry h in highscores)
		{
			if (entry.score > h.score)
			{
				// The list now has eleven entries, but setHighscores writes only the first ten, so
				// the lowest one drops off. For example, with stored scores 50, 40 and so on, a
				// new 45 lands at index 1.
				highscores.Insert(pos, entry);

				setHighscores(highscores);
				return pos;
			}
			
			pos++;
		}

		return -1;
	}
}
