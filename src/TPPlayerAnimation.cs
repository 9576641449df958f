/*
 * Drives the character's legacy Animation each frame from state read off TPController. The
 * locomotion layer picks slide, run, walk or idle; the jump layer picks rise, somersault or fall.
 * Start sets layers and wrap modes so higher layers override lower ones. onLAND starts a short
 * landing pose, and Update fades that pose out after its hold time.
 */
using UnityEngine;

public class TPPlayerAnimation : MonoBehaviour
{

    Transform mTransform;
    TPController mTPControllerScript;
    float mBlendOutFallLandTime;

    public float mRunNormalizedSpeedScale = 2f;
    public float mWalkNormalizedSpeedScale = 1f;
    public float mRunSpeedScale = 1.5f;
    public float mWalkSpeedScale = 1.5f;
    
    void Start()
    {
        // cache components for faster access
        mTransform = transform;
        mTPControllerScript = GetComponent<TPController>();
        
        // setup animation wrap modes
        animation.wrapMode = WrapMode.Loop;
        // Layer numbers set priority: idle at -2, locomotion at 1, jumps at 10 and the landing at
        // 20. A higher layer's weight overrides everything below it.
        animation["idle"].layer = -2;
        
        // locomotion animations get low priority
        // so that we can fade between them easy
        animation["walk"].layer = 1;
        animation["run"].layer = 1;
  
        // take over completely with jump animations
        animation["jump_rise_1"].layer = 10;
        // ClampForever holds the last frame, so a jump pose stays until it is blended out.
        animation["jump_rise_1"].wrapMode = WrapMode.ClampForever;
        
        animation["jump_somersault_1"].layer = 10;
        animation["jump_somersault_1"].wrapMode = WrapMode.ClampForever;

        
        animation["jump_fall_1"].layer = 10;
        animation["jump_fall_1"].wrapMode = WrapMode.ClampForever;
        
        animation["fall_land_1"].layer = 20;
        animation["fall_land_1"].wrapMode = WrapMode.ClampForever;
        animation["fall_land_1"].speed = 5.4f;
  
        animation["slide_1"].layer = 1;
        
        // synchronize all layer 1 animations
        animation.SyncLayer(1);
  
        animation.Stop();
    }
    
    // Update is called once per frame
    void Update()
    {
        // determine which animations to play
        
        // currently sliding
        float lateralCharacterSpeed = mTPControllerScript.LATERAL_SPEED();

        // A positive mMaxSlidingSpeed counts as sliding. Within 60 degrees of the slide direction
        // the slide plays. Otherwise a playing slide gives way to run, and any other animation is
        // left as it is.
        if (mTPControllerScript.mMaxSlidingSpeed > 0f)
        {
            //We are facing towards the direction of the slide
           
            if (Vector3.Angle(mTransform.forward, mTPControllerScript.mSlidingDirection) < 60)
            {
                animation.CrossFade("slide_1", 0.3f);
            }
            else
            {//We are facing away from sliding direction
                if (animation.IsPlaying("slide_1"))
                {
                    animation.CrossFade("run");
                }
            }
        }
        // currently moving
        else if (lateralCharacterSpeed > mTPControllerScript.mWalkSpeed)
        {
            // Above mWalkSpeed the run plays, above 0.1 the walk plays, and anything slower fades
            // locomotion out and idle in over 0.3 s.
            animation.CrossFade("run");
        }
        else if (lateralCharacterSpeed > 0.1f)
        {
            animation.CrossFade("walk");
        }
        else
        {
            animation.Blend("walk", 0f, 0.3f);
            animation.Blend("run", 0f, 0.3f);
            animation.Blend("slide_1", 0f, 0.3f);
            animation.Blend("idle", 1f, 0.3f);
        }

        // Speeds are reapplied from the public fields every frame, so Inspector changes at run
        // time take effect at once.
        animation["run"].normalizedSpeed = mRunNormalizedSpeedScale;
        animation["walk"].normalizedSpeed = mWalkNormalizedSpeedScale;
        animation["run"].speed = mRunSpeedScale;
        animation["walk"].speed = mWalkSpeedScale;
        
        //jumping and landing
        if (mTPControllerScript.IS_JUMPING())
        {
            animation.Blend("idle", 0f, 0.1f);
            // Checked in order: a controlled descent fades rise and somersault out for the fall, a
            // passed apex switches to the fall, a positive AIR_JUMP_STATE plays the rise, and
            // otherwise the somersault plays.
            if (mTPControllerScript.IsControlledDescent()){
	        	animation.CrossFade("jump_fall_1", 0.2f);
	        	//Fade out the rise and somersault
	            animation.Blend("jump_rise_1", 0f, 0.1f);
	            animation.Blend("jump_somersault_1", 0f, 0.1f);
	        }else if (mTPControllerScript.HasJumpReachedApex()){
	            animation.CrossFade("jump_fall_1", 0.2f);
	        }else if (mTPControllerScript.AIR_JUMP_STATE()>0){
	            animation.CrossFade("jump_rise_1", 0.9f);
	        }else{
	            animation.CrossFade("jump_somersault_1", 0.2f);
	        }
        }
        else if (!mTPControllerScript.IsGroundedWithTimeout() && mTPControllerScript.mControllerActive)
        {
            // When airborne without a jump, and only while the controller is active, the fall
            // plays; once grounded it fades out over 0.2 s.
            animation.CrossFade("jump_fall_1", 0.2f);
   
        }
        else
        {
            animation.Blend("jump_fall_1", 0f, 0.2f);
        }

        // Fades the landing pose out once the hold time set in onLAND has passed.
        if (Time.time >= mBlendOutFallLandTime && animation["fall_land_1"].weight > 0)
        {
            animation.Blend("fall_land_1", 0f, 0.1f);
        }
    }
    
    void onLAND()
    {
        //Blend out the somersault and fall
        animation.Blend("jump_rise_1", 0f, 0.1f);
        animation.Blend("jump_somersault_1", 0f, 0.1f);
        animation.Blend("jump_fall_1", 0f, 0.1f);
        
        // The landing pose is used only when nearly stationary, and its weight and hold time grow
        // with vertical speed. With mCurrentMovement.y at -300, the weight is 0.1 + min(0.5, 0.4)
        // = 0.5 and the hold is 0.1 + min(0.333, 0.3) = 0.4 s.
        if (mTPControllerScript.mCurrentLateralMovementMagnitude < 0.001f)
        {
            animation["fall_land_1"].normalizedTime = 0;
            animation.Blend("fall_land_1", 0.1f + Mathf.Min(Mathf.Abs(mTPControllerScript.mCurrentMovement.y / 600.0f), 0.4f), 0.02f);
            mBlendOutFallLandTime = Time.time + 0.1f + Mathf.Min(Mathf.Abs(mTPControllerScript.mCurrentMovement.y / 900.0f), 0.3f);
        }
    }
}
