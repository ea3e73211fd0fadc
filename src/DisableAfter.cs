/*
 * Deactivates the object once enabledTime seconds have passed since its spawn time.
 */
using UnityEngine;

public class DisableAfter : MonoBehaviour {

	private float startTime;

	public float enabledTime = 2f;

	public void OnSpawned()
	{
		startTime = Time.time;
	}

	void Update () {
		if(startTime + enabledTime < Time.time)
		{
			gameObject.SetActive(false);
		}
	}
}
