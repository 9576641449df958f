using UnityEngine;

/// <summary>
/// Pickup follow.
/// </summary>
public class PickupFollow : MonoBehaviour {
	
    private GameObject mPickupContainerObject = null;
	
	private bool mPickupCollected = false,
				 mFollowing = false;
	
	private float mFollowingRangeSQR = 0.0f;
	
	private Vector3 mPlayerPickupVector = new Vector3( 0.0f, 0.0f, 0.0f );
	private float mPlayerPickupDistanceSQR = Mathf.Infinity;
	
	private void Awake() {
		INITIALISE_REFERENCES();
	}
	
	private void Update()
	{
		// Following starts when something enters the trigger and stops for good once the pickup is
		// collected.
		if( mFollowing && mPickupCollected == false )
		{
			mPlayerPickupVector = mPickupContainerObject.transform.position - PLAYER.mTransform.position;
			mPlayerPickupVector.y -= PLAYER.mController.mController.collider.bounds.extents.y; // - Cancels the player's collider height recentering offset
			mPlayerPickupDistanceSQR = mPlayerPickupVector.sqrMagnitude;
			
			// - Pickup Collected - Destroy this pickup
			if( mPlayerPickupDistanceSQR < 0.1f )
			{
				// The object is destroyed after a delay rather than at once.
				Destroy(mPickupContainerObject, 5.0f);
				
				mFollowing = false;
				mPickupCollected = true;
			}
			// - Player within range - Suck in pickup
			else if( mPlayerPickupDistanceSQR < (mFollowingRangeSQR * 1.25f) ) // - Adjust minimum distance limit threshold to prevent the pickup oscillating and escaping
			{
				// The pull is quadratic in the squared-distance gap, so it is strongest near the
				// player; e.g. range 25 at distance 0 gives 625 * 0.002 = 1.25.
				float lGravitationalForce = Mathf.Pow(mFollowingRangeSQR - mPlayerPickupDistanceSQR, 2.0f) * 0.002f;
				float lAnticipationForce = 50.0f * Mathf.Pow((1.0f - mPlayerPickupDistanceSQR / mFollowingRangeSQR) * 1.0f, 2.0f);
				
				mPickupContainerObject.transform.position -= Vector3.Slerp( Vector3.zero, mPlayerPickupVector.normalized * lGravitationalForce, ( Time.deltaTime * lAnticipationForce ) );
			}
			// - Cancel Following
			else
			{
				mFollowing = false;
			}
		}
	}
	
	private void OnTriggerEnter( Collider triggeringCollider )
	{
		if( mPickupCollected == false ) {
		mFollowing = true;
		}
	}
	
	private void INITIALISE_REFERENCES()
	{
		mPickupContainerObject = gameObject;
		
		SphereCollider _sphereCollider = null;
		// This is an assignment used as the condition; with no SphereCollider the range stays 0,
		// and the division in Update is then undefined.
		if(_sphereCollider = GetComponent<SphereCollider>()) {
		mFollowingRangeSQR = _sphereCollider.radius * _sphereCollider.radius;
		}
	}
	
}
