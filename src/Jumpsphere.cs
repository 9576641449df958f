/*
 * Sets the magnitude particles' emission rate at start from the active surface's
 * ColliderProperties. Named children are looked up before the rate is computed, since the
 * computation reads the surface reference.
 */
using UnityEngine;

[RequireComponent( typeof( ColliderProperties ) )]
[RequireComponent( typeof( GeometryDeformationEffect ) )]
public class Jumpsphere : MonoBehaviour
{
	private GameObject mJumpsphereSurface = null;
	private ColliderProperties mJumpsphereColliderProperties = null;
	private ParticleSystem mJumpsphereMagnitudeParticles = null;
	
	private void Start()
	{
		INITIALISE_CHILD_OBJECT_REFERENCES();
		INITIALISE_PROPERTIES();
	}
	
	private void INITIALISE_PROPERTIES()
	{
		mJumpsphereColliderProperties = mJumpsphereSurface.GetComponent<ColliderProperties>();
		
		if( mJumpsphereMagnitudeParticles != null && mJumpsphereColliderProperties != null )
		{
			// The force magnitude is scaled by the square root of the mean of the vertical and
			// lateral scales. With both scales at 1 this leaves the magnitude unchanged.
			float lMomentum = mJumpsphereColliderProperties.mResponsiveForceMagnitude * Mathf.Sqrt((mJumpsphereColliderProperties.mResponsiveForceDirection_verticalScale + mJumpsphereColliderProperties.mResponsiveForceDirection_lateralScale) / 2.0f);
			// Example: a magnitude of 50 with both scales at 1 gives a momentum of 50, so 1^1.1 *
			// 0.35 sets the emission rate to 0.35.
			mJumpsphereMagnitudeParticles.emissionRate = Mathf.Pow( lMomentum / 50.0f, 1.1f ) * 0.35f;
		}
	}
	
	private void INITIALISE_CHILD_OBJECT_REFERENCES()
	{
		// - Setup references to child nodes
		Transform[] lContainedTransformsArray = GetComponentsInChildren<Transform>();
		
		foreach( Transform lTransform in lContainedTransformsArray )
		{
			if( lTransform.name == "jumpsphere_active_surface") {
			mJumpsphereSurface = lTransform.gameObject;
			}
			
			if( lTransform.name == "jumpsphere_magnitude_particles_1") {
			mJumpsphereMagnitudeParticles = lTransform.gameObject.GetComponent<ParticleSystem>();
			}
		}
	}
	
}
