/*
 * Holds per-collider tuning that other scripts read. On Awake it points mCRFDirectionTarget at a
 * child named CRF_direction_target, derives a mass figure from the collider bounds unless one is
 * already set, and turns the target's position into a unit direction.
 */
using UnityEngine;

public class ColliderProperties : MonoBehaviour {
	
	//SET IN INSPECTOR
	public float mResponsiveForceMagnitude;
	public bool mResponsiveForce_onJump = false;
	public bool mResponsiveForceDirectionAsNormal = false;
	public float mResponsiveForceDirection_verticalScale = 1f;
	public float mResponsiveForceDirection_lateralScale = 1f;
	public bool mCRFDirectionAssisted;
	public bool mCRFDirectionAssistanceOptional = true;
	public GameObject mCRFDirectionTarget;
	public Vector3 mCRFAssistedDirection = Vector3.zero;
	
	public int mImpactReactionOverride;
	
	/// <summary>
	/// Values of mImpactReactionOverride: Default (0) decides by mass, Enable and Disable force it.
	/// </summary>
	public static class ImpactReactionOverride {
		public const int Default = 0;
		public const int Enable = 1;
		public const int Disable = 2;
	}
	
	//SET AT RUNTIME
	public float mMass = -1f;
	public float mSurfaceSlidingSlopeScale = 1f;
	public float mSurfaceSlidingSpeedScale = 1f;
	
	
	void Awake () {
		// Runs first so a child target can replace the inspector reference before the direction
		// below is computed. If several children match, the last one found wins.
		INITIALISE_CHILD_OBJECT_REFERENCES();
		
		if (mMass == -1f && GetComponent<Collider>() != null) {
			mMass = (collider.bounds.max - collider.bounds.min).sqrMagnitude;
		}
		if (mCRFDirectionAssisted && mCRFDirectionTarget != null) {
			mCRFAssistedDirection = (mCRFDirectionTarget.transform.position - transform.position).normalized;
		}
	}
	
	void INITIALISE_CHILD_OBJECT_REFERENCES () {
		Transform[] children = GetComponentsInChildren<Transform>();
		foreach (Transform child in children) {
			if (child.name == "CRF_direction_target") {
				mCRFDirectionTarget = child.gameObject;
			}
		}
	}
	
}
