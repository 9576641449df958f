/*
 * Holds the setup shared by the level subclasses (Level_1, StartMenu and the rest). Their Awake
 * calls onAWAKE_GENERIC_INITIALISATIONS, which finds scene objects by path under the root object,
 * picks or spawns the player, and measures the terrain to derive a fall-respawn altitude. Their
 * Start calls onSTART_GENERIC_INITIALISATIONS and then sets per-level values. Results go into
 * static fields read through LEVEL and mLevel, so a value from an earlier level stays until the
 * next level overwrites it.
 */
using UnityEngine;


public class LEVEL : MonoBehaviour {
	
	/// <summary>
	/// Set by each subclass's INITIALISE_PROPERTIES during Start, so it only holds this level's
	/// value after Start. FinishScreenEvents and PrototypeFinishEvents read it through mLevel to
	/// load the next scene.
	/// </summary>
	public string 							mNextLevelName;
	
	/// <summary>
	/// Filled by the subclasses in Start: four heights for Level_1, ten for the others. It is null
	/// until a subclass sets it.
	/// </summary>
	public static float[]					mInitCloudPlaneAltitudes;
	
	public static float						mCloudPlaneAltitudeProbability				= 0f;							// Probability of a single defined CloudPlane instantiation
	
	public static Vector2					mLevelWindVector							= Vector2.zero;
	
	public Vector3							mPlayerInstantiationPosition;

	[System.NonSerialized]
	public static Bounds					mLevelGeometryBounds;
	
	[System.NonSerialized]
	public static bool						mDefaultControllerImpactReactionEnabled;
	
	[System.NonSerialized]
	public static float						mImpactReactionInertiaScale					= 0.025f;
	
	// Object References & Level Properties
	public	  GameObject[]					mActivateOnAwake							= new GameObject[1];
	
	/// <summary>
	/// Holds either the player already placed in the scene or one instantiated from
	/// RES.mPlayer_male1, and is null if that instantiation failed.
	/// </summary>
	public static GameObject				mPlayerObject;
	public static TPController				mPlayerControllerScript;
	PLAYER									mPlayerScript;
	
	public static GameObject					mCurrentWaypoint;
	/// <summary>
	/// Starts at negative infinity and is replaced in onAWAKE_GENERIC_INITIALISATIONS once the
	/// terrain bounds are known.
	/// </summary>
	public static float							mPlayerFallRespawnAltitude					= Mathf.NegativeInfinity;
	
	public static TrailRenderer					mPlayerMovementTrailRenderer;
	
	/// <summary>
	/// Every Find path in INITIALISE_REFERENCES and INITIALISE_PLAYER_PROPERTIES is built from this
	/// root name. GET_LEVEL_GEOMETRY_BOUNDS instead spells out "/_LEVEL/GEOMETRY" directly.
	/// </summary>
	public static string						mRootGameObjectName	=						"_LEVEL";
	public static LEVEL							mLevel;
	public static string						mLevelName;
	
	public static Camera						mMainCamera;
	public static Transform						mSky;
	public static Transform						mSun;
	public static CloudPlanes					mCloudPlanesScript;
	public static Color							mCloudPlanesColorOpacity;
	
	public static GameObject					mPickupsContainer;
	public static GameObject					mSpawnedPickupsContainer;
	public static GameObject					mPickupSpawnAreaContainer;
	
	/// <summary>
	/// Left empty; each subclass declares its own Awake and calls onAWAKE_GENERIC_INITIALISATIONS
	/// from it.
	/// </summary>
	void Awake() { }
	
	/// <summary>
	/// References come first so that mLevel, the camera and the sky are set before the player is
	/// placed. The bounds must be measured before the respawn altitude is derived from them.
	/// </summary>
	public void onAWAKE_GENERIC_INITIALISATIONS() {
		
		// ~!@ Associate the local references after the level is instantiated
		INITIALISE_REFERENCES();
		
		// ~!@ Process the player properties
		INITIALISE_PLAYER_PROPERTIES();
		
		GET_LEVEL_GEOMETRY_BOUNDS();
		
		// Places the respawn threshold 500 units below the lowest terrain point: a terrain minimum
		// y of -120 gives -620.
		mPlayerFallRespawnAltitude = mLevelGeometryBounds.min.y - 500f;
		
		// Reset to half-grey on every level awake. Level_2N overwrites it after calling this
		// method, so its darker night colour only survives if that assignment stays after the
		// call.
		mCloudPlanesColorOpacity = new Color( 0.5f, 0.5f, 0.5f, 0.5f );
	}
	
	
	/// <summary>
	/// Reads PLAYER.mScript, so the player script must already have set it before a level's Start
	/// runs.
	/// </summary>
	public void onSTART_GENERIC_INITIALISATIONS() {	
		// ~!@ Cache the TrailRenderer reference on the Level Load Start Event
		mPlayerMovementTrailRenderer = PLAYER.mScript.mMovementTrail.GetComponent<TrailRenderer>();
		// ~!@ Point the kept menu's trail slider at this level and apply the setting to its trail
		NGUI.ASSIGN_CONTROL_CALLBACK_OBJECTS();
		// Reapplies the stored STGS.MovementTrail value to the trail renderer of the newly loaded
		// player.
		ON_MOVEMENT_TRAIL_SLIDER_CHANGE( STGS.MovementTrail );
		
	}
	
	
	public void GET_LEVEL_GEOMETRY_BOUNDS() {
		// Opposite infinities as starting corners let the first Terrain-layer collider set both
		// corners. If no collider is on that layer, both corners keep these infinite values.
		Vector3 maxBounds	= new Vector3( Mathf.NegativeInfinity,	Mathf.NegativeInfinity,	Mathf.NegativeInfinity	);
		Vector3 minBounds	= new Vector3( Mathf.Infinity,		Mathf.Infinity,		Mathf.Infinity		);
		
		GameObject levelGeometry = GameObject.Find( "/_LEVEL/GEOMETRY" );
		if ( levelGeometry == null ) {
			DU.MSGLOG( " !! COULD NOT FIND '/_LEVEL/GEOMETRY' Game Object !!", -10f );
			// Returns without touching mLevelGeometryBounds, so the static field keeps whatever an
			// earlier level stored.
			return;
		}
		
		Collider[] aGeometries = levelGeometry.GetComponentsInChildren<Collider>();
		foreach ( Collider aGeometry in aGeometries ) {
			if ( aGeometry.gameObject.layer != LayerMask.NameToLayer( "Terrain" ) ) { continue; }
			
			if ( aGeometry.bounds.max.x > maxBounds.x ) { maxBounds.x = aGeometry.bounds.max.x; }
			if ( aGeometry.bounds.max.y > maxBounds.y ) { maxBounds.y = aGeometry.bounds.max.y; }
			if ( aGeometry.bounds.max.z > maxBounds.z ) { maxBounds.z = aGeometry.bounds.max.z; }
			
			if ( aGeometry.bounds.min.x < minBounds.x ) { minBounds.x = aGeometry.bounds.min.x; }
			if ( aGeometry.bounds.min.y < minBounds.y ) { minBounds.y = aGeometry.bounds.min.y; }
			if ( aGeometry.bounds.min.z < minBounds.z ) { minBounds.z = aGeometry.bounds.min.z; }
		}
		
		// Example: Terrain colliders spanning (0,-120,0)-(100,40,50) and (80,-60,20)-(200,90,70)
		// give min (0,-120,0) and max (200,90,70). That makes centre (100,-15,35) and size
		// (200,210,70).
		mLevelGeometryBounds = new Bounds( ( maxBounds + minBounds ) / 2, ( maxBounds - minBounds ) );
	}
	
	
	
	
	
	
	private void INITIALISE_PLAYER_PROPERTIES() {
		GameObject		playerCharacterObject		= GameObject.Find( "/" + mRootGameObjectName + "/PLAYER/Stickhero_male" );
		GameObject		secondaryPlayerCharObj		= GameObject.Find( "/" + mRootGameObjectName + "/PLAYER/Stickhero_maleM" );
		
		// The search only runs when no waypoint is held, so a waypoint already stored in
		// mCurrentWaypoint, for example by Waypoint.OnTriggerEnter, is kept as the spawn point.
		if ( mCurrentWaypoint == null ) {
			mCurrentWaypoint = GameObject.Find( "/"+mRootGameObjectName+"/WAYPOINTS/Waypoint_0" );
			APP.mGamestate.mCurrentWaypointName = mCurrentWaypoint.name;
		}
		
		// Use the existing Player or otherwise instantiate one
		if ( playerCharacterObject != null ) {
			mPlayerObject = playerCharacterObject;
		}
		else {
			DU.MSG( " >> INSTANTIATING PLAYER." );
			// Spawns 300 units above the current waypoint with no rotation: a waypoint at
			// (10,50,-4) gives (10,350,-4).
			mPlayerObject = Instantiate( RES.mPlayer_male1, new Vector3( mCurrentWaypoint.transform.position.x, mCurrentWaypoint.transform.position.y + 300, mCurrentWaypoint.transform.position.z ), Quaternion.Euler( 0f, 0f, 0f ) ) as GameObject;
			
			if ( mPlayerObject == null ) {	DU.MSGLOG( " !! PLAYER MODEL INSTANTIATION FAILED !!", -10f );	}
		}
		
		// Game Node References
		if ( mPlayerObject != null ) {
			mPlayerControllerScript		= mPlayerObject.GetComponent<TPController>();
			if ( mPlayerControllerScript == null ) {
				DU.MSGLOG( " !! Could not Get Player CONTROLLER Script component", -5f );
			}
			
			mPlayerScript				= mPlayerObject.GetComponent<PLAYER>();
			if ( mPlayerScript == null ) {
				DU.MSGLOG( " !! Could not Get Player Script component", -5f );
			}
		}
		
		// The Stickhero_maleM object, when present, is always switched off whichever player object
		// is used.
		if ( secondaryPlayerCharObj != null ) {
			secondaryPlayerCharObj.SetActive( false );
		}
		
		
	}
	
	/// <summary>
	/// Stores the value in STGS.MovementTrail and sets the trail lifetime to twice that value in
	/// seconds: 1.5 gives 3 seconds. Without a cached renderer, only the setting is stored.
	/// </summary>
	private void ON_MOVEMENT_TRAIL_SLIDER_CHANGE( float trailTime ) {
		STGS.MovementTrail					= trailTime;
		if ( mPlayerMovementTrailRenderer != null )
			mPlayerMovementTrailRenderer.time = STGS.MovementTrail * 2f;
	}
	
	
	/// <summary>
	/// mLevel is assigned first so that other scripts reach this instance through it as soon as
	/// this runs.
	/// </summary>
	public void INITIALISE_REFERENCES() {
		
		GameObject skyObject = null;
		
		mLevel =				this;
		mLevelName =			Application.loadedLevelName;
		
		mMainCamera =			GameObject.Find( "/"+mRootGameObjectName+"/Main Camera" ).camera;
		
		skyObject = GameObject.Find( "/" + mRootGameObjectName + "/SKY" );
		// SUN and CLOUDPLANES are only searched under an existing SKY. Each missing object logs a
		// warning and leaves its static field as before.
		if ( skyObject != null ) {
			mSky = skyObject.transform;
			
			skyObject = GameObject.Find( "/" + mRootGameObjectName + "/SKY/SUN" );
			if ( skyObject != null ) {
				mSun = skyObject.transform;
			}
			else { DU.MSGLOG( " !! WRN: Could not find the 'Sun Holder' Object: /" + mRootGameObjectName + "/SKY/SUN" ); }
			
			skyObject = GameObject.Find( "/" + mRootGameObjectName + "/SKY/CLOUDPLANES" );
			if ( skyObject != null ) {
				mCloudPlanesScript = skyObject.GetComponent<CloudPlanes>();
			}
			else { DU.MSGLOG( " !! WRN: Could not find the 'Cloud Planes' Object: /" + mRootGameObjectName + "/SKY/CLOUDPLANES" ); }
			
		}
		else { DU.MSGLOG( " !! WRN: Could not find the 'Sky Holder' Object: /" + mRootGameObjectName + "/SKY" ); }
		
		 
		// ~!@ GET THE PICKUPS CONTAINER
		mPickupsContainer = GameObject.Find( "/" + mRootGameObjectName + "/PICKUPS" );
		if ( mPickupsContainer ) {
			// Enumerating a Transform visits direct children only, so both containers must sit
			// directly under PICKUPS to be found.
			foreach ( Transform pickupswChild in mPickupsContainer.transform ) {
				if ( pickupswChild.name == "PickupSpawnAreaContainer" ) {
					mPickupSpawnAreaContainer = pickupswChild.gameObject;
					mPickupSpawnAreaContainer.SetActive( true );
				}
				if ( pickupswChild.name == "SpawnedPickupsContainer" ) {
					mSpawnedPickupsContainer = pickupswChild.gameObject;
				}
			}
		}
		
		// Runs last, after all references are resolved.
		ACTIVATE_OBJECTS_ON_AWAKE();
	}
	
	public void ACTIVATE_OBJECTS_ON_AWAKE() {
		// Null entries are skipped; the default array holds one null slot.
		foreach ( GameObject awakeObject in mActivateOnAwake ) {
			if ( awakeObject != null ) { awakeObject.SetActive( true ); }
		}
	}
}
