/*
 * Turns a sphere trigger into a finish point: once any collider enters, each frame pulls the
 * player toward a child vortex object and shows the finish screen when the player reaches it.
 * Start first finds the child objects by name, then sizes the trigger and records the starting
 * halo particle sizes. VORTEX_ENABLED works from squared distances. Within 10 units it attracts
 * the player, and beyond that it restores gravity. Inside 20 units it grows and spins the active
 * disc, and outside 20 units it shrinks it back.
 */
using UnityEngine;

public class FinishVortex : MonoBehaviour {
	private GameObject mVortexObject;

	private bool mVortexEnabled;



	private float mEnabledRadius = 30f;
	private Vector3 mPlayerVortexVector;
	private float mPlayerVortexSquaredDistance = float.PositiveInfinity;
	private bool mPlayerAttractionEnabled = true;
	private float mAttractionRadiusSquared = 10f * 10f;
	private ParticleEmitter mVortexHaloParticles;
	private float mVortexHaloInitMinSize, mVortexHaloInitMaxSize;
	private float mActivationRadiusSquared = 20f * 20f;
	private GameObject mActiveDisc2;
	private Vector3 mActiveDiscScale = Vector3.one;
	private float mActiveDiscScaleInc = 5f;



	
	private void Start () {
		// Must run first, because INITIALISE_PROPERTIES reads the halo and disc references found
		// here.
		INITIALISE_CHILD_OBJECT_REFERENCES();
		INITIALISE_PROPERTIES();
	}
	
	private void Update () {
		if(mVortexEnabled) {
			VORTEX_ENABLED();
		}
	}

	private void OnTriggerEnter(Collider triggeringCollider) {
		mVortexEnabled = true;
		mPlayerAttractionEnabled = true;
	}



	public void VORTEX_ENABLED() {
		mPlayerVortexVector = mVortexObject.transform.position - PLAYER.mTransform.position;
		// Shifts the target down by the half-height of the player's collider bounds.
		mPlayerVortexVector.y -= PLAYER.mController.mController.collider.bounds.extents.y;
		mPlayerVortexSquaredDistance = mPlayerVortexVector.sqrMagnitude;
		// A squared distance of 0.1 is about 0.32 units. Arrival restores gravity and halo size,
		// zeroes momentum, and stops these updates until the trigger is entered again.
		if(mPlayerVortexSquaredDistance < 0.1f) {
			CANCEL_PLAYER_ATTRACTION();
			mVortexEnabled = false;
			
			PLAYER.mController.mMovementMomentum = Vector3.zero;
			NGUI.TOGGLE_FINISH_SCREEN();
		}
		else if(mPlayerVortexSquaredDistance < mAttractionRadiusSquared) {
			// CANCEL_PLAYER_ATTRACTION clears this flag, so attraction only resumes after leaving
			// the radius or entering the trigger again. At exactly the radius neither branch runs.
			if(mPlayerAttractionEnabled) {
				ATTRACT_PLAYER();
			}
		}
		else if(mPlayerVortexSquaredDistance > mAttractionRadiusSquared) {
			CANCEL_PLAYER_ATTRACTION();
			mPlayerAttractionEnabled = true;
		}
		if(mPlayerVortexSquaredDistance < mActivationRadiusSquared) {
			// Grows at 5 units per second, so from 0.1 it passes 1 in about 0.18 s and may
			// overshoot slightly.
			if(mActiveDiscScale.x < 1f) {
				mActiveDiscScale.x += mActiveDiscScaleInc * Time.deltaTime; 
				mActiveDiscScale.y += mActiveDiscScaleInc * Time.deltaTime;
				mActiveDiscScale.z += mActiveDiscScaleInc * Time.deltaTime;
				mActiveDisc2.transform.localScale = mActiveDiscScale;
			}
		}
		else if(mPlayerVortexSquaredDistance > mActivationRadiusSquared && mActiveDiscScale.x > 0.1f) {
			mActiveDiscScale.x -= mActiveDiscScaleInc * Time.deltaTime; 
			mActiveDiscScale.y -= mActiveDiscScaleInc * Time.deltaTime;
			mActiveDiscScale.z -= mActiveDiscScaleInc * Time.deltaTime;
			mActiveDisc2.transform.localScale = mActiveDiscScale;
		}
		if(mActiveDiscScale.x > 0.1f) {
			// Spins at 20 degrees per second while the disc is larger than its hidden size.
			mActiveDisc2.transform.Rotate(0f, Time.deltaTime * 20f, 0f);
		}
	}

	private void ATTRACT_PLAYER() {
		PLAYER.mController.mGravityEnabled = false;
		if(Mathf.Abs(PLAYER.mController.mCurrentVerticalSpeed) > 0.001f) {
			PLAYER.mController.mCurrentVerticalSpeed /= 1.3f; 
		}
		
		// These increments add up every frame until CANCEL_PLAYER_ATTRACTION resets them. At
		// squared distance 50 each frame adds 2.5.
		mVortexHaloParticles.minSize += 
			(mAttractionRadiusSquared - mPlayerVortexSquaredDistance) / mAttractionRadiusSquared * 5f;
		mVortexHaloParticles.maxSize += 
			(mAttractionRadiusSquared - mPlayerVortexSquaredDistance) / mAttractionRadiusSquared * 5f;

		// With a radius squared of 100, attractionVal is 50 at the centre and 12.5 at squared
		// distance 50. dampingVal is 12.5 there, so the momentum blends toward the pull faster
		// near the centre.
		float attractionVal = 
			Mathf.Pow(mAttractionRadiusSquared - mPlayerVortexSquaredDistance, 2f) * 0.005f;
		float dampingVal = 
			50f * Mathf.Pow((1f - mPlayerVortexSquaredDistance / (mAttractionRadiusSquared)) * 1f, 2f);
		PLAYER.mController.mMovementMomentum = Vector3.Slerp(
			PLAYER.mController.mMovementMomentum, 
			mPlayerVortexVector.normalized * attractionVal, 
			Time.deltaTime * dampingVal);
	}

	/// <summary>
	/// Moves the controller directly by a displacement scaled by deltaTime, instead of blending
	/// momentum.
	/// </summary>
	private void ATTRACT_PLAYER_1() {
		PLAYER.mController.mGravityEnabled = false;
		
		if(Mathf.Abs(PLAYER.mController.mCurrentVerticalSpeed) > 0.001f) {
			PLAYER.mController.mCurrentVerticalSpeed /= 1.3f; 
		}
		
		mVortexHaloParticles.minSize += 
			(mAttractionRadiusSquared - mPlayerVortexSquaredDistance) / mAttractionRadiusSquared * 5f;
		mVortexHaloParticles.maxSize += 
			(mAttractionRadiusSquared - mPlayerVortexSquaredDistance) / mAttractionRadiusSquared * 5f;

		PLAYER.mController.mController.Move(
			mPlayerVortexVector.normalized * Time.deltaTime * (mAttractionRadiusSquared - mPlayerVortexSquaredDistance) * 
			(mAttractionRadiusSquared - mPlayerVortexSquaredDistance) * 0.005f);
	}

	private void CANCEL_PLAYER_ATTRACTION() {
		mPlayerAttractionEnabled = false;
		PLAYER.mController.mGravityEnabled = true;
		mVortexHaloParticles.minSize = mVortexHaloInitMinSize;
		mVortexHaloParticles.maxSize = mVortexHaloInitMaxSize;
	}



	private void INITIALISE_PROPERTIES() {
		// Needs a SphereCollider on this object, which becomes the 30-unit entry trigger.
		GetComponent<SphereCollider>().radius = mEnabledRadius;
		if(mVortexHaloParticles != null) {
			mVortexHaloInitMinSize = mVortexHaloParticles.minSize;
			mVortexHaloInitMaxSize = mVortexHaloParticles.maxSize;
		}
		if(mActiveDisc2 != null) {
			// The disc starts at 0.1 scale, the same threshold it shrinks back to and stops
			// spinning below.
			mActiveDiscScale *= 0.1f;
			mActiveDisc2.transform.localScale = mActiveDiscScale;
		}
	}

	private void INITIALISE_CHILD_OBJECT_REFERENCES() {
		// This also includes this object's own transform. If names repeat, the last match wins.
		Transform[] childTransforms = GetComponentsInChildren<Transform>();
		foreach(Transform childTransform in childTransforms) {
			if(childTransform.name == "Vortex_ctnr") {
				mVortexObject = childTransform.gameObject;
			}
			if(childTransform.name == "halo") {
				mVortexHaloParticles = childTransform.GetComponent<ParticleEmitter>();
			}
			if(childTransform.name == "vortex_active_disc") {
				mActiveDisc2 = childTransform.gameObject;
			}
		}
	}
}
