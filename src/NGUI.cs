/*
 * Finds the scene's NGUI root and its named menu panels in Awake, keeps them in static fields, and
 * gives other scripts static helpers to show and hide full-screen GUIs, lay out and fade message
 * boxes, and push stored or default settings into checkbox and slider controls. Awake binds slider
 * receivers and finds panels by child name. Start copies the stored settings into the controls,
 * and only afterwards does DEACTIVATE_CONTROLS hide every menu. mCurrentFullGUI holds the
 * full-screen GUI on show, and each toggle hides it before showing its own panel. Update fades and
 * destroys the current hint message once its display time has passed.
 */
using UnityEngine;
using System;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;

public class NGUI : MonoBehaviour
{
    /// <summary>
    /// Sort depth for gameplay hint boxes. SETUP_MESSAGEBOX draws the background at this depth and
    /// the label one above it, at 51.
    /// </summary>
    public const int DEPTH_GAMEPLAYHINT = 50;
    public static GameObject mNGUIMain;
    public static GameObject mMainPanel;
    public static float mNGUIWidth;   //The World equivalent of the NGUI screen width in NGUI units
    public static float mNGUIHeight;  //The World equivalent of the NGUI screen height in NGUI units

    /// <summary>
    /// The full-screen GUI now shown, or null. Each TOGGLE_ method hides it before showing its own
    /// panel and clears it when that panel closes, so the toggles keep only one of these panels up
    /// at a time.
    /// </summary>
    public static GameObject mCurrentFullGUI = null;
    public static GameObject mFinishScreen_OBJ;
    public static GameObject mMainMenu_OBJ;
    private static GameObject mMainMenuScreenBG_OBJ;
    private static GameObject mMainOptionsBG_OBJ;
    private static GameObject mMainOptions_OBJ;
    /// <summary>
    /// Option windows indexed by the MAINMENUOPTIONS_ constants 1 to 5. Slot 0 and slots 6 to 9 are
    /// never filled here and stay null; DEACTIVATE_CONTROLS and DEACTIVATE_WIDGET_HIERARCHY skip
    /// null entries.
    /// </summary>
    private static GameObject[] mMainMenuOptionWindows = new GameObject[10];

    public const int MAINMENUOPTIONS_GENERAL = 1;
    public const int MAINMENUOPTIONS_GRAPHICS = 2;
    public const int MAINMENUOPTIONS_DIFFICULTY = 3;
    public const int MAINMENUOPTIONS_AUDIO = 4;
    public const int MAINMENUOPTIONS_QUIT = 5;
    /// <summary>
    /// The open option window. It starts at General and keeps its value while the menu is closed;
    /// TOGGLE_MAINMENU_OPTIONS_WINDOW hides this window before it switches.
    /// </summary>
    private static int mCurrentMainMenuOptionIndex = MAINMENUOPTIONS_GENERAL;
    public const int FINISHOPTIONS_GENERAL = 1;
    public const int FINISHOPTIONS_GRAPHICS = 2;
    public const int FINISHOPTIONS_DIFFICULTY = 3;
    //GameplayHints
    private static Vector3 mWorkVector1;
    public static GameObject mTutorialHints_OBJ;
    /// <summary>
    /// Seconds a hint stays up before onUpdate_MESSAGE fades it. NOTIFY_NEW_MESSAGE adds this to
    /// Time.time to get mCurrentMessageRemovalTime.
    /// </summary>
    private static float mCurrentMessageDisplayDuration = 10f;
    public static GameObject mCurrentMessageObject;
    private static float mCurrentMessageRemovalTime;
    public static GameObject mPrototypeFinishGUI_OBJ;
    public static GameObject mStartMenuGUI_OBJ;

    void Awake()
    {
        // References must be found before INITIALISE_INTRINSIC_PROPERTIES reads the UIRoot on
        // mNGUIMain, and before Start sends settings through the slider receivers bound here.
        INITIALISE_GENERAL_OBJECT_REFERENCES();
        INITIALISE_INTRINSIC_PROPERTIES();
    }

    void Start()
    {
        // Settings are synced before the panels are hidden, because GetComponentsInChildren
        // without includeInactive skips inactive objects.
        SYNCH_SETTINGS_CONTROLS();
        DEACTIVATE_CONTROLS();
    }

    void Update()
    {
        onUpdate_MESSAGE();
    }

    void INITIALISE_GENERAL_OBJECT_REFERENCES()
    {
        // This is called ahead of the null check, so slider receivers are looked up again on every
        // Awake even when the statics below are already set.
        ASSIGN_CONTROL_CALLBACK_OBJECTS();
        // Statics outlive scene loads, so the search runs only while mNGUIMain is null. A
        // destroyed Unity object compares equal to null, which lets a reloaded scene search again.
        if (mNGUIMain == null)
        {
            mNGUIMain = GameObject.Find("/_APP/NGUI - MAIN");
            if (mNGUIMain != null)
            {
                // The result includes mNGUIMain itself and only active objects. Panels are matched
                // by exact name, and if two objects share a name the last one visited wins.
                Transform[] transformCollection = mNGUIMain.GetComponentsInChildren<Transform>();
                foreach (Transform t in transformCollection)
                {
                    if (t.name == "Main Panel") mMainPanel = t.gameObject;
                    if (t.name == "Tutorial Hints") mTutorialHints_OBJ = t.gameObject;
                    
                    if (t.name == "Main Menu") mMainMenu_OBJ = t.gameObject;
                    if (t.name == "Main Menu Screen BG") mMainMenuScreenBG_OBJ = t.gameObject;
                    if (t.name == "Main Options BG") mMainOptionsBG_OBJ = t.gameObject;
                    if (t.name == "Main Options") mMainOptions_OBJ = t.gameObject;
                    if (t.name == "General Options") mMainMenuOptionWindows[MAINMENUOPTIONS_GENERAL] = t.gameObject;
                    if (t.name == "Graphics Options") mMainMenuOptionWindows[MAINMENUOPTIONS_GRAPHICS] = t.gameObject;
                    if (t.name == "Difficulty Options") mMainMenuOptionWindows[MAINMENUOPTIONS_DIFFICULTY] = t.gameObject;
                    if (t.name == "Audio Options") mMainMenuOptionWindows[MAINMENUOPTIONS_AUDIO] = t.gameObject;
                    if (t.name == "Quit Confirm") mMainMenuOptionWindows[MAINMENUOPTIONS_QUIT] = t.gameObject;

                    if (t.name == "Finish Screen") mFinishScreen_OBJ = t.gameObject;

                    if (t.name == "Start Menu") mStartMenuGUI_OBJ = t.gameObject;

                    if (t.name == "Prototype Finish") mPrototypeFinishGUI_OBJ = t.gameObject;
                }
            }
            else
            {
                DU.MSG(" !! WRN: Could not find 'NGUI Main' Object: /NGUI - MAIN");
            }
        }
    }

    void INITIALISE_INTRINSIC_PROPERTIES()
    {
        // Needs mNGUIMain and its UIRoot to have been found.
        mNGUIHeight = mNGUIMain.GetComponent<UIRoot>().manualHeight;
        // Width follows the screen aspect ratio. With manualHeight 720 on a 1920 x 1080 screen,
        // 720 / 1080 * 1920 gives 1280 NGUI units.
        mNGUIWidth = mNGUIHeight / Screen.height * Screen.width;
    }

    void DEACTIVATE_CONTROLS()
    {
        if (mMainMenu_OBJ != null) mMainMenu_OBJ.SetActive(false);
        if (mFinishScreen_OBJ != null) mFinishScreen_OBJ.SetActive(false);
        if (mStartMenuGUI_OBJ != null) mStartMenuGUI_OBJ.SetActive(false);
        if (mPrototypeFinishGUI_OBJ != null) mPrototypeFinishGUI_OBJ.SetActive(false);
        foreach (GameObject mainMenuOptionWindow in mMainMenuOptionWindows)
        {
            if (mainMenuOptionWindow != null) mainMenuOptionWindow.SetActive(false);
        }

    }


    /// <summary>
    /// When the finish screen is hidden, this shows it with time paused and the cursor free. When
    /// it is showing, this hides it, resumes time and locks the cursor. If the object was never
    /// found, it only logs a warning.
    /// </summary>
    public static void TOGGLE_FINISH_SCREEN()
    {
        if (mFinishScreen_OBJ == null) { DU.MSG(" ! WRN: Finish Screen GUI Object Not found"); return; }
        
        if (!mFinishScreen_OBJ.activeInHierarchy)
        {
            Time.timeScale = 0.0f;
            if (mCurrentFullGUI != null)
            {
                // Hides whatever full-screen GUI was up and resets its buttons, so the two never
                // overlap.
                DEACTIVATE_WIDGET_HIERARCHY(mCurrentFullGUI);
            }
            mFinishScreen_OBJ.SetActive(true);
            Screen.lockCursor = false;
            mCurrentFullGUI = mFinishScreen_OBJ;
        }
        else
        {
            Time.timeScale = 1.0f;
            DEACTIVATE_WIDGET_HIERARCHY(mFinishScreen_OBJ);
            Screen.lockCursor = true;
            mCurrentFullGUI = null;
        }
    }

    /// <summary>
    /// Writes the text into the object's first UILabel, sizes its first UISlicedSprite to fit that
    /// text plus padding, and places the whole object. position x and y are fractions of mNGUIWidth
    /// and mNGUIHeight. messageOffset x and y shift the box by fractions of its own size. A
    /// negative opacity keeps the widgets' current alpha.
    /// </summary>
    public static void SETUP_MESSAGEBOX(GameObject GUIObject, string messageText, Vector3 position, int GUIDepth, Vector2 messageOffset, Vector3 fontScale, Vector2 padding, float opacity)
    {
        UILabel messageLabel = null;
        Transform messageTransform = null;
        UISlicedSprite messageBG = null;
        Transform messageBGTransform = null;
        Vector3 workVector = Vector3.zero;
        Color workColor;
        Transform[] widgetTransforms = GUIObject.GetComponentsInChildren<Transform>();
        foreach (Transform widgetTransform in widgetTransforms)
        {
            if (widgetTransform == GUIObject.transform) continue; //Ignore the GUI Object itself
            // Only the first UILabel and the first UISlicedSprite among the descendants are used;
            // later ones are left untouched.
            if (messageLabel == null && (messageLabel = widgetTransform.GetComponent<UILabel>()) != null) messageTransform = widgetTransform;
            if (messageBG == null && (messageBG = widgetTransform.GetComponent<UISlicedSprite>()) != null) messageBGTransform= widgetTransform;
        }

        // If either widget is missing, nothing changes, including the text and the position.
        if (messageTransform!=null && messageBGTransform!=null)
        {
            messageLabel.text = messageText;
            // The label sits one depth above the background so it is drawn over it.
            messageLabel.depth = GUIDepth + 1;
            if (opacity >= 0) 
            { 
                workColor = messageLabel.color; 
                workColor.a = opacity; 
                messageLabel.color = workColor; 
            }  //Set Label Alpha if one is given
            Vector2 textSize = messageLabel.font.CalculatePrintedSize(messageText, true, UIFont.SymbolStyle.None); //Calculate Native Size of the Message
                   

            messageTransform.localScale = fontScale; //Declare the font scale
                       
            messageBG.depth = GUIDepth;
            if (opacity >= 0) 
            { 
                workColor = messageBG.color; 
                workColor.a = opacity; 
                messageBG.color = workColor; 
            } //Set BG Alpha if one is given
            
            // The background is the printed text size, scaled like the label, plus padding on each
            // side. A 10 x 1 printed size with fontScale 32 and padding (30, 18) gives 320 + 60 =
            // 380 by 32 + 36 = 68.
            workVector.x = textSize.x * fontScale.x + 2f * padding.x;
            workVector.y = textSize.y * fontScale.y + 2f * padding.y;
            workVector.z = 1f;
            
            messageBGTransform.localScale = workVector;

            // With messageOffset (0.5, 0) and that 380 x 68 box, x is mNGUIWidth * position.x +
            // (190 - 190), so the box is centred on that point. y is mNGUIHeight * position.y -
            // (34 - 0), so the box is lowered by half its height.
            workVector.x = mNGUIWidth * position.x + (messageBGTransform.localScale.x / 2f - messageBGTransform.localScale.x * messageOffset.x);
            workVector.y = mNGUIHeight * position.y - (messageBGTransform.localScale.y / 2f - messageBGTransform.localScale.y * messageOffset.y);
            workVector.z = position.z;
            GUIObject.transform.localPosition = workVector;
        }
    }

    /// <summary>
    /// Coroutine that waits delayDuration seconds, then fades every widget in the group linearly
    /// from the first widget's alpha to destinationAlpha over transitionDuration seconds. Both the
    /// wait and Time.deltaTime follow Time.timeScale, so nothing advances while it is 0.
    /// </summary>
    public static IEnumerator TWEEN_NGUI_WIDGET_GROUP_ALPHA(UIWidget[] widgetGroup, float destinationAlpha, float transitionDuration, float delayDuration)
    {
        if (widgetGroup == null || widgetGroup.Length == 0) yield break;
        yield return new WaitForSeconds(delayDuration);
        bool alphaAchieved = false;
        // The start alpha comes only from the first widget. Every widget is then set to that same
        // value each frame, whatever it started at.
        float currentAlpha = widgetGroup[0].color.a;
        float alphaDiff = destinationAlpha - currentAlpha;
        while (!alphaAchieved)
        {
            // Each frame adds the elapsed share of the duration. Fading from 0 to 1 over 0.1 s
            // with 0.02 s frames adds 0.2 per frame and finishes in five frames.
            currentAlpha += Time.deltaTime / transitionDuration * alphaDiff;
            // Clamped so an overshoot snaps to the exact target; if the alpha is already at the
            // target, alphaDiff is 0 and the first test passes at once.
            if ((alphaDiff <= 0f && currentAlpha <= destinationAlpha) || (alphaDiff > 0f && currentAlpha >= destinationAlpha))
            {
                currentAlpha = destinationAlpha;
                alphaAchieved = true;
            }

            foreach (UIWidget widget in widgetGroup)
            {
                Color widgetColor = widget.color;
                widgetColor.a = currentAlpha;
                widget.color = widgetColor;
            }
            // Yielding a non-null value resumes the loop on the next frame.
            yield return true;
        }
    }

    /// <summary>
    /// Sets each control to the current value of the public static STGS field whose name equals the
    /// control's object name minus a fixed prefix.
    /// </summary>
    public static void SYNCH_SETTINGS_CONTROLS()
    {
        GameObject nguiMainObject = GameObject.Find("/_APP/NGUI - MAIN");

        UICheckbox[] checkboxCollection = nguiMainObject.GetComponentsInChildren<UICheckbox>();
        Dictionary<string, UICheckbox> checkboxes = new Dictionary<string, UICheckbox>();
        foreach (UICheckbox checkbox in checkboxCollection)
        {
            // Dropping the first six characters gives the setting key. A shorter name makes
            // Substring throw, and two checkboxes with the same key make Dictionary.Add throw.
            checkboxes.Add(checkbox.gameObject.name.Substring(6), checkbox);
        }

        UISlider[] sliderCollection = nguiMainObject.GetComponentsInChildren<UISlider>();
        Dictionary<string, UISlider> sliders = new Dictionary<string, UISlider>();
        foreach (UISlider slider in sliderCollection)
        {
            // Sliders strip a seven-character prefix instead.
            sliders.Add(slider.gameObject.name.Substring(7), slider);
        }
        Type appSettingsType = typeof(STGS);
        FieldInfo[] appSettingsFields = appSettingsType.GetFields(BindingFlags.Public | BindingFlags.Static);

        foreach (FieldInfo appSettingsField in appSettingsFields)
        {
            // Fields that match no control are ignored. A checkbox key wins over a slider key of
            // the same name.
            if (checkboxes.ContainsKey(appSettingsField.Name))
            {
                // A bool field prints as "True" or "False", so any other printed value leaves the
                // checkbox off.
                checkboxes[appSettingsField.Name].isChecked = appSettingsField.GetValue(null).ToString() == "True" ? true : false;
            }
            else if (sliders.ContainsKey(appSettingsField.Name))
            {
                sliders[appSettingsField.Name].sliderValue = (float.Parse(appSettingsField.GetValue(null).ToString()));
                // The value also goes to the slider's eventReceiver under its functionName, so the
                // receiver bound in ASSIGN_CONTROL_CALLBACK_OBJECTS applies it at once. With
                // DontRequireReceiver, a receiver that lacks the method ignores the message.
                sliders[appSettingsField.Name].eventReceiver.SendMessage(sliders[appSettingsField.Name].functionName, (float.Parse(appSettingsField.GetValue(null).ToString())), SendMessageOptions.DontRequireReceiver);
            }
        }
    }
    /// <summary>
    /// Matches controls the same way as SYNCH_SETTINGS_CONTROLS, but takes values from STGS_DEFAULT
    /// and touches only controls under controlsParent, so one window can be reset on its own.
    /// </summary>
    public static void SET_DEFAULT_SETTINGS(string settingsGroup, GameObject controlsParent)
    {
        UICheckbox[] checkboxCollection = controlsParent.GetComponentsInChildren<UICheckbox>();
        Dictionary<string, UICheckbox> checkboxes = new Dictionary<string, UICheckbox>();
        foreach (UICheckbox checkbox in checkboxCollection)
        {
            checkboxes.Add(checkbox.gameObject.name.Substring(6), checkbox);
        }

        UISlider[] sliderCollection = controlsParent.GetComponentsInChildren<UISlider>();
        Dictionary<string, UISlider> sliders = new Dictionary<string, UISlider>();
        foreach (UISlider slider in sliderCollection)
        {
            sliders.Add(slider.gameObject.name.Substring(7), slider);
        }

        Type appSettingsType = typeof(STGS_DEFAULT);
        FieldInfo[] appSettingFields = appSettingsType.GetFields(BindingFlags.Public | BindingFlags.Static);

        foreach (FieldInfo appSettingField in appSettingFields)
        {
            if (checkboxes.ContainsKey(appSettingField.Name))
            {
                checkboxes[appSettingField.Name].isChecked = appSettingField.GetValue(null).ToString() == "True" ? true : false;
            }
            else if (sliders.ContainsKey(appSettingField.Name))
            {
                sliders[appSettingField.Name].sliderValue = (float.Parse(appSettingField.GetValue(null).ToString()));
                sliders[appSettingField.Name].eventReceiver.SendMessage(sliders[appSettingField.Name].functionName, (float.Parse(appSettingField.GetValue(null).ToString())), SendMessageOptions.DontRequireReceiver);
            }
        }
    }

    /// <summary>
    /// Points the four volume sliders at the SOUND object and the MovementTrail slider at the
    /// _LEVEL object, so their changes and the SYNCH_SETTINGS_CONTROLS messages reach those
    /// objects.
    /// </summary>
    public static void ASSIGN_CONTROL_CALLBACK_OBJECTS()
    {
        GameObject nguiMainObject = GameObject.Find("/_APP/NGUI - MAIN");
        if (nguiMainObject == null) { DU.MSGLOG(" !! COULD NOT FIND : 'NGUI - MAIN' Object", -50f); return; }
        GameObject soundObject = GameObject.Find("/_APP/SOUND");
        // A missing SOUND or _LEVEL object is only logged; the matching sliders keep whatever
        // receiver they had.
        if (soundObject == null) { DU.MSGLOG(" !! COULD NOT FIND : 'SOUND' Object", -5f); }
        GameObject levelObject = GameObject.Find("/_LEVEL");
        if (levelObject == null) { DU.MSGLOG(" !! COULD NOT FIND : '_LEVEL' Object", -5f); }

        // includeInactive is true, so sliders in hidden option windows are bound as well.
        UISlider[] sliderCollection = nguiMainObject.GetComponentsInChildren<UISlider>(true);
        foreach (UISlider slider in sliderCollection)
        {
            // Uses the same seven-character prefix as the settings methods; names not listed are
            // left alone.
            switch (slider.gameObject.name.Substring(7))
            {
                case "VolumeMaster":
                case "VolumeAmbience":
                case "VolumeMusic":
                case "VolumeSFX":
                    if (soundObject != null) slider.eventReceiver = soundObject;
                    break;
                case "MovementTrail":
                    if (levelObject != null) slider.eventReceiver = levelObject;
                    break;
            }
            
        }
    }

    /// <summary>
    /// When the menu is closed, this opens it with time stopped, the cursor free and the General
    /// window showing. When it is open, this closes it, resumes time, locks the cursor and saves
    /// settings. All four menu panel references must have been found in Awake.
    /// </summary>
    public static void TOGGLE_MAIN_MENU()
    {
        if (!mMainMenu_OBJ.activeInHierarchy)
        {
            Time.timeScale = 0.0f;
            Screen.lockCursor = false;
            if (mCurrentFullGUI != null)
            {
                DEACTIVATE_WIDGET_HIERARCHY(mCurrentFullGUI);
            }
            mMainMenu_OBJ.SetActive(true);
            mMainMenuScreenBG_OBJ.SetActive(true);
            mMainOptionsBG_OBJ.SetActive(true);
            mMainOptions_OBJ.SetActive(true);
            // This call comes after the menu is active because the option toggle returns early
            // while the menu is hidden. Each opening lands on General.
            TOGGLE_MAINMENU_OPTIONS_WINDOW(MAINMENUOPTIONS_GENERAL);
            mCurrentFullGUI = mMainMenu_OBJ;
        }
        else
        {
            Time.timeScale = 1.0f;
            Screen.lockCursor = true;
            DEACTIVATE_WIDGET_HIERARCHY(mMainMenu_OBJ);
            mCurrentFullGUI = null;
            FILE.SAVE_SETTINGS();    //settings are saved whenever the mainmenu is closed
        }
    }
    public static void TOGGLE_MAINMENU_OPTIONS_WINDOW(int mainMenuOptionIndex)
    {
        // Does nothing while the menu is hidden. With General (1) open, a request for Audio (4)
        // hides window 1, records 4 and shows window 4; asking for 4 again then returns at the
        // next check.
        if (!mMainMenu_OBJ.activeInHierarchy) return;
        if (mainMenuOptionIndex == mCurrentMainMenuOptionIndex && mMainMenuOptionWindows[mainMenuOptionIndex] != null && mMainMenuOptionWindows[mainMenuOptionIndex].activeInHierarchy) return;
        // The previous window is hidden through DEACTIVATE_WIDGET_HIERARCHY so that its buttons
        // are reset too.
        DEACTIVATE_WIDGET_HIERARCHY(mMainMenuOptionWindows[mCurrentMainMenuOptionIndex]);
        mCurrentMainMenuOptionIndex = mainMenuOptionIndex;
        if (mMainMenuOptionWindows[mainMenuOptionIndex] != null && !mMainMenuOptionWindows[mainMenuOptionIndex].activeInHierarchy) mMainMenuOptionWindows[mainMenuOptionIndex].SetActive(true);
    }

    /// <summary>
    /// Hides a panel and restores every RevertAppearance button under it to its recorded look, so
    /// hover or press effects are gone when the panel next opens. A null panel is ignored.
    /// </summary>
    public static void DEACTIVATE_WIDGET_HIERARCHY(GameObject widgetGroupParent)
    {
        if (widgetGroupParent == null) return;
        // Collected before SetActive(false), because GetComponentsInChildren skips inactive
        // objects and would find nothing afterwards.
        RevertAppearance[] widgetRevertScripts = widgetGroupParent.GetComponentsInChildren<RevertAppearance>();
        widgetGroupParent.SetActive(false);
        foreach (RevertAppearance widgetRevertScript in widgetRevertScripts)
        {
            widgetRevertScript.REVERT_APPEARANCE();
        }
    }

    /// <summary>
    /// Makes the new hint the current message, due for removal mCurrentMessageDisplayDuration
    /// seconds from now. A previous message still in its display time fades out over 0.3 s and is
    /// destroyed 0.8 s later. That fade runs on caller, so it stops if caller's GameObject is
    /// destroyed or deactivated first.
    /// </summary>
    public static void NOTIFY_NEW_MESSAGE(MonoBehaviour caller, GameObject newMessageObject)
    {
        if (mCurrentMessageObject != null && Time.time < mCurrentMessageRemovalTime)
        {
            float transitionDuration = 0.3f;
            caller.StartCoroutine(TWEEN_NGUI_WIDGET_GROUP_ALPHA(mCurrentMessageObject.GetComponentsInChildren<UIWidget>(), 0f, transitionDuration, 0f));	//Tween out the currently displayed message hint
            UnityEngine.Object.Destroy(mCurrentMessageObject, transitionDuration + 0.5f);	//Remove the previous tutorial hint after the fading out transition
        }
        mCurrentMessageObject=newMessageObject;
        mCurrentMessageRemovalTime = Time.time + mCurrentMessageDisplayDuration;
    }

    void onUpdate_MESSAGE()
    {
        // Fires once per expiry: clearing mCurrentMessageObject stops the check repeating. The 0.8
        // s destroy delay outlasts the 0.3 s fade.
        if (mCurrentMessageObject!=null && Time.time >= mCurrentMessageRemovalTime)
        {
            //Start Tweening out the message
            float transitionDuration = 0.3f;
            StartCoroutine(TWEEN_NGUI_WIDGET_GROUP_ALPHA(mCurrentMessageObject.GetComponentsInChildren<UIWidget>(), 0f, transitionDuration, 0f));	//Tween out the currently displayed message hint
            UnityEngine.Object.Destroy(mCurrentMessageObject, transitionDuration + 0.5f);	//Remove the previous tutorial hint after the fading out transition
            mCurrentMessageObject = null;
        }
    }

    /// <summary>
    /// Follows the TOGGLE_FINISH_SCREEN pattern, but Time.timeScale is 1 in both branches, so play
    /// continues while this panel is shown.
    /// </summary>
    public static void TOGGLE_PROTOTYPEFINISH_GUI()
    {
        if (mPrototypeFinishGUI_OBJ == null) { DU.MSG(" ! WRN: Prototype Finish GUI Object Not found"); return; }

        if (!mPrototypeFinishGUI_OBJ.activeInHierarchy)
        {
            Time.timeScale = 1.0f;
            if (mCurrentFullGUI != null)
            {
                DEACTIVATE_WIDGET_HIERARCHY(mCurrentFullGUI);
            }
            mPrototypeFinishGUI_OBJ.SetActive(true);
            Screen.lockCursor = false;
            mCurrentFullGUI = mPrototypeFinishGUI_OBJ;
        }
        else
        {
            Time.timeScale = 1.0f;
            DEACTIVATE_WIDGET_HIERARCHY(mPrototypeFinishGUI_OBJ);
            Screen.lockCursor = true;
            mCurrentFullGUI = null;
        }
    }

    /// <summary>
    /// Shows or hides the start menu with time running either way, freeing the cursor while it is
    /// shown.
    /// </summary>
    public static void TOGGLE_START_SCREEN()
    {
        if (mStartMenuGUI_OBJ == null) { DU.MSG(" ! WRN: Start Menu GUI Object Not found"); return; }

        if (!mStartMenuGUI_OBJ.activeInHierarchy)
        {
            Time.timeScale = 1.0f;
            if (mCurrentFullGUI != null)
            {
                DEACTIVATE_WIDGET_HIERARCHY(mCurrentFullGUI);
            }
            mStartMenuGUI_OBJ.SetActive(true);
            Screen.lockCursor = false;
            mCurrentFullGUI = mStartMenuGUI_OBJ;
        }
        else
        {
            Time.timeScale = 1.0f;
            DEACTIVATE_WIDGET_HIERARCHY(mStartMenuGUI_OBJ);
            Screen.lockCursor = true;
            mCurrentFullGUI = null;
        }
    }


}
