/*
 * Runs the player object: Awake publishes static references to the player and its controller and
 * finds child gadget objects by name, and Update, only while the controller is active, turns the
 * jump projections, spawns sliding dust and starts respawns or landing steering. A respawn begins
 * either when the player falls below the level's respawn altitude or when the respawn key is held,
 * and runs as the WAYPOINT_RESPAWN coroutine, which mExecutingFallRespawn keeps from overlapping.
 * Directed landing keeps a target collider, aim point and lateral vector between frames and feeds
 * the lateral vector into the controller's imposed movement. PlayerInventory counts ink pickups by
 * the colour name after the item's underscore.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class PLAYER : MonoBehaviour {
	/// <summary>
	/// Filled in Awake so other scripts can reach the single player without a lookup; a second
	/// PLAYER would overwrite them.
	/// </summary>
	public static PLAYER				mScript;
	public static GameObject			mGameObject;
	public static Transform				mTransform;
	public static Collider				mCollider;
    public static PlayerInventory       mInventory;
    /// <summary>
    /// Starts at -1 so the one-second cooldown on key respawns is already over as soon as the game
    /// clock is running.
    /// </summary>
    private float                       mPlayerActivatedRespawnTime = -1f;

													// GADGETS
	private GameObject					mJumpProjections_LAT;
	/// <summary>
	/// Filled in Awake by exact child name and stays null when no child matches, which makes
	/// ORIENT_JUMP_PROJECTIONS fail on its first lateral movement.
	/// </summary>
	private GameObject					mJumpProjections_LONG;
    private GameObject                  mJumpProjectionContainer;

    /// <summary>
    /// Destroyed and replaced by a fresh instance on every waypoint respawn, so references to it go
    /// stale then.
    /// </summary>
    [System.NonSerialized]
    public GameObject                   mMovementTrail;

													// Sliding
	public static TPController			mController 				= null;

													// Work vectors
	private Vector3						mWorkVector1;
	/// <summary>
	/// mWorkVector1 is reused scratch space in DIRECTED_LANDING, first as a probe origin and then
	/// as a candidate's lateral offset.
	/// </summary>
	private Vector3						mWorkVector2;

	
	
	/// <summary>
	/// Dust is spawned only when more than mSlidingDustTrailInterval seconds have passed since this
	/// time, so there is at most one puff per frame.
	/// </summary>
	private float 				mLastSlidingDustTrailTime		= 0;
	private float				mSlidingDustTrailInterval		= 0.05f;
	
	[System.NonSerialized]			
	public static bool						mExecutingFallRespawn			= false;

    /// <summary>
    /// Centre of the search sphere; x and z follow the player, while y steps further down on each
    /// search pass.
    /// </summary>
    private Vector3             mDirectedLanding_colliderTestPos;
    private float               mDirectedLanding_colliderTestRadius     = 100f;
    /// <summary>
    /// A candidate aim point more than 100 units away horizontally is never chosen to replace the
    /// current target.
    /// </summary>
    private float               mDirectedLanding_maxLateralDistSQRD     = 100f * 100f;
    
    private Collider            mDirectedLanding_currentCollider;
    private Vector3             mDirectedLanding_colliderAimPoint;
    private Vector3             mDirectedLanding_colliderLateralVector;
    /// <summary>
    /// Sets how far each pass drops the test sphere: passes 1 to 10 lower it by 100, 200, up to
    /// 1000, reaching 100, 300, 600 and finally 5500 units below the start, after which it restarts
    /// at the player's height.
    /// </summary>
    private int                 mDirectedLanding_colliderTestIteration  = 1;
    private int                 mDirectedLanding_colliderTestCount      = 10;
    
	
    //----------------------------------------------------------------------------------------
    void Awake() {
        // Runs in Awake so the static references exist before other scripts' Start methods read
        // them.
        onAwake_INITIALISE_PROPERTIES();

	} 
	
	// Use this for initialization
	void Start () {

	}

	// Update is called once per frame
	void Update () {
        // While the controller is inactive nothing below runs, including respawn checks and
        // landing steering.
        if( ! mController.mControllerActive ) {
            return;
        }


			
        //--------------------------------------------------
		// alignment of jump projections
		//--------------------------------------------------
		ORIENT_JUMP_PROJECTIONS();

        //--------------------------------------------------
        // respawn if falling needs 
        //--------------------------------------------------
        if (  mTransform.position.y < LEVEL.mPlayerFallRespawnAltitude 
           && ! mExecutingFallRespawn 
           && mController.mCurrentMovement.y <= -2f)  {

            // Needs all three conditions, so a player still rising through the altitude or already
            // respawning does not retrigger; a duration of 1 gives 0.7 seconds of camera speed-up.
            StartCoroutine( WAYPOINT_RESPAWN( 1f ) );
        }
			
        //--------------------------------------------------
		// spawn sliding dust trail
		//--------------------------------------------------
        if( mController.mSlidingSpeed > 1f  && mController.mGrounded ) {
			// The interval shrinks as sliding speeds up: speed 3 gives 0.3 / 3 = 0.1 seconds and
			// speed 30 gives 0.01 seconds, and because speed is above 1 it is always under 0.3.
			mSlidingDustTrailInterval 	= 1 / mController.mSlidingSpeed * 0.3f;

			// Compares against the time of the last puff, so on slow frames puffs are still
			// limited to one per frame.
			if( Time.time - mLastSlidingDustTrailTime > mSlidingDustTrailInterval ) {
				SLIDING_DUST_TRAIL();
			}
		}

        //--------------------------------------------------
        // trigger waypoint respawn if Respawn key pressed
        //--------------------------------------------------
        if(     Time.time - mPlayerActivatedRespawnTime      > 1f
            &&  ! mExecutingFallRespawn
            &&  INP.mKeyDownTime_RESPAWN            >  INP.mKeyUpTime_RESPAWN
            &&  Time.time - INP.mKeyDownTime_RESPAWN > 0.3f  ) {

            // Fires once the key has been held for over 0.3 seconds; holding it longer repeats the
            // respawn each time the last one has ended and a second has passed.
            mPlayerActivatedRespawnTime = Time.time;
            // A duration of 0 skips the camera speed-up loop, so the teleport happens on the first
            // coroutine step.
            StartCoroutine( WAYPOINT_RESPAWN( 0f ) );
        }

        //--------------------------------------------------
        // Directed Landing
        //--------------------------------------------------
        if(     ! mController.mGrounded
            &&  INP.mKeyActive_DIRECTED_LANDING
            &&  mController.mCurrentMovement.y < 0f 
        ) {
            // Only while airborne, holding the key and moving downward; steering is added through
            // the controller's imposed movement.
            DIRECTED_LANDING();

        } else {
            // Leaving the air, releasing the key or rising clears the target so the next fall
            // searches afresh, from the player's height.
            mDirectedLanding_currentCollider = null;
            mDirectedLanding_colliderTestIteration = 1;
            mDirectedLanding_colliderTestPos.y = mTransform.position.y;
        }

	}


	
	//----------------------------------------------------------------------------------------
	void SLIDING_DUST_TRAIL() {
		// Recorded before spawning so Update's interval check counts from this puff.
		mLastSlidingDustTrailTime 	= Time.time;

		// The dust faces along the surface normal from the last collision, with its up axis along
		// the distance travelled since the controller's previous position.
		GameObject slidingDustTrail 				= Instantiate( RES.mSlidingDustTrail, mTransform.position, Quaternion.LookRotation( mController.mLastCollisionObject.normal, mTransform.position - mController.mPreviousPosition)  ) as GameObject;
		
		ParticleSystem slidingDustTrailParticles	= slidingDustTrail.GetComponent<ParticleSystem>();

		// Size grows with slide speed: speed 10 gives (10 + 0.1) * 0.01 = 0.101.
		slidingDustTrailParticles.startSize 		= ( Mathf.Abs( mController.mSlidingSpeed ) + 0.1f ) * 0.01f;

		float  slidingDustTrailLifeTime				= slidingDustTrailParticles.startLifetime 	= 0.3f;

		// Destroyed 0.2 seconds after the 0.3-second particle lifetime, so the last particles can
		// finish.
		Destroy( slidingDustTrail, slidingDustTrailLifeTime + 0.2f );
	}


	//----------------------------------------------------------------------------------------
	void ORIENT_JUMP_PROJECTIONS(  ) {
		// The magnitude check keeps LookRotation from receiving a zero vector when the player
		// stands still.
		if( mController != null  &&  mController.mCurrentLateralMovementMagnitude > 0f  ) {
			
            mJumpProjections_LAT.transform.rotation 		= Quaternion.LookRotation( mController.mCurrentLateralMovement );
            
			//--------------------------------------------------
			// INCORRECTLY SET UP DUE TO ROTATION ORDER RANDOMIZATION
			//--------------------------------------------------
			float angle_LONG					= Mathf.Log( mController.mCurrentLateralMovementMagnitude + 1f  );
			// Squares the log and scales it by 1.5: magnitude 10 gives ln 11 ≈ 2.40, then 2.40 *
			// 2.40 * 1.5 ≈ 8.6 degrees of forward tilt.
			angle_LONG 							*= angle_LONG * 1.5f;
			
			// Eases toward the target pitch by Time.deltaTime * 10 of the remaining gap, about a
			// sixth per frame at 60 frames a second.
			mJumpProjections_LONG.transform.localRotation	= Quaternion.Lerp( 	mJumpProjections_LONG.transform.localRotation  
                                                                          , Quaternion.Euler( 	-angle_LONG
                                                                                            ,   0f
                                                                                            ,   0f )
                                                                          , Time.deltaTime * 10f );
        }
	}

	//----------------------------------------------------------------------------------------
	void ORIENT_JUMP_PROJECTIONS_A(  ) {
		// Tilts the whole projection container instead of the separate LAT and LONG children,
		// again only while moving laterally.
		if( mController != null  &&  mController.mCurrentLateralMovementMagnitude > 0f  ) {
            // Divides by the frame time and falls back to 0.005 when it is zero, so there is no
            // division by zero: magnitude 0.1 at 0.02 seconds gives -2.5 degrees.
            float rot_angle = - mController.mCurrentLateralMovementMagnitude / ( Time.deltaTime > 0f ? Time.deltaTime : 0.005f ) * 0.5f; 
            // The axis (z, 0, -x) is horizontal and at right angles to the lateral movement, so
            // the rotation pitches that direction up or down.
            Quaternion rot  = Quaternion.AngleAxis( rot_angle, new Vector3( mController.mCurrentLateralMovement.z, 0f, - mController.mCurrentLateralMovement.x ) );
            Quaternion dest = Quaternion.LookRotation( rot * mController.mCurrentLateralMovement );

            // Uses the same per-frame easing factor as ORIENT_JUMP_PROJECTIONS.
            mJumpProjectionContainer.transform.rotation = Quaternion.Lerp( 	mJumpProjectionContainer.transform.rotation, dest, Time.deltaTime * 10f );
		}
	}

    //----------------------------------------------------------------------------------------
    void onLAND() {

        // Only landings faster than 10 downward raise dust.
        if( mController.mCurrentMovement.y < -10f ) {
    		LANDING_IMPACT_DUST();
        }
	}


	//----------------------------------------------------------------------------------------
	void LANDING_IMPACT_DUST() {

		// Euler(-90, 0, 0) turns the emitter's forward axis straight up.
		GameObject landingImpactDust				= Instantiate( RES.mLandingImpactDust, mTransform.position, Quaternion.Euler( -90, 0, 0 ) ) as GameObject;
		
		ParticleSystem landingImpactDustParticles	= landingImpactDust.GetComponent<ParticleSystem>();

		// Size is the fall speed divided by 100, capped at 2: falling at 40 gives 0.4, and the cap
		// is reached at 200.
		landingImpactDustParticles.startSize 		= Mathf.Min(  Mathf.Abs( mController.mCurrentMovement.y  ) * 5f  / 500f, 2f  ) ;

		// Lifetime is the fall speed divided by 20, capped at 3 seconds: falling at 40 gives 2
		// seconds, and the cap is reached at 60.
		float  landingImpactDustLifeTime            = landingImpactDustParticles.startLifetime 	= Mathf.Min(  Mathf.Abs( mController.mCurrentMovement.y  ) * 5f  /  100f, 3f  );

		// Destroyed half a second after the particle lifetime, at 2.5 seconds in the example
		// above.
		Destroy( landingImpactDust, landingImpactDustLifeTime + 0.5f );
	}

    //----------------------------------------------------------------------------------------
    void onAwake_INITIALISE_PROPERTIES() {
        // The controller must sit on the same GameObject; Update reads it without a null check.
        mController                             = GetComponent<TPController>();
        PLAYER.mScript                          = this;
        PLAYER.mGameObject                      = this.gameObject;
        PLAYER.mTransform                       = this.transform;
        PLAYER.mCollider                        = this.collider;
        PLAYER.mInventory                       = new PlayerInventory();

        // Scans this object and its descendants; a later child with the same name replaces an
        // earlier match.
        Transform[] transforms = this.GetComponentsInChildren<Transform>();
        foreach( Transform t in transforms ) {
            if( t.name == "jump_projections_LAT" )     mJumpProjections_LAT     = t.gameObject;
            if( t.name == "jump_projections_LONG" )    mJumpProjections_LONG    = t.gameObject;
            if( t.name == "jump_projections" )         mJumpProjectionContainer = t.gameObject;
            if( t.name == "Movement_Trail_1" )         mMovementTrail           = t.gameObject;
        }
        
    }



    //----------------------------------------------------------------------------------------
    private void DIRECTED_LANDING() {

        //--------------------------------------------------
        // check if we're on a wall we exited off by which we don't want to be directed 
        //--------------------------------------------------
        Ray raytest = new Ray( mCollider.bounds.center, -Vector3.up );

        RaycastHit hit;
        // When the surface just left lies anywhere under the player within 100 units, the target
        // is dropped and no push is applied this frame.
        if( mController.mLastCollisionObject != null && mController.mLastCollisionObject.collider.Raycast( raytest, out hit, 100f ) ) {
            mDirectedLanding_currentCollider = null;
            return;
        }

        //--------------------------------------------------
        // forget collider if we've look to far from it
        //--------------------------------------------------
        if(      mDirectedLanding_currentCollider != null 
            && Vector3.Angle( -Vector3.up, mDirectedLanding_colliderAimPoint - mTransform.position ) > 60f ) {
            mDirectedLanding_currentCollider = null;
        }
        
        //--------------------------------------------------
        // re-set the lateral vector, since the player might have moved
        //--------------------------------------------------
        if( mDirectedLanding_currentCollider != null ) {
            // Recomputed from the current position so both the distance comparison and the final
            // push use today's offset.
            mDirectedLanding_colliderLateralVector.x = mDirectedLanding_colliderAimPoint.x - mTransform.position.x;
            mDirectedLanding_colliderLateralVector.y = 0f;
            mDirectedLanding_colliderLateralVector.z = mDirectedLanding_colliderAimPoint.z - mTransform.position.z;
        }

        // Slower frames search further: 0.016 seconds gives loopCount 1 and two passes, 0.12
        // seconds gives 3 and four passes, and the loop never runs more than 10.
        int loopCount = (int)(Time.deltaTime / 0.05f + 1);
        for( int nn = 0 ; nn <= loopCount && nn < 10 ; nn++ ) {
            //--------------------------------------------------
            // Examine for a relevant colliders around the test position 
            //--------------------------------------------------
            mDirectedLanding_colliderTestPos.x          = mTransform.position.x;
            // Subtracts from the previous height instead of setting it, so the sphere keeps
            // descending across passes and frames.
            mDirectedLanding_colliderTestPos.y         -= mDirectedLanding_colliderTestIteration * mDirectedLanding_colliderTestRadius;
            mDirectedLanding_colliderTestPos.z          = mTransform.position.z;

            // Leaves out colliders on the "Ignore Raycast" and "mobile_unit" layers.
            LayerMask layerMask = ~(  1 << LayerMask.NameToLayer("Ignore Raycast")
                                    | 1 << LayerMask.NameToLayer("mobile_unit")
                                    );
            Collider[] overlapColliders = Physics.OverlapSphere( mDirectedLanding_colliderTestPos, mDirectedLanding_colliderTestRadius, layerMask );

            if( overlapColliders.Length > 0 ) {
                foreach( Collider c in overlapColliders ) {
                    // The surface just left is ignored unless the player is more than 100 units
                    // above its top.
                    if( mController.mLastCollisionObject != null && c == mController.mLastCollisionObject.collider  ) {
                        if( mTransform.position.y - mController.mLastCollisionObject.collider.bounds.max.y < 100f ) {
                            continue;
                        }
                    }

                    // With a target already held, each collider competes with it on horizontal
                    // distance; without one, the first collider lying below the player becomes the
                    // target.
                    if( mDirectedLanding_currentCollider != null ) {
                        Vector3 targetPoint = c.bounds.center;
                        
                        // Left side is the top-down area of the bounds (2x by 2z extents); right
                        // side reduces to radius squared, 10000, so only surfaces bigger than
                        // about 100 by 100 get an edge-based aim point instead of their centre.
                        if(  c.bounds.extents.x * c.bounds.extents.z * 4 > mDirectedLanding_colliderTestRadius * mDirectedLanding_colliderTestRadius * 4 * .25f  ) {
                            float dist = (c.bounds.center - mDirectedLanding_colliderTestPos).magnitude;
                            Vector3 dir = (c.bounds.center - mDirectedLanding_colliderTestPos) / dist;

                            Ray  tryTrans = new Ray( mDirectedLanding_colliderTestPos, dir );
                            // Casts from the test point toward the collider's centre; a hit aims
                            // 20 units past the entry point, and a miss aims at the test point
                            // itself.
                            if( c.Raycast( tryTrans, out hit, c.bounds.extents.x + c.bounds.extents.z )) {
                                targetPoint = hit.point + dir * 20f;
                            } else {
                                targetPoint = mDirectedLanding_colliderTestPos;
                            }

                            int j = 0;
                            // The same ray is reused as a downward probe starting 10 units above
                            // the collider's top and reaching its full bounds height.
                            tryTrans.direction = -Vector3.up;
                            do  {
                                targetPoint -= dir * 20f;
                                mWorkVector1 = targetPoint - dir * 20f;
                                mWorkVector1.y = c.bounds.max.y + 10f;
                                tryTrans.origin = mWorkVector1;
                                // j ends up as the number of probes that hit before the first
                                // miss, so the target walks back 20 units per step, at most four
                                // steps.
                                if( ! c.Raycast( tryTrans, out hit, c.bounds.extents.y * 2 ) ) {
                                    break;
                                }

                            } while( j++ < 3);

                            if( j > 0 ) {
                                // Gives back one step when any probe hit, leaving the target 20
                                // units short of where the walk stopped.
                                targetPoint += dir * 20f;
                            }

                            if( mDirectedLanding_currentCollider == c ) {
                                // Moves toward the new point by only Time.deltaTime / 100 of the
                                // gap, about 0.00017 per frame at 60 frames a second.
                                mDirectedLanding_colliderAimPoint = Vector3.Lerp( mDirectedLanding_colliderAimPoint, targetPoint, Time.deltaTime * 1f/ 100f );
                                continue;
                            }
                            
                        } else if( mDirectedLanding_currentCollider == c ) {
                            // A small collider that is already the target keeps its aim point
                            // unchanged.
                            continue;                
                        } 

                        //--------------------------------------------------
                        // compare the lateral direction (origin.x, origin.z) to the current colliders lateral vector
                        //--------------------------------------------------
                        mWorkVector1.x = targetPoint.x - mTransform.position.x;
                        mWorkVector1.y = 0f;
                        mWorkVector1.z = targetPoint.z - mTransform.position.z;

                        // Both tests must pass: the candidate must be horizontally nearer than the
                        // current target and within 100 units.
                        if(     ( mWorkVector1.sqrMagnitude < mDirectedLanding_colliderLateralVector.sqrMagnitude )
                            &&    mWorkVector1.sqrMagnitude < mDirectedLanding_maxLateralDistSQRD ) {
                            //--------------------------------------------------
                            // store new closest collider and it's lateral vector
                            //--------------------------------------------------
                            mDirectedLanding_currentCollider       = c;
                            mDirectedLanding_colliderAimPoint      = targetPoint;
                            mDirectedLanding_colliderLateralVector = mWorkVector1;
                        }
                    } else {
                        // Only a surface whose top lies below the player can become the first
                        // target.
                        if( c.bounds.max.y < mTransform.position.y ) {
                            mDirectedLanding_currentCollider = c;
                            mDirectedLanding_colliderAimPoint = c.bounds.center;

                            if(  c.bounds.extents.x * c.bounds.extents.z * 4 > mDirectedLanding_colliderTestRadius * mDirectedLanding_colliderTestRadius * 4 * .25f  ) {
                                Vector3 dir = (c.bounds.center - mDirectedLanding_colliderTestPos).normalized;

                                Ray  tryTrans = new Ray( mDirectedLanding_colliderTestPos, dir );
                                if( c.Raycast( tryTrans, out hit, c.bounds.extents.x + c.bounds.extents.z )) {
                                    // Aims 5 units past the entry point, unlike the 20 used when
                                    // replacing a target.
                                    mDirectedLanding_colliderAimPoint = hit.point + dir * 5f;
                                } else {
                                    mDirectedLanding_colliderAimPoint = mDirectedLanding_colliderTestPos;
                                } 
                            }

                            mDirectedLanding_colliderLateralVector.x = mDirectedLanding_colliderAimPoint.x - mTransform.position.x;
                            mDirectedLanding_colliderLateralVector.y = 0f;
                            mDirectedLanding_colliderLateralVector.z = mDirectedLanding_colliderAimPoint.z - mTransform.position.z;
                        }
                    }
                }
            }

            // After pass 10 the search starts again from the player's height.
            if( ++mDirectedLanding_colliderTestIteration > mDirectedLanding_colliderTestCount) {
                //--------------------------------------------------
                // reset testing
                //--------------------------------------------------
                mDirectedLanding_colliderTestIteration = 1;
                mDirectedLanding_colliderTestPos.y = mTransform.position.y;
                
            }
        }

        if( mDirectedLanding_currentCollider != null ) {
            // Adds twice the horizontal offset: an aim point 30 units east adds a 60-unit push
            // east each frame it runs.
            mController.mImposedMovement += mDirectedLanding_colliderLateralVector * 2f;
        }
    }

    //----------------------------------------------------------------------------------------
    public IEnumerator WAYPOINT_RESPAWN( float respawnDuration ) {
        // Set first so Update starts no second respawn while this coroutine runs.
        mExecutingFallRespawn = true;

        TPMouseLookCamera mouseLookCamera   = LEVEL.mMainCamera.GetComponent<TPMouseLookCamera>();
        // Kept both for restoring later and as the base of the sky and cloud speed ratios.
        float defaultFarCamSmoothingTime    = mouseLookCamera.mFarCamPointSmoothingTime;
        
        Sky skyController                   = LEVEL.mSky.GetComponent<Sky>();

        //--------------------------------------------------
        // have the camera move faster
        //--------------------------------------------------
        float fallDuration    = respawnDuration * 0.7f;

        while( fallDuration > 0 ) {
            // Cuts the smoothing time by 10% per frame, so the ratio fed to the sky and clouds
            // falls from 0.9 toward zero; after 10 frames it is about 0.35.
            mouseLookCamera.mFarCamPointSmoothingTime       *= 0.9f;
            skyController.mPlayerRespawn_verticAdjustcloudSpeedScale    = mouseLookCamera.mFarCamPointSmoothingTime / defaultFarCamSmoothingTime;
            LEVEL.mCloudPlanesScript.mPlayerRespawn_cloudPlaneVerticalSpeedScale     = mouseLookCamera.mFarCamPointSmoothingTime / defaultFarCamSmoothingTime;
            fallDuration -= Time.deltaTime;
            // Resumes on the next frame.
            yield return true;
        }

        mouseLookCamera.mFarCamPointSmoothingTime       = defaultFarCamSmoothingTime;
        
        //--------------------------------------------------
        // remove movement momentum
        //--------------------------------------------------
        Destroy( mMovementTrail ); //delete movement trail to avoid having the far away trail visible for some time while teleporting to the waypoint (and also saves some drawing calls)
        // Cleared so no speed from the fall carries over to the teleported position.
        mController.mMovementMomentum                   = Vector3.zero;

        //--------------------------------------------------
        // Move player to the sky for the jump
        //--------------------------------------------------
        Vector3 playerPosition                      = LEVEL.mCurrentWaypoint.transform.position;
        // The player arrives 300 units above the waypoint and falls onto it.
        playerPosition.y                            += 300f;
        transform.position                          = playerPosition;
        
        //--------------------------------------------------
        // recreate movement trail
        //--------------------------------------------------
        mMovementTrail                                  = Instantiate( RES.mMovementTrail1_PFB , new Vector3( playerPosition.x, playerPosition.y + 1.3f, playerPosition.z + 0.22f ), Quaternion.Euler( 0, 0, 0 )  ) as GameObject;
        LEVEL.mPlayerMovementTrailRenderer              = mMovementTrail.GetComponent<TrailRenderer>();
        LEVEL.mPlayerMovementTrailRenderer.time         = STGS.MovementTrail;
        mMovementTrail.transform.parent                 = this.transform;

                
        //--------------------------------------------------
        // make sure the sky remains in the right position
        //--------------------------------------------------
        skyController.mVerticallyAdjusted1_localPosition    = skyController.mVerticallyAdjusted1_initPosition;

        //--------------------------------------------------
        //  make the camera look at the current waypoint
        //--------------------------------------------------
        Waypoint waypointInstance = LEVEL.mCurrentWaypoint.GetComponent<Waypoint>();
        if( waypointInstance != null && waypointInstance.mRespawnViewpoint != null ) {

            LEVEL.mMainCamera.transform.position   = waypointInstance.mRespawnViewpoint.transform.position;
        } else {
            // Without a respawn viewpoint the camera sits 100 units up and 100 units toward -x
            // from the waypoint.
            LEVEL.mMainCamera.transform.position   = LEVEL.mCurrentWaypoint.transform.position + Vector3.up * 100f + Vector3.right * -100f;
        }
        LEVEL.mMainCamera.transform.LookAt( LEVEL.mCurrentWaypoint.transform.position );
        mouseLookCamera.ALIGN_MOUSELOOK_TO_POSITION( LEVEL.mMainCamera.transform.position , LEVEL.mCurrentWaypoint.transform.position, false );
        
        //--------------------------------------------------
        // align player with main camera direction
        //--------------------------------------------------
        transform.rotation     = Quaternion.LookRotation( new Vector3( LEVEL.mMainCamera.transform.forward.x, 0f, LEVEL.mMainCamera.transform.forward.z));

        //--------------------------------------------------
        // show only the current waypoint platform and remote card platform cloud planes
        //--------------------------------------------------
        LEVEL.mCloudPlanesScript.SETUP_VISIBLE_CLOUD_PLANES( LEVEL.mCurrentWaypoint.transform.position );
        
        //--------------------------------------------------
        // smooth down camera travel
        //--------------------------------------------------
        float defaultCameraTransitionTime           = mouseLookCamera.mSmoothCameraTransitionTime;
        // Both smoothing times start near zero and grow back in the loop below, so the camera
        // settles gradually from its new place.
        mouseLookCamera.mSmoothCameraTransitionTime = 0.0001f;
        
        float defaultCamTravelSmoothTime            = mouseLookCamera.mCamTravelSmoothTime;
        mouseLookCamera.mCamTravelSmoothTime        = 0.0001f;
        
        // Grows by (1 + 5 * dt) per frame, so going from 0.0001 to 20, a factor of 200000, takes
        // about ln 200000 / 5 ≈ 2.4 seconds.
        while( mouseLookCamera.mSmoothCameraTransitionTime < 20f ) {
            mouseLookCamera.mSmoothCameraTransitionTime *= (1f + Time.deltaTime * 5f);
            mouseLookCamera.mCamTravelSmoothTime        *= (1f + Time.deltaTime * 2f);

            // Travel smoothing grows more slowly and is clamped at its saved default.
            if( mouseLookCamera.mCamTravelSmoothTime > defaultCamTravelSmoothTime ) {
                mouseLookCamera.mCamTravelSmoothTime     = defaultCamTravelSmoothTime;
            }

            // Ratio rises from about 0 to 1 as the transition time approaches 20.
            skyController.mPlayerRespawn_verticAdjustcloudSpeedScale   = mouseLookCamera.mSmoothCameraTransitionTime / 20f;
            LEVEL.mCloudPlanesScript.mPlayerRespawn_cloudPlaneVerticalSpeedScale    = mouseLookCamera.mSmoothCameraTransitionTime / 20f;
            yield return true;
        }

        mouseLookCamera.mSmoothCameraTransitionTime               = defaultCameraTransitionTime;
        mouseLookCamera.mCamTravelSmoothTime        = defaultCamTravelSmoothTime;
        skyController.mPlayerRespawn_verticAdjustcloudSpeedScale  = 1f;
        LEVEL.mCloudPlanesScript.mPlayerRespawn_cloudPlaneVerticalSpeedScale   = 1f;

        // Cleared last, once every camera, sky and cloud value is back to its default.
        mExecutingFallRespawn       = false;
    }
}

public class PlayerInventory {
    /// <summary>
    /// Counts per ink colour; only the three keys added in the constructor are ever counted.
    /// </summary>
    private Dictionary<string, int> mInkPickups = new Dictionary<string, int>();

    public PlayerInventory() {
        mInkPickups.Add("Black", 0);
        mInkPickups.Add("Blue", 0);
        mInkPickups.Add("Gold", 0);
    }

    public void ADD_INK_ITEM( string inkItemName ) {
        // Keeps the text after the first underscore: "ink_Blue" gives "Blue", a name with no
        // underscore is used whole, and "a_ink_Gold" gives "ink_Gold", which is not counted.
        string type = inkItemName.Substring( inkItemName.IndexOf("_") + 1 );
        // Names that don't match a key exactly, including by case, are ignored.
        if( mInkPickups.ContainsKey(type) ){
            mInkPickups[type] += 1;        
        }
    }



}
