using UnityEngine;

public class ThirdPersonPlayerAnimation : MonoBehaviour {

	private TPController mTPControllerScript;
	
	// Public scale factor for adjusting player run speed based on animation curve in maya
	public float mRunSpeedScale = 2f;
	public float mWalkSpeedScale = 1f;
	// Init
	void Start () {
	
		mTPControllerScript = GetComponent<TPController>();
		
		// Idle sits on the lowest layer so walk and run override it; SyncLayer keeps walk and run
		// cycles in step.
		animation.wrapMode = WrapMode.Loop;
		animation["run"].layer = -1;
		animation["walk"].layer = -1;
		animation["idle"].layer = -2;
		animation.SyncLayer(-1);
		
		// ^setup running, walking, layer priorities ^

		animation["jump_rise_1"].layer = 10; // shortest, animation, blends between fall and other modes
		// ClampForever holds the last frame until a crossfade replaces it.
		animation["jump_rise_1"].wrapMode = WrapMode.ClampForever;
		
		// ------
		
		animation["jump_somersault_1"].layer = 10;
		animation["jump_somersault_1"].wrapMode = WrapMode.ClampForever;
		
		// ------
		
		animation["jump_fall_1"].layer = 10;
		animation["jump_fall_1"].wrapMode = WrapMode.ClampForever;
		
		// ------
		
		animation["fall_land_1"].layer = 10;
		animation["fall_land_1"].wrapMode = WrapMode.Once;
		
		// ^ longest landing anim ^
		
		animation.Stop();
		animation.Play("idle");
	}
	
	// Update is called once per frame
	void Update () {
		
		float linearVelocity = mTPControllerScript.LATERAL_SPEED();
		
		// Above walk speed runs, above 0.1 walks, else walk and run fade out over 0.3 s,
		// uncovering idle.
		if(linearVelocity > mTPControllerScript.mWalkSpeed)
		{
			animation.CrossFade("run");
			// cancel this feedback loop
			animation.Blend("fall_land_1", 0f);
		}
		else if(linearVelocity > 0.1)
		{
			animation.CrossFade("walk");
			// cancel this feedback loop
			animation.Blend("fall_land_1", 0f);
		}
		else
		{
			animation.Blend("walk", 0f, 0.3f);
			animation.Blend("run", 0f, 0.3f);
			animation.Blend("run", 0f, 0.3f);
		}
		
		// Applied every frame, so Inspector changes take effect live.
		animation["run"].normalizedSpeed = mRunSpeedScale;
		animation["walk"].normalizedSpeed = mWalkSpeedScale;
		
		// JUMP
		if( mTPControllerScript.IS_JUMPING() )
		{
			// Descending or past the apex uses the fall pose; rising uses rise when AIR_JUMP_STATE
			// is positive, otherwise somersault.
			if(mTPControllerScript.IsControlledDescent() )
			{
				animation.CrossFade("jump_fall_1", 0.2f);
			}
			else if(mTPControllerScript.HasJumpReachedApex())
			{
				animation.CrossFade("jump_fall_1", 0.2f);
			}
			else{
				if(mTPControllerScript.AIR_JUMP_STATE() > 0)
				{
					animation.CrossFade("jump_rise_1", 0.2f);
				}
				else {
					animation.CrossFade("jump_somersault_1", 0.2f);
				}
			}
		}
		else if(!mTPControllerScript.IsGroundedWithTimeout())
		{
			animation.CrossFade("jump_fall_1", 0.2f);
		}
		else
		{
			animation.Blend("jump_fall_1", 0f, 0.2f);
		}
		
	}
	
	// When player lands from a high fall
	void onLAND()
	{
		// Play stops other clips on layer 10, so landing replaces any held jump pose.
		animation.Play("fall_land_1");
	}

	// Wallrunning ------------------------------------------------------------
	void onWALL_JUMP()
	{
	}
}
