/*
 * Positions a third-person camera each LateUpdate from yaw and pitch angles that the mouse
 * accumulates. Start builds two inverted layer masks, sets per-layer cull distances, and may pin
 * the camera to a static scene object; that stops all movement and, if a look-at object also
 * exists, stops mouse rotation. LateUpdate computes a near pivot beside the player and a far point
 * along the rotated offset, smooths both, and places the camera a scaled distance along the
 * pivot-to-far line that raycasts can shorten. It then moves the aim target onto whatever the view
 * ray hits. ALIGN_MOUSELOOK_TO_POSITION overwrites the angles, offsets and smoothed points so the
 * next LateUpdate starts from a given view, and INITIALISE rebuilds the masks and base point when
 * Start has not run.
 */
using UnityEngine;

public class TPMouseLookCamera : MonoBehaviour {
	[System.NonSerialized] public Camera mCamera;

    /// <summary>
    /// Rotated by yaw only and added to the far point, so it shifts the camera sideways and up
    /// without following pitch.
    /// </summary>
    [System.NonSerialized] public Vector3 pivotOffset = new Vector3(4.0f, 5.0f, -8.0f);
    /// <summary>
    /// Rotated by full pitch and yaw; its length mostly sets how far the far point is from the
    /// player before mCamDistanceScale shrinks it.
    /// </summary>
    [System.NonSerialized] public Vector3 camOffset   = new Vector3(0.0f, 10.0f, -50f);
	/// <summary>
	/// Yaw-rotated offset from the player's position that gives the near pivot the camera sits in
	/// front of.
	/// </summary>
	[System.NonSerialized] public Vector3 closeOffset = new Vector3(0.35f, 1.7f, 0.0f);

	public Transform player;
	public Transform aimTarget;
	
	[System.NonSerialized] public float horizontalAimingSpeed = 270f;
	[System.NonSerialized] public float verticalAimingSpeed = 270f;
	/// <summary>
	/// Limits for angleV in degrees, applied after every mouse update.
	/// </summary>
	[System.NonSerialized] public float maxVerticalAngle = 90f;
	[System.NonSerialized] public float minVerticalAngle = -90f;
	[System.NonSerialized] public float angleH = -90f;
	[System.NonSerialized] public  float angleV;
	
	/// <summary>
	/// Camera distance from the pivot toward the far point; it is eased toward its target each
	/// frame and then cut short by the clearance raycasts.
	/// </summary>
	[System.NonSerialized] public float mCurrentCamTravelDistance = 1.0f;
	
	// static values
	[System.NonSerialized] public float mFarCamPointSmoothingTime = 20.0f;
	[System.NonSerialized] public bool mSmoothFarVerticalOnly = true;
	
    [System.NonSerialized] public float mouseSensitivity = 0.1f;
    private Vector3 mCamPlayerConstantOffset = Vector3.zero;
    
    private LayerMask camera_character_clearance_mask;
    private LayerMask camera_aim_raycast_mask;

    [System.NonSerialized] public bool mMouseLookEnabled = true;
	
	// this value offsets the distance of the camera from the player as a proportion in the scale range 0....1
	private float mCamDistanceScale = 0.15f;
	/// <summary>
	/// Multiplied by deltaTime as a Lerp factor, e.g. 5 at 60 fps gives about 0.083 of the
	/// remaining gap per frame.
	/// </summary>
	[System.NonSerialized] public float mCamTravelSmoothTime = 5;
	
	/// <summary>
	/// Zero snaps the near and far points to their targets each frame; a positive value eases them
	/// at that rate times deltaTime.
	/// </summary>
	[System.NonSerialized] public float mSmoothCameraTransitionTime = 0.0f;
	
	[System.NonSerialized] public Vector3 mSmoothFarBasePoint;
	
	[System.NonSerialized] public Vector3 mNearCamPoint;
	[System.NonSerialized] public Vector3 mFarCamPoint;
	
	// sky holder
	public Transform mSkyHolder;
	
	// user prefs
    private float mScrollViewScaleFactor = 0.3f;
    private float currMouseX;
    private float currMouseY;

    // blend layer
    float[] mLodLayerCullDistances = new float[32];
	
	public Texture reticle;
	
	/// <summary>
	/// Cleared when a static camera position is found; LateUpdate then only rotates the camera, if
	/// mouse look is on, and moves the sky.
	/// </summary>
	private bool mCameraIsMobile = true;
    void Start()
    {
        mCamera = camera;

        if (player == null && LEVEL.mPlayerObject != null) {
            player = PLAYER.mTransform;	
		}
        // Clearance mask covers every layer except the player's, Ignore Raycast and Ignore TPCam;
        // the & 31 keeps the shift within 0..31 even when NameToLayer returns -1 for an unknown
        // name.
        camera_character_clearance_mask = (1 << player.gameObject.layer);
        camera_character_clearance_mask = camera_character_clearance_mask | (1 << (LayerMask.NameToLayer("Ignore Raycast") & 31));
        camera_character_clearance_mask = camera_character_clearance_mask | (1 << (LayerMask.NameToLayer("Ignore TPCam") & 31));
        camera_character_clearance_mask = ~camera_character_clearance_mask;
        
        // Aim mask excludes only Ignore Raycast, so the aim ray can hit the player.
        camera_aim_raycast_mask = (1 << LayerMask.NameToLayer("Ignore Raycast"));
        camera_aim_raycast_mask = ~camera_aim_raycast_mask;
        
        mCamPlayerConstantOffset.y = player.collider.bounds.size.y;
		
		// Seeding the smoothed points here keeps the first frame from easing in from the world
		// origin.
		mSmoothFarBasePoint = player.position;
		
		mNearCamPoint = transform.position;
		mFarCamPoint = transform.position;
		
		if(mSkyHolder == null) {
			mSkyHolder = LEVEL.mSky;
		}

        // blend layered detail lod settings
        camera.layerCullSpherical = true;
		
        // Distances for the detail layers; with layerCullSpherical set they are measured as
        // spheres around the camera.
        mLodLayerCullDistances[CNST.CAMERA_CULL_LAYER_1_INDEX] = 250.0f;

        mLodLayerCullDistances[CNST.CAMERA_CULL_LAYER_2_INDEX] = 400.0f;

        mLodLayerCullDistances[CNST.CAMERA_CULL_LAYER_3_INDEX] = 1700.0f;
        mLodLayerCullDistances[CNST.CAMERA_CULL_LAYER_4_INDEX] = 3400.0f;
        mLodLayerCullDistances[CNST.CAMERA_CULL_LAYER_5_INDEX] = 8000.0f;

        camera.layerCullDistances = mLodLayerCullDistances;
		
		// A static camera replaces the follow behaviour for the whole scene.
		GameObject fixedCam = GameObject.Find("StaticCameraPosition");
		
		if(fixedCam != null) {
			transform.position = fixedCam.transform.position;
			mCameraIsMobile = false;
			
			GameObject fixedCamLookAt = GameObject.Find("StaticCameraDirectionHolder");
			
			if(fixedCamLookAt != null) {
				transform.LookAt(fixedCamLookAt.transform);
				mMouseLookEnabled = false;
			}
		}
    }
    void Update()
    {
	}
	
	void LateUpdate() {
		// Skips pauses and a missing player, so no angles or positions change while time is
		// stopped.
		if(Time.deltaTime == 0.0f || Time.timeScale == 0.0f || player == null) return;

        float s = 0.00875f; // overall scalar
        float b = 0.075f; // low end sensitivity
        
        currMouseX = Input.GetAxis("Mouse X");
        currMouseY = Input.GetAxis("Mouse Y");
        
        // Scales mouse input by its magnitude to the power 0.075, times 0.00875: a delta of (1,0)
        // gives 0.00875, so angleH moves 1 × 0.00875 × 270 ≈ 2.36 degrees; a magnitude of 10
        // raises the factor to about 0.0104.
        float sensitivity = Mathf.Pow( Mathf.Sqrt(Mathf.Pow(currMouseX, 2.0f) + Mathf.Pow(currMouseY, 2.0f)), b) * s;

        angleH += currMouseX * sensitivity * horizontalAimingSpeed;
		angleV += currMouseY * sensitivity * verticalAimingSpeed;
		angleV = Mathf.Clamp(angleV, minVerticalAngle, maxVerticalAngle);

        // Measured before the camera moves; used below as the aim ray length when nothing is hit.
        float aimDistance = (aimTarget.position - transform.position).magnitude;
        
		// full heading matrix (pitch::yaw::roll)
		Quaternion rotation = Quaternion.Euler(-angleV, angleH, 0);
		
		// only the yaw component
		Quaternion headingRotation = Quaternion.Euler(0, angleH, 0);   

		// The angles keep accumulating even when rotation is not applied.
		if(mMouseLookEnabled) transform.rotation = rotation;
		
		if(mCameraIsMobile) {
			
			if(Input.GetAxis("Mouse ScrollWheel") > 0) {
				// Each scroll step multiplies the scale by 0.7 to zoom in or by 1.3 to zoom out,
				// e.g. 0.15 becomes 0.105.
				mCamDistanceScale = mCamDistanceScale * (1 - mScrollViewScaleFactor);
			}
			
			if(Input.GetAxis("Mouse ScrollWheel") < 0) {
				mCamDistanceScale = mCamDistanceScale * (1 + mScrollViewScaleFactor);
			}
			
			// Only the height is smoothed; x and z are snapped to the player right after, so the
			// camera lags on jumps but not on walking.
			mSmoothFarBasePoint = Vector3.Lerp(mSmoothFarBasePoint, player.position, mFarCamPointSmoothingTime * Time.deltaTime);
			mSmoothFarBasePoint.x = player.position.x;
			mSmoothFarBasePoint.z = player.position.z;
			
			// Translate cam
			Vector3 calibratedCamPoint = mSmoothFarBasePoint + rotation * camOffset + headingRotation * pivotOffset;
			Vector3 calibratedPivotPoint = player.position + headingRotation * closeOffset;
            
            
            if (mSmoothCameraTransitionTime > 0) {
                mNearCamPoint = Vector3.Lerp(mNearCamPoint, calibratedPivotPoint, mSmoothCameraTransitionTime * Time.deltaTime);
                mFarCamPoint = Vector3.Lerp(mFarCamPoint, calibratedCamPoint, mSmoothCameraTransitionTime * Time.deltaTime);
            }
            else {
                mNearCamPoint = calibratedPivotPoint;
                mFarCamPoint = calibratedCamPoint;
            }

            // From here on, the smoothed points stand in for the raw targets.
            calibratedPivotPoint = mNearCamPoint;
            calibratedCamPoint = mFarCamPoint;

            float farToCloserDistance = Vector3.Distance(calibratedCamPoint, calibratedPivotPoint);
            // Unit direction from the pivot out toward the far point, along which the camera is
            // placed.
            Vector3 farToCloserUnitVector3 = (calibratedCamPoint - calibratedPivotPoint) / farToCloserDistance;
			
			// Scale cam distance if user scales
			mCurrentCamTravelDistance = Mathf.Lerp(mCurrentCamTravelDistance, farToCloserDistance * mCamDistanceScale, mCamTravelSmoothTime * Time.deltaTime);
			
			// test whether the camera is pushed into an object realtime and corrects the position
            bool clear = true;
            float raycast_clearance = 0.3f;
            RaycastHit hit;
            // The ray reaches 0.3 beyond the camera; a hit pulls the camera to 0.3 short of the
            // surface.
            if (Physics.Raycast(calibratedPivotPoint, farToCloserUnitVector3, out hit, mCurrentCamTravelDistance + raycast_clearance, camera_character_clearance_mask ))
            {
                mCurrentCamTravelDistance = hit.distance - raycast_clearance;
                clear = false;
            }
			
            // Additional feature that gives clip moving colliders
            if (clear == true && PLAYER.mController.mMovingCollidersNearby == true ) {
                int layerMask = 1 << LayerMask.NameToLayer("Translating_Collider");
                // The ray starts one unit behind the pivot, so that unit is taken back off the hit
                // distance; only a hit nearer than the camera pulls it in.
                if (Physics.Raycast(calibratedPivotPoint - farToCloserUnitVector3 * 1, farToCloserUnitVector3, out hit, mCurrentCamTravelDistance + raycast_clearance + 600f, layerMask))
                {
                    // Min keeps this check from ever pushing the camera farther out.
                    mCurrentCamTravelDistance = Mathf.Min(mCurrentCamTravelDistance, hit.distance - 1 - raycast_clearance);
                }
            }

            transform.position = calibratedPivotPoint + farToCloserUnitVector3 * mCurrentCamTravelDistance;

            // handle thru proximity raycast
            float ray_length;
            // The aim target goes just past the first surface on the view ray, or else at the
            // previous aim distance with a minimum of 5.
            if (Physics.Raycast(transform.position, transform.forward, out hit, Mathf.Infinity, camera_aim_raycast_mask))
            {
                ray_length = hit.distance + 0.05f;
            }
            else
            {
                ray_length = Mathf.Max( 5f, aimDistance );
            }

            aimTarget.transform.position = transform.position + transform.forward * ray_length;
		}
		
		// translate sky
		if(mSkyHolder != null) mSkyHolder.transform.position = transform.position;
	}
	
	/// <summary>
	/// Draws the reticle texture centred on screen when the setting is on, except at time zero or
	/// while paused.
	/// </summary>
	void OnGUI() {
		if(STGS.ReticleDisplay) {
			if(Time.time == 0.0f || Time.timeScale == 0.0f) return;
			
			// Draw the cursor
			GUI.DrawTexture(new Rect(Screen.width / 2 - (reticle.width * 0.5f),
                        Screen.height / 2 - (reticle.height * 0.5f),
                        reticle.width, reticle.height), reticle);
		}
	}	
	
	/// <summary>
	/// Derives yaw and pitch from the near-to-far direction. For direction (1,0,0): the angle to
	/// -forward is 90, the dot with -right is negative, so angleH = -90; for a horizontal direction
	/// the angle to up is 90, so angleV = 0. A zero dot counts as positive.
	/// </summary>
	public void ALIGN_MOUSELOOK_TO_POSITION(Vector3 farPosition, Vector3 nearPosition, bool keepCamDistance) {
		Vector3 directionalVector = farPosition - nearPosition;
		
		directionalVector.y = 0.0f;
		
		float headingAngle = Vector3.Angle(directionalVector, -Vector3.forward);
		float dotProductRightX = Vector3.Dot(directionalVector, -Vector3.right);
		dotProductRightX = dotProductRightX < 0.0f ? -1.0f : 1.0f;
		
		angleH = headingAngle * dotProductRightX;
		angleV = -1 * (90 - Vector3.Angle((farPosition - nearPosition), Vector3.up));
		
		if(!keepCamDistance) {
			mCurrentCamTravelDistance = (farPosition - nearPosition).magnitude;
		}
		
		// set distance scale to be the same
		float scale = camOffset.magnitude * mCamDistanceScale;
		
		camOffset = new Vector3(0, camOffset.y, -1 * (farPosition - nearPosition).magnitude);
		
		mCamDistanceScale = scale / camOffset.magnitude;
		
		// Seeding the smoothed points makes the next LateUpdate start from this view, not ease
		// toward it.
		mSmoothFarBasePoint = nearPosition;
		
		mNearCamPoint = nearPosition;
		mFarCamPoint = farPosition;
	}
	
	// initalise this object already in the game
	// this is done seperately because an object that is deactivated never initiates the Start() function
	public void INITIALISE() {
        // Same masks as in Start, for objects whose Start never ran.
        camera_character_clearance_mask = (1 << player.gameObject.layer);
        camera_character_clearance_mask = camera_character_clearance_mask | (1 << (LayerMask.NameToLayer("Ignore Raycast") & 31));
        camera_character_clearance_mask = camera_character_clearance_mask | (1 << (LayerMask.NameToLayer("Ignore TPCam") & 31));
        camera_character_clearance_mask = ~camera_character_clearance_mask;
        
        camera_aim_raycast_mask = (1 << (LayerMask.NameToLayer("Ignore Raycast") & 31));
        camera_aim_raycast_mask = ~camera_aim_raycast_mask;

        mSmoothFarBasePoint = player.position;
	}
}
