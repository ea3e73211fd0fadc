/*
 * Checks single game parts one at a time inside the scene that SceneTest rebuilds before each
 * test. The parts covered are the highscore table, singleton lookup, the per-frame scene
 * behaviours, the spawn grid's neighbour rule, window lane geometry and multiplier clamping. Scene
 * helpers such as Frames, AttachToNewBuilding and Labels come from SceneTest. Nothing carries over
 * between tests, because the constructor clears the engine and PlayerPrefs.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PartTests : SceneTest
{
	[Fact]
	public void HighscoresRankShiftAndDropTheEleventh()
	{
		// Scores 100, 90, … 10 fill all ten slots, and each new entry lands at index i because it
		// is lower than every entry before it.
		for (int i = 0; i < 10; i++)
			Assert.Equal(i, Hiscores.addHighscore(100 - i * 10, "P" + i));
		// With the table full, the lowest entry is 10, so 11 still qualifies.
		Assert.True(Hiscores.isHighscore(11));
		// 85 falls between 90 and 80, so it takes rank 2 and pushes P9 (score 10) off the bottom.
		Assert.Equal(2, Hiscores.addHighscore(85, "New"));
		var table = Hiscores.getHighscores();
		Assert.Equal(new[] { "P0", "P1", "New", "P2", "P3", "P4", "P5", "P6", "P7", "P8" }, table.Select(e => e.username));
		Assert.Equal(new[] { 100, 90, 85, 80, 70, 60, 50, 40, 30, 20 }, table.Select(e => e.score));
		// The lowest entry is now 20, and an equal score does not count, so a tie never displaces
		// an entry.
		Assert.False(Hiscores.isHighscore(20));
		Assert.Equal(-1, Hiscores.addHighscore(20, "Tie"));
		Assert.Equal(-1, Hiscores.addHighscore(5, "Low"));
		// Rejected scores leave the table exactly as it was.
		Assert.Equal(table, Hiscores.getHighscores());
	}

	[Fact]
	public void SingletonFindsCreatesAndKeepsTheFirst()
	{
		Game scene = Game.Instance;
		Assert.Equal("Game", scene.gameObject.name);
		// SpawnGrid is not in the scene, so Instance has to create a new object for it, named with
		// the "(singleton)" prefix.
		Assert.Null(Object.FindObjectOfType(typeof(SpawnGrid)));
		Assert.Equal("(singleton) SpawnGrid", CB_DestroyableSingleton<SpawnGrid>.Instance.gameObject.name);

		Object.Destroy(scene.gameObject);
		// With two Games alive, Instance keeps the first one and logs a warning instead of
		// switching.
		Game first = new GameObject("First").AddComponent<Game>();
		Game second = new GameObject("Second").AddComponent<Game>();
		Assert.Same(first, Game.Instance);
		Assert.Contains("there should never be more than 1 singleton", m_console.ToString());
		Object.Destroy(first.gameObject);
		// Once the first is destroyed, Instance finds the remaining one.
		Assert.Same(second, Game.Instance);
	}

	[Fact]
	public void SceneBehavioursFollowTheirRules()
	{
		var trail = (DelayedParent)Object.FindObjectOfType(typeof(DelayedParent));
		trail.transform.position = new Vector3(0f, 10f, 0f);
		Frames(1);
		// One frame after the jump to y 10, the trail is at 7 rather than 10.
		Assert.Equal(7f, trail.transform.position.y, 3);
		Game.Instance.Pause(true);
		Frames(1);
		// While paused, the trail does not move at all.
		Assert.Equal(7f, trail.transform.position.y, 3);
		Game.Instance.Pause(false);

		player.velocity = new Vector3(3f, -4f, 0f);
		var arrow = (LookAtVelocity)Object.FindObjectOfType(typeof(LookAtVelocity));
		Frames(1);
		// The velocity (3, -4, 0) normalises to (0.6, -0.8, 0), and the arrow's forward must match
		// it (dot product 1).
		Assert.Equal(0f, Vector3.Dot(arrow.transform.forward, player.velocity / player.velocity.magnitude) - 1f, 3);
		arrow.inverted = true;
		Frames(1);
		// Setting inverted makes the arrow point directly against the velocity.
		Assert.Equal(-1f, Vector3.Dot(arrow.transform.forward, player.velocity / player.velocity.magnitude), 3);

		player.m_pressIndicator.gameObject.SetActive(true);
		var rotator = (Rotator)Object.FindObjectOfType(typeof(Rotator));
		// Thirty frames at 1/60 s make half a second, after which the rotator reads 90 degrees
		// about y.
		Frames(30);
		Assert.Equal(90f, rotator.transform.localEulerAngles.y, 1);

		var laneMessage = UILaneMessage.Instance;
		laneMessage.AddMessage(Vector3.zero, "Turned", new Color(), new Color(), new Color(), new Color(), Quaternion.Euler(new Vector3(0f, 0f, 90f)));
		dfLabel notice = Labels(laneMessage).Single();
		// With a 90 degree roll, the message's tween ends at (-25, 0, 0), while the template's
		// tween stays at zero.
		Assert.Equal(0f, (notice.GetComponent<dfTweenVector3>().EndValue - new Vector3(-25f, 0f, 0f)).magnitude, 3);
		Assert.Equal(Vector3.zero, laneMessage.labelTemplate.GetComponent<dfTweenVector3>().EndValue);

		for (int i = 0; i < 12; i++)
			UIMessageDisplay.Instance.AddMessage("Message " + i);
		// Of twelve messages, only messageCap labels remain visible.
		Assert.Equal(UIMessageDisplay.Instance.messageCap, Labels(UIMessageDisplay.Instance).Count);

		new GameObject("No label").AddComponent<UIDebugRenderInfoSimple>();
		// The render info component, left with no label, makes the next frame throw.
		Assert.Throws<System.Exception>(() => Frames(1));
	}

	[Fact]
	public void SpawnGridAllowsOnlyCellsWithFreeNeighboursWrappingAtTheEdges()
	{
		var grid = new GameObject("Grid").AddComponent<SpawnGrid>();
		Assert.True(grid.AllowSpawn(0, 0));
		// Marking cell (63,63) blocks that cell and its neighbours, and the neighbourhood wraps
		// across the edge, so (0,0) is blocked too.
		grid.grid[63, 63] = 1;
		Assert.False(grid.AllowSpawn(0, 0));
		Assert.False(grid.AllowSpawn(62, 62));
		// (61,61) is two cells away on both axes, and (1,0) is two away on x after wrapping, so
		// both stay allowed.
		Assert.True(grid.AllowSpawn(61, 61));
		Assert.True(grid.AllowSpawn(1, 0));
	}

	[Fact]
	public void WindowHeightBoundsAreStrictAndLanesSplitHalfwayBetweenCentres()
	{
		WindowLanes lanes = AttachToNewBuilding();
		Transform window = lanes.windows[1][0];
		float y = window.localPosition.y;
		// Heights within 4.9 of a window's centre count as being at that window.
		Assert.True(lanes.IsWindowAtHeight(1, y + 4.9f));
		Assert.True(lanes.IsWindowAtHeight(1, y - 4.9f));
		lanes.windows[1].RemoveAll(w => w != window);
		window.localPosition = new Vector3(0f, -100f, 0f);
		// With the single window at -100, heights exactly 5 away are rejected, so the bounds are
		// strict.
		Assert.False(lanes.IsWindowAtHeight(1, -95f));
		Assert.False(lanes.IsWindowAtHeight(1, -105f));

		// The lane centres sit at -32/3, 0 and 32/3, so the splits fall at ±16/3, about ±5.33, and
		// each check sits 0.01 to either side.
		float half = 16f / 3f;
		Assert.Equal(1, lanes.ClosestLane(lanes.transform.TransformPoint(new Vector3(half - 0.01f, -10f, 0f))));
		Assert.Equal(2, lanes.ClosestLane(lanes.transform.TransformPoint(new Vector3(half + 0.01f, -10f, 0f))));
		Assert.Equal(1, lanes.ClosestLane(lanes.transform.TransformPoint(new Vector3(-half + 0.01f, -10f, 0f))));
		Assert.Equal(0, lanes.ClosestLane(lanes.transform.TransformPoint(new Vector3(-half - 0.01f, -10f, 0f))));
	}

	[Fact]
	public void MultiplierIsClampedToZeroAndItsMaximum()
	{
		player.score.multiplier = 20f;
		// Setting 20 is clamped down to maxMultiplier, and setting -1 is clamped up to 0.
		Assert.Equal(player.score.maxMultiplier, player.score.multiplier);
		player.score.multiplier = -1f;
		Assert.Equal(0f, player.score.multiplier);
	}
}
