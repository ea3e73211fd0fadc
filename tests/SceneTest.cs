using System.Collections.Generic;
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Builds the example's scene anew for each test and drives it frame by frame, as a player would.</summary>
public abstract class SceneTest
{
	protected readonly System.IO.StringWriter m_console = new System.IO.StringWriter();

	protected SceneTest()
	{
		Engine.Clear();
		PlayerPrefs.DeleteAll();
		MasterAudio.PausedBuses.Clear();
		UnityEngine.Random.InitState(7);
		System.Console.SetOut(m_console);
		System.Console.SetError(m_console);
		ExampleScene.Build();
	}

	protected static Player player { get { return Player.Instance; } }

	protected static void Frames(int count, params KeyCode[] held)
	{
		for (int i = 0; i < count; i++)
			Engine.Frame(1f / 60f, held);
	}

	/// <summary>A building from the "Buildings" pool with its root (the roof's centre) at position, turned by yaw degrees.</summary>
	protected static Transform SpawnBuilding(Vector3 position, float yaw = 0f)
	{
		var spawner = (SpawnObstacles)Object.FindObjectOfType(typeof(SpawnObstacles));
		return PoolManager.Pools["Buildings"].Spawn(spawner.prefab, position, Quaternion.Euler(new Vector3(0f, yaw, 0f)));
	}

	/// <summary>Lets the ball fall into the lanes face of a building whose face is just below it, 1 unit in front and side units along it.</summary>
	protected static WindowLanes AttachToNewBuilding(float yaw = 0f, float side = 0f)
	{
		Transform building = SpawnBuilding(Quaternion.Euler(new Vector3(0f, yaw, 0f)) * new Vector3(-side, 0f, -16f) + new Vector3(0f, -5f, 0f), yaw);
		Frames(4);
		Assert.Equal(Player.State.AttachedToBuilding, player.state);
		return building.GetComponentInChildren<WindowLanes>();
	}

	/// <summary>The visible labels below a GUI object.</summary>
	protected static List<dfLabel> Labels(Component parent)
	{
		return Object.FindObjectsOfType(typeof(dfLabel)).Cast<dfLabel>().Where(l => l.transform.parent == parent.transform && l.IsVisible).ToList();
	}
}

public class BuildTests : SceneTest
{
	[Fact]
	public void PlayerUpdateMovesABuilding()
	{
		Transform building = SpawnBuilding(new Vector3(0f, -300f, 40f));
		Frames(1);
		Assert.Equal(-300f + 100f / 60f, building.position.y, 2);
	}
}
