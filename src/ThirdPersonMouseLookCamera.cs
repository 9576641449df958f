using UnityEngine;

public class ThirdPersonMouseLookCamera : MonoBehaviour {

	//====================== Adjustable from Inspector =================================

	// assign the player GAMEOBJECT to this slot in the Inspector.
	public Transform player;
	
	// Assign a separate gameObject place holder to indicate the vertical, horizontal aiming target of the mouse position.
	public Transform aimTarget;

	// Assign the reticle texture to this in the Inspector
	public Texture reticle;

	[System.NonSerialized] public Vector3 pivotOffset 				= new Vector3(4f, 5f, -8f);			// Offset of camera, relative to player, on level xz plane
	[System.NonSerialized] public Vector3 camOffset 				= new Vector3(0f, 10f, -50f);		// Offset of camera, relative to player, along its own axes
	[System.NonSerialized] public Vector3 closeOffset 				= new Vector3(0.35f, 1.7f, 0f);		// Offset of camera, relative to player, along its own axes in the close setting
	
	[System.NonSerialized] public float horizontalAimingSpeed		= 270f;		// Camera angular speed in the x direction
	[System.NonSerialized] public float verticalAimingSpeed 		= 270f;		// Camera angular speed in the y direction
	[System.NonSerialized] public float maxVerticalAngle 			= 90f; 		// Camera max clamp 		
	[System.NonSerialized] public float minVerticalAngle 			= -90f;		// Camera min clamp
	[System.NonSerialized] public float angleH 						= -90f; 	// Initial setting for camera horizontal
	
	//====================== Publicly hidden, shared variables =========================

	// Vertical angle of camera.
	[System.NonSerialized] public float angleV;

	//====================== Private to this script ====================================

	private LayerMask camera_character_clearance_mask;

	private LayerMask camera_aim_raycast_mask;
	
	[System.NonSerialized] public Vector3 mSmoothFarBasePoint;

	private float currMouseX;

	private float mCurrentCamTravelDistance 						= 1f;
	[System.NonSerialized] public float mFarCamPointSmoothingTime 	= 20f;
	[System.NonSerialized] public float mCamTravelSmoothTime 		= 5f;
	[System.NonSerialized] public bool mSmoothFarVerticalOnly 		= true;
	
	[System.NonSerialized] public float mouseSensitivity 			= 0.1f;

	[System.NonSerialized] public float mSmoothCameraTransitionTime;
	[System.NonSerialized] public Vector3 mNearCamPoint;
	[System.NonSerialized] public Vector3 mFarCamPoint;
	
	//====================== Cinematic variables
	// The skybox will follow this position
	public Transform mSkyHolder;

	private Vector3 mCamPlayerConstantOffset = Vector3.zero;

	// Set to FALSE if you wish to disable the mouselook mechanism
	[System.NonSerialized] public bool mMouseLookEnabled = true;
	
	private float mCamDistanceScale = 1f;
	private float mScrollViewScaleFactor = 0.3f;
	
	//====================== Class Functions ===========================================

	void Start(){
		
		// Exclude the player's own layer and Ignore Raycast so the clearance ray never stops on
		// the character it orbits.
		camera_character_clearance_mask = (1 << player.gameObject.layer);
		camera_character_clearance_mask = camera_character_clearance_mask | 
				1 << LayerMask.NameToLayer( "Ignore Raycast" );
		camera_character_clearance_mask = ~ camera_character_clearance_mask;

		// Everything except Ignore Raycast; unlike the clearance mask, the player's layer stays
		// hittable for aiming.
		camera_aim_raycast_mask =
				1 << LayerMask.NameToLayer( "Ignore Raycast" );
		camera_aim_raycast_mask = ~ camera_aim_raycast_mask;

		mCurrentCamTravelDistance = 3f;
		
		Screen.lockCursor = true;

		mCamPlayerConstantOffset.y = player.transform.collider.bounds.size.y;
		
		mSmoothFarBasePoint = player.position;
			
		mNearCamPoint = player.position;
		mFarCamPoint = player.position;
		
		if(mSkyHolder == null)
		{
			mSkyHolder = LEVEL.mSky;
		}
	}
	
	void Update(){
		// re-lock the cursor when the player clicks
		if(Screen.lockCursor == false)
		{
			if( Input.GetAxis("Fire1") > 0.5f || Input.GetMouseButton(0) )
			{
				Screen.lockCursor = true;
			}
		}
		
		if( Input.GetKeyDown( "escape" ))
		{
			Application.Quit();
		}
	}
	
	void LateUpdate(){
		
		// Skip while paused or frozen, since every smoothing step below scales by deltaTime.
		if(Time.deltaTime == 0f || Time.timeScale == 0f || player == null)
		{
			return;
		}
		
		currMouseX = Mathf.Clamp(Input.GetAxis("Mouse X"), -1, 1) * horizontalAimingSpeed * Time.deltaTime;

		// Scale the mouse response by the mouse velocity
		float velocityScale = 0.35f;
		float pow = 0.75f;
		// Mouse-speed exponent: a delta of 1 gives 0.35, a delta of 16 gives 16^0.75 * 0.35 = 2.8,
		// so slow moves are damped and fast flicks amplified.
		float velocityResponse = Mathf.Pow(Mathf.Sqrt(Mathf.Pow(Input.GetAxis("Mouse X"), 2f) + Mathf.Pow(Input.GetAxis("Mouse Y"), 2f)), pow) * velocityScale;
		
		angleH += currMouseX*velocityResponse;

		angleV += Mathf.Clamp( Input.GetAxis("Mouse Y"), -1, 1) * verticalAimingSpeed * Time.deltaTime*velocityResponse;
		
		// Keeps pitch within straight up and straight down so the view never flips over the top.
		angleV = Mathf.Clamp(angleV, minVerticalAngle , maxVerticalAngle);
		
		// Calculate the distance of the aiming target straight ahead
		float distance_to_aim = (aimTarget.position - transform.position).magnitude;
		
		// Pitch is negated so mouse up raises the view; camYRotation carries yaw only, keeping
		// pivot and close offsets level.
		Quaternion aimRotation = Quaternion.Euler(-angleV, angleH, 0);
		Quaternion camYRotation = Quaternion.Euler(0, angleH, 0);
		if( mMouseLookEnabled )
		{
			transform.rotation = aimRotation;
		}
		
		//ZOOM
		if(Input.GetAxis("Mouse ScrollWheel") > 0)
		{
			// Each scroll frame scales distance by 0.7 or 1.3; one of each leaves 0.91 of the
			// start, not 1.
			mCamDistanceScale *= (1-mScrollViewScaleFactor);
		}
		if(Input.GetAxis("Mouse ScrollWheel") < 0)
		{
			mCamDistanceScale *= (1+mScrollViewScaleFactor);
		}
		
		// Only height is smoothed; x and z snap to the player so the camera never trails sideways
		// movement.
		mSmoothFarBasePoint = Vector3.Lerp(mSmoothFarBasePoint, player.position,  mFarCamPointSmoothingTime*Time.deltaTime);
		mSmoothFarBasePoint.x = player.position.x;
		mSmoothFarBasePoint.z = player.position.z;
		
		// Camera Position
		Vector3 farCamPoint = mSmoothFarBasePoint + aimRotation*camOffset + camYRotation*pivotOffset;
		
		Vector3 nearCamPoint = player.position + camYRotation*closeOffset;
		
		// Transition smoothing helps with smooth changes modulations between far/near transitions
		if(mSmoothCameraTransitionTime > 0f)
		{
			// smoothly transition between near and far camera positions when switching.
			mNearCamPoint = Vector3.Lerp( mNearCamPoint, nearCamPoint, mSmoothCameraTransitionTime*Time.deltaTime);
			mFarCamPoint = Vector3.Lerp(mFarCamPoint, farCamPoint, mSmoothCameraTransitionTime*Time.deltaTime);
		}
		else
		{
			mNearCamPoint = nearCamPoint;
			mFarCamPoint = farCamPoint;
		}
		
		nearCamPoint = mNearCamPoint;
		farCamPoint  = mFarCamPoint;
		
		float currCamDistance =  Vector3.Distance(farCamPoint , nearCamPoint );
		// Unit direction from the near pivot out towards the far point.
		Vector3 camDir = (farCamPoint - nearCamPoint)/currCamDistance ;
		
		// Eases towards the zoom-scaled length; at 5 and 60 fps each frame covers about 8% of the
		// gap.
		mCurrentCamTravelDistance = Mathf.Lerp(mCurrentCamTravelDistance, currCamDistance*mCamDistanceScale, mCamTravelSmoothTime*Time.deltaTime);

		RaycastHit hit;
		
		// First raycast, to keep the camera clear of obstacles between it and the player
		if( Physics.Raycast(nearCamPoint , camDir, out hit,
		                    mCurrentCamTravelDistance + 0.3f,
		                    camera_character_clearance_mask))
		{
			// Stops 0.3 short of the hit so the near clip plane stays in front of the obstacle.
			mCurrentCamTravelDistance = hit.distance-0.3f;
		}

		transform.position = nearCamPoint + camDir*mCurrentCamTravelDistance;
		
		// Second raycast, to establish the aim point
		// yellow cross-hair of the mouse to match its position on another object rather than itself.
		
		float distFromAimPoint;
		if(Physics.Raycast(transform.position, transform.forward, out hit,
		                   Mathf.Infinity,
		                   camera_aim_raycast_mask))
		{
			// The extra 0.05 puts the aim point just past the surface rather than on it.
			distFromAimPoint = hit.distance + 0.05f;
		}
		else
		{
			// On a miss, keep the previous aim distance, measured before this frame's move, but
			// never under 5.
			distFromAimPoint = Mathf.Max(5f,distance_to_aim);
		}

		// compute the aiming target position
		aimTarget.position = transform.position + transform.forward* distFromAimPoint ;
		
		// Sync the sky holder with the camera position
		if(mSkyHolder != null)
		{	
			mSkyHolder.transform.position = transform.position;
		}
	}
	
	void OnGUI()
	{
		// Display the reticle texture in the game. The reticle is the small central yellow cross-hair that indicates mouse position
		if( Time.time != 0 && Time.timeScale != 0)
		{
			GUI.DrawTexture(
				new Rect(Screen.width / 2 - (reticle.width * 0.5f), 
				         Screen.height / 2 - (reticle.height * 0.5f), 
				         reticle.width, reticle.height), reticle);
		}
	}

	/// <summary>
	/// Derives yaw and pitch from a far/near pair. A direction along -z gives angleH 0, along -x
	/// gives 90; one rising 30 degrees gives angleV -30.
	/// </summary>
	public void ALIGN_MOUSELOOK_TO_POSITION(Vector3 farPosition, Vector3 nearPosition, bool keepCamDistance)
	{
		Vector3 camDir = (farPosition-nearPosition);
		camDir.y = 0f;
		float angleToForward = Vector3.Angle(camDir, -1f*Vector3.forward);
		
		float sign = Vector3.Dot(camDir, -1f*Vector3.right);
		sign = (sign < 0f) ? -1f : 1f;
		
		angleH 		= angleToForward*sign;
		angleV 		= -1f*(90f - Vector3.Angle(farPosition-nearPosition, Vector3.up));
		
		if(keepCamDistance)
		{
			// do nothing
		}
		else
		{
			mCurrentCamTravelDistance = (farPosition-nearPosition).magnitude;
		}
		
		// adjust distance and offset according to the new camdir
		float prevCamAccumDist = (camOffset.magnitude*mCamDistanceScale);
		camOffset = new Vector3(0f, camOffset.y, -1f*(farPosition-nearPosition).magnitude);
		mCamDistanceScale = prevCamAccumDist/camOffset.magnitude;
		
		// Seed the smoothed state so the next LateUpdate starts here instead of easing from the
		// old spot.
		mSmoothFarBasePoint = nearPosition;
		
		mNearCamPoint = nearPosition;
		mFarCamPoint = farPosition;
	}

	/// <summary>
	/// Rebuilds both masks and recentres the height-smoothed base; travel distance, cursor lock and
	/// stored near/far points are left untouched.
	/// </summary>
	public void INITIALISE()
	{
		
		camera_character_clearance_mask = (1 << player.gameObject.layer);
		camera_character_clearance_mask = camera_character_clearance_mask | 
			1 << LayerMask.NameToLayer( "Ignore Raycast" );
		camera_character_clearance_mask = ~ camera_character_clearance_mask;
		
		camera_aim_raycast_mask =
			1 << LayerMask.NameToLayer( "Ignore Raycast" );
		camera_aim_raycast_mask = ~ camera_aim_raycast_mask;
		
		mSmoothFarBasePoint = player.position;
	}
}
