// Stand-in for the standard-assets CharacterMotor: moves its CharacterController from inputMoveDirection and
// inputJump, with gravity, and reports its velocity, jumping and ground contact.
using UnityEngine;

/// <summary>
/// Moves at full maxForwardSpeed with no acceleration, and on landing sends onLAND, where the
/// standard-assets CharacterMotor sends OnLand.
/// </summary>
[RequireComponent(typeof(CharacterController))]
public class CharacterMotor : MonoBehaviour
{
	public class CharacterMotorMovement
	{
		public float maxForwardSpeed = 10f;
		public float mWalkSpeed = 4f;
		public float gravity = 20f;
		public float maxFallSpeed = 20f;
		public Vector3 velocity;
	}

	public Vector3 inputMoveDirection = Vector3.zero;
	public bool inputJump;
	public float jumpHeight = 1.5f;
	public CharacterMotorMovement movement = new CharacterMotorMovement();

	CharacterController mController;
	bool mGrounded;
	bool mJumping;

	void Awake() { mController = GetComponent<CharacterController>(); }

	void Update()
	{
		Vector3 velocity = inputMoveDirection * movement.maxForwardSpeed;
		velocity.y = movement.velocity.y;
		if (mGrounded && inputJump && !mJumping)
		{
			velocity.y = Mathf.Sqrt(2f * jumpHeight * movement.gravity);
			mJumping = true;
			mGrounded = false;
		}
		else velocity.y = Mathf.Max(velocity.y - movement.gravity * Time.deltaTime, -movement.maxFallSpeed);

		CollisionFlags flags = mController.Move(velocity * Time.deltaTime);
		movement.velocity = mController.velocity;
		bool wasGrounded = mGrounded;
		mGrounded = (flags & CollisionFlags.Below) != 0;
		if (mGrounded)
		{
			movement.velocity.y = 0f;
			if (!wasGrounded)
			{
				mJumping = false;
				SendMessage("onLAND", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public bool IsJumping() { return mJumping; }
	public bool IsGrounded() { return mGrounded; }
}
