using UnityEngine;
using System.IO;

public class APP : MonoBehaviour
{
	private void Awake()
	{
		Screen.lockCursor = true;
		// Kept across level loads so OnLevelWasLoaded below records each new level name.
		DontDestroyOnLoad (gameObject);
		Time.timeScale = 1.0f; // If this is paused, all is paused, including GUI navigation - unless special arrangement is made.
		
		//===================
		//->> SAVE / LOAD - STATE ( TRIGGERED BY PREVIOUS LEVEL CALLING )
		//====================

		INITIALISE_SETTINGS();


		//===================
		//->> CHECK FOR SAVED GAMESTATE
		//====================
		
		if (FILE.LOAD_GAME_STATE() && mGamestate.mCurrentWaypointName != string.Empty) 
		{
		}

	} // End of functon.

	private void Update()
	{
	}

	//-------------------------
	
	private void OnLevelWasLoaded()
	{
		// Path.GetFileName drops any folder part of the level name.
		mGamestate.mCurrentLevelName = Path.GetFileName(Application.loadedLevelName);
		DU.MSG(" -- mGamestate.mCurrentLevelName" + mGamestate.mCurrentLevelName);
	}



	//++PUBLIC
	public static Gamestate mGamestate = new Gamestate();	

	//--------------------------------
	
	public static void QUIT() {

		// Only settings are written here; the game state is not saved on quit.
		FILE.SAVE_SETTINGS();
		Application.Quit();
	}

	//=============================
	// INITIALISATION 
	//=============================
	void INITIALISE_SETTINGS()
	{
		
		FILE.LOAD_SETTINGS();
		
		LZN.SET_LOCALIZATION();
		
	}
	
}
