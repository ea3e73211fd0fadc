/*
 * Moves a falling player whose own transform stays at the origin while offset accumulates its
 * velocity. Fall speed and camera field of view ramp up with gameTime. In freefall, axis input
 * steers the player. Colliding with a "Lanes" object attaches the player to that building's
 * WindowLanes. While attached, the player switches among three lanes and presses Z, X or C to
 * score windows through PlayerScore. Space or pushing away from the face jumps off. Hitting an
 * "Obstacles" object ends the game.
 */
using UnityEngine;

public class Player : CB_DestroyableSingleton<Player>
{
	protected Player() {}

	#region Public interface
	public Vector3 position
	{
		get { return m_transform.position; }
	}
	#endregion
	
	#region Variables
	/// <summary>
	/// Total displacement of the player. SpawnObstacles reads it to place buildings relative to the
	/// player.
	/// </summary>
	public Vector3 offset 			= new Vector3(0f, 0f, 0f);
	public Vector3 characterCenter 	= new Vector3(0f, 0f, 0f);

	Transform m_transform;

	// State of the player
	public enum State
	{
		Freefall,
		AttachedToBuilding
	}
	
	// Building the character is attached to
	public WindowLanes m_attachedLanes;

	Vector3 orientationUp = Vector3.forward;
	Quaternion toRotation;
	public float orientationLerp;

	public Vector3 velocity;
	public float drag = 0.05f;
	float fallSpeed = 125f;
	public float minFallSpeed = 100f;
	public float maxFallSpeed = 200f;
	public float timeToMaxSpeed = 300f;
	
	public float minCamFOV = 65f;
	public float maxCamFOV = 100f;
	public float timeToMaxCamFOV = 600f;

	Camera mainCam;
	public float gameTime;
	public float jumpPower = 2f;
	
	/// <summary>
	/// Selects whether ControlAttached or ControlFreefall runs in Update.
	/// </summary>
	public State state;

	public float moveSpeedSide;	// Speed the player moves sidewards
	public float moveSpeedUpDwn;// Speed the player moves up
	
	public Transform m_pressIndicator;
	public PlayerScore score;

	[HideInInspector]
	public float lastAxisRawVertical, lastAxisRawHorizontal;

	[HideInInspector]
	public float axisRawVertical, axisRawHorizontal;

	[HideInInspector]
	public bool onHorizontalAxisDown, onVerticalAxisDown;

	/// <summary>
	/// Lane index from 0 to 2 while attached. It is -1 until the first attach.
	/// </summary>
	public int currentLane = -1;
	#endregion

	void OnEnable()
	{
		m_transform = transform;
		mainCam = Camera.main;
	}

	public Vector3 sideVector
	{
		get { 
			// Returns the attached face's forward direction only while attached, and zero
			// otherwise.
			if (state != State.AttachedToBuilding)
				return Vector3.zero;

			if (m_attachedLanes != null)
				return m_attachedLanes.m_transform.forward; 
			else
				return Vector3.zero;
		}
	}

	public void ControlAttached()
	{
		// The player's transform is reset to the origin each Update, so this detaches once the
		// lanes' bottom lies above that height.
		if (m_attachedLanes.bottom > m_transform.position.y) {
			Detach();
			return;
		}

		if (Input.GetKeyDown(KeyCode.Space)) {
			// The facing is read before Detach, because sideVector returns zero once the state is
			// Freefall.
			var brickFacing = sideVector;
			Detach();
			velocity += brickFacing * jumpPower;
			return;
		}

		// These classify the face. If dotSide is larger than 0.5 in magnitude, the face points
		// along x; otherwise it points along z. For example, a face pointing right gives dotSide 1
		// and dotUp 0.
		float dotUp = Vector3.Dot(sideVector, Vector3.forward);
		float dotSide = Vector3.Dot(sideVector, Vector3.right);
		
		if (Mathf.Abs(dotSide) > 0.5f) {
			// Pushing horizontally in the direction the face points leaves the building.
			if ((axisRawHorizontal < 0f && dotSide < 0f)
			    || (axisRawHorizontal > 0f && dotSide > 0f)) {
				Detach();
				return;
			}

			if (onVerticalAxisDown) {
				// The lane direction flips with the sign of dotSide, and currentLane stays within
				// 0 to 2.
				if (((dotSide < 0f && axisRawVertical < 0f) || (dotSide > 0f && axisRawVertical > 0f)) && currentLane > 0) {
					currentLane--;
				} else if ((dotSide < 0f && axisRawVertical > 0f) || (dotSide > 0f && axisRawVertical < 0f)) {
					if (currentLane < 2)
						currentLane++;
				}
			}
		} else {
			if ((axisRawVertical > 0f && dotUp > 0f) || 
			    (axisRawVertical < 0f && dotUp < 0f)) {
				Detach();
				return;
			}

			if (onHorizontalAxisDown) {
				if (((dotUp < 0f && axisRawHorizontal > 0f) || 
				     (dotUp > 0f && axisRawHorizontal < 0f)) && currentLane > 0) {
					currentLane--;
				} else if ((dotUp > 0f && axisRawHorizontal > 0f) || 
				           (dotUp < 0f && axisRawHorizontal < 0f)) {
					if (currentLane < 2)
						currentLane++;
				}
			}
		}

		// The negated height of the lanes is what IsWindowAtHeight is asked about.
		float ballHeight = -m_attachedLanes.position.y;
			 
		// The key aiming at lane 0 depends on which way the face points, while X always aims at
		// lane 1. A hit pays through AddLaneScore, and a miss lowers the multiplier through
		// AddLaneMiss.
		if ((dotUp > 0.5f && Input.GetKeyDown(KeyCode.Z)) ||
		    (dotSide > 0.5f && Input.GetKeyDown(KeyCode.Z)) ||
		    (dotUp < -0.5f && Input.GetKeyDown(KeyCode.C)) ||
		    (dotSide < -0.5f && Input.GetKeyDown(KeyCode.Z))) {
			
			// when aiming top
			if (m_attachedLanes.IsWindowAtHeight(0, ballHeight)) {
				score.AddLaneScore(0, 1);
			} else
				score.AddLaneMiss(0);
		}

		if (Input.GetKeyDown(KeyCode.X)) {
			
			// when aiming middle
			if (m_attachedLanes.IsWindowAtHeight(1, ballHeight)) {
				score.AddLaneScore(1, 1);
			} else
				score.AddLaneMiss(1);
		}

		if ((dotUp > 0.5f && Input.GetKeyDown(KeyCode.C)) ||
			(dotSide > 0.5f && Input.GetKeyDown(KeyCode.C)) ||
			(dotUp < -0.5f && Input.GetKeyDown(KeyCode.Z)) ||
			(dotSide < -0.5f && Input.GetKeyDown(KeyCode.C))) {
			
			// when aiming bottom
			if (m_attachedLanes.IsWindowAtHeight(2, ballHeight)) {
				score.AddLaneScore(2, 1);
			} else
				score.AddLaneMiss(2);
		}

		// Because the player sits at the origin, this target's x and z are its offset from the
		// player. Five times that offset becomes the horizontal velocity that pulls the player
		// toward a point 1.5 units out from the lane centre.
		var pos = m_attachedLanes.LaneCenterWorld(currentLane) + sideVector * 1.5f;
		velocity.x = pos.x * 5;
		velocity.z = pos.z * 5;
		UpdatePressIndicator();
		orientationUp = sideVector;
	}

	void ControlFreefall()
	{
		Vector3 moveVec = new Vector3(Input.GetAxis("Horizontal"), 0f, Input.GetAxis("Vertical"));
		// Normalizing makes diagonal input as fast as straight input, and zero input stays zero.
		moveVec.Normalize();
		moveVec.x *= moveSpeedSide;
		moveVec.z *= moveSpeedUpDwn;
		moveVec *= Time.deltaTime; // Make sure the move vector is time independent

		velocity += moveVec;

		// While falling, the player stands up
		orientationUp = Vector3.forward;
	}

	void Update()
	{
		if (!Game.Instance.isPlaying)
			return;

		// Since this line is reached only while time runs, gameTime does not advance during pause
		// or after game over.
		gameTime += Time.deltaTime;

		axisRawHorizontal = Input.GetAxisRaw("Horizontal");
		axisRawVertical = Input.GetAxisRaw("Vertical");

		// This is true on the frame a raw axis changes between 0 and ±1 in either direction, such
		// as 0 then 1 or 1 then 0. A change from -1 to 1 sums to 2 and does not count.
		onHorizontalAxisDown = Mathf.Abs(axisRawHorizontal) + Mathf.Abs(lastAxisRawHorizontal) == 1f;
		onVerticalAxisDown =  Mathf.Abs(axisRawVertical) + Mathf.Abs(lastAxisRawVertical) == 1f;

		lastAxisRawHorizontal = axisRawHorizontal;
		lastAxisRawVertical = axisRawVertical;

		if (state == State.AttachedToBuilding) {
			ControlAttached();
		}

		if (state == State.Freefall) {
			ControlFreefall();
		}
		
		// The fall speed ramps linearly. With the defaults, gameTime 150 gives 100 + 100 × 0.5 =
		// 150.
		if (gameTime > timeToMaxSpeed)
			fallSpeed = maxFallSpeed;
		else
			fallSpeed = minFallSpeed + (maxFallSpeed-minFallSpeed) * (gameTime/timeToMaxSpeed);

		// The field of view uses the same ramp. At gameTime 300, it is 65 + 35 × 0.5 = 82.5.
		if (gameTime > timeToMaxCamFOV)
			mainCam.fieldOfView = maxCamFOV;
		else
			mainCam.fieldOfView = minCamFOV + (maxCamFOV-minCamFOV) * (gameTime/timeToMaxCamFOV);
		
		// Constant downwards falling
		velocity.y = -fallSpeed;

		// Update the relative position of the player
		offset += velocity;

		// Let the player move freely
		velocity *= 1f-Mathf.Min(drag * Time.deltaTime, 1f);
				
		toRotation = Quaternion.LookRotation(velocity, orientationUp); // We have to use the velocity because otherwise weird up-down rotations will appear when the character is undergoing angular velocity
		// orientationLerp is the fraction of the remaining turn applied each frame, so the
		// rotation eases toward the target.
		m_transform.rotation = Quaternion.Slerp(m_transform.rotation, toRotation, orientationLerp);
		
		// Set the geometry back to the default position
		m_transform.position = Vector3.zero;
	}

	public void Detach()
	{
		// m_attachedLanes is kept, so UpdatePressIndicator can still use it.
		state = State.Freefall;
		m_pressIndicator.gameObject.SetActive(false);
	}
	
	public void AttachToBuilding(Transform building, Vector3 contactPoint)
	{
		m_attachedLanes = building.GetComponent<WindowLanes>();

		// An object tagged "Lanes" without a WindowLanes component leaves the player in freefall.
		if (m_attachedLanes == null) {
			Detach();
			return;
		}

		state = State.AttachedToBuilding;
		currentLane = m_attachedLanes.ClosestLane(contactPoint);
		UpdatePressIndicator();
		m_pressIndicator.gameObject.SetActive(true);
	}

	void UpdatePressIndicator()
	{
		if (m_attachedLanes == null)
			return;

		// The indicator sits at the building's x and z on the player's height plane, facing
		// outward from the face.
		Vector3 indicPos = m_attachedLanes.position;
		indicPos.y = 0f;
		m_pressIndicator.position = indicPos;
		m_pressIndicator.rotation = Quaternion.LookRotation(sideVector, Vector3.up);
	}

	void OnCollisionEnter(Collision coll)
	{
		Transform collided = coll.transform;

		// Attach to building
		if (state == State.Freefall && collided.CompareTag("Lanes")) {
			// The first contact's horizontal offset from the player becomes the velocity, which
			// moves the player onto the contact point.
			ContactPoint firstContact = coll.contacts[0];

			Vector3 colPos = firstContact.point;
			Vector3 pos = m_transform.position;
			velocity.x = colPos.x - pos.x;
			velocity.z = colPos.z - pos.z;

			AttachToBuilding(collided, colPos);
		}

		// Hits some other object
		if (collided.CompareTag("Obstacles")) {
			// This is checked in either state, so an obstacle ends the game even while attached.
			Game.Instance.GameOver("You were killed by a rooftop");
		}
	}
}
