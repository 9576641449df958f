/*
 * On the first trigger entry the pickup plays its sound, starts shrinking and adds an item named
 * after its parent to the inventory. The collected flag keeps later entries from repeating this.
 */
using UnityEngine;
using System.Collections;

public class Pickup : MonoBehaviour
{
	public AudioClip mPickAudio_PFB = null;
	
    private GameObject mPickupObject = null;
	private ParticleSystem mShineParticles = null;
	
	private bool mPickUpCollected = false;
	
	private void Awake() {
		INITIALISE_CHILD_OBJECT_REFERENCES();
	}
	
	private void Update()
	{}
	
	private void OnTriggerEnter( Collider triggeringCollider )
	{
		if( mPickUpCollected == false ) {
			mPickUpCollected = true;
			
			SND.PLAY_CLIP( mPickAudio_PFB, 0.15f, SND.AUDIOCAT_SFX );
			
			StartCoroutine(ShrinkDestroyPickup(0.5f));
			
			PLAYER.mInventory.ADD_INK_ITEM(transform.parent.name);
		}
	}
	
	IEnumerator ShrinkDestroyPickup(float duration)
	{
		if( mShineParticles != null ) {
			mShineParticles.Stop();
		}
		
		// The scale is divided by 1.15 every frame, so the total shrink depends on frame rate: 0.5
		// seconds at 60 frames per second is about 30 frames, or roughly 1/66 of the starting
		// size.
		while(duration > 0.0f) {
			mPickupObject.transform.localScale /= 1.15f;
			duration -= Time.deltaTime;
			yield return null;
		}
	}
	
	private void INITIALISE_CHILD_OBJECT_REFERENCES()
	{
		mPickupObject = gameObject;
		
		// - Setup references to child nodes
		Transform[] lContainedTransformsArray = GetComponentsInChildren<Transform>();

		foreach( Transform lTransform in lContainedTransformsArray )
		{
			if( lTransform.name == "pickup_particles_shine")
			mShineParticles = lTransform.gameObject.GetComponent<ParticleSystem>();
		}
	}
	
}
