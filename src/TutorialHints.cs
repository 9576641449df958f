/*
 * Shows a gameplay hint when a collider enters this trigger. This happens only if
 * STGS.GameplayHints is on and the object name has the form text#N with N above 0, and N indexes
 * LZN.mGamePlayHints.
 */
using UnityEngine;

public class TutorialHints : MonoBehaviour {

    void Start()
    {

    }

    void OnTriggerEnter(Collider triggeringCollider)
    {
        int hintIndex = 0;
        if (STGS.GameplayHints && name.Contains("#"))
        {
            hintIndex = int.Parse(name.Split('#')[1]);
            if (hintIndex > 0)
            {
                // Every entry spawns a new box at (0.5, 0.9) of the NGUI screen size that keeps
                // the prefab's starting alpha. It then fades to 1 over 0.1 s and is passed to
                // NGUI, which fades out the previous hint.
                GameObject gameplayHint = NGUITools.AddChild(NGUI.mTutorialHints_OBJ, RES.mHintMessageBox_PFB);
                NGUI.SETUP_MESSAGEBOX(
                                        gameplayHint,
                                        LZN.mGamePlayHints[hintIndex],
                                        new Vector3(0.5f, 0.9f, 0f),
                                        NGUI.DEPTH_GAMEPLAYHINT,
                                        new Vector2(0.5f, 0f),
                                        new Vector3(32, 32, 1),
                                        new Vector2(30, 18),
                                        -1
                                     );
                StartCoroutine(NGUI.TWEEN_NGUI_WIDGET_GROUP_ALPHA(gameplayHint.GetComponentsInChildren<UIWidget>(), 1f, 0.1f, 0f));
                NGUI.NOTIFY_NEW_MESSAGE(this, gameplayHint);
            }
        }
    }
}
