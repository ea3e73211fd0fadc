/*
 * Every spawnDelay seconds, after an initial startSpawnOffset, passes over a 64 by 64 byte grid.
 * It keeps each cell with probability fillChance and then checks it with AllowSpawn.
 */
using UnityEngine;

public class SpawnGrid : MonoBehaviour
{
	public float lastSpawn;
	public byte[,] grid = new byte[64, 64];

	public float gridSpawnSize = 15f;
	public float fillChance = 0.05f;
	public float spawnDelay = 2f;
	public float startSpawnOffset = 1.5f;

	void Start()
	{
		// The first pass happens startSpawnOffset + spawnDelay seconds after Start.
		lastSpawn = Time.time + startSpawnOffset;
	}

	void Update()
	{
		if (lastSpawn + spawnDelay < Time.time) {
			SpawnRandom();
			lastSpawn = Time.time;
		}
	}

	void SpawnRandom()
	{
		for (int x = 0; x < grid.GetLength(0); x++) {
			for (int y = 0; y < grid.GetLength(0); y++) {

				// Skip based on density!
				if (Random.Range(0f, 1f) > fillChance)
					continue;

				if (!AllowSpawn(x,y))
					continue;
			}
		}
	}

	/// <summary>
	/// Returns false if the cell or any of its eight neighbours is nonzero.
	/// </summary>
	public bool AllowSpawn(int x, int y)
	{
		// Scan each tile surrounding the tile
		for (int tx = -1; tx < 2; tx++) {
			for (int ty = -1; ty < 2; ty++) {
				int _x = x+tx;
				int _y = y+ty;
				// Neighbours wrap around the edges, so cell (0,0) also checks column 63 and row
				// 63.
				if (_x < 0) _x = grid.GetLength(0) - 1;
				else if (_x >= grid.GetLength(0)) _x = 0;
				if (_y < 0) _y = grid.GetLength(1) - 1;
				else if (_y >= grid.GetLength(1)) _y = 0;

				if (grid[_x,_y] != 0)
					return false;
			}
		}

		return true;
	}



}
