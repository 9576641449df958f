/*
 * Makes two named child layers of the sun pulse and spin: each frame their material alpha moves
 * linearly, bouncing between 0 and 1, while they rotate about local Y. Start finds the children
 * first, then reads each one's starting colour, so the alpha begins from the material's own value.
 */
using UnityEngine;

public class Sun : MonoBehaviour 
{
    GameObject mSunLayer2;
    GameObject mSunCross1;
	Color mSunCross1Color;
	Color mSunLayer2Color;
	float mSunCross1RotationSpeed = 2f;
	/// <summary>
	/// Alpha change per second; the cross takes 10 seconds to go from 0 to 1, layer 2 takes 5.
	/// </summary>
	float mSunCross1AlphaTransition = 0.1f;
	float mSunLayer2AlphaTransition = 0.2f;
	float mSunLayer2RotationSpeed = 3f;
	
	void Start()
	{
        INITIALISE_CHILD_OBJECT_REFERENCES();
		INITIALISE_PROPERTIES();
	}
	
    void Update()
    {
        // SUN LAYER 2
        if (mSunLayer2 != null) 
        {
            // The sign flips only when alpha is past a bound and still moving outward, so alpha
            // may overshoot 0 or 1 by one frame's step before turning.
            if (((mSunLayer2Color.a >= 1f) && (mSunLayer2AlphaTransition > 0f)) || ((mSunLayer2Color.a <= 0f) && (mSunLayer2AlphaTransition < 0f))) mSunLayer2AlphaTransition *= -1f;	// REVERSE
            mSunLayer2Color.a += (mSunLayer2AlphaTransition * Time.deltaTime);
            mSunLayer2.renderer.materials[0].SetColor("_Color", mSunLayer2Color);
            // Rotate takes degrees, so layer 2 turns 3 degrees per second.
            mSunLayer2.transform.Rotate(0f, (Time.deltaTime * mSunLayer2RotationSpeed), 0f);
        }
        
        // SUN CROSS 1
        if (mSunCross1 != null) 
        {
            if (((mSunCross1Color.a >= 1f) && (mSunCross1AlphaTransition > 0f)) || ((mSunCross1Color.a <= 0f) && (mSunCross1AlphaTransition < 0f))) mSunCross1AlphaTransition *= -1f;	// REVERSE
            mSunCross1Color.a += (mSunCross1AlphaTransition * Time.deltaTime);
            mSunCross1.renderer.materials[0].SetColor("_Color", mSunCross1Color);
            mSunCross1.transform.Rotate(0f, (Time.deltaTime * mSunCross1RotationSpeed), 0f);
        }
    }
	
	void INITIALISE_PROPERTIES()
	{
        if (mSunLayer2 != null) mSunLayer2Color = mSunLayer2.renderer.materials[0].GetColor("_Color");
        if (mSunCross1 != null) mSunCross1Color = mSunCross1.renderer.materials[0].GetColor("_Color");
	}
	
    void INITIALISE_CHILD_OBJECT_REFERENCES()
    {
        Transform[] children = GetComponentsInChildren<Transform>();
        foreach (Transform child in children)
        {
            if (child.name == "sun_layer_2") mSunLayer2 = child.gameObject;
            if (child.name == "sun_cross_1") mSunCross1 = child.gameObject;
        }
    }
}
