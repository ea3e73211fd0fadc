/*
 * Drives whole play sessions through Frames with held keys, in the scene rebuilt by SceneTest with
 * random seed 7, so spawns come out the same on each run. The ball stays put while buildings are
 * moved past it, so the tests read movement off building positions. Covered here are freefall
 * speed and field of view growing with gameTime, steering, pooled building spawning and culling,
 * lane attachment and stepping, detaching, scoring from window keys with lane messages, multiplier
 * drain to game over, rooftop death and pausing.
 */
using System.Linq;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class PlayTests : SceneTest
{
	[Fact]
	public void RunStartsAndFalls()
	{
		// The building is placed 300 below and 40 ahead, far enough that the ball stays in
		// freefall.
		Transform building = SpawnBuilding(new Vector3(0f, -300f, 40f));
		player.gameTime = 150f;
		Frames(30);
		// After 30 frames, gameTime is 150.5, giving -(100 + 50.17) × (1 - 0.05/60), about
		// -150.04.
		Assert.Equal(-(100f + 100f * 150.5f / 300f) * (1f - 0.05f / 60f), player.velocity.y, 2);
		// 65 + 35 × 150.5 / 600 is about 73.78.
		Assert.Equal(65f + 35f * 150.5f / 600f, Camera.main.fieldOfView, 2);
		// Half a second at the mean fall speed of those frames.
		Assert.Equal(-300f + 150.125f / 2f, building.position.y, 0);
		player.gameTime = 700f;
		Frames(1);
		// At gameTime 700, both the fall speed and the field of view sit at their caps.
		Assert.Equal(-player.maxFallSpeed, player.velocity.y, 0);
		Assert.Equal(player.maxCamFOV, Camera.main.fieldOfView);
		Frames(30);
		var labels = Object.FindObjectsOfType(typeof(dfLabel)).Cast<dfLabel>();
		Assert.Equal("00 : 01 : 16", labels.Single(l => l.GetComponent<UITimer>() != null).Text);
		// Each frame is 1/60 s, so the debug label reads 60 fps.
		Assert.Equal("60 fps", labels.Single(l => l.GetComponent<UIDebugRenderInfoSimple>() != null).Text);
	}

	[Fact]
	public void ArrowKeysSteerInFreefall()
	{
		Transform building = SpawnBuilding(new Vector3(0f, -300f, 40f));
		Frames(30, KeyCode.RightArrow, KeyCode.UpArrow);
		// Holding right and up splits the 30 units of sideways speed equally between x and z,
		// about 21.2 each.
		Assert.Equal(30f * System.MathF.Sqrt(0.5f), player.velocity.x, 0);
		Assert.Equal(player.velocity.x, player.velocity.z, 3);
		// The building drifts opposite to the steering, away from its start at x 0, z 40.
		Assert.True(building.position.x < -5f && building.position.z < 35f);
	}

	[Fact]
	public void SpawnerPlacesPooledBuildingsOnItsGridAndReusesCulledOnes()
	{
		Frames(10, KeyCode.LeftArrow);
		// A short move left, then 202 frames, gives exactly three buildings with this seed.
		Frames(202);
		var buildings = Object.FindObjectsOfType(typeof(Building)).Select(b => ((Building)b).transform).ToList();
		Assert.Equal(3, buildings.Count);
		foreach (Transform b in buildings)
		{
			Assert.Equal(-300f, b.position.y);
			// Counted with the player's offset, each building's x is a multiple of 5, the spawn
			// grid's spacing.
			Assert.Equal(0f, (float)System.Math.IEEERemainder(b.position.x + player.offset.x, 5f), 2);
			WindowLanes lanes = b.GetComponentInChildren<WindowLanes>();
			for (int lane = 0; lane < 3; lane++)
				Assert.All(lanes.windows[lane], w => Assert.Equal((lane - 1) * 32f / 3f, w.localPosition.x, 3));
		}
		// Every Window clone in the scene belongs to some building's lanes.
		Assert.Equal(buildings.Sum(b => b.GetComponentInChildren<WindowLanes>().windows.Sum(l => l.Count)), Object.FindObjectsOfType(typeof(Transform)).Count(t => ((Transform)t).gameObject.name == "Window(Clone)"));
		buildings[0].position = new Vector3(0f, 801f, 0f);
		Frames(1);
		// A building lifted to y 801 is culled (deactivated) on the next frame, and the pool later
		// respawns the same object below -290.
		Assert.False(buildings[0].gameObject.activeSelf);
		Frames(120);
		Assert.True(buildings[0].gameObject.activeSelf);
		Assert.True(buildings[0].position.y < -290f);
	}

	[Fact]
	public void BallAttachesToTheClosestLaneAndStepsAcrossLanes()
	{
		WindowLanes lanes = AttachToNewBuilding();
		Assert.Equal(1, player.currentLane);
		Assert.True(player.m_pressIndicator.gameObject.activeSelf);
		foreach (var (key, lane) in new[] { (KeyCode.RightArrow, 2), (KeyCode.RightArrow, 2), (KeyCode.LeftArrow, 1), (KeyCode.LeftArrow, 0), (KeyCode.LeftArrow, 0) })
		{
			// Each press frame is followed by a release frame, so every press steps at most one
			// lane, and presses at lane 0 or 2 do nothing.
			Frames(1, key);
			Frames(1);
			Assert.Equal(lane, player.currentLane);
		}
		Frames(60);
		// Sixty frames later, lane 0's centre, 1.5 units out from the face, has been brought to x
		// 0.
		Assert.Equal(0f, (lanes.LaneCenterWorld(0) + lanes.m_transform.forward * 1.5f).x, 0);
		Assert.Equal(0f, lanes.position.z + 1.5f, 0);

		player.Detach();
		// On a face turned 90 degrees and shifted 8 along itself, the ball starts in lane 2, and
		// down and up step the lanes there.
		AttachToNewBuilding(90f, 8f);
		Assert.Equal(2, player.currentLane);
		foreach (var (key, lane) in new[] { (KeyCode.DownArrow, 2), (KeyCode.UpArrow, 1), (KeyCode.UpArrow, 0), (KeyCode.UpArrow, 0) })
		{
			Frames(1, key);
			Frames(1);
			Assert.Equal(lane, player.currentLane);
		}
	}

	[Fact]
	public void PushingAwayJumpingOrPassingTheBottomDetaches()
	{
		WindowLanes lanes = AttachToNewBuilding();
		// Up pushes the ball away from this face into freefall and hides the indicator.
		Frames(1, KeyCode.UpArrow);
		Assert.Equal(Player.State.Freefall, player.state);
		Assert.False(player.m_pressIndicator.gameObject.activeSelf);

		player.AttachToBuilding(lanes.transform, Vector3.zero);
		Frames(1);
		float z = player.velocity.z;
		Frames(1, KeyCode.Space);
		Assert.Equal(Player.State.Freefall, player.state);
		// Space jumps off, adding jumpPower to the z velocity.
		Assert.Equal(z + player.jumpPower, player.velocity.z, 1);

		player.AttachToBuilding(lanes.transform, Vector3.zero);
		// Raising the building by 755 puts the ball past its bottom, which detaches it.
		lanes.transform.parent.position += new Vector3(0f, 755f, 0f);
		Frames(1);
		Assert.Equal(Player.State.Freefall, player.state);
	}

	[Fact]
	public void WindowKeysPayOrMissByTheFacesDirection()
	{
		WindowLanes lanes = AttachToNewBuilding();
		// With the drain set to zero, only key presses change the multiplier.
		player.score.multiplierDecrease = player.score.multiplierDecreasePercentage = 0f;
		player.score.multiplier = 0.5f;
		PutWindowAtBall(lanes, 1);
		Frames(1, KeyCode.X);
		Assert.Equal(150, player.score.money);
		// A hit in lane 1 pays 150 and raises the multiplier from 0.5 to 0.6.
		Assert.Equal(0.6f, player.score.multiplier, 4);
		Assert.Contains("[sound] coinSfx", m_console.ToString());

		var laneMessage = UILaneMessage.Instance;
		dfLabel notice = Labels(laneMessage).Single();
		Assert.Equal("+ $ 150", notice.Text);
		// The label is scaled by 720/1080, about 0.667, and centred on lane 1's projected GUI
		// point.
		float scale = 720f / 1080f;
		Assert.Equal(scale, notice.transform.localScale.x, 4);
		Vector2 lanePoint = laneMessage.manager.ScreenToGui(Camera.main.WorldToScreenPoint(laneMessage.lanePos(1)));
		Assert.Equal(lanePoint.x, notice.RelativePosition.x + notice.Width / 2f * scale, 2);
		Frames(59);
		Assert.True(notice.gameObject.activeSelf);
		Frames(2);
		// The notice is still shown 60 frames after the press and gone by 62.
		Assert.False(notice.gameObject.activeSelf);

		lanes.windows[0].Clear();
		Frames(1, KeyCode.Z);
		// Z with lane 0 empty is a miss, dropping the multiplier from 0.6 to 0.55.
		Assert.Equal(0.55f, player.score.multiplier, 4);
		Assert.Equal("MISS!", Labels(laneMessage).Single().Text);
		Assert.Contains("[sound] missSfx", m_console.ToString());

		player.Detach();
		// On a face turned 180 degrees, Z hits the window put in lane 2 and pays 155, bringing the
		// total to 305.
		lanes = AttachToNewBuilding(180f);
		lanes.windows[0].Clear();
		PutWindowAtBall(lanes, 2);
		Frames(1, KeyCode.Z);
		Assert.Equal(150 + 155, player.score.money);
	}

	static void PutWindowAtBall(WindowLanes lanes, int lane)
	{
		Assert.NotEmpty(lanes.windows[lane]);
		// This moves the building down by the window's world height, bringing that window to y 0,
		// level with the ball.
		lanes.transform.parent.position -= new Vector3(0f, lanes.windows[lane][0].position.y, 0f);
	}

	[Fact]
	public void DrainingMultiplierWarnsThenEndsTheGame()
	{
		((SpawnObstacles)Object.FindObjectOfType(typeof(SpawnObstacles))).enabled = false;
		// With no buildings spawning, the multiplier of 3 only drains. No warning shows by frame
		// 260, one shows by 300, a second label appears by 460 while the first fades, and the game
		// ends by 490.
		player.score.multiplier = 3f;
		Frames(260);
		Assert.Empty(Labels(UIMessageDisplay.Instance));
		Frames(40);
		Assert.Equal("Low Adrenaline Multiplier", Labels(UIMessageDisplay.Instance).Single().Text);
		Frames(120);
		Assert.Single(Labels(UIMessageDisplay.Instance));
		Frames(40);
		Assert.Equal(2, Labels(UIMessageDisplay.Instance).Count);
		Assert.True(Labels(UIMessageDisplay.Instance)[0].Opacity < 1f);
		Assert.Equal(Game.State.GamePlay, Game.Instance.state);
		Frames(30);
		Assert.Equal(Game.State.GameOver, Game.Instance.state);
		Assert.Equal("Your adrenaline multiplier reached zero.", Game.Instance.gameOverMessage);
		Frames(120);
		// After 120 more frames, only one label is left.
		Assert.Single(Labels(UIMessageDisplay.Instance));
	}

	[Fact]
	public void RooftopEndsTheGame()
	{
		SpawnBuilding(new Vector3(0f, -5f, 0f));
		// A roof just 5 below the ball is hit within four frames, and game over freezes time,
		// disables player and score, and shows its menu.
		Frames(4);
		Assert.Equal(Game.State.GameOver, Game.Instance.state);
		Assert.Equal("You were killed by a rooftop", Game.Instance.gameOverMessage);
		Assert.Equal(0f, Time.timeScale);
		Assert.False(player.enabled || player.score.enabled);
		Assert.True(Game.Instance.gameOverMenu.IsVisible);
	}

	[Fact]
	public void EscapePausesAndResumes()
	{
		Transform building = SpawnBuilding(new Vector3(0f, -300f, 40f));
		Frames(1, KeyCode.Escape);
		Vector3 position = building.position;
		// While paused, holding right for 30 frames neither moves the building nor gives the ball
		// x speed, and the SFX bus is paused.
		Frames(30, KeyCode.RightArrow);
		Assert.Equal(Game.State.GamePaused, Game.Instance.state);
		Assert.True(Game.Instance.pauseMenu.IsVisible);
		Assert.Contains("SFX", MasterAudio.PausedBuses);
		Assert.Equal(position, building.position);
		Assert.Equal(0f, player.velocity.x);
		Frames(1, KeyCode.Escape);
		Assert.Equal(Game.State.GamePlay, Game.Instance.state);
		Assert.False(Game.Instance.pauseMenu.IsVisible);
		Assert.Empty(MasterAudio.PausedBuses);
		Frames(1);
		// After Escape resumes play, a single frame moves the building again.
		Assert.NotEqual(position, building.position);
	}
}
