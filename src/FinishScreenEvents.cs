using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// Button handler for the finish screen; the action comes from the object's name in the form
/// "type:target".
/// </summary>
public class FinishScreenEvents : MonoBehaviour {
	
	
	// >> Script Global Property Declarations <<
	static Dictionary<string, int> MenuEventHandlers;
	
	// Class references
	string mControlType = "";
	string mTargetID = "";
	
	// =============================================================
	//                   START OF CLASS
	// =============================================================
	
	// === PUBLIC FUNCTIONS
	void Start () {
		
		// Names without a colon leave mTargetID empty, and OnClick then ignores the control.
		if ( gameObject.name.Contains( ":" ) ) {
			// Find the particular control
			string[] compData = gameObject.name.Split(new char[]{ ':' });
			mControlType = compData[0];
			// Only the first two parts are used; any further colon-separated text is ignored.
			mTargetID = compData[1];
			
			
			if ( mControlType == "" ) { mControlType = ""; }
		}
		
	}
	
	
	
	
	// === DELEGATE EVENT HANDLERS
	
	void OnClick ( ) {
		
		// Do not process if the target ID is not defined
		if ( mTargetID == "" || NGUI.mCurrentFullGUI == null || !NGUI.mCurrentFullGUI.activeInHierarchy ) { return; }
		
		// Pass the target through to the handling switch
		switch ( mTargetID ) {
			// Restores time scale and cursor lock before loading, since the menu may have paused
			// the game.
			case "Continue":
				
				// Timescale to normal
				Time.timeScale = 1f;
				
				// Lock cursor
				Screen.lockCursor = true;
				
				// Load next level
				Application.LoadLevel( LEVEL.mLevel.mNextLevelName );
				
				// Close GUI
				if ( NGUI.mCurrentFullGUI != null ) {
					// The GUI reference is cleared so later clicks return at the guard at the
					// top.
					NGUI.DEACTIVATE_WIDGET_HIERARCHY( NGUI.mCurrentFullGUI );
					NGUI.mCurrentFullGUI = null;
				}
				break;
				
		}
	}
	
	
	/// <summary>
	/// Toggle handler for controls that are only active while the main menu is shown.
	/// </summary>
	void OnActivate ( bool isActive) {
		
		// Do not process if the target ID is not defined
		if ( mTargetID == "" ||
			!NGUI.mMainMenu_OBJ.activeInHierarchy ) {
			return;
		}
	}
	
}
