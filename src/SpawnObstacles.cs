/*
 * Every spawnDelay seconds, spawns spawnsPerRound prefabs from the "Buildings" pool at random x
 * and z within spawnSideDistance, shifted by spawnOffset. Positions are snapped to a grid fixed in
 * the player's offset space, so buildings line up across rounds as the player moves.
 */
using UnityEngine;

public class SpawnObstacles : MonoBehaviour
{
	public float lastSpawn;
	
	public Transform prefab;
	public float spawnDelay = 2f;
	public float startSpawnOffset = 1.5f;
	public int spawnsPerRound = 3;

	public Vector3 spawnOffset = new Vector3(0f, -300f, 0f);
	public float spawnGridSize = 5f;
	public float spawnSideDistance = 65f;

	void Start()
	{
		// With the defaults, the first spawn comes 1.5 + 2 = 3.5 seconds after Start.
		lastSpawn =
			Time.time + startSpawnOffset;
	}

	void Update()
	{
		if (lastSpawn + spawnDelay < Time.time) {
			Spawn ();
			lastSpawn = Time.time;
		}
	}

	void Spawn()
	{
		Vector3 pOffset = Player.Instance.offset;

		for (int i = 0; i < spawnsPerRound; i++) {
			float x = Random.Range(-spawnSideDistance, spawnSideDistance);
			// The value is snapped to a spawnGridSize grid in offset space and then converted
			// back. For example, x 7 with offset 0 gives Mathf.FloorToInt(1.4 + 0.5) = 1, so 5.
			x = Mathf.FloorToInt((x + pOffset.x) / spawnGridSize + 0.5f);
			x *= spawnGridSize;
			x -= pOffset.x;
			
			float z = Random.Range(-spawnSideDistance, spawnSideDistance);
			// The z value gets the same snap as x.
			z = Mathf.FloorToInt((z + pOffset.z) / spawnGridSize + 0.5f);
			z *= spawnGridSize;
			z -= pOffset.z;
			
			PathologicalGames.PoolManager.Pools["Buildings"].Spawn(prefab, new Vector3(x, 0f, z) + spawnOffset, Quaternion.identity);
		}
	}
}
