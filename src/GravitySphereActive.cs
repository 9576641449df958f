using UnityEngine;

/// <summary>
/// Added at runtime by GravitySphereTrigger; it removes itself when the player leaves, so the next
/// trigger entry adds a fresh one.
/// </summary>
public class GravitySphereActive : MonoBehaviour // - Attracts player within its sphere
{
	private GameObject mGameObject = null;

	private Vector3 mPlayerDirectionVector = new Vector3( 0.0f, 0.0f, 0.0f );
	
	private float mAttractionRadiusSquared = 0.0f;
	
	private bool mGravitySphereEnabled = true;
	
	private float mPlayerSquaredDistance = Mathf.Infinity;
	
	private bool mPlayerAttractionEnabled = true;
	
	private void Start()
	{
		INITIALISE_PROPERTIES();
	}
	
	private void Update()
	{
		if( mGravitySphereEnabled )
		GRAVITY_EFFECTS();
	}
	
	public void GRAVITY_EFFECTS() // - Calculates distance and direction between this and the player - Applies a scaling attraction force if within range
	{
		mPlayerDirectionVector = mGameObject.transform.position - PLAYER.mTransform.position;
		mPlayerDirectionVector.y -= PLAYER.mController.mController.collider.bounds.extents.y; // - Cancels the player's collider height recentering offset
		mPlayerSquaredDistance = mPlayerDirectionVector.sqrMagnitude;
		
		// - Hard attraction cut off limit
		if( mPlayerSquaredDistance < 20.1f ) {
			CANCEL_PLAYER_ATTRACTION();
			// On reaching the centre this component is kept but inactive, so the trigger will not
			// add a second one while it remains.
			mGravitySphereEnabled = false;
		}
		else if( mPlayerSquaredDistance < mAttractionRadiusSquared ) {
			if(mPlayerAttractionEnabled) {
				ATTRACT_PLAYER();
			}
        }
		else if( mPlayerSquaredDistance > mAttractionRadiusSquared ) {
			CANCEL_PLAYER_ATTRACTION();
			// Removing the component lets a later OnTriggerEnter on GravitySphereTrigger start the
			// attraction again.
			Destroy(this);
		}
	}
	
	private void ATTRACT_PLAYER() // - Applies gravity attraction to the player related to this' normal
	{
		PLAYER.mController.mGravityEnabled = false;
		
		if( Mathf.Abs(PLAYER.mController.mCurrentVerticalSpeed) > 0.001f )
		PLAYER.mController.mCurrentVerticalSpeed *= 0.77f;
		
		PLAYER.mController.mMovementMomentum = Vector3.Lerp( PLAYER.mController.mMovementMomentum, mPlayerDirectionVector * 2.0f, (Time.deltaTime * 2.0f) ); // - applies a scaling force - the closer the player, the stronger the force ( in certain ranges )
	}
	
	private void CANCEL_PLAYER_ATTRACTION() // - Cancels gravity attraction to the player related to this' normal
	{
		mPlayerAttractionEnabled = false;
		PLAYER.mController.mGravityEnabled = true;
	}
	
	private void INITIALISE_PROPERTIES()
	{
		mGameObject = gameObject;
		
		// Requires a GravitySphereTrigger on the same object; a radius of 10 gives 11^2 = 121
		// squared units of attraction range.
		float lAttractionRadius = GetComponent<GravitySphereTrigger>().mColliderTriggerRadius + 1.0f;
		mAttractionRadiusSquared = lAttractionRadius * lAttractionRadius;
	}
	
	private void OnTriggerExit( Collider triggeringCollider )
	{
		CANCEL_PLAYER_ATTRACTION();
		Destroy(this);
	}
	
}
