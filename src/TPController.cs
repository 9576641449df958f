/*
 * Moves a third-person character through a Unity CharacterController once per frame. Update reads
 * camera-relative input, then sets direction, speed and gravity, follows the current platform,
 * handles sliding, wall jumps and jumps, and sums everything into one Move call minus a downward
 * grounding force. mMovementMomentum is the shared velocity that persists between frames: gravity,
 * jumps, slopes, platforms and impact rebounds all write to it, and friction bleeds its horizontal
 * part. OnControllerColliderHit runs inside Move and records the last contact, its
 * ColliderProperties and the platform. After Move, nearby moving colliders are tracked from frame
 * to frame and capsule casts push the controller clear of them. Awake must run first, because it
 * caches the transform, controller and main camera.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Guarantees the CharacterController that Awake fetches into mController; every movement step goes
/// through it.
/// </summary>
[RequireComponent(typeof(CharacterController))]

public class TPController : MonoBehaviour
{

	/// <summary>
	/// When false, Update returns at once, so no input, gravity or movement is processed;
	/// HidePlayer and ShowPlayer toggle it.
	/// </summary>
	public bool		mControllerActive = true;
	/// <summary>
	/// Grows by deltaTime each frame while grounded or while in-air control is allowed, and drops
	/// to zero whenever movement input starts or stops; GetLockCameraTimer exposes it.
	/// </summary>
	private float	mLockCameraTimer	= 0.0f;
	
	/// <summary>
	/// Horizontal part of the summed movement, normalised to unit length in Update; its length
	/// before normalising is kept in mCurrentLateralMovementMagnitude, and y is never assigned, so
	/// it stays 0.
	/// </summary>
	[System.NonSerialized]
	public Vector3 mCurrentLateralMovement;
	[System.NonSerialized]
	public float mCurrentLateralMovementMagnitude;
	/// <summary>
	/// Only y is used: it is subtracted from the movement passed to Move, pressing the grounded
	/// controller onto slopes and steps, and it is zero while airborne or jumping.
	/// </summary>
	private Vector3 mGroundingForce;
	/// <summary>
	/// Angle in radians between the last contact normal and world up, from Acos(normal.y), or -1
	/// with no contact; normal.y = 0.5 gives about 1.047 (60 degrees).
	/// </summary>
	[System.NonSerialized]
	public float mCollisionSurfaceVerticalAngle = -1.0f;
	
	private bool _UPDDBG = false;
	
	/// <summary>
	/// Flags returned by the last Move, plus CollidedBelow when the moving-collider check lands the
	/// controller on something; IS_GROUNDED reads only this field.
	/// </summary>
	[System.NonSerialized]
	public CollisionFlags	mCharacterCollisionFlags;
	/// <summary>
	/// Copied at the start of Update, so a transition from no contact to contact can be spotted for
	/// impact rebounds and ImpactReaction.
	/// </summary>
	[System.NonSerialized]
	public CollisionFlags	mPreviousCollisionFlags;
	/// <summary>
	/// Camera forward flattened to the ground plane; a dash moves along it.
	/// </summary>
	private Vector3 mCameraWorldForward;
	
	
	
	/// <summary>
	/// Velocity that survives between frames and is added to every Move. Gravity, jumps, sliding,
	/// platforms and rebounds change it; friction decays x and z, and y is cleared on landing.
	/// </summary>
	[System.NonSerialized]
	public Vector3 mMovementMomentum = Vector3.zero;
	private RaycastHit	mMovementRaycastHit;
	private RaycastHit mTempRaycastHit;
	/// <summary>
	/// Retention factor near 1; each frame friction removes (1 - factor) * deltaTime * 500 of
	/// horizontal momentum. At 60 fps, 0.99992 removes about 0.067% per frame.
	/// </summary>
	[System.NonSerialized]
	public float mAirFrictionBase = 0.99992f;
	/// <summary>
	/// Zeroed at the end of every friction step and refilled from mAirFrictionBase on the next
	/// call, so a value set from outside lasts one frame.
	/// </summary>
	[System.NonSerialized]
	public float mCurrentAirFriction;
	/// <summary>
	/// At 60 fps, 0.9 removes 0.1 * 8.33, about 83% of horizontal momentum per frame while the
	/// controller touches anything.
	/// </summary>
	[System.NonSerialized]
	public float mGroundFrictionBase = 0.9f;
	/// <summary>
	/// Like mCurrentAirFriction, reset to zero after each use and refilled from the base value.
	/// </summary>
	[System.NonSerialized]
	public float mCurrentGroundFriction;
	
	
	// VARS:: MOVEMENT - JUMPING
	private bool _JUMPDBG = false;
	
	
	/// <summary>
	/// Transform the controller follows while grounded. It is adopted from an upward-facing hit in
	/// the lower quarter of the capsule, or from a moving collider that the controller was placed
	/// on.
	/// </summary>
	private Transform	mCurrentPlatform;
	/// <summary>
	/// Platform motion; ONUPDATE_MOVE_WITH_PLATFORM turns it into a velocity. Its x and z go into
	/// Move, y is applied straight to the position, and it becomes momentum when the controller
	/// leaves the ground.
	/// </summary>
	private Vector3 mPlatformMovement = Vector3.zero;
	/// <summary>
	/// Anchor at the centre of the capsule's lower sphere, recorded in world and platform-local
	/// space at the end of Update; mapping the local point back to world space next frame gives the
	/// platform's displacement.
	/// </summary>
	private Vector3 mPlatform_activeGlobalPoint;
	private Vector3 mPlatform_activeLocalPoint;
	/// <summary>
	/// Rotation anchors recorded the same way; the platform's change in yaw turns the character.
	/// </summary>
	private Quaternion mPlatform_activeGlobalRotation;
	private Quaternion mPlatform_activeLocalRotation;
	
	/// <summary>
	/// ColliderProperties of the last hit object, or null when it has none; jump boosts and the
	/// sliding scales come from it.
	/// </summary>
	[System.NonSerialized]
	public ColliderProperties mCurrentColliderProperties;
	/// <summary>
	/// Both are set from the last hit's ColliderProperties, or 1 without it. The slope scale
	/// multiplies the surface angle before the slope-limit test; the speed scale multiplies the
	/// maximum sliding speed and the sliding gain.
	/// </summary>
	private float mCustomSurfaceSlidingSlopeScale = 1.0f;
	private float mCustomSurfaceSlidingSpeedScale = 1.0f;
	/// <summary>
	/// Ten times the absolute vertical platform velocity, added to the grounding force so the
	/// controller stays pressed onto a platform that moves vertically.
	/// </summary>
	private float	mPlatformGroundingForce;
	
	// Validate Platform positioning
	private Vector3 mValidatePlatformRayOrigin = Vector3.zero;
	/// <summary>
	/// Downward ray reused by xxxVALIDATE_PLATFORM_POSITIONING; only its origin changes.
	/// </summary>
	private Ray mValidatePlatformRay = new Ray(Vector3.zero, -Vector3.up);
	
	
	// Controller - Moving Collider interaction
	private Collider[] mMovingColliders;
	/// <summary>
	/// Tracked moving colliders mapped to their position when last seen; together with the two
	/// dictionaries below they gain an entry on first sight, are updated on every sighting and are
	/// cleared when no moving collider is within 50 units.
	/// </summary>
	private Dictionary<Collider, Vector3> mDetectedMovingColliders = new Dictionary<Collider, Vector3>(100);
	/// <summary>
	/// Frame number of each collider's last sighting; a capsule check only runs for a collider that
	/// was also seen in the frame just before.
	/// </summary>
	private Dictionary<Collider, int> mDetectedMovingCollidersFrameNumber = new Dictionary<Collider, int>(100);
	/// <summary>
	/// True when, in the last check, at least one tracked collider had moved and the controller lay
	/// inside its tripled bounds.
	/// </summary>
	[System.NonSerialized]
	public bool mMovingCollidersNearby;
	/// <summary>
	/// Covers only the "Translating_Collider" layer; set in Awake through
	/// ACTIVE_COLLISION_INITIALISATIONS.
	/// </summary>
	private LayerMask mMovingCollidersLayerMask;
	private RaycastHit mTempRaycastHit2;
	/// <summary>
	/// Scratch target that COLLIDER_CHECKSPHERE_DIRECTION_TEST writes by ref before the result is
	/// stored per collider.
	/// </summary>
	private Vector3 mColliderGeneralDirection = Vector3.zero;
	/// <summary>
	/// Last general direction of nearby blockers per collider; it weights the next frame's cast
	/// direction in COLLIDER_COLLISION_CHECK_CapsuleCast20.
	/// </summary>
	private Dictionary<Collider, Vector3> mColliderGeneralDirections = new Dictionary<Collider, Vector3>(100);
	
	// COLLISIONS TEST
	private bool _CP20DBG = false;
	private bool _CP20CCDTDBG = false;
	private bool _CC1DBG = false;
	
	// ---------------------------------------
	
	
	  [System.NonSerialized] // VARS - Cache refrences
	public Transform		mTransform;
	/// <summary>
	/// Main camera transform cached in Awake; input directions are taken relative to it.
	/// </summary>
	private Transform		mCameraTransform;
	[System.NonSerialized]
	public CharacterController mController;
	
	[System.NonSerialized] // VARS - Movement Speeds
	public bool		mGravityEnabled = true;
	/// <summary>
	/// Full downward acceleration applied while rising or falling slowly.
	/// </summary>
	[System.NonSerialized]
	public float 	mGravityBase = 140.0f;
	/// <summary>
	/// Acceleration in use, recomputed each airborne frame; jump speeds also read it, so they use
	/// the latest airborne value.
	/// </summary>
	[System.NonSerialized]
	public float	mGravity;
	/// <summary>
	/// Together with the fields below: with Jump held and no upward movement, vertical momentum
	/// falls by mControlledDescentGravity per second instead of gravity.
	/// </summary>
	[System.NonSerialized]
	public bool			allowControlDescent = true;
	[System.NonSerialized]
	public float		mControlledDescentGravity = 7.5f;
	/// <summary>
	/// Lets controlled descent happen even when the character did not jump, for example after
	/// walking off a ledge.
	/// </summary>
	[System.NonSerialized]
	public bool			mAlwaysAllowControlDescent = true;
	
	/// <summary>
	/// Downward speed at which gravity fades to zero, capping the fall speed.
	/// </summary>
	[System.NonSerialized]
	public float	mMaxFallSpeed = 1000.0f;
	
	/// <summary>
	/// Unit direction that mCurrentLateralSpeed is applied along; the character faces it while
	/// there is input.
	/// </summary>
	private Vector3 mMoveDirection = Vector3.zero;
	[System.NonSerialized]
	public float	mCurrentLateralSpeed;
	[System.NonSerialized]
	public float	mCurrentVerticalSpeed;
	[System.NonSerialized]
	public float	mPreviousVerticalSpeed;
	/// <summary>
	/// Summed velocity for the frame; Move receives it times deltaTime, and APPLY_GRAVITY and the
	/// collision callback read it.
	/// </summary>
	[System.NonSerialized]
	public Vector3 mCurrentMovement;
	[System.NonSerialized]
	public float	mCurrentMovementMagnitude;
	[System.NonSerialized]
	public Vector3 mCurrentMovementDirection;
	/// <summary>
	/// Position at the start of Update before Move; moving-collider relocations measure
	/// displacement from it.
	/// </summary>
	[System.NonSerialized]
	public Vector3 mPreviousPosition;
	/// <summary>
	/// One-frame extra velocity added to the sum and cleared at the end of Update.
	/// </summary>
	[System.NonSerialized]
	public Vector3 mImposedMovement;
	
	
	/// <summary>
	/// Speed until mRunAfterSeconds have passed since the speed last dropped below 30% of this
	/// value.
	/// </summary>
	[System.NonSerialized]
	public float	mWalkSpeed 			= 8.5f;
	[System.NonSerialized]
	public float	mRunSpeed			= 30.0f;
	/// <summary>
	/// Used while "Fire3" is held; with these defaults it equals mRunSpeed.
	/// </summary>
	[System.NonSerialized]
	public float mSprintSpeed			= 30.0f;
	/// <summary>
	/// Lerp rate per second; at 10 and 60 fps each frame closes about 17% of the gap to the target
	/// speed.
	/// </summary>
	[System.NonSerialized]
	public float	mMoveAcceleration	= 0.0f;		// The gain in percent when accelerating without exceeding mWalkSpeed.
	[System.NonSerialized]
	public float	mMoveAccelerationBase	= 10.0f;
	[System.NonSerialized]
	public float	mRotateSpeed		= 500.0f;	// How fast the player turns to face the camera direction.
	[System.NonSerialized]
	public float	mRunAfterSeconds	= 0.1f;		// How many seconds until the run animation kicks in.
	/// <summary>
	/// Unit input direction on the ground plane relative to the camera, or zero without input.
	/// </summary>
	private Vector3 mDesiredControllerDirection;	
	private bool	mMovingBack;				// Is the character moving backwards?
	private bool	mMovementInputRecieved;			// A flag that the user has recently enabled movement input.
	
	
	/// <summary>
	/// Held at the current time while the speed stays below 30% of walk speed, so running only
	/// starts after mRunAfterSeconds of faster movement.
	/// </summary>
	private float	mWalkTimeStart		= 0.0f;
	/// <summary>
	/// End time of the current dash; a new dash may start 0.8 s after it.
	/// </summary>
	private float	mDashTimeOut		= -10.0f;
	private float	mDashDuration		= 0.01f;
	private float	mDashSpeed			= 600.0f;	// The dash speed (#* normal walk) .. for Fire2 input.
	
	/// <summary>
	/// When non-zero, the next impact rebound is scaled by this instead of the default power curve,
	/// then it resets to zero.
	/// </summary>
	[System.NonSerialized]
	public float mImpactReboundVelocityScale = 0.0f;
	/// <summary>
	/// Multiplies movement magnitude when deciding whether an impact with a translating collider
	/// triggers ImpactReaction.
	/// </summary>
	[System.NonSerialized]
	public float	mControllerInertiaScaling = 1.0f;
	
	/// <summary>
	/// Horizontal part of the contact normal, which points down-slope on a steep surface.
	/// </summary>
	[System.NonSerialized]
	public Vector3 mSlidingDirection = Vector3.zero;
	/// <summary>
	/// Non-zero only in frames spent on a too-steep surface; the rest of the code uses it as the
	/// "sliding now" test.
	/// </summary>
	[System.NonSerialized]
	public float	mMaxSlidingSpeed = 0.0f;
	/// <summary>
	/// Grows while on a steep surface and decays per frame after leaving one.
	/// </summary>
	[System.NonSerialized]
	public float	mSlidingSpeed = 0.0f;
	[System.NonSerialized]
	private bool	mSliding = false;

	
	
    
	/// <summary>
	/// When false, PERFORM_JUMP throws the jump request away.
	/// </summary>
	[System.NonSerialized]
	public bool	mAllowJump	= true;
	/// <summary>
	/// Set by JUMP_EXECUTED and cleared on landing; it unlocks wall jumps, disables the grounding
	/// force and affects controlled descent.
	/// </summary>
	private bool	mJumping	= false;			// Can the character jump?
	[System.NonSerialized]
	public float		mJumpHeight		= 3.0f;		// The height the player can reach when using the jump button
	/// <summary>
	/// While Jump is held during the rise, gravity is skipped until the character is this far above
	/// its takeoff height.
	/// </summary>
	[System.NonSerialized]
	public float		mExtraJumpHeight	= 6.0f;		// The extra height upplied for manual jump curve.
	/// <summary>
	/// Set once per jump when vertical movement stops rising, so DidJumpReachApex is sent only
	/// once.
	/// </summary>
	private bool	mJumpingReachedApex	= false;
	/// <summary>
	/// Start values put the last press before the last release, so the held-jump air friction stays
	/// off until the first press.
	/// </summary>
	private float	mLastJumpButtonDownTime	= -10.0f;
	private float	mLastJumpButtonUpTime	= -9.0f;
	/// <summary>
	/// A new jump is refused within mJumpRepeatTime (0.05 s) of the last one.
	/// </summary>
	private float	mLastJumpTime		= -1.0f;
	private float	mLastJumpStartHeight;
	private float	mJumpRepeatTime		= 0.05f;
	/// <summary>
	/// Set when Jump is pressed and kept until PERFORM_JUMP jumps or refuses; during the repeat
	/// window it stays set and is retried next frame.
	/// </summary>
	private bool	mJumpInputted		= false;
	/// <summary>
	/// Held state of Jump this frame; friction and wall jumps read it.
	/// </summary>
	private bool	mJumpButtonDown	= false;
	
	/// <summary>
	/// Grows with input acceleration while airborne and in-air control is off.
	/// </summary>
	private Vector3 mInAirVelocity	= Vector3.zero;
	[System.NonSerialized]
	public float		mInAirControlAcceleration	= 3.0f;
	/// <summary>
	/// Refilled on landing when not sliding. A ground jump also spends one, so with 2 only one more
	/// jump is left in the air.
	/// </summary>
	[System.NonSerialized]
	public int		mBaseAirJumpCount	= 2;
	private int		mAirJumpsRemaining = 0;
	[System.NonSerialized]
	public bool	mGrounded			= false;	// Is the character grounded?
	/// <summary>
	/// IsGroundedWithTimeout reports grounded for this many seconds after the last grounded frame.
	/// </summary>
	private float	mGroundedTimeout	= 0.25f;
	private float	mLastGroundedTime	= 0;
	/// <summary>
	/// When true, airborne frames take the same camera-lock path as grounded ones, so the in-air
	/// acceleration branch never runs.
	/// </summary>
	private bool	mAllowInAirControl	= true;
	
	private float	mMomentumAirBrakeTime	= 0;
	
	private int 	mBaseWallJumpsRemaining = 1;
	/// <summary>
	/// Refilled from mBaseWallJumpsRemaining on a landing that is not a slide.
	/// </summary>
	private int 	mWallJumpsRemaining = 1;
	[System.NonSerialized]
	public bool 	mAllowWallJump		= true;
	/// <summary>
	/// Normal of the latest hit made while not moving upward; Update clears it after the wall-jump
	/// check, so only hits from one Move count.
	/// </summary>
	private Vector3 mWallJumpContactNormal = Vector3.zero;
	private float	mWallJumpContactNormalHeight = 0.0f;
	/// <summary>
	/// When true, a wall jump gives back all air jumps.
	/// </summary>
	private bool	mResetAirJumpsOnWalljump = true;
	
	// VARS :: END ______________________________________________________


	public ControllerColliderHit	mLastCollisionObject;






	// MAIN:
	void Update () {
	
		if(_UPDDBG)DU.MSG("################################# TPController:UPDATE( ): Pos: "+transform.position+" -- Delta: "+Time.deltaTime);
		
		
		// Inactive controllers do nothing; a zero or NaN deltaTime is rejected because platform
		// movement is later divided by it.
		if(!mControllerActive)return;
		if((Time.deltaTime == 0.0f) || float.IsNaN(Time.deltaTime))return;
		
		// Start-of-frame snapshots used to detect transitions after Move.
		mPreviousPosition = mTransform.position;
		
		mPreviousVerticalSpeed = mCurrentVerticalSpeed;
		mPreviousCollisionFlags = mCharacterCollisionFlags;
		
		// INPUT / BEHAVIOUR:
		PROCESS_MOVEMENT_INPUT();
		// Order matters: direction uses last frame's lateral speed, and gravity reads last frame's
		// mCurrentMovement, which has not yet been recomputed.
		SET_MOVEMENT_DIRECTION();
		SET_MOVEMENT_SPEED();
		if(mGravityEnabled)APPLY_GRAVITY();
		
		// PLAYER POSITION MAINTAINED FOLLOWING PLATFORM ENVIRONMENT CHANGES
		if(IS_GROUNDED()){
			// The flags still come from last frame's Move, so the platform is only followed if
			// that move ended on ground.
			ONUPDATE_MOVE_WITH_PLATFORM();
		} else {
			// In the air the platform's motion must not keep adding to the movement.
			mPlatformMovement = Vector3.zero;
			if(_UPDDBG)DU.MSG(" == zeroing platform movement");
		}
		
		
		// LAST COLLISION SURFACE ANGLE _______________________________________________________________
		mCollisionSurfaceVerticalAngle = ((mLastCollisionObject!=null) ? Mathf.Acos(mLastCollisionObject.normal.y) : -1.0f);
		
		// CHECK SLIDING -> LasCollisionSurface -> *SlopeScale ___________________________________________
		if( (mLastCollisionObject!=null) && mGrounded && ((mCollisionSurfaceVerticalAngle)*mCustomSurfaceSlidingSlopeScale > (mController.slopeLimit*Mathf.Deg2Rad)*1.0f) ){
			// Slides when grounded and the scaled surface angle exceeds the slope limit; with a 45
			// degree limit (0.785 rad), normal.y = 0.6 gives 0.927 rad and slides.
			STEEP_SURFACE_SLIDING();
		} else {
			// Sliding Decceleration
			mMaxSlidingSpeed = 0.0f;
			// Off steep ground the slide speed decays by 0.9 per frame on ground or 0.999 in the
			// air, and snaps to zero below 0.001.
			if(mSlidingSpeed > 0.0f){
				mSlidingSpeed *= (mGrounded)?0.9f:0.999f;
				if(mSlidingSpeed < 0.001f)mSlidingSpeed=0.0f;
			} // decay sliding speed
		}
		
		
		
		// WALLJUMPING:
		if( (mCharacterCollisionFlags == CollisionFlags.CollidedSides) && mAllowWallJump && mJumping )
		{
			// Needs flags exactly equal to CollidedSides, so touching the ground as well blocks
			// it, plus a jump already in progress.
			PROCESS_WALLJUMP();
		}
		// Cleared so a stale wall normal can't feed a later wall jump; PERFORM_JUMP runs next when
		// a jump was requested.
		mWallJumpContactNormal = Vector3.zero;
		
		
		// JUMPING: ____________________________
		if (mJumpInputted) PERFORM_JUMP();
		
		if(_UPDDBG)DU.MSG("+ LMv: "+(mMoveDirection*mCurrentLateralSpeed)+" VMv: "+Vector3.up*mCurrentVerticalSpeed+" MM: "+mMovementMomentum);
		
		// CALCULATE-MOVEMENT: ______________________________________________________________
		mCurrentMovement =	(mMoveDirection * mCurrentLateralSpeed) +
							(Vector3.up * mCurrentVerticalSpeed) +
							mImposedMovement;
		
		// Momentum now includes this frame's gravity, jump or slide changes, made before the sum.
		mCurrentMovement += mMovementMomentum;

		// Platform Movement:
		mCurrentMovement += new Vector3(mPlatformMovement.x, 0.0f, mPlatformMovement.z);
		
		// With zero movement the previous direction is kept, so rebounds always have a valid
		// direction.
		mCurrentMovementMagnitude = mCurrentMovement.magnitude;
		if(mCurrentMovementMagnitude > 0.0f){
			mCurrentMovementDirection = mCurrentMovement/mCurrentMovementMagnitude;
		}
		
		// Horizontal copy for facing and the grounding force; y is never touched.
		mCurrentLateralMovement.x = mCurrentMovement.x;
		mCurrentLateralMovement.z = mCurrentMovement.z;
		mCurrentLateralMovementMagnitude = mCurrentLateralMovement.magnitude;
		if(mCurrentLateralMovementMagnitude != 0.0f)mCurrentLateralMovement /=	mCurrentLateralMovementMagnitude;
		
		
		///////////////
		//
		// Control Character Controller De-elaration via GroundingForce:
		//
		if(mGrounded && (mJumping==false) && mGravityEnabled){
		
			// Downward push that absorbs the lift a slope at the limit could give. With stepOffset
			// 0.3, a 45 degree limit (tan = 1) and lateral 20: max(0.3, 20) = 20 plus the platform
			// term. While sliding, the real surface angle times 1.1 is used.
			if(mMaxSlidingSpeed == 0.0f){
				mGroundingForce.y = Mathf.Max( mController.stepOffset, Mathf.Tan(mController.slopeLimit*Mathf.Deg2Rad)*mCurrentLateralMovementMagnitude ) +	mPlatformGroundingForce;						  
			} else {
				// Test no flat ground assertion:
				mGroundingForce.y = Mathf.Max( mController.stepOffset, Mathf.Tan(mCollisionSurfaceVerticalAngle)*mCurrentLateralMovementMagnitude*1.1f  ) +	mPlatformGroundingForce;						  
			}
			
		} else {
			// No push while airborne or jumping, so upward jump velocity isn't cancelled.
			mGroundingForce.y = 0.0f;
		}
		
		
		
		// NaN values are zeroed rather than passed to Move or carried into later frames.
		if(float.IsNaN(mCurrentMovement.x) || float.IsNaN(mCurrentMovement.y) || float.IsNaN(mCurrentMovement.z)){
			DU.MSG("mCurrentMovement - NaN: "+mCurrentMovement+" - Time.deltaTime: "+Time.deltaTime);
			mCurrentMovement = Vector3.zero;
		}
		
		if(float.IsNaN(mGroundingForce.x) || float.IsNaN(mGroundingForce.y) || float.IsNaN(mGroundingForce.z)){
			DU.MSG("mGroundingForce - NaN: "+mGroundingForce+" - Time.deltaTime: "+Time.deltaTime);
			mGroundingForce = Vector3.zero;
		}
		
		// Move the controller
		if((Time.deltaTime == 0.0f) || float.IsNaN(Time.deltaTime)){DU.MSG("Time.deltaTime is 0 or NaN: "+Time.deltaTime); return;}
		
		// During a fall respawn horizontal momentum is dropped so the character doesn't drift.
		if(PLAYER.mExecutingFallRespawn){
			mMovementMomentum.x = 0.0f; mMovementMomentum.z = 0.0f;
		}
		
		
		if(_UPDDBG)DU.MSG("CM: ("+mCurrentMovement.x+", "+mCurrentMovement.y+", "+mCurrentMovement.z+")  GF: "+mGroundingForce.y+" :: "+(IS_GROUNDED()?"--GROUNDED--":">NOT Grounded<"));
		// The only Move of the frame; OnControllerColliderHit fires inside this call, updating the
		// last hit, platform and wall normal before the code below runs.
		mCharacterCollisionFlags = mController.Move( (mCurrentMovement-mGroundingForce) * Time.deltaTime);
		if(_UPDDBG)DU.MSG("     -- -- -- after Move(): "+(IS_GROUNDED()?"GROUNDED":"NOT Grounded"));
		
		// May push the controller and set CollidedBelow, so it must run before the grounded
		// evaluation below.
		COLLIDER_COLLISION_CHECK__CALLER();
		
		if(_UPDDBG)DU.MSG("     -- -- -- -- after COLLISION(): "+(IS_GROUNDED()?"GROUNDED":"NOT Grounded"));
		
		// ..IDLE
		if(IS_GROUNDED()){
			
			// Landing or staying grounded; jump counts refill only when not sliding, so a steep
			// slope can't refill them.
			mLastGroundedTime = Time.time;
			
			if(mMaxSlidingSpeed==0.0f){
				mAirJumpsRemaining = mBaseAirJumpCount;
				mWallJumpsRemaining = mBaseWallJumpsRemaining;
			}
			mJumping = false;
			
			// mGrounded is still the old value here, so onLAND is sent only on the frame of
			// landing.
			if(!mGrounded)SendMessage ("onLAND", SendMessageOptions.DontRequireReceiver);
			
			// Accumulated gravity and jump momentum are dropped on ground.
			mMovementMomentum.y = 0.0f;
			
			mGrounded = true;
			
		} else {
			
			// The controller left the ground this frame.
			if(mGrounded){
				
				if(_UPDDBG)DU.MSG(" --- >> ---- JUST BECOME AIRBOURNE ---- ######################");
				
				// Adding - sliding inertia to player airborne when sliding down slopes:
				if((mMaxSlidingSpeed>0.0f) && !mJumping && mGroundingForce.y != 0.0f ){
					// Leaving a slope mid-slide turns part of the grounding push into downward
					// momentum; grounding 20 at half the maximum slide speed adds -3.
					mMovementMomentum.y -= mGroundingForce.y*(mSlidingSpeed/mMaxSlidingSpeed)*0.3f;
					if(_UPDDBG)DU.MSG(" .... BECOME AIRBOURNE - ADDING MOMENTUM: "+mMovementMomentum.y);
				}
				
				// Sustain vertical momentum that was applied to collider before character becomes airbourne.
				if(mPlatformMovement != Vector3.zero && !PLAYER.mExecutingFallRespawn){
					// The platform's velocity, vertical part included, carries on as momentum
					// after leaving it.
					mMovementMomentum += mPlatformMovement;
					if(_UPDDBG)DU.MSG(" .... ADDING TRANSLATING COLLIDER MOMENTUM: "+mPlatformMovement);
				}
				
				
				
				// Counter jump - GroundForce - Translating Collider - Step Clipping 
				if(!mJumping && mGroundingForce.y != 0.0f){
					// The grounding push was spent in Move with no ground under it, so the same
					// distance is added back upward and the push zeroed.
					mTransform.position += mGroundingForce.y*Time.deltaTime*Vector3.up;
					mGroundingForce.y = 0.0f;
					if(_UPDDBG)DU.MSG(" X-- COUNTERING PUSH-DOWN...");
				}
				
			}
			
			// Friction runs after this so the new flags choose ground or air friction.
			mGrounded = false;
			
		}
		
		
		// FRICTION: (Lateral Momentum)
		MOVEMENT_MOMENTUM_FRICTION();
		
		
		// COLLISIONS
		if( (mPreviousCollisionFlags == CollisionFlags.None)&&(mCharacterCollisionFlags != CollisionFlags.None)&&(mLastCollisionObject!=null) ){
			// Only the first contact after a contact-free frame, at speeds above 60, rebounds: the
			// unit direction is reflected off the contact normal.
			if(mCurrentMovementMagnitude>60.0f){
				
				mMovementMomentum = Vector3.Reflect(mCurrentMovementDirection, mLastCollisionObject.normal);
				
				if(mImpactReboundVelocityScale==0.0f){ // Reduce the bounce velocity
					// Default rebound is magnitude^0.6: a speed of 100 gives a rebound of about
					// 15.85.
					mMovementMomentum *= Mathf.Pow(mCurrentMovementMagnitude, 0.6f);
				} else {
					mMovementMomentum *= mImpactReboundVelocityScale;
				}
				// The override applies to one rebound only.
				mImpactReboundVelocityScale = 0.0f;
                        
				// Only a rebound with an upward part above 10 makes the character airborne.
				if(mMovementMomentum.y>10.0f){// Was a REAL IMPACT - Character becomes airbourne.
					
					// Sustain vertical momentum that was applied to collider before character becomes airbourne.
					if(mPlatformMovement != Vector3.zero && !PLAYER.mExecutingFallRespawn){
						mMovementMomentum += mPlatformMovement;
						if(_UPDDBG)DU.MSG(" .... ADDING TRANSLATING COLLIDER MOMENTUM: "+mPlatformMovement);
					}
					
					mGrounded = false;
				}
				
			}
		}

		// Platform STATE:
		if(mCurrentPlatform != null){
			// The anchor sits at the centre of the capsule's lower sphere: center.y - height/2 +
			// radius above the pivot. The next ONUPDATE_MOVE_WITH_PLATFORM measures how the
			// platform moved that point.
			mPlatform_activeGlobalPoint = transform.position + Vector3.up * (mController.center.y - mController.height*0.5f + mController.radius);
			mPlatform_activeLocalPoint = mCurrentPlatform.InverseTransformPoint(mPlatform_activeGlobalPoint);
			mPlatform_activeGlobalRotation = transform.rotation;
			mPlatform_activeLocalRotation = Quaternion.Inverse(mCurrentPlatform.rotation) * mPlatform_activeGlobalRotation;
		}
		
		
		// Imposed movement lasts one frame.
		mImposedMovement.x = 0.0f;
		mImposedMovement.y = 0.0f;
		mImposedMovement.z = 0.0f;
	}

	private void SET_MOVEMENT_DIRECTION()
	{
	
	
		// With input, the move direction snaps when grounded and slower than half walk speed (4.25
		// by default); otherwise it turns at mRotateSpeed, about 8.3 degrees per frame at 500
		// deg/s and 60 fps.
		if(mDesiredControllerDirection != Vector3.zero)
		{
		
			if(mCurrentLateralSpeed<mWalkSpeed*0.5f && mGrounded )
			{
				mMoveDirection = mDesiredControllerDirection.normalized;
			} else {
				// The magnitude limit of 1000 lets the length change freely; the result is
				// renormalised next.
				mMoveDirection = Vector3.RotateTowards(mMoveDirection, mDesiredControllerDirection, mRotateSpeed * Mathf.Deg2Rad * Time.deltaTime, 1000);
				mMoveDirection = mMoveDirection.normalized;
			}
			mTransform.rotation = Quaternion.LookRotation(mMoveDirection);
			
		} else if( mMovementMomentum.x != 0.0f || mMovementMomentum.z != 0.0f){ // While liner movement, character will turn to face diresction on Y-Axis							  					  
			// Without input but with drifting momentum the character turns toward last frame's
			// horizontal movement, blending by 1.5 * deltaTime.
			if( mCurrentLateralMovementMagnitude > 0.0f){
				mTransform.rotation = Quaternion.Lerp(mTransform.rotation, Quaternion.LookRotation(mCurrentLateralMovement), Time.deltaTime*1.5f);
			}
		}
		
	}

	private void SET_MOVEMENT_SPEED()
	{
		
		// The input vector is either unit length or zero, so the target speed is one of the speeds
		// below or 0.
		float targetSpeed = Mathf.Min(mDesiredControllerDirection.magnitude, 1.0f);
		
		// Pick bass speed or Running:
		if (Input.GetButton ("Fire3"))
		{ // Sprinting:
			targetSpeed *= mSprintSpeed;
		}
		else if(Time.time - mRunAfterSeconds > mWalkTimeStart)
		{ // Running:
			// Reached once mRunAfterSeconds have passed since mWalkTimeStart was last refreshed.
			targetSpeed *= mRunSpeed;
		}
		else
		{ // Waiting For Running ...
			targetSpeed *= mWalkSpeed;
		}
		
		// -- -- default move acceleration
		mMoveAcceleration = mMoveAccelerationBase;
		
		
		// Dashing (Sonic Dash):
		if(Input.GetAxis("Fire2") > 0.5f || Input.GetMouseButton(1) )
		{
			// Fire2 beyond 0.5 or the right mouse button starts a dash 0.8 s after the last dash
			// ended, except on the level named "Level 1".
			if(Time.time > mDashTimeOut+0.8f && APP.mGamestate.mCurrentLevelName != "Level 1")
			{
				// Pressed at time 5.0, the dash lasts until 5.01.
				mDashTimeOut = Time.time+mDashDuration;
			}
		}
		
		//
		// Players dash forward in direction they are facing - overrides any other move direction/speed assignment:
		//
		if(mDashTimeOut > Time.time)
		{
			// During a dash the camera's flat forward overrides input direction and facing.
			mMoveDirection = mCameraWorldForward;
			mTransform.rotation = Quaternion.LookRotation(mMoveDirection);
			
			// Get the lateral speed to the dash speed:
			if((mDashTimeOut-Time.time) > mDashDuration*0.1f){ // in first 10 % of dash start, or after a block fro air dash give dash momentum:
				// The test holds while more than 10% of the duration remains, so the dash speed is
				// used for the first 90% of the window.
				targetSpeed = mDashSpeed;
				
				// player cannot sideways-dash from a fall after the first dahsing instance
				if( (!mGrounded) && ((Time.time - (mDashTimeOut-mDashDuration))<0.001f) ){
					// Only within 1 ms of a dash starting in the air is momentum.y nudged up by 1.
					mMovementMomentum.y+=1;
				}
			}
			
			// we need instant movement, dashing:
			mMoveAcceleration *= 10.0f;
		}
		
		
		// Example: from 0 toward 30 with factor 0.167, the speed becomes 5 this frame.
		mCurrentLateralSpeed = Mathf.Lerp(mCurrentLateralSpeed, targetSpeed, mMoveAcceleration*Time.deltaTime);
		
		if(mCurrentLateralSpeed < mWalkSpeed*0.3f)
		{
			// Staying slow keeps refreshing the walk start, delaying the switch to running.
			mWalkTimeStart = Time.time;
		}

	}

	private void APPLY_GRAVITY()
	{
	
		//
		// Check jump button to get control: - if gravity is allowed (e.g. disabled in water...)
		//
		bool jumpButtonDown = Input.GetButton("Jump");	
  		
		//
		// Gravity control (player jumping):
		//
		
		// Check has reached apex of jump
		if(mJumping && !mJumpingReachedApex && mCurrentMovement.y <= 0.0f)
		{
			// mCurrentMovement is last frame's sum, so the apex is flagged the frame after upward
			// movement stops.
			mJumpingReachedApex = true;
			SendMessage ("DidJumpReachApex", SendMessageOptions.DontRequireReceiver);
		}
		
		// Holding Jump while not rising replaces gravity with the gentle controlled descent.
		// Otherwise, while a jump rises with Jump held and below the takeoff height plus
		// mExtraJumpHeight, gravity is skipped, so the launch speed holds until that height.
		if( allowControlDescent && (mCurrentMovement.y <= 0.0f) && jumpButtonDown )
		{
			if(mJumping || mAlwaysAllowControlDescent )
			{
				mMovementMomentum.y -= mControlledDescentGravity * Time.deltaTime;
				return; // Controlled descent replaces gravity.
			}
		} 
		else if( IS_JUMPING() && (mCurrentMovement.y > 0.0f) && jumpButtonDown && transform.position.y < mLastJumpStartHeight + mExtraJumpHeight)
		{
			// Keep jump Gaining in height without
			return; // Don't apply gravity while rising from a jump requested for additional height..
		}
		
		//
		// GRAVITY:
		//
		if(IS_GROUNDED())
		{
			// On ground, negative vertical speed is cleared; momentum.y is cleared after Move on
			// landing.
			if(mCurrentVerticalSpeed < 0.0f)
			{
				mCurrentVerticalSpeed = 0.0f;
			}
		} 
		else
		{
			//
			// Maintain modified gravity       
			//
			
			if(mCurrentMovement.y < 0.0f)
			{
				// Falling gravity fades quadratically: g = G - G * y^2 / max^2. With G = 140, max
				// = 1000 and y = -500 this gives 105, and at -1000 or faster it is 0.
				mGravity = (mCurrentMovement.y > -mMaxFallSpeed)?-mGravityBase / (mMaxFallSpeed*mMaxFallSpeed) * (mCurrentMovement.y*mCurrentMovement.y) +mGravityBase:0.0f; // decay modified gravity
			}
			else
			{
				mGravity = mGravityBase;	//base (decayed) gravity
			}
			
			// Gravity acts on momentum, not on mCurrentVerticalSpeed.
			mMovementMomentum.y -= mGravity * Time.deltaTime;
			if(_UPDDBG)DU.MSG(" ..> FALLING Gravity: "+"mMovementMomentum.y:"+mMovementMomentum.y+" ( : "+"mCurrentMovement.y: "+mCurrentMovement.y+")");
		}
	}
	
	private void MOVEMENT_MOMENTUM_FRICTION()
	{
		
		// While Jump is held in the air, air friction falls by 0.001 per second held. Below 0.995
		// of base it resets to 0.999 of base: after 6 s, 0.99392 becomes 0.99892.
		if( (mLastJumpButtonUpTime<mLastJumpButtonDownTime) && (mCharacterCollisionFlags==CollisionFlags.None) )
		{
			mCurrentAirFriction = mAirFrictionBase-((Time.time-mLastJumpButtonDownTime)/1000.0f);
			if(mCurrentAirFriction < mAirFrictionBase*0.995f)
			{
				mCurrentAirFriction = mAirFrictionBase*0.999f;
			}
		}
		
		// the throttle is set zero when the player is not controlling it,
		// mAirFrictionBase should be drag close to 1...
		if(mCurrentAirFriction==0.0f)
		{
			// Zero means nothing set it this frame, so the base value is used.
			mCurrentAirFriction = mAirFrictionBase;
		}
		
		if(mCurrentGroundFriction == 0.0f)
		{
			mCurrentGroundFriction = mGroundFrictionBase;
		}
		
		// Any contact flag selects ground friction, side hits included.
		float frictionValue =	(mCharacterCollisionFlags!=CollisionFlags.None)?
									mCurrentGroundFriction:
									mCurrentAirFriction;
		
		// Add sliding friction to frictionValue
		if(mSlidingSpeed > 0.0f && mMaxSlidingSpeed==0.0f && mGrounded)
		{
			// A slide decaying on flat ground keeps most of its momentum with 0.99.
			frictionValue = 0.99f;
		}
		
		// Holding Jump always uses air friction, even in contact.
		if(mJumpButtonDown)
			frictionValue = mCurrentAirFriction;
		
		
		
		// X:
		if(mMovementMomentum.x != 0.0f)
		{
			// Each axis loses (1 - friction) * deltaTime * 500 of itself per frame and snaps to
			// zero below 0.00001.
			mMovementMomentum.x = (Mathf.Abs(mMovementMomentum.x) > 0.00001f)?(
							mMovementMomentum.x-= mMovementMomentum.x*(1-frictionValue)*(Time.deltaTime*500.0f)
							)
							:0.0f;
		}
		
		// Z:
		if(mMovementMomentum.z != 0.0f)
		{
			mMovementMomentum.z = (Mathf.Abs(mMovementMomentum.z) > 0.00001f)?(
							mMovementMomentum.z-= mMovementMomentum.z*(1-frictionValue)*(Time.deltaTime*500.0f)
							)
							:0.0f;
		}
		
		mCurrentAirFriction = 0.0f;
		mCurrentGroundFriction = 0.0f;
	}

	private void STEEP_SURFACE_SLIDING()
	{
		// Asymptotic sliding speed from the surface normal:
		mMaxSlidingSpeed = Mathf.Log(2.0f-mLastCollisionObject.normal.y)*40.0f*mCustomSurfaceSlidingSpeedScale;
		// Gains gravity * normal.y^2 * deltaTime * 0.1 per frame up to the maximum; at 140,
		// normal.y 0.6 and 60 fps that is about 0.084.
		mSlidingSpeed = Mathf.Min(mMaxSlidingSpeed, mSlidingSpeed + ((mGravity*mLastCollisionObject.normal.y*mLastCollisionObject.normal.y)*Time.deltaTime)*0.1f*mCustomSurfaceSlidingSpeedScale );
		
		if(mCurrentMovement.y < 0.0f){
			// Falling onto the slope adds ln(|y| + 1) after the cap: y = -10 adds about 2.4, so
			// the speed can pass the maximum.
			mSlidingSpeed += ((-Mathf.Sign(mCurrentMovement.y))*Mathf.Log(Mathf.Abs(mCurrentMovement.y)+1)*1.0f);
		}
		
		// The normal's horizontal part points down the slope; no normalising, so steeper surfaces
		// push harder.
		mSlidingDirection.x = mLastCollisionObject.normal.x;
		mSlidingDirection.y = 0.0f;
		mSlidingDirection.z = mLastCollisionObject.normal.z;
		
		// Added to momentum every sliding frame, while friction bleeds it.
		mMovementMomentum += mSlidingDirection*mSlidingSpeed;
	}
	
	///////////////////
	//
	// MOVEMENT_RAYCASTING:
	//
	public void MOVEMENT_RAYCASTING()
	{
		// The mask excludes the player's layer and "Ignore Raycast"; & 31 keeps the shift in range
		// when NameToLayer returns -1.
		LayerMask raycastLayerMask = 1 << PLAYER.mGameObject.layer;
		raycastLayerMask = raycastLayerMask | (1 << (LayerMask.NameToLayer("Ignore Raycast") & 31) );
		raycastLayerMask = ~raycastLayerMask;
		
		// Cast straight down from one controller height above the pivot, up to 1000 units; the
		// result stays in mMovementRaycastHit.
		Vector3 raycastOrigin = mTransform.position + Vector3.up*mController.height;
		Physics.Raycast ( raycastOrigin, -Vector3.up, out mMovementRaycastHit, 1000.0f, raycastLayerMask);
		
		if(_UPDDBG && mMovementRaycastHit.transform!=null)DU.MSG("::: MRCd: "+mMovementRaycastHit.distance+" - "+mMovementRaycastHit.transform.name);
	}
	
	
	// Controller->standard-shape Grounded-Pivot-Height-Disparity:
	public float CONTROLLER_GROUNDED_HEIGHT_DISPARITY( float slopeNormalYComponent ){
		
		// Flat ground (normal.y = 1) gives 0.075. At 45 degrees with radius 0.5: 1 * 0.707 * 0.5 -
		// (0.5 - 0.354) + 0.075, about 0.28.
		float normalSlopeAngle = Mathf.Acos(slopeNormalYComponent);
		// We assume the second opposite adjacent perspective point is relative to a right angle.
		return Mathf.Tan(normalSlopeAngle) * Mathf.Sin(normalSlopeAngle) * mController.radius -
				(mController.radius-Mathf.Cos(normalSlopeAngle)*mController.radius) + 0.075f;
		
				
	}
	
	public float LATERAL_SPEED(){
		
		return mCurrentLateralSpeed;
		
	}
	
	private void PERFORM_JUMP () {
		
		if(_JUMPDBG)DU.MSG(" ** PERFORM JUMP(): mCurrentMovement.y: "+mCurrentMovement.y+" MM: "+mMovementMomentum+" :: Dt: "+Time.deltaTime);
		
		// A refused jump also clears the request so it isn't retried.
		if (!mAllowJump){ mJumpInputted = false; return; }
		
		
		// Within the repeat window the request stays set and is tried again next frame.
		if(mLastJumpTime+mJumpRepeatTime > Time.time)return;
		
		// In the air a jump needs a remaining air jump; the request is then dropped.
		if(!IS_GROUNDED() && mAirJumpsRemaining <= 0)
		{
			mJumpInputted = false;
			return;
		}
		
		// Replaces, not adds to, vertical momentum, so a jump ignores any fall speed.
		mMovementMomentum.y = CALCULATE_VERTICAL_JUMP_SPEED(mJumpHeight);
		
		// Apply upwards platform momentum:
		if(mPlatformMovement.y > 0.001f){
			
			// A rising platform adds 80% of its vertical velocity.
			mMovementMomentum.y += mPlatformMovement.y * 0.8f;
			
		}
		
		// Contact with a collider whose properties ask for a jump response adds a boost.
		if( (mCharacterCollisionFlags != CollisionFlags.None) && (mCurrentColliderProperties!=null) && mCurrentColliderProperties.mResponsiveForce_onJump ){
			COLLIDER_CONTACT_JUMP_BOOST();
		}
		
		JUMP_EXECUTED ();
		// Spent for ground jumps too; landing refills it.
		mAirJumpsRemaining--;
		
		
		if(mMaxSlidingSpeed>0.0f){
			if(_JUMPDBG)DU.MSG(" - JUMP while SLIDING: "+mMaxSlidingSpeed);
			// Jumping mid-slide replaces vertical momentum with -40 r^2 - 1 for r = slide/max
			// speed, then pushes down-slope by ln(|r * run speed|). At r = 0.5 with run 30: -11
			// vertical and about 2.7 along the slope.
			mMovementMomentum.y = -(40.0f*Mathf.Abs( (mSlidingSpeed/mMaxSlidingSpeed)*(mSlidingSpeed/mMaxSlidingSpeed) ))-1.0f;
			mMovementMomentum += ( Mathf.Log( Mathf.Abs(mSlidingSpeed/mMaxSlidingSpeed*mRunSpeed) )*1.0f )*mSlidingDirection;
		}
		
		
		if(_JUMPDBG)DU.MSG(" -- Jump VERTICAL SPEED: "+mCurrentMovement.y+" MM: "+mMovementMomentum);
		
	}
	
	private float CALCULATE_VERTICAL_JUMP_SPEED(float targetJumpHeight){
		// Launch speed for a height from v = sqrt(2 h g): height 3 with g = 140 gives about 29.
		return Mathf.Sqrt( 2f * targetJumpHeight * mGravity );
	}
	
	private void JUMP_EXECUTED () {
		mJumping = true;
		mJumpingReachedApex = false;
		mLastJumpTime = Time.time;
		// Takeoff height is the reference for the held-jump extra height in APPLY_GRAVITY.
		mLastJumpStartHeight = transform.position.y;
		mJumpInputted = false;
	}

	private void PROCESS_WALLJUMP()
	{
		// Requires a jump in progress and Jump still held.
		if(mJumping==false)return;
		if(mJumpButtonDown==false)return;
		
		if(mWallJumpsRemaining-- < 0)return;
		if(mLastJumpTime+mJumpRepeatTime > Time.time)return;
		
		// On a near-vertical wall (|normal.y| < 0.2) the character heads along the wall normal's
		// horizontal part, at 1.5 times its speed clamped between run and sprint. With no
		// qualifying hit the normal is zero and so is the direction.
		if(Mathf.Abs(mWallJumpContactNormal.y) < 0.2f){	
			// Force the horizontal (xz) movement direction in the direction of the contact normal:
			mWallJumpContactNormal.y = 0.0f;
			mMoveDirection = mWallJumpContactNormal.normalized;
			mCurrentLateralSpeed = Mathf.Clamp(mCurrentLateralSpeed*1.5f, mRunSpeed, mSprintSpeed);
		} else {
			// Off a non-vertical surface the jump goes straight up.
			mCurrentLateralSpeed = 0.0f;
		}
		
		// Force into the jumping state - with the same jump speed as an overshot jump height would give.
		mMovementMomentum.y = CALCULATE_VERTICAL_JUMP_SPEED (mJumpHeight);
		JUMP_EXECUTED();
		if(mResetAirJumpsOnWalljump){mAirJumpsRemaining = mBaseAirJumpCount;}
		
		// Same message pattern as landing: no receiver is required.
		SendMessage("onWALL_JUMP", null, SendMessageOptions.DontRequireReceiver);
	}

	
	private void COLLIDER_CONTACT_JUMP_BOOST()
	{
		
		// Assisted direction applies when the collider asks for it and either
		// STGS.CRFDirectionAssist is on or the assistance is not optional.
		bool crfDirectionOverrideRespected = (mCurrentColliderProperties.mCRFDirectionAssisted &&
										(STGS.CRFDirectionAssist || !mCurrentColliderProperties.mCRFDirectionAssistanceOptional) )?
											true:false;
											
		if(!mCurrentColliderProperties.mResponsiveForceDirectionAsNormal && !crfDirectionOverrideRespected)
		{
			// Neither option set: a plain upward boost of the given magnitude.
			mMovementMomentum.y += mCurrentColliderProperties.mResponsiveForceMagnitude;
		}
		else
		{
			Vector3 responsiveForceDirection = Vector3.zero;
			
			if(mCurrentColliderProperties.mResponsiveForceDirectionAsNormal)
			{
				responsiveForceDirection = mLastCollisionObject.normal;
			}
			
			if( crfDirectionOverrideRespected && (mCurrentColliderProperties.mCRFAssistedDirection != Vector3.zero) )
			{
				if(responsiveForceDirection == Vector3.zero)
				{
					responsiveForceDirection = mCurrentColliderProperties.mCRFAssistedDirection;
				}
				else
				{ // Slerp towards CRF direction override to half way:
					// Blend weight is (1 - angle/180)^2: at 0 degrees fully assisted, at 90
					// degrees 25%, at 180 degrees none.
					float angleDelta = Mathf.Abs(Vector3.Angle(responsiveForceDirection, mCurrentColliderProperties.mCRFAssistedDirection ));
					float percentAlignment = Mathf.Pow(1-(angleDelta/180.0f), 2.0f);
					responsiveForceDirection = Vector3.Slerp(
															responsiveForceDirection,
															mCurrentColliderProperties.mCRFAssistedDirection,
															percentAlignment
															);
				}
			}
			
			// Horizontal and vertical parts are scaled separately, so a boost can be mostly
			// lateral or mostly vertical.
			mMovementMomentum.x += responsiveForceDirection.x*mCurrentColliderProperties.mResponsiveForceMagnitude*	mCurrentColliderProperties.mResponsiveForceDirection_lateralScale;
			mMovementMomentum.y += responsiveForceDirection.y*mCurrentColliderProperties.mResponsiveForceMagnitude*
									mCurrentColliderProperties.mResponsiveForceDirection_verticalScale;
			mMovementMomentum.z += responsiveForceDirection.z*mCurrentColliderProperties.mResponsiveForceMagnitude*
									mCurrentColliderProperties.mResponsiveForceDirection_lateralScale;
		}
		
	}
	
	public bool IS_JUMPING(){return mJumping;}
	/// <summary>
	/// Reads the current flags, which change after Move and the collider check; mGrounded holds the
	/// previous frame's state.
	/// </summary>
	private bool IS_GROUNDED(){return ((mCharacterCollisionFlags & CollisionFlags.CollidedBelow) != 0);}
	
	
	public int AIR_JUMP_STATE () {
		return mAirJumpsRemaining;
	}
	
	private void PROCESS_MOVEMENT_INPUT()
	{
	
		// Clearing the axes leaves the reads below without input while inactive.
		if(!mControllerActive)Input.ResetInputAxes();
		
		if (Input.GetButtonDown("Jump"))
		{
			// Press time feeds held-jump air friction; the request waits for PERFORM_JUMP.
			mLastJumpButtonDownTime = Time.time;
			mJumpInputted = true;
		}
		if (Input.GetButtonUp("Jump"))
		{
			mLastJumpButtonUpTime = Time.time;
		}
		mJumpButtonDown = Input.GetButton("Jump");
		
		// ----
		
		// Direction = Camera's View Direction:
		Vector3 forward = mCameraTransform.TransformDirection(Vector3.forward);
		// Flattened camera forward; when the camera looks straight up or down its up axis is
		// horizontal and stands in.
		forward.y = 0;
		if(forward.sqrMagnitude<0.0000000000001f)	// if too small count as safety 
		{
			forward = mCameraTransform.TransformDirection(Vector3.up);
		}
		forward = forward.normalized;
		
		// 90 degrees clockwise about y: forward (0,0,1) gives right (1,0,0).
		Vector3 right = new Vector3(forward.z, 0, -forward.x);
		
		float v = Input.GetAxisRaw("Vertical");
		float h = Input.GetAxisRaw("Horizontal");

		// Is the Player Moving only along the backwards direction?
		mMovingBack = v < -0.2f;
		
		// Is The Player Moving?	
		bool tempMoving = mMovementInputRecieved;
		// A 0.1 dead zone on each axis decides whether there is movement input.
		mMovementInputRecieved = Mathf.Abs(h) > 0.1f || Mathf.Abs(v) > 0.1f;
		
		// Normalised, so diagonal input is no faster than straight input; no input gives zero.
		mDesiredControllerDirection = (h * right + v * forward).normalized;
		mCameraWorldForward = forward;
		
		if(mAllowInAirControl || mGrounded){
			mLockCameraTimer += Time.deltaTime;

			// Moved on movement input change - lock camera to this new direction
			if(mMovementInputRecieved != tempMoving)
			{
				// A change in input state restarts the camera lock timer.
				mLockCameraTimer = 0.0f;
			}
			
		} else {
			
			// A jump in progress keeps the lock timer at zero.
			if(mJumping){ mLockCameraTimer = 0;} // Keep camera locked if player is jumping
			
			// We are in the air when allowed in air control. Apply air acceleration!
			if(mMovementInputRecieved)
			{
				// Accumulates only while airborne with in-air control off.
				mInAirVelocity += mDesiredControllerDirection.normalized*Time.deltaTime*mInAirControlAcceleration;
			}
			
		}
	}
	
	
	
	
	// COLLISION HANDLING:
	void OnControllerColliderHit (ControllerColliderHit hit)
	{
		// Unity calls this during Move for every contact, so with several hits the last one wins.
		mLastCollisionObject = hit;
		
		// Null when the hit object has no ColliderProperties.
		mCurrentColliderProperties = hit.gameObject.GetComponent<ColliderProperties>();
		
		// For any CollideSide or Crash contact update the WallJump resources and corresponding modifiers.
		if(hit.moveDirection.y <= 0.01f){
			mWallJumpContactNormal = hit.normal;
		}
		
		if( hit.normal.y > 0 ){
			
			// Only upward-facing hits within the lower quarter of the capsule height above the
			// pivot become the platform; otherwise the old platform stays.
			if( hit.point.y < transform.position.y + (mController.height*0.25f) ){
			
				if( mCurrentPlatform != hit.transform ){
					mCurrentPlatform = hit.transform;
				}
				
			}
			
		}
		
		// A downward-facing hit while rising: sloped ceilings convert lost height into a
		// horizontal shove.
		if(mLastCollisionObject.normal.y < 0.0f){
			if(mLastCollisionObject.moveDirection.y > 0.0f && mCurrentMovement.y > 0.0f){
				
				
				// Lost height (expected y minus reached y) times (1 + normal.y); a flat ceiling
				// (normal.y = -1) gives zero and is skipped.
				float collisionVerticalDisplacement = (mPreviousPosition.y+mCurrentMovement.y*Time.deltaTime*1.0f - mTransform.position.y)*((1.0f+mLastCollisionObject.normal.y));
				
				if(collisionVerticalDisplacement > 0.0f){
					
					Vector3 horizontalCollisionDisplacement = new Vector3(mLastCollisionObject.normal.x, 0.0f, mLastCollisionObject.normal.z).normalized;
					// Horizontal push is lost height / tan(ceiling angle); at normal.y = -0.707
					// (45 degrees), 1 unit lost becomes about 0.29 up and 0.29 sideways.
					horizontalCollisionDisplacement*=(collisionVerticalDisplacement/Mathf.Tan(Mathf.Acos(-mLastCollisionObject.normal.y)));
					
					horizontalCollisionDisplacement.y=collisionVerticalDisplacement;
					
					int horizontalDisplacementMask = 1 << LayerMask.NameToLayer("Default");
					
					// The shove is applied only if a slightly smaller sphere at the new head
					// position touches nothing on "Default".
					if(!Physics.CheckSphere(mTransform.position+horizontalCollisionDisplacement+Vector3.up*(mController.height-mController.radius), mController.radius*0.9f, horizontalDisplacementMask))
						mTransform.position += horizontalCollisionDisplacement;
					
				}
				
				
			}
		}
		
		// Only the first contact after a contact-free frame, and only with the two translating
		// collider layers, can trigger an impact reaction.
		if(mPreviousCollisionFlags == CollisionFlags.None){
			if(	((1 << mLastCollisionObject.gameObject.layer) & 
				( (1 << LayerMask.NameToLayer("Translating_Collider_Inactive")) | 
				(1 << LayerMask.NameToLayer("Translating_Collider")) )	) != 0  )
			{
				
				bool applyImpactReaction = false;
				
				if(mCurrentColliderProperties!=null){
					
					// Default rule: movement magnitude times inertia scaling must exceed the
					// collider's mass times the level's scale; Enable forces it and any other
					// override blocks it.
					if(mCurrentColliderProperties.mImpactReactionOverride==ColliderProperties.ImpactReactionOverride.Default){
						applyImpactReaction = (
							((mCurrentMovementMagnitude*mControllerInertiaScaling) > (mCurrentColliderProperties.mMass*LEVEL.mImpactReactionInertiaScale))
						);
					} else {
						applyImpactReaction = (mCurrentColliderProperties.mImpactReactionOverride == ColliderProperties.ImpactReactionOverride.Enable);
					}
					
				} else {
					
					if(LEVEL.mDefaultControllerImpactReactionEnabled){
						// Without properties the squared length of the bounds diagonal is
						// compared; a 2x2x2 box gives 12.
						if(mCurrentMovementMagnitude*mControllerInertiaScaling>(mLastCollisionObject.collider.bounds.max-mLastCollisionObject.collider.bounds.min).sqrMagnitude*LEVEL.mImpactReactionInertiaScale){
							applyImpactReaction = true;
						}
					}
					
				}
				
				// ImpactReaction is added only when the object has none yet.
				if(applyImpactReaction && mLastCollisionObject.gameObject.GetComponent<ImpactReaction>()==null){
					mLastCollisionObject.gameObject.AddComponent<ImpactReaction>();
				}
				
			}
		}
		
		
		
		// Instance Sliding Modifiers:
		if(mCurrentColliderProperties!=null){
			// Sliding scales follow the latest contact and fall back to 1 without properties.
			mCustomSurfaceSlidingSlopeScale = mCurrentColliderProperties.mSurfaceSlidingSlopeScale;
			mCustomSurfaceSlidingSpeedScale = mCurrentColliderProperties.mSurfaceSlidingSpeedScale;
		} else {
			mCustomSurfaceSlidingSlopeScale = 1.0f;
			mCustomSurfaceSlidingSpeedScale = 1.0f;
		}
	}
	
	public void ONUPDATE_MOVE_WITH_PLATFORM(){
		
		// A destroyed platform carries the player no more.
		if(mCurrentPlatform == null){ mPlatformMovement = Vector3.zero; return; }
		
		// Displacement of the anchor point since the end of last Update, taken from the platform's
		// current transform.
		mPlatformMovement = mCurrentPlatform.TransformPoint(mPlatform_activeLocalPoint) - mPlatform_activeGlobalPoint;
		
		if(_UPDDBG)DU.MSG("ONUPDATE_MOVE_WITH_PLATFORM: pMv: "+mPlatformMovement.x+", "+mPlatformMovement.y+", "+mPlatformMovement.z+":: sqrMag: "+mPlatformMovement.sqrMagnitude+" - "+mCurrentPlatform.name);
		
		if(mPlatformMovement.sqrMagnitude > 0.000000001f){
			
			// Only the vertical part moves the position directly; x and z reach Move through
			// mPlatformMovement.
			mTransform.position += new Vector3(0.0f, mPlatformMovement.y, 0.0f);
			// Example: a rise of 0.05 at 60 fps becomes 3 units/s, a grounding term of 30 and 0.45
			// extra upward momentum.
			mPlatformMovement /= Time.deltaTime; // Convert to velocity - for momentum
			
			mPlatformGroundingForce = Mathf.Abs(mPlatformMovement.y*10);
			if(mPlatformMovement.y>0.0001f){
				mMovementMomentum.y += mPlatformMovement.y*0.15f;
			}
			
		} else {
			// Displacements under about 0.00003 units count as none.
			mPlatformGroundingForce = 0.0f;
			
			// Tougher limit for iteration..:
			mPlatformMovement.x = 0.0f;
			mPlatformMovement.y = 0.0f;
			mPlatformMovement.z = 0.0f;
		}
		
		// Harvest a rotation only Y vector and rotate the character orientation with it:
		float yRotationAdjustment = (mCurrentPlatform.rotation * mPlatform_activeLocalRotation * Quaternion.Inverse(mPlatform_activeGlobalRotation)).eulerAngles.y;
		if(yRotationAdjustment!=0.0f){
			mTransform.Rotate(0, yRotationAdjustment, 0);
		}
		
	}
	
	public void ONUPDATE_MOVE_WITH_PLATFORM_111(){
		
		// Leaves mPlatformMovement as a per-frame displacement, divides by deltaTime only for the
		// momentum gain, and moves the position after that.
		mPlatformMovement = mCurrentPlatform.TransformPoint(mPlatform_activeLocalPoint) - mPlatform_activeGlobalPoint;
		
		if(_UPDDBG)DU.MSG("ONUPDATE_MOVE_WITH_PLATFORM: pMv: "+mPlatformMovement.x+", "+mPlatformMovement.y+", "+mPlatformMovement.z+" - "+mCurrentPlatform.name);
		
		if(mPlatformMovement != Vector3.zero){
			
			mPlatformGroundingForce = Mathf.Abs(mPlatformMovement.y*10);
			if(mPlatformMovement.y>0.0001f){
				mMovementMomentum.y += (mPlatformMovement.y/Time.deltaTime)*0.15f;
			}
			mTransform.position += new Vector3(0.0f, mPlatformMovement.y, 0.0f);
			
		} else {
			
			// Tougher limit for iteration..:
			mPlatformMovement.x = 0.0f;
			mPlatformMovement.y = 0.0f;
			mPlatformMovement.z = 0.0f;
			mPlatformGroundingForce = 0.0f;
		}
		
		// Harvest a rotation only Y vector and rotate the character orientation with it:
		float yRotationAdjustment = (mCurrentPlatform.rotation * mPlatform_activeLocalRotation * Quaternion.Inverse(mPlatform_activeGlobalRotation)).eulerAngles.y;
		if(yRotationAdjustment!=0.0f){
			mTransform.Rotate(0, yRotationAdjustment, 0);
		}
		
	}
	
	
	public void xxxVALIDATE_PLATFORM_POSITIONING(){
		
		if(mCurrentPlatform == null) return;
		
		mValidatePlatformRayOrigin.x = mTransform.position.x;
		// Casts down from 500 units above against the platform's collider alone, so other geometry
		// can't block it.
		mValidatePlatformRayOrigin.y = mTransform.position.y+500;
		mValidatePlatformRayOrigin.z = mTransform.position.z;
		
		mValidatePlatformRay.origin = mValidatePlatformRayOrigin;
		
		if(!mCurrentPlatform.collider.Raycast( mValidatePlatformRay, out mTempRaycastHit, 1000) ) return;
																 
		// Since Platform seems to have found contact - if we are below then realign player position:
		if(mTempRaycastHit.point.y > mTransform.position.y || mPlatformMovement.y>0.0f){
			// Move to contact point on platform
			if(mPlatformMovement.y>0.0f){
				// A rising platform sets the character 0.08 above the hit; otherwise the offset
				// follows the slope.
				mTransform.position = mTempRaycastHit.point + Vector3.up*0.08f;
			} else {
				mTransform.position = mTempRaycastHit.point + Vector3.up*CONTROLLER_GROUNDED_HEIGHT_DISPARITY(mTempRaycastHit.normal.y)*1.01f;
			}
			
			// Make sure that the player is considered as having been grounded on the platform
			mCharacterCollisionFlags |= CollisionFlags.CollidedBelow;
			
		}
		
	}
	
	
	public void ACTIVE_COLLISION_INITIALISATIONS(){
		
		// NameToLayer resolves by name, so the "Translating_Collider" layer must exist in the
		// project.
		mMovingCollidersLayerMask = 1 << LayerMask.NameToLayer("Translating_Collider");
		
	}
	
	
	public void COLLIDER_COLLISION_CHECK__CALLER()
	{

		mMovingCollidersNearby = false;
		// Gathers translating colliders within 50 units of the pivot.
		mMovingColliders = Physics.OverlapSphere(mTransform.position, 50.0f, mMovingCollidersLayerMask);
		
		// With nothing nearby all tracking is cleared, so no stale entries remain.
		if(mMovingColliders.Length == 0){
			mDetectedMovingColliders.Clear();
			mDetectedMovingCollidersFrameNumber.Clear();
			mColliderGeneralDirections.Clear();
			return;
		}
		
		Vector3 movingColliderDisplacement;
		Vector3 lastMovingColliderPosition;
		foreach(Collider movingCollider in mMovingColliders){
			
			if(mDetectedMovingColliders.TryGetValue(movingCollider, out lastMovingColliderPosition)){
				
				movingColliderDisplacement = movingCollider.transform.position - lastMovingColliderPosition;
				// A capsule check needs a collider that moved since it was last stored.
				if( ( movingColliderDisplacement.x != 0.0f || movingColliderDisplacement.y != 0.0f || movingColliderDisplacement.z != 0.0f ) ){
				
				
					// Check colliders that were only in the scene during the last previous rendered frame:
					if(mDetectedMovingCollidersFrameNumber[movingCollider] == Time.frameCount-1){
					
						// Check colliders near, or within, the controller.
						if(!POINT_INSIDE_SCALED_BOUNDS(mTransform.position, movingCollider.bounds, 3.0f)){
							// A collider that moved outside its bounds tripled about the centre is
							// forgotten; if still within 50 units it is re-added as new next
							// frame.
							mDetectedMovingColliders.Remove(movingCollider);
							mDetectedMovingCollidersFrameNumber.Remove(movingCollider);
							mColliderGeneralDirections.Remove(movingCollider);
							continue;
						}
					
						// The capsule check runs while this collider still holds its old position,
						// which it uses as the previous one.
						mMovingCollidersNearby = true;
						COLLIDER_COLLISION_CHECK_CapsuleCast20( movingCollider, lastMovingColliderPosition );
					
					}
				}
				
				// Stored after any check, so next frame measures one frame of movement.
				mDetectedMovingColliders[movingCollider] = movingCollider.transform.position;
				mDetectedMovingCollidersFrameNumber[movingCollider] = Time.frameCount;
				
			} else {
				// First sighting only sets a baseline; no check runs until a later frame.
				mDetectedMovingColliders.Add(movingCollider, movingCollider.transform.position);
				mDetectedMovingCollidersFrameNumber.Add(movingCollider, Time.frameCount);
				mColliderGeneralDirections.Add(movingCollider, Vector3.zero);
			}
			
		}

	}
	
	
	
	public bool POINT_INSIDE_SCALED_BOUNDS(Vector3 point, Bounds bounds, float boundsScale){
		
		// Bounds with centre 0 and extents 1 at scale 3 span -3..3 on each axis, borders included.
		Vector3 minBoundsPoint = bounds.center - ((boundsScale)*bounds.extents);
		Vector3 maxBoundsPoint = bounds.center + ((boundsScale)*bounds.extents);
		
		return ((point.x >= minBoundsPoint.x) && (point.y >= minBoundsPoint.y) && (point.z >= minBoundsPoint.z) &&
				(point.x <= maxBoundsPoint.x) && (point.y <= maxBoundsPoint.y) && (point.z <= maxBoundsPoint.z) );
	}
	
	public void COLLIDER_COLLISION_CHECK_CapsuleCast20(Collider movingCollider, Vector3 movingColliderPreviousPosition)
	{
		// CapsuleCast comparison between controller-previous frame position and collider-previous frame position, detection
		// collider-movement direction interception with a previous frame controller capsule shape, use line-segment projection
		// CCTrajVector to maintain controller position at the.
		
		if(_CP20DBG)DU.MSG(">>>>>>>COLLIDER_COLLISION_CHECK_CapsuleCast()___________");
		
		if(_CP20DBG)Debug.DrawRay(mTransform.position+Vector3.right*0.01f, (Vector3.up+Vector3.right) * 2, Color.green);
		if(_CP20DBG)Debug.DrawRay(mPreviousPosition+Vector3.right*0.025f, (Vector3.up+Vector3.right)*2, Color.gray);
		
		// -------
		
		// Store the current collider layer assignment - and allow the controller to collide successfully with the collider during capsulecasts:
		int colliderStoredLayerAssignment = movingCollider.gameObject.layer;
		// Moved temporarily to "Limited_Objects" so the cast mask can isolate it; the method has
		// no early return, so the layer is always restored at the end. Other objects already on
		// that layer also match.
		movingCollider.gameObject.layer = LayerMask.NameToLayer("Limited_Objects");
		
		// Limit testing to non-player objects - may never be needed (seems other colliders ignore each other)
		LayerMask capsuleCastLayerMask = 1 << LayerMask.NameToLayer("Limited_Objects");
		
		// ----------
		
		// Calculate collider displacement and direction vectors:
		Vector3 colliderDisplacementVector = movingCollider.transform.position -  movingColliderPreviousPosition;
		float colliderDisplacementMag = colliderDisplacementVector.magnitude;
		Vector3 colliderDirectionVector = Vector3.zero;
		// A stationary collider leaves the direction zero.
		if(colliderDisplacementMag>0.0f){
			colliderDirectionVector = colliderDisplacementVector/colliderDisplacementMag;
		} else {
			DU.MSG(" -- STATIONARY TRANSLATING COLLIDER --");
		}
		
		
		// Calculate controller displacement and direction vectors:
		Vector3 controllerDisplacementVector = mTransform.position - mPreviousPosition;
		// Controller displacement this frame, including Move and any pushes so far.
		float controllerDisplacementMag = controllerDisplacementVector.magnitude;
		Vector3 controllerDirectionVector = Vector3.zero;
		if(controllerDisplacementMag>0.0f){
			controllerDirectionVector = controllerDisplacementVector/controllerDisplacementMag;
		}
		
		// collider movement direction vector
		Vector3 colliderGeneralDirectionVector = (movingCollider.bounds.center - colliderDisplacementVector - (mPreviousPosition+Vector3.up*mController.height*0.5f)).normalized;
		// The cast direction blends the stored blocker direction, weighted by twice the combined
		// displacement, with the direction above and the relative motion of collider and
		// controller.
		Vector3 colliderRelativeDirectionVector = (mColliderGeneralDirections[movingCollider]*(colliderDisplacementMag+controllerDisplacementMag)*
														2.0f + colliderGeneralDirectionVector*1.0f - colliderDisplacementVector + controllerDisplacementVector).normalized;
		
		// if vector 0 check negative directional vector..
		if(colliderRelativeDirectionVector == Vector3.zero){
			// If the blend cancels to zero, the reverse of the collider's motion is used.
			colliderRelativeDirectionVector = -colliderDirectionVector;
		}
		// Cast length is max(5, 20 * displacement) * 100, at least 500: a displacement of 0.5
		// gives 1000.
		float proximityNormalizer = Mathf.Max(5f, colliderDisplacementMag*20)*100;
		
		
		
		
		
		// Collider calculations only serve to predict a required movement distance to avoid a collider the whole circumferance travel 
		// distance of the entire collider must be used:
		Vector3 castSphereMidPointBottom = mTransform.position + Vector3.up*mController.radius - colliderRelativeDirectionVector*proximityNormalizer*0.5f;
		if(_CP20DBG)Debug.DrawRay((castSphereMidPointBottom+Vector3.right*0.01f), (Vector3.up*(mController.height-(mController.radius*2))), Color.blue);
		if(_CP20DBG)Debug.DrawRay((castSphereMidPointBottom+Vector3.right*0.015f), (Vector3.up*(mController.height-(mController.radius*2))), Color.blue);
		
		// Top sphere centre is height - 2 * radius above the bottom one.
		Vector3 castSphereMidPointTop = castSphereMidPointBottom+Vector3.up*(mController.height-(mController.radius*2));
		if(_CP20DBG)Debug.DrawRay((castSphereMidPointTop+Vector3.right*0.01f), colliderRelativeDirectionVector*proximityNormalizer, Color.blue);
		if(Physics.CapsuleCast(castSphereMidPointTop, castSphereMidPointBottom, mController.radius,
								colliderRelativeDirectionVector, out mTempRaycastHit, proximityNormalizer, capsuleCastLayerMask)){					  
			
			if(_CP20DBG)DU.MSG(" >> CAPSULE CAST HIT("+mTempRaycastHit.point+") DIR:"+colliderRelativeDirectionVector+" OBJ: "+mTempRaycastHit.transform.name);
			if(_CP20DBG)Debug.DrawRay(mTempRaycastHit.point, (Vector3.up+Vector3.right)*1, Color.black);
			if(_CP20DBG)Debug.DrawRay(mTempRaycastHit.point-(Vector3.right*0.005f)+(Vector3.up*0.005f), (Vector3.up+Vector3.right)*1, Color.black);
			
			if(_CP20DBG)Debug.DrawRay(castSphereMidPointBottom+colliderRelativeDirectionVector*proximityNormalizer*0.5f,Vector3.up*mController.height,Color.blue);
			
			// The distance from the hit point to the controller hit point is returned by the cast, so mTempRaycastHit.distance is used directly:
			Vector3 controllerHitPointOffset = mTempRaycastHit.point - (castSphereMidPointBottom+colliderRelativeDirectionVector*mTempRaycastHit.distance-Vector3.up*mController.radius);
			if(_CP20DBG)Debug.DrawRay(mTransform.position+controllerHitPointOffset, (Vector3.up+Vector3.right)*0.5f, Color.yellow);
			
			// A hit within half the cast length lies before the controller's current position
			// along the cast.
			bool inFrontOfController = (mTempRaycastHit.distance<(proximityNormalizer*0.5f+0.01f));
			if( _CP20DBG && inFrontOfController ) DU.MSG("     -- Collider IN FRONT of Controller");
			
			float writeControllerRayStartPointOffset = colliderDisplacementMag+(mController.radius*4);
			Ray writeControllerRay = new Ray(mPreviousPosition+controllerHitPointOffset+mTempRaycastHit.normal*writeControllerRayStartPointOffset, -mTempRaycastHit.normal);
			// Casting back in from outside along the hit normal tests whether the contact point is
			// within the collider's reach this frame.
			bool withinDisplacement = movingCollider.Raycast( writeControllerRay, out mTempRaycastHit2, proximityNormalizer);
			if( _CP20DBG && withinDisplacement ){
				DU.MSG("     -- Controller INISDE Displacement - Hit Dist: "+ mTempRaycastHit2.distance+" : Displacement+Margin:( "+(colliderDisplacementMag+mController.radius*4)+" ) ");
			}
			if( _CP20DBG ) Debug.DrawRay(writeControllerRay.origin, writeControllerRay.direction*proximityNormalizer, Color.white);
			
			
			Vector3 standardNormal = mTempRaycastHit2.normal;
			// Test for displacement SphereCast hit distance
			if( inFrontOfController && withinDisplacement ){
				if(_CP20DBG)DU.MSG(" @@@@@@@@@@@@@@: ColliderInFrontOf && withinDisplacement -=- @@@@@@@@@@@@@@@@@@@");
				
				// - Cache the camera's position - so that we can set it back to this --------------
				Vector3 cachedCameraPosition = LEVEL.mMainCamera.transform.position - mTransform.position;
				
				// Lift by one frame of grounding push, scaled by how vertical the collider's
				// motion is.
				if(mGroundingForce.y > 0.0f ){
					mTransform.position += Vector3.up*(mGroundingForce.y*Time.deltaTime)*Mathf.Abs(colliderDirectionVector.y);
				}
				if(_CP20DBG)DU.MSG(" - mGroundingForce.y: "+mGroundingForce.y);
				
				
				//
				// Obtain a relative normal to the first intersection point - however multiple triangles may intersect between the
				// edge of the collider - lets just use this method, and find a bettter way to asert the normal of the collider position:
				//
				writeControllerRay = new Ray(mTransform.position+controllerHitPointOffset+standardNormal*(proximityNormalizer*0.5f), -standardNormal);
				
				if(_CP20DBG)Debug.DrawRay(writeControllerRay.origin, writeControllerRay.direction*(proximityNormalizer*0.5f), Color.yellow);
				
				
				
				// Casting back in from the controller's current place finds the collider surface;
				// that hit minus the offset puts the contact point on the surface.
				if(movingCollider.Raycast( writeControllerRay, out mTempRaycastHit2, 100.0f*proximityNormalizer+(mGroundingForce.y*Time.deltaTime))){
					
					Vector3 finalControllerPos = mTempRaycastHit2.point - controllerHitPointOffset;
					
					// Excludes the relocated collider's layer, "mobile_unit" and "Ignore Raycast",
					// so only other geometry can block.
					LayerMask relocationStaticObjectMask = ~(
														(1 << LayerMask.NameToLayer("Limited_Objects")) |
													(1 << LayerMask.NameToLayer("mobile_unit")) |
													(1 << LayerMask.NameToLayer("Ignore Raycast"))
												);
					
					// If the target is blocked, an iterative search finds a free spot; otherwise
					// the controller moves straight there.
					if(Physics.CheckSphere(finalControllerPos+(Vector3.up*mController.height*0.5f), mController.radius*0.9f, relocationStaticObjectMask)){
						
						COLLISION_CLEAR_LOCATION_CHECK(movingCollider, finalControllerPos, standardNormal, controllerHitPointOffset, colliderDirectionVector, controllerDirectionVector);
						
					} else {
						mTransform.position = mTempRaycastHit2.point - controllerHitPointOffset;
					}
						   
					if(_CP20DBG){
						DU.MSG(" - controllerHitPointOffset.y:"+controllerHitPointOffset.y+" :: "+mController.radius);
						Debug.DrawRay(mTransform.position, (Vector3.up-Vector3.right)*10, Color.gray);
					}
							   
					// A contact below the lower sphere's centre (offset y < radius - 0.05), more
					// than four frames after a jump, lands the controller on the collider and
					// makes it the platform.
					if( Time.time > (mLastJumpTime+(Time.deltaTime*4)) && controllerHitPointOffset.y < mController.radius-0.05f){
						mCharacterCollisionFlags |= CollisionFlags.CollidedBelow;
						mCurrentPlatform = movingCollider.transform;
					}
						
					if(_CP20DBG)Debug.DrawRay(mTransform.position, (Vector3.up-Vector3.right)*10, Color.gray);
					
				}
					
				// Camera follows whatever relocation happened.
				LEVEL.mMainCamera.transform.position = mTransform.position + cachedCameraPosition;
				
			}
			
			
			
		}
		
		
		
		// ----------
		
		// Check for multiple collider directions for complex movement.
		if(COLLIDER_CHECKSPHERE_DIRECTION_TEST(ref mColliderGeneralDirection)){
			// Stored only when something was found; otherwise the previous direction stays.
			mColliderGeneralDirections[movingCollider] = mColliderGeneralDirection;
		}
		// ----------
		
		
		
		
		// Restore the collider to the standard layer assignment:
		movingCollider.gameObject.layer = colliderStoredLayerAssignment;
	}
	
	private bool COLLIDER_CHECKSPHERE_DIRECTION_TEST(ref Vector3 colliderDirection){
		
		if(_CP20CCDTDBG)DU.MSG(" >>>> COLLIDER_CHECKSPHERE_DIRECTION_TEST() _________________");

		// Six spheres of radius 12.5, centred 12.5 units along plus and minus forward, right and
		// up from mid-height, each add their axis on overlap; opposite hits cancel.
		colliderDirection = Vector3.zero;
		float boxTestRadius = 12.5f;
		
		float detectDist = boxTestRadius;
		LayerMask directionalCCTestLayerMask = (1 << LayerMask.NameToLayer("Limited_Objects"));
		if(Physics.CheckSphere(mTransform.position+Vector3.up*mController.height*0.5f+mTransform.forward*detectDist, boxTestRadius, directionalCCTestLayerMask)){
			colliderDirection += mTransform.forward;
			if(_CP20CCDTDBG)DU.MSG(" -- Front: "+(mTransform.position+Vector3.up*mController.height*0.5f+mTransform.forward*detectDist));
		}
		if(Physics.CheckSphere(mTransform.position+Vector3.up*mController.height*0.5f-mTransform.forward*detectDist, boxTestRadius, directionalCCTestLayerMask)){
			colliderDirection -= mTransform.forward;
			if(_CP20CCDTDBG)DU.MSG(" -- Back: "+(mTransform.position+Vector3.up*mController.height*0.5f+mTransform.forward*detectDist));
		}
		if(Physics.CheckSphere(mTransform.position+Vector3.up*mController.height*0.5f+mTransform.right*detectDist, boxTestRadius, directionalCCTestLayerMask)){
			colliderDirection += mTransform.right;
			if(_CP20CCDTDBG)DU.MSG(" -- Right: "+(mTransform.position+Vector3.up*mController.height*0.5f+mTransform.forward*detectDist));
		}
		if(Physics.CheckSphere(mTransform.position+Vector3.up*mController.height*0.5f-mTransform.right*detectDist, boxTestRadius, directionalCCTestLayerMask)){
			colliderDirection -= mTransform.right;
			if(_CP20CCDTDBG)DU.MSG(" -- Left: "+(mTransform.position+Vector3.up*mController.height*0.5f+mTransform.forward*detectDist));
		}
		if(Physics.CheckSphere(mTransform.position+Vector3.up*mController.height*0.5f+mTransform.up*detectDist, boxTestRadius, directionalCCTestLayerMask)){
			colliderDirection += mTransform.up;
			if(_CP20CCDTDBG)DU.MSG(" -- Top: "+(mTransform.position+Vector3.up*mController.height*0.5f+mTransform.forward*detectDist));
		}
		if(Physics.CheckSphere(mTransform.position+Vector3.up*mController.height*0.5f-mTransform.up*detectDist, boxTestRadius, directionalCCTestLayerMask)){
			colliderDirection -= mTransform.up;
			if(_CP20CCDTDBG)DU.MSG(" -- Bottom: "+(mTransform.position+Vector3.up*mController.height*0.5f+mTransform.forward*detectDist));
		}
		
		if(_CP20CCDTDBG)DU.MSG(" * colliderDirection: "+ colliderDirection);
		
		// Front plus right gives (forward + right) / sqrt(2); no overlap returns false with a zero
		// vector.
		if(colliderDirection != Vector3.zero){
			colliderDirection = colliderDirection.normalized; // this effectively permits opposite direction vecotrs.
			return true;
		} else {
			// no colliders nearby
			return false;
		}
		
	}
	
	
	public void COLLISION_CLEAR_LOCATION_CHECK(	Collider movingCollider, Vector3 relocationPosition, Vector3 relocationDirection, Vector3 controllerHitPointOffset,
												Vector3 colliderMovementDirection, Vector3 controllerMovementDirection)
	{
		
		LayerMask relocationStaticObjectMask = ~(
												(1 << LayerMask.NameToLayer("Limited_Objects")) |
												(1 << LayerMask.NameToLayer("mobile_unit")) |
												(1 << LayerMask.NameToLayer("Ignore Raycast"))
												);
		
		int iterationLimit = 1;
		// The counter starts at 1 and is compared before incrementing, so the loop runs at most
		// five times.
		while( iterationLimit++ <= 5 ){
			
			
			// Move controller to new base posisition = from Calculations.
			
			float moveDisplacement = (relocationPosition-mPreviousPosition).magnitude;
			Vector3 moveDirection = (relocationPosition-mPreviousPosition)/moveDisplacement;
			
			if(_CC1DBG)Debug.DrawRay(mPreviousPosition+Vector3.up*mController.height*0.5f, moveDirection*moveDisplacement, Color.white);
			RaycastHit moveCastSegment;
			// Sphere cast from the previous mid-height toward the target, one radius beyond it.
			bool centralCastClear = ! Physics.SphereCast(mPreviousPosition+Vector3.up*mController.height*0.5f, mController.radius, moveDirection,
												out moveCastSegment,
										   moveDisplacement+mController.radius,
										   relocationStaticObjectMask);
			
			if(_CC1DBG && !centralCastClear)DU.MSG(" ooooo Central SphereCast BLOCKED...");
										   
			if( !centralCastClear ){
			// Stop 0.1f world units before the closest resulting hit point.
				relocationPosition = mPreviousPosition+moveDirection*(moveCastSegment.distance-0.1f);
			}
			
			
			RaycastHit relocationCastSegment;
			// A downward ray from mid-height that hits raises the pivot to 0.08 above it, so only
			// the central cast decides success.
			bool lowerCastClear = ! Physics.Raycast(relocationPosition+Vector3.up*mController.height*0.5f, -Vector3.up, out relocationCastSegment,
										   mController.height*0.5f,
										   relocationStaticObjectMask);
			
			if(_CC1DBG && !lowerCastClear)DU.MSG(" ||||| Lower Raycast BLOCKED...");
		
			if( !lowerCastClear ){
				relocationPosition.y = relocationCastSegment.point.y+0.08f;
				lowerCastClear = true;
			}
			
			
			// Success depends on the central cast made before this iteration's adjustments.
			if(centralCastClear && lowerCastClear){
				
				mTransform.position = relocationPosition;
				if(_CC1DBG)DU.MSG(" >-> Relocation CLEAR.");
				return;
				
			} else {
				
				if(_CC1DBG)DU.MSG(" !! BLOCKED !!  ------####---------###----------###-------#########");
				
				// Find relative controller-collider intersection direction test / angle
				// Central SphereCast hit system triggered:
				
				
				// The intersection angle deflection between the controller movement vector and the
				// surface normal vector at the hit point.
				Vector3 deflectionVector = Vector3.Reflect( relocationDirection, moveCastSegment.normal);
				
				if(_CC1DBG){
					Debug.DrawRay(moveCastSegment.point, -relocationDirection*5, Color.green);
					Debug.DrawRay(moveCastSegment.point, deflectionVector*5, Color.red);
				}
				
				
				// ((p + d) - (p - r)) reduces to d + r, the bisector of the reflected and original
				// directions, flipped below if it opposes the relocation direction.
				Vector3 colliderIntersectionConversionVector = (
													(moveCastSegment.point+deflectionVector)-
													(moveCastSegment.point-relocationDirection)
												).normalized;
				
				if(Vector3.Dot(colliderIntersectionConversionVector, relocationDirection) < 0f){
					colliderIntersectionConversionVector*=-1;
				}
				
				RaycastHit testHit;
				Ray backTraceCCH = new Ray(relocationPosition+controllerHitPointOffset+colliderIntersectionConversionVector*10, -colliderIntersectionConversionVector);
				
				if(_CC1DBG){
					Debug.DrawRay(backTraceCCH.origin, backTraceCCH.direction*10, Color.red);
				}
				
				// Cast from 10 units out back toward the contact; if the surface is hit at 7, the
				// contact is 3 units in and the target moves 3 units out.
				if(movingCollider.Raycast(backTraceCCH, out testHit, 10)){
					
					if(_CC1DBG)DU.MSG(" ->> Moving Collider Clearance PUSHING...");
					
					relocationPosition += (10-testHit.distance)*colliderIntersectionConversionVector;
				}
				
			}
			
		}
		
		
		// After five tries the last target is used even though it was never cleared.
		mTransform.position = relocationPosition;
		if(_CC1DBG)DU.MSG(" !>!> COULD NOT FIND CLEAR LOCATION !<!<");
		
	}
	
	private void HidePlayer(){
		// Finds "rootJoint" by name on each call, hides its skinned mesh and stops the controller.
		GameObject.Find("rootJoint").GetComponent<SkinnedMeshRenderer>().enabled = false;
		mControllerActive=false;
	}
	
	private void ShowPlayer(){
		GameObject.Find("rootJoint").GetComponent<SkinnedMeshRenderer>().enabled = true;
		mControllerActive=true;
	}
	
	private void SuperJump(float height){
		// Replaces vertical momentum and clears the flags so the next frame starts airborne.
		// SendMessage reaches every component on this object, private methods included, so
		// JUMP_EXECUTED here also sets the jump state.
		mMovementMomentum.y = CALCULATE_VERTICAL_JUMP_SPEED(height);
		mCharacterCollisionFlags = CollisionFlags.None;
		SendMessage ("JUMP_EXECUTED", SendMessageOptions.DontRequireReceiver);
	}
	
	private void SuperJump(float height, Vector3 jumpVelocity){
		mMovementMomentum.y = CALCULATE_VERTICAL_JUMP_SPEED(height);
		// Horizontal momentum is replaced, not added to.
		mMovementMomentum.x = jumpVelocity.x;
		mMovementMomentum.z = jumpVelocity.z;
		mCharacterCollisionFlags = CollisionFlags.None;
		SendMessage ("JUMP_EXECUTED", SendMessageOptions.DontRequireReceiver);
	}
	
	public Vector3 GetDirection () {
		return mMoveDirection;
	}

	public bool IsMovingBackwards () {
		return mMovingBack;
	}

	/// <summary>
	/// The camera side can read how long the current input state has lasted.
	/// </summary>
	public float GetLockCameraTimer () {
		return mLockCameraTimer;
	}

	bool IsMoving ()  {
		// Sums both raw axes against 0.5, apart from the 0.1 dead zone used for input.
		return Mathf.Abs(Input.GetAxisRaw("Vertical")) + Mathf.Abs(Input.GetAxisRaw("Horizontal")) > 0.5f;
	}

	public bool HasJumpReachedApex () {
		return mJumpingReachedApex;
	}

	public bool IsGroundedWithTimeout () {
		// Stays true for mGroundedTimeout seconds after the last grounded frame.
		return mLastGroundedTime + mGroundedTimeout > Time.time;
	}
	
	public bool IsControlledDescent () {
		bool jumpButtonDown = Input.GetButton("Jump");
		// Unlike APPLY_GRAVITY this requires a jump in progress, ignoring
		// mAlwaysAllowControlDescent.
		return (allowControlDescent && (mCurrentMovement.y <= 0.0f) && jumpButtonDown && mJumping );
	}

	void Reset () {
		// Unity calls Reset when the component is added or reset in the editor; it tags the object
		// "Player".
		gameObject.tag = "Player";
	}
	
	void Awake ()
	{
		// Every cached reference Update uses is set here, so Camera.main must resolve when Awake
		// runs.
		mTransform = transform;
		
		mController = GetComponent<CharacterController>();
		// Starting move direction is the object's current facing.
		mMoveDirection = transform.TransformDirection(Vector3.forward);
		
		mCameraTransform = Camera.main.transform;
		
		mPreviousPosition = mTransform.position;
		
		// Counts and gravity start from their base values, so jumps work before any landing.
		mAirJumpsRemaining = mBaseAirJumpCount;
		
		mGravity = mGravityBase;
		
		ACTIVE_COLLISION_INITIALISATIONS();
	}
}
