using PathologicalGames;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the example's scene anew for each test and drives it frame by frame.</summary>
public abstract class SceneTest
{
	protected SceneTest()
	{
		Engine.Clear();
		PlayerPrefs.DeleteAll();
		UnityEngine.Random.InitState(7);
		ExampleScene.Build();
	}

	protected static void Frames(int count, params KeyCode[] held)
	{
		for (int i = 0; i < count; i++)
			Engine.Frame(1f / 60f, held);
	}
}

public class BuildTests : SceneTest
{
	[Fact]
	public void PlayerUpdateMovesABuilding()
	{
		Transform building = PoolManager.Pools["Buildings"].Spawn(Object.FindObjectOfType(typeof(SpawnObstacles)) is SpawnObstacles s ? s.prefab : null, new Vector3(0f, -300f, 40f), Quaternion.identity);
		Frames(1);
		Assert.True(building.position.y > -300f);
	}
}
