using UnityEngine;

/// <summary>
/// Pushes this object away along the player's movement, then eases it back toward where it started,
/// and removes itself once finished.
/// </summary>
public class ImpactReaction : MonoBehaviour
{
	public GameObject mImpactRingEffect_PFB;
	
	private Transform mTransform = null;
	
	private float mImpactPhase = 0.0f;
	
	private Vector3 mImpactVelocity = Vector3.zero;
	private float mCurrentImpactTravelDistance = 0.0f;
	private float mImpactSpeedTransferScale = 0.5f;
	
	private Vector3 mImpactDirection = Vector3.zero;
	private float mImpactSpeed = 0.0f;
	private float mAccruedImpactMovementDistance = 0.0f;
	
	private int mOriginalGameObjectLayer = 0;
	
	private void Start()
	{
		mTransform = transform;
		
		INITIALISE_IMPACT_REACTION();
		
		IMPACT_MOVEMENT_EFFECT();
	}
	
	private void Update()
	{
		// Phase is positive while being pushed, negative while returning, and zero when done.
		if( mImpactPhase != 0.0f )
		{
			IMPACT_REACTION();
		}
		else // - Impact has finished
		{
			gameObject.layer = mOriginalGameObjectLayer;
			Destroy(this);
		}
	}
	
	private void IMPACT_REACTION()
	{
		if( mImpactPhase > 0.0f) // - First Impact Phase
		{
			mTransform.position += mImpactDirection * mCurrentImpactTravelDistance * Time.deltaTime;
			mAccruedImpactMovementDistance += mCurrentImpactTravelDistance * Time.deltaTime;
			
			// Decays 2% per frame until below 1, so the push time depends on frame rate.
			mCurrentImpactTravelDistance *= 0.98f;
			
			// Example: a starting value of 10 falls below 1 after about 114 frames.
			if( mCurrentImpactTravelDistance < 1.0f ) // - Histeresis Limit Reset Impact Phase
			{
				mImpactPhase = -1.0f;
			}
		}
		else // - Second Impact Phase ( mImpactPhase < 0.0f )
		{
			if( mAccruedImpactMovementDistance <= 0.0f ) // - Player has moved back to or past its original position
			{
				// The overshoot is taken back, so the object stops at its starting point.
				mTransform.position -= mImpactDirection * mAccruedImpactMovementDistance;
				mAccruedImpactMovementDistance = 0.0f;
				mCurrentImpactTravelDistance = 0.0f;
				mImpactPhase = 0.0f;
			}
			
			mTransform.position -= mImpactDirection * mCurrentImpactTravelDistance * Time.deltaTime;
			mAccruedImpactMovementDistance -= mCurrentImpactTravelDistance * Time.deltaTime;
			
			// Speeds up by 0.3% per frame on the way back.
			mCurrentImpactTravelDistance *= 1.003f; // - Create a returning ease effect
		}
	}
	
	private void IMPACT_MOVEMENT_EFFECT()
	{
		GameObject lImpactGroundPuff = Instantiate( RES.mGeomImpactPuff_PFB, new Vector3( collider.bounds.center.x, ( collider.bounds.center.y + PLAYER.mTransform.position.y ) / 2.0f, collider.bounds.center.z ), Quaternion.Euler( -90.0f, 0.0f, 0.0f ) ) as GameObject;
		
		ParticleSystem lImpactParticles = lImpactGroundPuff.GetComponent<ParticleSystem>();
		
		// Mathf.Log gives 0 at a travel distance of 1 and a negative value below 1, which is taken
		// as 0 so the puff size is never negative.
		lImpactParticles.startSize = ( (collider.bounds.extents.x + collider.bounds.extents.z) / 1.0f ) * Mathf.Max( Mathf.Log(mCurrentImpactTravelDistance), 0.0f ) * 0.2f;
		
		Destroy( lImpactGroundPuff, lImpactParticles.duration );
	}
	
	public void INITIALISE_IMPACT_REACTION()
	{
		mImpactPhase = 1.0f;
		
		mImpactVelocity = PLAYER.mController.mCurrentMovement; // - Store the momentum of the player each time the player changes direction ( the stored velocity is returned by the GetVelocity method while the player is suspended in the collision response state )
		
		mImpactSpeed = mImpactVelocity.magnitude;
		// A zero player movement gives a zero direction, and the object stays where it is.
		mImpactDirection = mImpactVelocity.normalized;
		mCurrentImpactTravelDistance = mImpactSpeed * mImpactSpeedTransferScale;
		
		mOriginalGameObjectLayer = gameObject.layer;
		// The layer is switched while the object moves, and Update restores the original layer
		// before the component is removed.
		gameObject.layer = LayerMask.NameToLayer("Translating_Collider");
	}
	
}
