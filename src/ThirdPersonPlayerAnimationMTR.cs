using UnityEngine;

[AddComponentMenu("Third Person Player/Third Person Player Animation")]
[RequireComponent (typeof(CharacterMotor))]
public class ThirdPersonPlayerAnimationMTR : MonoBehaviour {
	private CharacterMotor characterMotor;
	public float runSpeedScale = 2.0f;
	public float walkSpeedScale = 1.0f;

	void Awake()
	{
		characterMotor = GetComponent<CharacterMotor>();

	}
	
	void Start () {
		// This sets the default wrap mode. The jump clips set their own wrap modes further down,
		// which replace this default for them.
		animation.wrapMode = WrapMode.Loop;
		
		// We are going to setup a few animation layers. This is so that we can fade between
		// animations and also so that we can overlay certain animations on top of each other
		
		// The default layer that plays when no other animations are fading in or blending in.
		// Most animations should be in this layer.
		// We give idle a -2 priority so we don't blend it in when other animations are still fading in
		animation["run"].layer = -1;
		animation["walk"].layer = -1;
		animation["idle"].layer = -2;
		// Setup the layers in relation to one another
		// When fading an animation in and another layer is fading out we want to prioritize the
		// animation that is fading in
		animation.SyncLayer(-1);
		
		// Setup the jump animations so that they don't loop and that they override lower layers
		animation["jump_rise_1"].layer = 10;
		// ClampForever holds the last frame until another clip replaces it, so a long rise or fall
		// keeps its final pose.
		animation["jump_rise_1"].wrapMode = WrapMode.ClampForever;
		
		animation["jump_somersault_1"].layer = 10;
		animation["jump_somersault_1"].wrapMode = WrapMode.ClampForever;
		
		animation["jump_fall_1"].layer = 10;
		animation["jump_fall_1"].wrapMode = WrapMode.ClampForever;
		
		animation["fall_land_1"].layer = 10;
		// The landing clip plays through once and then stops.
		animation["fall_land_1"].wrapMode = WrapMode.Once;
		
		animation.Stop();
		animation.Play("idle");
	}
	
	
	void Update () {
		// Above mWalkSpeed the player runs, and above 0.1 the player walks. Otherwise walk and run
		// fade to zero weight over 0.3 s. Moving also fades out any landing clip that is still
		// playing.
		if (new Vector3(characterMotor.movement.velocity.x, 0f, characterMotor.movement.velocity.z).magnitude>characterMotor.movement.mWalkSpeed)
		{
			animation.CrossFade("run");
			animation.Blend("fall_land_1",0.0f);
		}
		
		else if (new Vector3(characterMotor.movement.velocity.x, 0f, characterMotor.movement.velocity.z).magnitude > 0.1)
		{
			animation.CrossFade("walk");
			animation.Blend("fall_land_1",0.0f);
		}
		else 
		{
		 	animation.Blend("walk",0.0f,0.3f);
			animation.Blend("run",0.0f,0.3f);
			animation.Blend("run",0.0f,0.3f);
		}
		
		// These are set every frame, so changes made in the inspector take effect while the game
		// runs. A value of 2 plays run at twice its authored speed.
		animation["run"].normalizedSpeed = runSpeedScale;
		animation["walk"].normalizedSpeed = walkSpeedScale;
		
		// We can do the fall/land logic here because no matter if we're rising or somersaulting,
		// we just want to play the fall animation next. Also we never somersault down (for now).
		if (characterMotor.IsJumping())
		{
			// Negative vertical velocity means the player is falling, so the fall clip replaces
			// the rise clip.
			if (characterMotor.movement.velocity.y < 0.0f)
			{
				animation.CrossFade("jump_fall_1", 0.2f);
			}
			else
			{
				animation.CrossFade("jump_rise_1", 0.2f);
			}
		}
		else if (!characterMotor.IsGrounded())
		{
			animation.CrossFade("jump_fall_1", 0.2f);
		}
		else
		{
			animation.Blend("jump_fall_1", 0.0f, 0.2f);
		}
		
	}
	
	void onLAND ()
	{
		// Play stops the other clips on the same layer, so the landing clip cuts off jump_fall_1
		// on layer 10.
		animation.Play("fall_land_1");
	}
	
	void DidButtStomp ()
	{
	}
	
	void DidWallJump ()
	{
	}
}
