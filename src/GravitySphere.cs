using UnityEngine;

/// <summary>
/// Pulls the player toward this object while they are inside the trigger sphere, suspending the
/// controller's own gravity until the player reaches the centre, leaves the attraction radius or,
/// when allowed, presses Jump.
/// </summary>
public class GravitySphere : MonoBehaviour // - Attracts player within its sphere
{
	public bool mAllowBreakOnJump = false;
	
	public float mColliderTriggerRadius = 10.0f;
    public float mAttractionAchievementRadius = 1.0f;
    private float mPlayerSquaredDistance = Mathf.Infinity;
	
    private GameObject mGameObject = null;
	private bool mGravitySphereEnabled = false;
	
	private Vector3 mPlayerDirectionVector = new Vector3( 0.0f, 0.0f, 0.0f );
	
	private float mAttractionRadiusSquared = 0.0f;
	
	private bool mPlayerAttractionEnabled = true;
	
	private float mGravityForceDampening = 1.0f,
		          mGravityForceDampeningTime = 0.0f;
	
	private GameObject mGravityAnimationHolder = null,
                       mGravityAnimation = null;
	
	private Material[] mGravityAnimationMaterials = null;
	private Vector2 mGravityAnimationOffset = Vector2.zero;
	
	private void Start()
	{
		INITIALISE_CHILD_OBJECT_REFERENCES();
		INITIALISE_PROPERTIES();
	}
	
	private void Update()
	{
		if( mGravitySphereEnabled )
		GRAVITY_EFFECTS();
		
		if( mGravityAnimationHolder != null) {
			mGravityAnimationHolder.transform.LookAt(LEVEL.mMainCamera.transform.position);
		}
		
		
		if( mGravityAnimation != null) {
			mGravityAnimationOffset.x = -(Time.time * 0.2f);
			mGravityAnimationMaterials[0].SetTextureOffset("_DetailTex", mGravityAnimationOffset);
		}
	}
	
	public void GRAVITY_EFFECTS() // - Calculates distance and direction between this and the player - Applies a scaling attraction force if within range
	{
		mPlayerDirectionVector = mGameObject.transform.position - PLAYER.mTransform.position;
		mPlayerDirectionVector.y -= PLAYER.mController.mController.collider.bounds.extents.y; // - Cancels the player's collider height recentering offset
		mPlayerSquaredDistance = mPlayerDirectionVector.sqrMagnitude;
        // Compared against a squared distance, so a value of 1.0 means 1 unit and 4.0 would mean 2
        // units.
        if ( mPlayerSquaredDistance < mAttractionAchievementRadius || ( mAllowBreakOnJump && Input.GetButton("Jump") ) ) {
            CANCEL_PLAYER_ATTRACTION();
			mGravitySphereEnabled = false;
		}
		else if( mPlayerSquaredDistance < mAttractionRadiusSquared ) {
			// Cleared by a cancel, so once the player escapes they are not pulled again until the
			// trigger is re-entered.
			if(mPlayerAttractionEnabled) {
				ATTRACT_PLAYER();
			}
        }
		else if( mPlayerSquaredDistance > mAttractionRadiusSquared ) {
			CANCEL_PLAYER_ATTRACTION();
			mGravitySphereEnabled = false;
		}
	}
	
	private void ATTRACT_PLAYER() // - Applies gravity attraction to the player related to this' normal
	{
		PLAYER.mController.mGravityEnabled = false;
		
		if( Mathf.Abs(PLAYER.mController.mCurrentVerticalSpeed) > 0.001f )
		PLAYER.mController.mCurrentVerticalSpeed *= 0.77f;
		
		float lSlerpRate = 1.2f;
		
		// - Reduce attraction force after player stops for 0.5 seconds
		if( mGravityForceDampening < 1.0f ) {
		// Rises quadratically from 0 after a wall hit, e.g. 0.5 s later it is 0.5 * 0.5 * 0.3 =
		// 0.075, and reaches 1.0 after about 1.83 s.
		mGravityForceDampening = Time.time - mGravityForceDampeningTime;
		mGravityForceDampening = mGravityForceDampening * mGravityForceDampening * 0.3f;
		}
		else { mGravityForceDampening = 1.0f; }
		
		float lForceScale = 1.15f * mGravityForceDampening;
		// The target momentum grows with the direction vector's length, so the pull depends on
		// distance rather than being a fixed speed.
		PLAYER.mController.mMovementMomentum = Vector3.Slerp( PLAYER.mController.mMovementMomentum, mPlayerDirectionVector * lForceScale, (Time.deltaTime * lSlerpRate) ); // - applies a scaling force - the closer the player, the stronger the force ( in certain ranges )
		
		// - Reset gravity force dampening when player collides with walls
		if(mGravityForceDampening > 0.001f && PLAYER.mController.mCharacterCollisionFlags != CollisionFlags.None) 
		{
			mGravityForceDampeningTime = Time.time;
			mGravityForceDampening = 0.0f;
		}
		
		PLAYER.mController.mImpactReboundVelocityScale = 40.0f;
	}
	
	private void CANCEL_PLAYER_ATTRACTION() // - Cancels gravity attraction to the player related to this' normal
	{
		mPlayerAttractionEnabled = false;
		PLAYER.mController.mGravityEnabled = true;
	}
	
	private void OnTriggerEnter( Collider triggeringCollider )
	{
		mGravitySphereEnabled = true;
		mPlayerAttractionEnabled = true;
	}
	
	private void OnTriggerExit( Collider triggeringCollider )
	{
		CANCEL_PLAYER_ATTRACTION();
		mGravitySphereEnabled = false;
	}
	
	private void INITIALISE_PROPERTIES()
	{
		mGameObject = gameObject;
		
		mGameObject.GetComponent<SphereCollider>().radius = mColliderTriggerRadius;
		// - Add 1.0f to the sqaure root of the radius to make a better use of the computation time with squared distances
		mAttractionRadiusSquared = (mColliderTriggerRadius + 1.0f) * (mColliderTriggerRadius + 1.0f);
        // mGravityAnimation must exist as a child named "gravity_animation_1", which is why child
        // references are found before this runs in Start.
        mGravityAnimationMaterials = mGravityAnimation.renderer.materials;
	}
	
	private void INITIALISE_CHILD_OBJECT_REFERENCES()
	{
		// - Setup references to child nodes
		Transform[] lContainedTransformsArray = GetComponentsInChildren<Transform>();
		
		foreach( Transform lTransform in lContainedTransformsArray )
		{
			if( lTransform.name == "gravity_animation_holder" )
			mGravityAnimationHolder = lTransform.gameObject;
			
			if( lTransform.name == "gravity_animation_1" )
			mGravityAnimation = lTransform.gameObject;
		}
	}
	
}
