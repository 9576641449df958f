/*
 * Sizes the jump boost effect at start from the dais's force setting. Two named children are found
 * first, so the dais and effect references exist before the material values are set from the
 * dais's ColliderProperties force magnitude.
 */
using UnityEngine;

[RequireComponent( typeof( ColliderProperties ) )]
[RequireComponent( typeof( GeometryDeformationEffect ) )]
public class Jumppad : MonoBehaviour
{
	private GameObject mJumppadDais = null;
	
	private ColliderProperties mJumppadColliderProperties = null;

	private GameObject mJumpBoostMagnitudeEffect = null;
	
	private void Start()
	{
		INITIALISE_CHILD_OBJECT_REFERENCES();
		INITIALISE_PROPERTIES();
	}
	
	private void INITIALISE_PROPERTIES()
	{
		mJumppadColliderProperties = mJumppadDais.GetComponent<ColliderProperties>();
		
		if(mJumppadColliderProperties != null && mJumpBoostMagnitudeEffect != null && mJumpBoostMagnitudeEffect.renderer.materials.Length > 0) {
		float lJumppadMagnitude = mJumppadColliderProperties.mResponsiveForceMagnitude / 50.0f;
		// Example: a force magnitude of 250 gives 5, and 5^1.5 * 0.75 / 25 is about 0.335, so
		// _Speed gets about 1.68; large forces are capped at opacity 1.
		float lMagnitudeMaterialOpacity = Mathf.Min( Mathf.Pow( lJumppadMagnitude, 1.5f ) * 0.75f / 25.0f, 1.0f ); // - 0.75f is the preferred max effect intensity at lJumppadMagnitude 25.0f
		
		mJumpBoostMagnitudeEffect.renderer.materials[0].SetFloat("_Opacity", lMagnitudeMaterialOpacity);
		mJumpBoostMagnitudeEffect.renderer.materials[0].SetFloat("_Speed", lMagnitudeMaterialOpacity * 5.0f);
		}
	}
	
	private void INITIALISE_CHILD_OBJECT_REFERENCES()
	{
		// - Setup references to child nodes
		Transform[] lContainedTransformsArray = GetComponentsInChildren<Transform>();

		// The search includes this object itself, and a later child with a matching name replaces
		// an earlier match.
		foreach( Transform lTransform in lContainedTransformsArray )
		{
			if( lTransform.name == "jumppad_dais" )
			mJumppadDais = lTransform.gameObject;
			
			if( lTransform.name == "jumppad_active_surface2" )
			mJumpBoostMagnitudeEffect = lTransform.gameObject;
		}
	}
	
}
