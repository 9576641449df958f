/*
 * Handles clicks on start menu buttons named type:target and acts on the target: Play resumes time
 * and loads the next level, Settings opens the main menu, and Exit saves settings and quits.
 */
using UnityEngine;

public class StartMenuEvents : MonoBehaviour {
    private string mControlType = string.Empty;
    private string mTargetID = string.Empty;

    void Start()
    {
        if (name.Contains(":"))
        {
            // Only the first two ':'-separated parts are used. A name without ':' leaves the
            // target empty, so its clicks are ignored.
            string[] objectName = name.Split(':');
            mControlType = objectName[0];
            mTargetID = objectName[1];
            if (mControlType == string.Empty)
            {
                mControlType = string.Empty;
            }
        }
    }

    void OnClick()
    {
        // Clicks also do nothing while the tracked full-screen GUI is hidden.
        if (mTargetID == string.Empty || !NGUI.mCurrentFullGUI.activeInHierarchy)
            return;
            
            switch (mTargetID)
            {
                case "Play":
                    Time.timeScale = 1f;
                    Screen.lockCursor = true;
                    Application.LoadLevel(LEVEL.mLevel.mNextLevelName); 
                    if (NGUI.mCurrentFullGUI != null)
                    {
                        NGUI.DEACTIVATE_WIDGET_HIERARCHY(NGUI.mCurrentFullGUI); NGUI.mCurrentFullGUI = null;
                    }
                    break;
                case "Settings":
                    Time.timeScale = 0f;
                    // TOGGLE_MAIN_MENU hides the start menu, as the current full-screen GUI,
                    // before showing the menu.
                    NGUI.TOGGLE_MAIN_MENU();
                    break;
                case "Exit":
                    FILE.SAVE_SETTINGS();
                    APP.QUIT();
                    break;
        }
    }

    void OnActivate(bool isActive)
    {
        if (mTargetID == string.Empty || !NGUI.mStartMenuGUI_OBJ.activeInHierarchy)
            return;
    }
}
