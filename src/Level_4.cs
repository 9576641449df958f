/*
 * Sets up the fourth level. Awake runs the shared LEVEL setup and records "Level 4" in the game
 * state. Start runs the shared start step, then turns the sun by (90,270,0) on top of its scene
 * rotation, sets wind and ten cloud heights, and names "Start Menu" next.
 */
using UnityEngine;

public class Level_4 : LEVEL {

	// Use this for initialization
	void Awake () {
		
		this.onAWAKE_GENERIC_INITIALISATIONS();
		
		APP.mGamestate.mCurrentLevelName = "Level 4";
	}
	
	void Start() {
		this.onSTART_GENERIC_INITIALISATIONS();
		
		INITIALISE_PROPERTIES();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void INITIALISE_PROPERTIES() {
		mNextLevelName = "Start Menu";
		
		if ( LEVEL.mSun != null ) {
			LEVEL.mSun.Rotate( new Vector3( 90f, 270f, 0f ), Space.World );
		}
		
		LEVEL.mLevelWindVector		= new Vector2( 0.2f, -1f );
		LEVEL.mInitCloudPlaneAltitudes = new float[10] {  500f,  400f,  300f,  150f,   -80f,  -150f,  -200f,  -300f,  -400f,  -500f };
		LEVEL.mCloudPlaneAltitudeProbability = 1f;
		
	}
}
