/*
 * Builds the scene in code before any frame runs: a camera looking down, the GUI manager with its
 * menus (which start hidden) and its labels, two named spawn pools, the player ball, inactive
 * prefabs for notices, windows and buildings, and the spawner. Child, Prefab, Hidden and Box are
 * helpers that parent a new object, make an inactive template, hide a control and add a tagged
 * box. AddComponent on an active object runs Awake and OnEnable at once, so values assigned after
 * it are first seen in Start, at the first Engine.Frame.
 */
using PathologicalGames;
using UnityEngine;

/// <summary>
/// The scene as Unity would load it, built in code: its objects, their scripts and inspector values. Prefabs are
/// kept inactive, so that they never run themselves.
/// </summary>
public static class ExampleScene
{
	public static void Build()
	{
		// The tag lets Camera.main find this camera, which dfGUIManager.ScreenToGui reads for the
		// screen height.
		var cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
		var camera = cameraObject.AddComponent<Camera>();
		camera.pixelWidth = 1920;
		camera.pixelHeight = 1080;
		cameraObject.transform.position = new Vector3(0f, 40f, 0f);
		// Looks straight down with its up along +z, so screen right is world +x and screen up is
		// world +z.
		cameraObject.transform.rotation = Quaternion.LookRotation(Vector3.down, Vector3.forward);
		var cameraMovement = cameraObject.AddComponent<CameraMovement>();
		cameraMovement.defaultPosition = new Vector3(0f, 40f, 0f);
		cameraMovement.attachedPosition = new Vector3(0f, 30f, 0f);

		GameObject gui = new GameObject("GUI");
		var manager = gui.AddComponent<dfGUIManager>();
		// ScreenToGui then scales by 720 over the 1080-pixel screen height: screen pixel (960,
		// 540) becomes GUI point (640, 360).
		manager.FixedHeight = 720;
		var game = new GameObject("Game").AddComponent<Game>();
		game.pauseMenu = Hidden(Child(gui, "Pause Menu").AddComponent<dfControl>());
		game.gameOverMenu = Hidden(Child(gui, "Game Over Menu").AddComponent<dfControl>());

		PoolManager.Pools["Buildings"] = new GameObject("Buildings").AddComponent<SpawnPool>();
		PoolManager.Pools["Windows"] = new GameObject("Windows").AddComponent<SpawnPool>();

		GameObject pressIndicator = new GameObject("Press Indicator");
		pressIndicator.SetActive(false);
		GameObject ball = new GameObject("Player");
		ball.AddComponent<Rigidbody>();
		var score = ball.AddComponent<PlayerScore>();
		score.multiplier = 9f;
		var player = ball.AddComponent<Player>();
		player.moveSpeedSide = 60f;
		player.moveSpeedUpDwn = 60f;
		player.orientationLerp = 0.2f;
		player.score = score;
		player.m_pressIndicator = pressIndicator.transform;

		GameObject labelPrefab = Prefab("Lane Message");
		var label = labelPrefab.AddComponent<dfLabel>();
		label.Width = 120f;
		label.Height = 40f;
		// Instantiate maps references inside the copied hierarchy to the copy, so each spawned
		// copy gets its own tween.
		labelPrefab.AddComponent<SetRelativeTransformTweenVector>().tweenVector = labelPrefab.AddComponent<dfTweenVector3>();
		labelPrefab.AddComponent<DisableAfter>().enabledTime = 1f;
		var laneMessage = Child(gui, "Lane Messages").AddComponent<UILaneMessage>();
		laneMessage.labelTemplate = label;
		laneMessage.manager = manager;
		laneMessage.laneSpace = pressIndicator.transform;
		laneMessage.defaultColor = new Color(1f, 0.85f, 0.2f);
		laneMessage.defaultShadowColor = laneMessage.warningShadowColor = new Color(0f, 0f, 0f, 0.5f);
		laneMessage.defaultOutlineColor = laneMessage.warningOutlineColor = new Color(0f, 0f, 0f);
		laneMessage.defaultButtomColor = new Color(1f, 0.6f, 0f);
		laneMessage.warningColor = new Color(1f, 0.2f, 0.2f);
		laneMessage.warningButtomColor = new Color(0.6f, 0f, 0f);

		GameObject messages = Child(gui, "Messages");
		Child(messages, "Message Template").AddComponent<dfLabel>().Height = 24f;
		messages.AddComponent<UIMessageDisplay>();
		Child(gui, "Timer").AddComponent<dfLabel>().gameObject.AddComponent<UITimer>();
		Child(gui, "FPS").AddComponent<dfLabel>().gameObject.AddComponent<UIDebugRenderInfoSimple>();

		GameObject window = Prefab("Window");
		GameObject building = Prefab("Building");
		building.AddComponent<Building>();
		building.AddComponent<DespawnBehindCamera>().isSpawned = true;
		// The rooftop and walls: 30 wide and deep, 750 high below the root at the roof's centre.
		Box(Child(building, "Body"), "Obstacles", new Vector3(0f, -375f, 0f), new Vector3(30f, 750f, 30f));
		// The lanes face, on the +z wall, with a thin box in front of it that a ball falling beside the face enters.
		GameObject face = Child(building, "Lanes");
		// This is half the body's depth of 30, which puts the face on the +z wall; the lanes box
		// below spans z 15 to 19 from the root.
		face.transform.localPosition = new Vector3(0f, 0f, 15f);
		face.AddComponent<WindowLanes>().m_window = window.transform;
		Box(face, "Lanes", new Vector3(0f, -375f, 2f), new Vector3(30f, 750f, 4f));
		new GameObject("Spawner").AddComponent<SpawnObstacles>().prefab = building.transform;

		var trail = new GameObject("Trail").AddComponent<DelayedParent>();
		trail.parent = ball.transform;
		trail.lerp = 0.3f;
		Child(ball, "Velocity Arrow").AddComponent<LookAtVelocity>();
		Child(pressIndicator, "Marker").AddComponent<Rotator>().rotation = new Vector3(0f, 180f, 0f);
	}

	/// <summary>
	/// Setting transform.parent keeps the world position; each parent here is still at the origin,
	/// so every child begins at local zero.
	/// </summary>
	static GameObject Child(GameObject parent, string name)
	{
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	/// <summary>
	/// FindObjectsOfType skips inactive objects, so Engine.Frame never starts or updates a prefab's
	/// behaviours, and AddComponent on it runs no Awake.
	/// </summary>
	static GameObject Prefab(string name)
	{
		var prefab = new GameObject(name);
		prefab.SetActive(false);
		return prefab;
	}

	static dfControl Hidden(dfControl control)
	{
		control.IsVisible = false;
		return control;
	}

	/// <summary>
	/// The tag stays on the collider's object, which reaches OnCollisionEnter as the Collision's
	/// transform; center and size are in the object's local space.
	/// </summary>
	static void Box(GameObject go, string tag, Vector3 center, Vector3 size)
	{
		go.tag = tag;
		var box = go.AddComponent<BoxCollider>();
		box.center = center;
		box.size = size;
	}
}
