/*
 * Sizes the pickup's sphere trigger to mTriggerRadius at Awake. When a collider first enters the
 * trigger, it adds a Pickup_Active component, which then drives the collection. A component
 * already present is not added twice.
 */
using UnityEngine;

public class Pickup_Trigger : MonoBehaviour {
	
	// Class Property Declarations
	public AudioClip										mPickAudio_PFB;
	private SphereCollider									mTriggerCollider;
	public float											mTriggerRadius 					= 50f;
	
	void Awake() {		INITIALISE_PROPERTIES();	}
	
	void OnTriggerEnter( Collider triggeringCollider ) { 
		if ( GetComponent<Pickup_Active>() == null ) {
			gameObject.AddComponent<Pickup_Active>();
		}
	}
	
	// Initialise Procedure
	private void INITIALISE_PROPERTIES() {
		mTriggerCollider = GetComponent<SphereCollider>();
		
		if ( mTriggerCollider != null ) {
			mTriggerCollider.radius = mTriggerRadius;
		}
	}
}
