/*
 * Sets up the start menu scene. Awake runs the shared LEVEL setup and records "Start Menu". Start
 * runs the shared start step, sets the sun, wind, clouds and "Level 1" as the next scene, then
 * opens the start screen.
 */
using UnityEngine;

public class StartMenu : LEVEL {

	// Use this for initialization
	void Awake () {
		
		this.onAWAKE_GENERIC_INITIALISATIONS();
		
		APP.mGamestate.mCurrentLevelName = "Start Menu";
	}
	
	void Start() {
		this.onSTART_GENERIC_INITIALISATIONS();
		
		INITIALISE_PROPERTIES();
		
		NGUI.TOGGLE_START_SCREEN();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void INITIALISE_PROPERTIES() {
		mNextLevelName = "Level 1";
		
		if ( LEVEL.mSun != null ) {
			LEVEL.mSun.Rotate( new Vector3( 50f, 325f, 0f ), Space.World );
		}
		
		LEVEL.mLevelWindVector		= new Vector2( 0.2f, -1f );
		LEVEL.mInitCloudPlaneAltitudes = new float[10] {  500f,  400f,  300f,  150f,   -80f,  -150f,  -200f,  -300f,  -400f,  -500f };
		LEVEL.mCloudPlaneAltitudeProbability = 1f;
		
	}
}
