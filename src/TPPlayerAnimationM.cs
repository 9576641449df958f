/*
 * Drives the character's legacy Animation from the CharacterMotor's velocity and jump and ground
 * state. Start puts locomotion on negative layers and the jump and land clips on layer 10 so they
 * override locomotion. Update crossfades run or walk by horizontal speed against the motor's walk
 * speed and picks the rise or fall clip from vertical velocity, fading the fall clip once
 * grounded. onLAND plays the landing clip, which walking or running blends back out.
 */
using UnityEngine;

/// <summary>
/// Animation state is driven by the controller's velocity and ground contact, so a CharacterMotor
/// must sit on the same object.
/// </summary>
[RequireComponent(typeof (CharacterMotor))]
public class TPPlayerAnimationM : MonoBehaviour {
	private CharacterMotor characterMotor;
	/// <summary>
	/// Applied as normalizedSpeed every frame, so changes take effect right away.
	/// </summary>
	public float runSpeedScale = 2.0f;
	public float walkSpeedScale = 1.0f;
	
	void Awake () {
		characterMotor = GetComponent<CharacterMotor> ();
	}
	
	void Start () {
		// set the default animation's wrap mode - animations are not inheriated from the animation node
		animation.wrapMode = WrapMode.Loop;
		
		// Walk and run share a layer that SyncLayer keeps in step, so crossfades keep the gait
		// phase; idle sits lower and shows once both fade out.
		animation["run"].layer = -1;
		animation["walk"].layer = -1;
		animation["idle"].layer = -2;
		animation.SyncLayer(-1);

		animation["jump_rise_1"].layer = 10;
		// ClampForever holds the last frame until a later blend fades the clip out.
		animation["jump_rise_1"].wrapMode = WrapMode.ClampForever;
		animation["jump_somersault_1"].layer = 10;
		animation["jump_somersault_1"].wrapMode = WrapMode.ClampForever;
		animation["jump_fall_1"].layer = 10;
		animation["jump_fall_1"].wrapMode = WrapMode.ClampForever;
		animation["fall_land_1"].layer = 10;
		animation["fall_land_1"].wrapMode = WrapMode.Once;

		animation.Stop();
		animation.Play("idle");
	}
	
	void Update () {
		// Vertical velocity is dropped so falling never counts as running.
		float horizontalVelocity = new Vector3(characterMotor.movement.velocity.x, 0f, characterMotor.movement.velocity.z).magnitude;
		
		// Update the locomotion animations
		if(horizontalVelocity > characterMotor.movement.mWalkSpeed) {
			animation.CrossFade("run");
			animation.Blend("fall_land_1", 0f);
		} 
		else if (horizontalVelocity > 0.1f) {
			animation.CrossFade("walk");
			animation.Blend("fall_land_1", 0f);
		}
		else {
			// Below 0.1 the walk and run clips fade to zero over 0.3 seconds, leaving idle.
			animation.Blend("walk", 0f, 0.3f);
			animation.Blend("run",  0f, 0.3f);
			animation.Blend("run",  0f, 0.3f);
		}
		
		animation["run"].normalizedSpeed = runSpeedScale;
		animation["walk"].normalizedSpeed = walkSpeedScale;
		
		// Jump/land animations	
		if (characterMotor.IsJumping()) {
			if (characterMotor.movement.velocity.y < 0.0f) {
				animation.CrossFade("jump_fall_1", 0.2f);
			} 
			else {
				animation.CrossFade("jump_rise_1", 0.2f);
			}
		}
		else {
			// Leaving the ground without a jump, such as walking off a ledge, also shows the fall
			// clip.
			if (!characterMotor.IsGrounded()) {
				animation.CrossFade("jump_fall_1", 0.2f);
			}
			else {
				// Once grounded the fall clip fades to zero weight over 0.2 seconds.
				animation.Blend("jump_fall_1", 0.0f, 0.2f);
			}
		}
			
	}
	
	void onLAND() {
		animation.Play("fall_land_1");
	}

	void DidButtStomp() {
	}
	
	void DidWallJump() {
	}
}
