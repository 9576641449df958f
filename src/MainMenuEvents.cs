using UnityEngine;
using System.Collections.Generic;



/// <summary>
/// Main menu handler; buttons act on the target taken from their "type:target" object name.
/// </summary>
public class MainMenuEvents : MonoBehaviour {
	
	
	// >> Script Global Property Declarations <<
	static Dictionary<string, int> OptionsMenuButtons;
	static Dictionary<string, int> SelectorDirections;
		
	// Class references
	string mControlType = "";
	string mTargetID = "";
	
	// =============================================================
	//                   START OF CLASS
	// =============================================================
	
	// === PUBLIC FUNCTIONS
	void Start () {
		
		// Names without a colon leave mTargetID empty, so both handlers ignore the control.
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
		if ( mTargetID == "" || !NGUI.mMainMenu_OBJ.activeInHierarchy ) { return; }
		
		// Pass the target through to the handling switch
		switch ( mTargetID ) {
			
			case "Resume":
				// In the start menu scene, Resume returns to the start screen instead of closing
				// the in-game menu.
				if ( APP.mGamestate.mCurrentLevelName != "Start Menu" ) {
					NGUI.TOGGLE_MAIN_MENU();
				}
				else { NGUI.TOGGLE_START_SCREEN(); }
				break;
				
			case "General":
				NGUI.TOGGLE_MAINMENU_OPTIONS_WINDOW( (int)STATUS.OPTIONS_GENERAL );
				break;
				
			case "Graphics":
				NGUI.TOGGLE_MAINMENU_OPTIONS_WINDOW( (int)STATUS.OPTIONS_GRAPHICS );
				break;
				
			case "Difficulty":
				NGUI.TOGGLE_MAINMENU_OPTIONS_WINDOW( (int)STATUS.OPTIONS_DIFFICULTY );
				break;
				
			case "Audio":
				NGUI.TOGGLE_MAINMENU_OPTIONS_WINDOW( (int)STATUS.OPTIONS_AUDIO );
				break;
				
			case "QUIT":
				NGUI.TOGGLE_MAINMENU_OPTIONS_WINDOW( (int)STATUS.QUIT_SCREEN );
				break;
				
			case "CancelQuit":
				// Cancelling the quit goes back to the General options window.
				NGUI.TOGGLE_MAINMENU_OPTIONS_WINDOW( (int)STATUS.OPTIONS_GENERAL );
				break;
				
			case "QuitConfirmed":
				// Settings are saved before quitting so option changes persist.
				FILE.SAVE_SETTINGS();
				APP.QUIT();
				break;
				
			case "DefaultAudio":
			case "DefaultGraphics":
			case "DefaultDifficulty":
			case "DefaultGeneral":
				// Uses the grandparent object as the options panel; the button must stay two
				// levels below it.
				NGUI.SET_DEFAULT_SETTINGS( mTargetID, gameObject.transform.parent.parent.gameObject );
				break;
				
				
		}
	}
	
	
	
	/// <summary>
	/// Writes checkbox states straight to settings; they are persisted on quit through
	/// FILE.SAVE_SETTINGS.
	/// </summary>
	void OnActivate ( bool isActive) {
		
		// Do not process if the target ID is not defined
		if ( mTargetID == "" ||
			!NGUI.mMainMenu_OBJ.activeInHierarchy ) {
			return;
		}
		
		// Pass the target through to the handling switch
		switch ( mTargetID )
		{
			case "GameplayHints":
				STGS.GameplayHints = isActive;
				break;
				
			case "ReticleDisplay":
				STGS.ReticleDisplay = isActive;
				break;
				
			case "CRFDirectionAssist":
				STGS.CRFDirectionAssist = isActive;
				break;
		}
	}
	
}
