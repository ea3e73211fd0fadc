/*
 * Holds the overall game state as a singleton. Escape toggles pausing during play, Pause and
 * GameOver freeze time through Time.timeScale and show their menus, and isPlaying reports whether
 * time is running.
 */
using UnityEngine;

public class Game : CB_DestroyableSingleton<Game>
{
	protected Game() {}

	public enum State
	{
		GamePlay,
		GamePaused,
		GameOver,
		GameHighScore,
	}

	public dfControl pauseMenu;
	public dfControl gameOverMenu;

	public State state;
	State previousState;

	public bool isPaused { get; private set; }
	/// <summary>
	/// Player and PlayerScore check this each frame, so they stop updating while paused or after
	/// game over.
	/// </summary>
	public bool isPlaying { get { return Time.timeScale != 0; }}

	public string gameOverMessage;

	void Update()
	{
		if (state == Game.State.GamePlay || state == Game.State.GamePaused) {
			if (Input.GetKeyDown(KeyCode.Escape)) {
				Pause(!isPaused);
			}
		}
	}

	public void Pause(bool value)
	{
		if (value) {
			// The state from before pausing is saved so that unpausing returns to it.
			previousState = state;
			state = Game.State.GamePaused;
			pauseMenu.IsVisible = true;
			MasterAudio.PauseBus("SFX");
			Time.timeScale = 0f;

		} else {
			state = previousState;
			Time.timeScale = 1f;
			pauseMenu.IsVisible = false;	
			MasterAudio.UnpauseBus("SFX");
		}

		isPaused = value;
	}


	public void GameOver(string message)
	{
		state = Game.State.GameOver;
		Player.Instance.enabled = false;
		Player.Instance.score.enabled = false;

		Time.timeScale = 0f;
		gameOverMessage = message;
		gameOverMenu.IsVisible = true;
	}
}
