/*
 * Tracks successful drops, money and a multiplier clamped between 0 and maxMultiplier. Each hit
 * pays floor(100 × (1 + multiplier)) and adds 0.1 to the multiplier, while a miss subtracts 0.05.
 * While the game is playing, the multiplier decays every frame by a percentage and by a flat
 * amount, and reaching zero ends the game.
 */
using UnityEngine;

public class PlayerScore : MonoBehaviour
{
	public int drops;
	public int money;

	public dfLabel moneyLabel;
	public dfLabel multiplierLabel;

	public float maxMultiplier = 9.99f;
	public float multiplierDecreasePercentage = 0.1f;
	public float multiplierDecrease = 0.25f;
	public float warningLowMultiplierDelay = 3f;
	public float warningLowMultiplierLast;

	public float _multiplier;

	public float multiplier
	{
		get {
			return _multiplier;
		}
		set {
			// The clamp stops decay exactly at 0, which lets the equality check in Update trigger
			// game over.
			_multiplier = Mathf.Max(Mathf.Min(value, maxMultiplier), 0f);
		}
	}
	float lastMultiplier = 0f;
	
	public void AddLaneScore(int lane, int amount)
	{
		drops++;

		// For example, a multiplier of 1.5 pays floor(250) = 250.
		int score = Mathf.FloorToInt(100f * (1f + multiplier));
		money += score;
		multiplier += 0.1f;

		UILaneMessage.Instance.DefaultMessage(lane, "+ $ " + score.ToString());

		MasterAudio.PlaySound3DAtVector3("coinSfx", Vector3.zero);
	}

	public void AddLaneMiss(int lane)
	{
		multiplier -= 0.05f;

		UILaneMessage.Instance.WarningMessage(lane, "MISS!");
		MasterAudio.PlaySound3DAtVector3("missSfx", Vector3.zero);
	}	

	void Update()
	{
		if (!Game.Instance.isPlaying)
			return;

		if (multiplierDecreasePercentage != 0f)
			multiplier *= 1f - Mathf.Min(multiplierDecreasePercentage*Time.deltaTime, 1f);

		if (multiplierDecrease != 0f)
			multiplier -= Mathf.Min(multiplierDecrease*Time.deltaTime, 1f);

		if (multiplier == 0) {
			Game.Instance.GameOver("Your adrenaline multiplier reached zero.");
			return;
		}

		// The warning repeats at most once every warningLowMultiplierDelay seconds while the
		// multiplier stays below 1.
		if (multiplier < 1f && warningLowMultiplierLast + warningLowMultiplierDelay < Time.time) {
			UIMessageDisplay.Instance.AddMessage("Low Adrenaline Multiplier");
			warningLowMultiplierLast = Time.time;
		}

		lastMultiplier = multiplier;
	}
}
