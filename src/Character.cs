/*
 * Drives the player each frame that DoUpdate is called. It first handles pause, game-over and
 * failed-generation keys through World. It then either plays a timed warp between portals, or
 * applies mouse look, smoothed acceleration, friction, jump and gravity through the
 * CharacterController. Portals call UsePortal, which switches rooms, toggles room physics, grants
 * bonuses and starts the warp. After moving, it points the sun-shaft effect at the first
 * uncompleted objective room and counts the current room's timer, ending the game when the timer
 * runs out.
 */
using UnityEngine;

public class Character : MonoBehaviour {
	
	public float accHorizontal = 1.0f;
	public float zigZagFactor = 100f;
	public float zigZagDamper = 1.0f;
	public float accDamper = 1.0f;
	public CharacterController controller;
	public Camera _camera;
	
	/// <summary>
	/// Holds the result of the last controller.Move; IsGrounded reads its Below flag, so grounded
	/// state lags one Move behind.
	/// </summary>
	private CollisionFlags collisionFlags;
	
	private Vector3 AccerlationHorizontal = Vector3.zero;
	private Vector3 AccHorizontalRef = Vector3.zero;
	private Vector3 speedHorizontal = Vector3.zero;
	private Vector3 frictionRef = Vector3.zero;
	public float frictionGrnd=2;
	public float frictionAir = 0.5f;
	public float jumpFactor=1;
	
	private Vector3 jumpAcceleration = Vector3.zero;
	private Vector3 jumpSpeed = Vector3.zero;
	private Vector3 jumpRef = Vector3.zero;
	public float jumpAccDamper=1;
	public float jumpSpeedDamper = 1;
	private Vector3 jumpSpeedRef = Vector3.zero;
	public float gravityFactor = 1;
	private float cameraSpeed=1;
	public float camVerticalSpeed = 1f;
	public float camHorizontalSpeed=1f;
	
	private float phiMin = -80.0f;
	private float phiMax = 80.0f;
	private float zigZagWanted = 0;
	private float zigZagCurrent = 0;
	private float zigZagRef = 0;
	private bool _isLanded = false;
	
	public MazeDescriptor mazeInfos;
	
	private float phiWanted;
	private bool isInversed;
	
	
	public SFX[] allSFXWalk;
	private float timeSinceLastWalk;
	private float timeBetweenWalk=0.3f;
	public SFX[] allSFXJump;
	public SFX[] allSFXLanded;
	public SFX sfxUsePortal;
	public SFX sfxNoExit;
	public SFX[] allSFXWinObjective;
	[System.NonSerialized]
	public Room currentRoom;
	
	/// <summary>
	/// Gives half a unit of extra acceleration per speed bonus, capped at 30; e.g. 4 bonuses give
	/// 2, and the cap is reached at 60 bonuses.
	/// </summary>
	private float BonusAccHorizontal { get { return Mathf.Min(30,nbBonusSpeed*0.5f); } }
	
	//FRICTION
	private float Friction {
		
		get {
			if (IsGrounded) {
				return frictionGrnd;
			} else {
				return frictionAir;
			}
		}
		
	}
	/// <summary>
	/// Multiplies the jump impulse by 1 plus 0.05 per jump bonus, counting at most 30 bonuses; e.g.
	/// 10 bonuses give 1.5, and the ceiling is 2.5.
	/// </summary>
	private float BonusJumpFactor { get { return 1+Mathf.Min(30,nbBonusJump)*0.05f; } }
	
	//DIRECTION
	private Vector3 Direction { get { return this.transform.forward; } }
	/// <summary>
	/// Forward turned a quarter turn about the vertical axis and kept in the XZ plane; forward
	/// (0,0,1) gives (1,0,0).
	/// </summary>
	private Vector3 DirectionToRight { get { return new Vector3(Direction.z,0 ,-Direction.x); } }
	public Vector3 Position
	{
		get { return this.transform.position; }
		set { this.transform.position=value; }
	}
	
	//GRAVITY
	private Vector3 GravityVector { get { return Physics.gravity*gravityFactor*Time.deltaTime; } }
	
	private enum stateStyle {None,Play,Warp};
	private stateStyle currentState = stateStyle.None;
	
	private float timeInPlay=0;
	/// <summary>
	/// Portal triggers are ignored during a warp and for 0.25 s after one ends, because timeInPlay
	/// is reset when the warp completes.
	/// </summary>
	public bool IsAbleCollision { get { return (currentState==stateStyle.Play && timeInPlay>0.25f); } }
	
	private float timeForWarp=0.4f;
	private Portal warpPortal;
	private float timeWarpCurrent;
	private Vector3 posWarpStart;
	private Vector3 posWarpEnd;
	private Quaternion rotWarpStart;
	private Quaternion rotWarpEnd;
	public AnimationCurve curveCameraFovWarp;
	public VortexEffect effectVortex;
	public SunShafts effectSunShaft;
	public Transform tsfSun;
	
	public int nbBonusSpeed;
	public int nbBonusJump;
	
	public bool objectiveWhite=false;
	public bool objectiveBlue=false;
	public bool objectiveGreen=false;
	public bool objectiveViolet=false;
	public bool objectiveYellow=false;
	
	private Room roomObjective;
	
	// Use this for initialization
	void Start () {
		Screen.lockCursor=true;
		
		currentState=stateStyle.Play;
		
	}
	
	/// <summary>
	/// Each state check below returns, so one key press causes at most one transition, and nothing
	/// else runs unless the world reports a running game.
	/// </summary>
	public void DoUpdate() {
		
		#region GAME STATES
		
		if (World.Instance.IsWorldGenerationFailed && Input.anyKeyDown) {
			World.Instance.Restart();
			return;
		}
		
		if (World.Instance.IsGameOver && Input.GetKeyDown(KeyCode.Escape)) {
			World.Instance.GameQuit();
			return;
		}
		
		if (World.Instance.IsGameOver && Input.anyKeyDown) {
			World.Instance.Restart();
			return;
		}
		
		if (World.Instance.IsGamePaused && Input.GetKeyDown(KeyCode.Escape)) {
			World.Instance.GameOver();
			return;
		}
		
		if (World.Instance.IsGamePaused && Input.anyKeyDown) {
			World.Instance.GamePauseToggle();
			return;
		}
		
		if (!World.Instance.IsGameRunning) {
			return;
		}
		
		#endregion
		
		#region STATE ACTION
		
		// Moves the character in a straight line and turns it between the stored rotations; e.g.
		// with timeForWarp 0.4, both are halfway after 0.2 s. The method returns until Clamp01
		// yields exactly 1, so no input, objective or timer is processed mid-warp.
		if (currentState==stateStyle.Warp) {
			
			timeWarpCurrent+=Time.deltaTime;
			
			float progressPct = Mathf.Clamp01(timeWarpCurrent / timeForWarp);
			Position=Vector3.Lerp(posWarpStart, posWarpEnd, progressPct);
			this.transform.rotation=Quaternion.Slerp(rotWarpStart,rotWarpEnd,progressPct);
			
			Camera.main.fieldOfView=curveCameraFovWarp.Evaluate(progressPct);
			
			if (progressPct == 1) {
				
				currentState=stateStyle.Play;
				
				// Restores the field of view the warp curve overrode and restarts the grace period
				// read by IsAbleCollision.
				Camera.main.fieldOfView=60;
				timeInPlay=0;
				
			} else {
				
				return;
				
			}
			
		}
		
		timeInPlay+=Time.deltaTime;
		
		if (Input.GetKeyDown(KeyCode.Escape)) {
			
			World.Instance.GamePauseToggle();
			
		}
		
		if (!Screen.lockCursor) {
			
			Screen.lockCursor=true;
			
		}
		
		#endregion
		
		#region MOVE
		
		//CAMERA INPUT X
		Vector2 cameraAxis = new Vector2(Input.GetAxis("Mouse X"),Input.GetAxis("Mouse Y"));
		this.transform.Rotate(Vector3.up, cameraAxis.x * camHorizontalSpeed * cameraSpeed * Time.deltaTime);
		
		//CAMERA INPUT Y
		phiWanted=Mathf.Clamp(phiWanted + (isInversed?1:-1) * cameraAxis.y * camVerticalSpeed * cameraSpeed * Time.deltaTime,phiMin,phiMax);
		// Pitch is accumulated, clamped to ±80 degrees and applied only to the camera, while the
		// yaw above turns the whole body.
		_camera.transform.localEulerAngles=Vector3.right*phiWanted;
		
		//JUMP
		if (IsGrounded && Input.GetButtonDown("Jump")) {
			DoJump();
		}
		
		//DIRECTION
		float x = Input.GetAxis("Horizontal");
		float y = Input.GetAxis("Vertical");
		Vector3 direction = x * DirectionToRight + y * this.Direction;
		// Normalizing keeps diagonal input from being faster than straight input; zero input stays
		// a zero vector.
		direction.Normalize();
		
		//SPEED
		zigZagWanted=Mathf.Max(0,x*cameraAxis.x);
		
		// zigZagWanted is positive only when strafe input and horizontal mouse motion share a
		// sign, so turning into a strafe builds a smoothed bonus scaled by zigZagFactor.
		zigZagCurrent = Mathf.SmoothDamp(zigZagCurrent, zigZagWanted, ref zigZagRef, zigZagDamper * Time.deltaTime);
		float zigZagBonus = zigZagCurrent * zigZagFactor;
		
		direction *=(accHorizontal + BonusAccHorizontal + zigZagBonus);
		
		// Acceleration eases toward the target and speed integrates it; the following step pulls
		// speed toward zero with a smoothing time chosen by Friction.
		AccerlationHorizontal = Vector3.SmoothDamp(AccerlationHorizontal, direction, ref AccHorizontalRef, accDamper * Time.deltaTime);
		speedHorizontal = speedHorizontal + AccerlationHorizontal * Time.deltaTime;
		
		//FRICTION
		speedHorizontal = Vector3.SmoothDamp(speedHorizontal, Vector3.zero, ref frictionRef, Friction * Time.deltaTime);
		
		// A jump adds to jumpAcceleration, which decays while feeding jumpSpeed, which decays in
		// turn. Gravity is added each frame as a fresh displacement and is never accumulated.
		jumpAcceleration = Vector3.SmoothDamp(jumpAcceleration,Vector3.zero,ref jumpRef,jumpAccDamper*Time.deltaTime);
		jumpSpeed = jumpSpeed + jumpAcceleration*Time.deltaTime;
		jumpSpeed = Vector3.SmoothDamp(jumpSpeed,Vector3.zero,ref jumpSpeedRef,jumpSpeedDamper*Time.deltaTime);
		
		//MOVE
		collisionFlags = controller.Move( speedHorizontal + GravityVector + jumpSpeed	);
		
		//LANDED LOGIC
		if (!_isLanded && IsGrounded) {
			OnLanded();
		}
		
		if (_isLanded && !IsGrounded) {
			OnLeftGround();
		}
		
		//WALK LOGIC
		if (IsGrounded) {
			// Steps follow how hard the character is pushing, because direction here holds the
			// scaled acceleration. A magnitude of 30 accumulates at real time and steps every 0.3
			// s, while 15 takes 0.6 s.
			timeSinceLastWalk += Time.deltaTime * direction.magnitude / 30;
			if (timeSinceLastWalk>timeBetweenWalk) {
				playSFXWalk();
			}
		}
		
		#endregion
		
		#region OBJECTIVE
		
		// Targets the first objective not yet done, in white, blue, green, violet, yellow order;
		// once all five are done, roomObjective keeps its last value.
		if (!objectiveWhite) {
			
			roomObjective=Room.allRoomObjective[0];
			
		} else if (!objectiveBlue) {
			
			roomObjective=Room.allRoomObjective[1];
			
		} else if (!objectiveGreen) {
			
			roomObjective=Room.allRoomObjective[2];
			
		} else if (!objectiveViolet) {
			
			roomObjective=Room.allRoomObjective[3];
			
		} else if (!objectiveYellow) {
			
			roomObjective=Room.allRoomObjective[4];
			
		}
		
		// Places the sun at the target room's trigger center, tinted with that room's zone color.
		tsfSun.position=roomObjective.colOverlap.bounds.center;
		effectSunShaft.sunColor=World.Instance.allColorsPerZone[roomObjective.mazeInfos.zoneIdx];
		
		#endregion
		
		#region JAUGE
		
		if (currentRoom) {
			
			currentRoom.timerCurrent+=Time.deltaTime;
			
		}
		
		if (currentRoom && currentRoom.timerCurrent>currentRoom.timerRoomInit) {
			
			World.Instance.GameOver();
			
		}
		
		#endregion
		
	}
	
	private void playSFXWalk() {
		// Random.Range with integers excludes the upper bound, so every clip can be picked; the
		// step timer restarts after each play.
		allSFXWalk[Random.Range(0,allSFXWalk.Length)].PlayNowRandomPitch(0.9f,1.1f);
		timeSinceLastWalk=0;
	}
	
	private void playSFXJump() {
		allSFXJump[Random.Range(0,allSFXJump.Length)].PlayNowRandomPitch(0.9f,1.1f);
	}
	
	private void playSFXLanded() {
		allSFXLanded[Random.Range(0,allSFXLanded.Length)].PlayNowRandomPitch(0.9f,1.1f);
	}
	
	private void DoJump() {
		playSFXJump();
		// The impulse goes into acceleration rather than speed, so the smoothing in DoUpdate
		// spreads the rise over several frames.
		jumpAcceleration+=Vector3.up*jumpFactor*BonusJumpFactor;
	}
	
	private void OnLanded() {
		zigZagWanted=0;
		_isLanded=true;
		playSFXLanded();
	}
	
	private void OnLeftGround() {
		_isLanded=false;
	}
	
	/// <summary>
	/// Called from a Portal trigger; the far-side portal is found through the bridge, so
	/// portalToUse needs a bridgeLink.
	/// </summary>
	public void UsePortal(Portal portalToUse) {
		
		currentRoom=portalToUse.bridgeLink.GetOtherSide(portalToUse).roomLink;
		mazeInfos.Clone(currentRoom.mazeInfos);
		
		if (portalToUse.roomLink.sfxAmbiance) {
			portalToUse.roomLink.sfxAmbiance.StopNow();
		}
		
		portalToUse.roomLink.DeactivatePhysics();
		
		warpPortal=portalToUse;
		currentState=stateStyle.Warp;
		timeWarpCurrent=0;
		posWarpStart=Position;
		posWarpEnd=portalToUse.bridgeLink.GetOtherSide(portalToUse).posWarp.position;
		rotWarpStart=transform.rotation;
		// Ends the warp facing away from the destination portal, turned 180 degrees about the
		// vertical axis.
		rotWarpEnd=portalToUse.bridgeLink.GetOtherSide(portalToUse).transform.rotation*Quaternion.AngleAxis(180f,Vector3.up);
		
		sfxUsePortal.PlayNowRandomPitch(0.9f,1.1f);
		
		currentRoom=portalToUse.bridgeLink.GetOtherSide(portalToUse).roomLink;
		currentRoom.ActivatePhysics();
		if (currentRoom.HasNoExit && !currentRoom.isObjective) {
			sfxNoExit.PlayNow();
		}

		if (currentRoom.isObjective) {
			currentRoom.ValidateObjective();
		}
		
		if (currentRoom.sfxAmbiance) {
			currentRoom.sfxAmbiance.Fade(0,0.5f,1,5);
		}
		
		// The bonus comes from the portal being entered.
		portalToUse.ApplyBonus(this);
	}
	
	private bool IsGrounded { get { return (collisionFlags & CollisionFlags.Below) != 0; } }
	
	void OnControllerColliderHit (ControllerColliderHit hit) {
		
	}
	
}
