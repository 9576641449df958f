/*
 * Sets up the first level. Awake runs the shared LEVEL setup and records "Level 1" in the game
 * state. Start runs the shared start step, then sets the sun angle, wind, four cloud heights, and
 * "Level 2_NIGHT" as the next scene.
 */
using UnityEngine;

public class Level_1 : LEVEL {

	// Use this for initialization
	void Awake () {
		
		this.onAWAKE_GENERIC_INITIALISATIONS();
		
		APP.mGamestate.mCurrentLevelName = "Level 1";
	}
	
	void Start() {
		this.onSTART_GENERIC_INITIALISATIONS();
		
		INITIALISE_PROPERTIES();
	}
	
	// Update is called once per frame
	void Update () {
	}
	
	private void INITIALISE_PROPERTIES() {
		mNextLevelName = "Level 2_NIGHT";
		
		if ( LEVEL.mSun != null ) {
			// Rotate adds to the sun's scene rotation rather than replacing it.
			LEVEL.mSun.Rotate( new Vector3( 45f, 45f, 0f ), Space.World );
		}
		
		LEVEL.mLevelWindVector		= new Vector2( 0.2f, -1f );
		LEVEL.mInitCloudPlaneAltitudes = new float[4] { 400f, 150f, -80f, -150f };
		LEVEL.mCloudPlaneAltitudeProbability = 1f;
		
	}
}
