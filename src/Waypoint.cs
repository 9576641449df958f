/*
 * Marks checkpoints the player reaches. Entering the trigger turns the previous current waypoint
 * yellow, stores this one as LEVEL.mCurrentWaypoint and in the game state, saves, and then plays a
 * sound and the dais animation. Child parts are found by name at Awake. Each frame the beam
 * container turns toward the camera about the vertical axis only.
 */
using UnityEngine;
	
public class Waypoint : MonoBehaviour {
	
	[System.NonSerialized]
	public int												mWaypointState;
	
	private GameObject										mWaypointDais;
	private GameObject										mWaypointBeam;
	private GameObject										mWaypointBeamContainer;
	Vector3													mWorkVector1																	= Vector3.zero;
	
	[System.NonSerialized]
	public GameObject										mRespawnViewpoint;
	
	private Animation										mDaisAnimations;
	private ParticleSystem									mAchievedParticles1;
	
	
	void Awake() {		INITIALISE_CHILD_OBJECT_REFERENCES();		}
	
	
	void Update() {
		if ( mWaypointBeamContainer != null ) {
			// Player relative
			mWorkVector1 = LEVEL.mMainCamera.transform.position - transform.position;
			mWorkVector1.x = mWorkVector1.z = 0f; // flatten
			// Zeroing x and z keeps only the height difference, so the look target is the camera
			// position dropped to the waypoint's height. Example: camera at (5,10,3) and waypoint
			// at (0,2,0) give an offset of (0,8,0) and a target of (5,2,3).
			mWaypointBeamContainer.transform.LookAt( LEVEL.mMainCamera.transform.position - mWorkVector1 );
		}
	}
	
	
	void OnTriggerEnter( Collider triggeringCollider ) {
		
		// !! Waypoint has been 'achieved' by the player !!
		if ( LEVEL.mCurrentWaypoint != null && LEVEL.mCurrentWaypoint != gameObject && LEVEL.mCurrentWaypoint.GetComponent<Waypoint>() != null ) {
			LEVEL.mCurrentWaypoint.GetComponent<Waypoint>()	.
				SET_WAYPOINT_STATE( CNST.WAYPOINT_ACHIEVED );
		}
		
		// Entering the waypoint that is already current does not save again, but the sound and the
		// dais animation below still play each time.
		if ( mWaypointState != CNST.WAYPOINT_CURRENTACTIVE ) {
			SET_WAYPOINT_STATE( CNST.WAYPOINT_CURRENTACTIVE );
			
			LEVEL.mCurrentWaypoint =						gameObject;
			APP.mGamestate.mCurrentWaypointName =			LEVEL.mCurrentWaypoint.name;
			
			FILE.SAVE_GAME_STATE();
		}
		
		SND.PLAY_CLIP(	RES.mWaypointAchieved_1,
						0.65f	);
		
		if ( mDaisAnimations != null ) {	mDaisAnimations.Play();	}
	}
	
	
	
	public void SET_WAYPOINT_STATE( int state ) {
		mWaypointState = state;
		
		Color endColor;
		Color transitionDuration = new Color( 0.2f, 0.2f, 0.2f, 0.2f );
		
		// Green marks the current waypoint, yellow an achieved one, and any other state is white.
		switch( state ) {
			case CNST.WAYPOINT_CURRENTACTIVE:	endColor = new Color( 0f, 1f, 0f, 1f );	break;
			case CNST.WAYPOINT_ACHIEVED:		endColor = new Color( 1f, 1f, 0f, 1f );	break;
			default:	endColor = new Color( 1f, 1f, 1f, 1f );	break;
		}
		
		if ( mWaypointBeam != null ) {
			StartCoroutine(	LIB.TRANSITION_MATERIAL_COLOR_OVERTIME(	mWaypointBeam.renderer.materials[0],	"_TintColor",	endColor,	transitionDuration,	0f	) );
		}
		if ( mWaypointDais != null ) {
			// The beam tints its first material and the dais its second, so both models must keep
			// those material slots.
			StartCoroutine(	LIB.TRANSITION_MATERIAL_COLOR_OVERTIME(	mWaypointDais.renderer.materials[1],	"_TintColor",	endColor,	transitionDuration,	0f	) );
		}
	}
	
	
	private void INITIALISE_CHILD_OBJECT_REFERENCES() {
		Transform[] childTransforms = GetComponentsInChildren<Transform>();
		foreach ( Transform childTransform in childTransforms ) {
			
			if ( childTransform.name == "waypoint_beam_ctnr" ) {
				mWaypointBeamContainer		= childTransform.gameObject;
			}
			
			if ( childTransform.name == "waypoint_beam" ) {
				mWaypointBeam		= childTransform.gameObject;
			}
			
			if ( childTransform.name == "waypoint_dais" ) {
				mWaypointDais		= childTransform.gameObject;
			}
			
			if ( childTransform.name == "respawn_viewpoint" ) {
				mRespawnViewpoint	= childTransform.gameObject;
			}
		}
		
		if ( mWaypointDais != null ) {
			mDaisAnimations = mWaypointDais.GetComponent<Animation>();
		}
	}
}
