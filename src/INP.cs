/*
 * Polls the mouse and keys each frame and publishes the results in static fields for other code to
 * read. A click relocks the cursor only while none of the NGUI menu objects is active, escape
 * toggles the main menu, and tab and left alt record press and release times.
 */
using UnityEngine;


public class INP : MonoBehaviour
{

	//=========================
	
	//++PUBLIC
	public static float 			mKeyDownTime_RESPAWN=-2;
	/// <summary>
	/// Down times start below up times, so both keys count as released before the first press.
	/// </summary>
	public static float 			mKeyUpTime_RESPAWN=-1;
	public static float 			mKeyDownTime_DIRECTED_LANDING=-2;
	public static float 			mKeyUpTime_DIRECTED_LANDING=-1;
	public static bool 				mKeyActive_DIRECTED_LANDING = false;


	//=========================

	private void Update()
	{
		//===============
		// MOUSE
		//===============
		
		if(!Screen.lockCursor)
		{
			// The Fire1 axis counts as pressed above 0.5, and the left mouse button works on its
			// own.
			if(Input.GetAxis("Fire1")>0.5f || Input.GetMouseButton(0))
			{
				
				bool zAllowLockScreen= true;
				
				if(NGUI.mMainMenu_OBJ									!=null && NGUI.mMainMenu_OBJ.activeInHierarchy)
					zAllowLockScreen= false;
				
				
				if(NGUI.mFinishScreen_OBJ								!=null && NGUI.mFinishScreen_OBJ.activeInHierarchy)
					zAllowLockScreen= false;
				
				
				if(NGUI.mStartMenuGUI_OBJ								!=null && NGUI.mStartMenuGUI_OBJ.activeInHierarchy)
					zAllowLockScreen= false;
				
				
				if(NGUI.mPrototypeFinishGUI_OBJ							!=null && NGUI.mPrototypeFinishGUI_OBJ.activeInHierarchy)
					zAllowLockScreen= false;
				
				
				Screen.lockCursor = zAllowLockScreen;
				
			}
		}
	 	
		//===============
		//-KEY-  
		//===============
		if (Input.GetKeyDown("escape"))
		{
			NGUI.TOGGLE_MAIN_MENU();
		}

		if (Input.GetKeyDown("tab"))
		{
		    mKeyDownTime_RESPAWN = Time.time;
		}
		else if (Input.GetKeyUp("tab"))
		{
		    mKeyUpTime_RESPAWN = Time.time;
		}


		if (Input.GetKeyDown("left alt"))
		{
		    mKeyDownTime_DIRECTED_LANDING = Time.time;
		}
		else if (Input.GetKeyUp("left alt"))
		{
		    mKeyUpTime_DIRECTED_LANDING = Time.time;
		}

		// For example, alt pressed at 5.0 after an earlier release at 3.0 gives true; releasing at
		// 5.4 makes the up time later, giving false.
		mKeyActive_DIRECTED_LANDING = mKeyDownTime_DIRECTED_LANDING>mKeyUpTime_DIRECTED_LANDING;
	}
	
}
