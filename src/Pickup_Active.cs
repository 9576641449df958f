using UnityEngine;
using System.Collections;

/// <summary>
/// Attached at runtime by Pickup_Trigger once something enters the trigger sphere, so Awake runs on
/// that frame and references are resolved then.
/// </summary>
public class Pickup_Active : MonoBehaviour {
	
	private Pickup_Trigger	 				mPickupTriggerScript;
	private GameObject						mPickupItemObject;
	private ParticleSystem					mShineParticles;
	public AudioClip						mPickAudio_PFB;
	
	private bool							mPickupCollected;								// Used to judge if obj has been picked up and/or is awaiting destruction
	private float							mFollowingRangeSQR				= 36f;			// SQRD distance (36: 6 unity units) a pickup will begin following the player's position
	private float							mPickupCollectionDistance_SQR	= 0.75f;		// SQRD distance to judge if the player has "collected" the object
	private float							mPlayerPickupDistanceSQR		= Mathf.Infinity;
	private Vector3							mPlayerPickupVector;
	
	void Awake() {		INITIALISE_REFERENCES();	}
	
	void Update () {
		if ( !mPickupCollected ) {
			// track the position of the player relative to the pickup
			mPlayerPickupVector = mPickupItemObject.transform.position - PLAYER.mTransform.position;
			// Offset by the controller's half height so distance is measured to the player's feet
			// rather than the centre of the collider.
			mPlayerPickupVector.y -= PLAYER.mController.collider.bounds.extents.y;
			mPlayerPickupDistanceSQR = mPlayerPickupVector.sqrMagnitude;
			
			// 0.75 squared is about 0.87 units, so the player must nearly touch the pickup to
			// collect it.
			if ( mPlayerPickupDistanceSQR < mPickupCollectionDistance_SQR ) {
				// !! PICKUP HAS BEEN COLLECTED
				SND.PLAY_CLIP( mPickAudio_PFB, 0.65f );
				
				// Process the inventory check
				PLAYER.mInventory.ADD_INK_ITEM( name );
				
				// remove the object so it is no longer pickup-able
				Destroy( gameObject, 5f );
				// Set before the shrink starts so later frames skip collection and the item cannot
				// be added twice during its five-second destruction delay.
				mPickupCollected = true;
				
				StartCoroutine( ShrinkDestroyPickup( 0.5f ) );
			}
			else if ( mPlayerPickupDistanceSQR < mFollowingRangeSQR ) {
				// Judge how close to the player the pickup is
				float posScale = ( Mathf.Pow((mFollowingRangeSQR - mPlayerPickupDistanceSQR), 2) * 0.002f );		// higher value = faster the further away the player is
				// Example at distance 3 (sqr 9): posScale = (36-9)^2*0.002 = 1.458, followSpeed =
				// 50*(1-9/36)^2 = 28.1. Both reach zero at the 6-unit edge.
				float followSpeed = ( 50f * Mathf.Pow( ((1f - mPlayerPickupDistanceSQR / mFollowingRangeSQR) * 1f), 2 ) );	// higher value = faster the closer the player is
				
				// Slerp from zero eases the step; the interpolation factor can exceed 1 on long
				// frames, which Slerp clamps.
				mPickupItemObject.transform.position -= Vector3.Slerp( Vector3.zero, ( mPlayerPickupVector.normalized * posScale ), Time.deltaTime * followSpeed );
			}
			else if ( mPlayerPickupDistanceSQR > mPickupTriggerScript.mTriggerRadius * mPickupTriggerScript.mTriggerRadius * 1.5f ) {
				// player has travelled too far away from the pickup, remove the 'active' script component
				Destroy( this, 0.1f );
			}
		}
	}
	
	
	/// <summary>
	/// Divides the scale by 1.15 each frame for the duration, so shrink speed depends on frame
	/// rate, not elapsed time.
	/// </summary>
	IEnumerator ShrinkDestroyPickup( float duration ) {
		if ( mShineParticles != null ) { mShineParticles.Stop(); }
		
    		while ( duration > 0.0f ) {
				mPickupItemObject.transform.localScale = mPickupItemObject.transform.localScale / 1.15f;
				
				duration -= Time.deltaTime;
      			yield return null;
    		}
	}
	
	
	private void INITIALISE_REFERENCES() {
		mPickupItemObject =			gameObject;
		
		mPickupTriggerScript =		this.GetComponent<Pickup_Trigger>();
		
		// A clip set on the trigger overrides the one on this component, and the general pickup
		// sound is the last fallback.
		if ( mPickupTriggerScript != null && mPickupTriggerScript.mPickAudio_PFB != null ) {
			mPickAudio_PFB = mPickupTriggerScript.mPickAudio_PFB;
		}
		if ( mPickAudio_PFB == null ) {
			mPickAudio_PFB = RES.mGeneralPickup_1_AUDIO;
		}
		
		Transform[] childTransforms = GetComponentsInChildren<Transform>();
		foreach ( Transform childTransform in childTransforms ) {
			// Matched by exact child name; a renamed child leaves mShineParticles null, which
			// ShrinkDestroyPickup tolerates.
			if ( childTransform.name == "pickup_particles_shine" ) {
				mShineParticles = childTransform.gameObject.GetComponent<ParticleSystem>();
			}
		}
	}
}
