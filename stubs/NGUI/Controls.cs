// Stand-in for NGUI's UICheckbox and UISlider: a change is sent on as NGUI sends it.
using UnityEngine;

public class UICheckbox : MonoBehaviour
{
	bool mChecked = true;
	// A change sends OnActivate(bool) to the checkbox's own object.
	public bool isChecked
	{
		get { return mChecked; }
		set { if (mChecked == value) return; mChecked = value; SendMessage("OnActivate", value, SendMessageOptions.DontRequireReceiver); }
	}
}

public class UISlider : MonoBehaviour
{
	public GameObject eventReceiver;
	public string functionName = "OnSliderChange";
	float mValue = 1f;
	// A change sends functionName(value) to eventReceiver.
	public float sliderValue
	{
		get { return mValue; }
		set
		{
			value = Mathf.Clamp01(value);
			if (mValue == value) return;
			mValue = value;
			if (eventReceiver != null && !string.IsNullOrEmpty(functionName)) eventReceiver.SendMessage(functionName, value, SendMessageOptions.DontRequireReceiver);
		}
	}
}
