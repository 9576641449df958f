using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// Prototype finish screen handler; Play goes to the next level and Exit quits.
/// </summary>
public class PrototypeFinishEvents : MonoBehaviour {
	
	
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
			mTargetID = compData[1];
			
			
			if ( mControlType == "" ) { mControlType = ""; }
		}
		
	}
	
	
	
	
	// === DELEGATE EVENT HANDLERS
	
	void OnClick ( ) {
		
		// Do not process if the target ID is not defined
		if ( mTargetID == "" || !NGUI.mCurrentFullGUI.activeInHierarchy ) { return; }
		
		// Pass the target through to the handling switch
		switch ( mTargetID ) {
			// Restores time scale and cursor lock before loading the level named by the current
			// level controller.
			case "Play":
				
				// Timescale to normal
				Time.timeScale = 1f;
				
				// Lock cursor
				Screen.lockCursor = true;
				
				// Load next level
				Application.LoadLevel( LEVEL.mLevel.mNextLevelName );
				
				// Close GUI
				if ( NGUI.mCurrentFullGUI != null ) {
					// The GUI reference is cleared so later clicks fail the guard at the top.
					NGUI.DEACTIVATE_WIDGET_HIERARCHY( NGUI.mCurrentFullGUI );
					NGUI.mCurrentFullGUI = null;
				}
				break;
				
			case "Exit":
				// Settings are saved before quitting so option changes persist.
				FILE.SAVE_SETTINGS();
				APP.QUIT();
				break;
				
		}
	}
	
	
	/// <summary>
	/// Only checks that the target is set and the prototype finish GUI is active; no toggles are
	/// handled.
	/// </summary>
	void OnActivate ( bool isActive) {
		
		// Do not process if the target ID is not defined
		if ( mTargetID == "" ||
			!NGUI.mPrototypeFinishGUI_OBJ.activeInHierarchy ) {
			return;
		}
	}
	
}
