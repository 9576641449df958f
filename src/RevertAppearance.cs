/*
 * Start records a button's initial scale, position and tween-target colour. REVERT_APPEARANCE
 * restores them and disables the scale, position and colour tweens.
 * NGUI.DEACTIVATE_WIDGET_HIERARCHY calls it whenever it hides the panel above.
 */
using UnityEngine;

public class RevertAppearance : MonoBehaviour {
    private UIWidget mUIButtonColorWidget = null;
    private Vector3 mInitScale;
    private Vector3 mInitPosition;
    private Color mInitColor;

	// Use this for initialization
	void Start ()
    {
        mInitScale = transform.localScale;
        mInitPosition = transform.localPosition;
        // Expects a UIButtonColor on the same object. The colour is tracked only when its
        // tweenTarget has a UIWidget.
        if (GetComponent<UIButtonColor>().tweenTarget != null) mUIButtonColorWidget = GetComponent<UIButtonColor>().tweenTarget.GetComponent<UIWidget>();
        if (mUIButtonColorWidget != null) mInitColor = mUIButtonColorWidget.color;
	}

    public void REVERT_APPEARANCE()
    {
        transform.localScale = mInitScale;
        transform.localPosition = mInitPosition;
        if (mUIButtonColorWidget != null) mUIButtonColorWidget.color = mInitColor;
        if (GetComponent<TweenScale>()!=null) GetComponent<TweenScale>().enabled = false;
        if (GetComponent<TweenPosition>()!=null) GetComponent<TweenPosition>().enabled = false;
        if (GetComponent<UIButtonColor>().tweenTarget != null && GetComponent<UIButtonColor>().tweenTarget.GetComponent<TweenColor>()!=null) GetComponent<UIButtonColor>().tweenTarget.GetComponent<TweenColor>().enabled = false;
    }
}
