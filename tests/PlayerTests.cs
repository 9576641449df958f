/*
 * Drives the player through the level scenes and reads the results back from the scene and from
 * controller fields. Each test boots a level, feeds held input through Input.Hold, steps frames,
 * then checks positions, controller fields, animations, spawned effects and drawn GUI. Land boots
 * the scene, caches the player and its TPController in mPlayer and mController, and waits for the
 * player to settle. Position and most checks read those fields, so Land, or a boot followed by the
 * same lookups, has to run first. Play holds a set of inputs for a number of frames and then
 * releases them, and Toward turns a world direction into camera-relative axis values.
 */
using UnityEngine;
using Xunit;

// The player, played from the host's level scenes: the input is what the host feeds, the checks read the scene.
public class PlayerTests : Game
{
	/// <summary>
	/// Set by Land, or by a test that boots and looks the player up itself; null until then, and
	/// replaced on each boot.
	/// </summary>
	GameObject mPlayer;
	TPController mController;

	/// <summary>
	/// Builds the held-input map from "name=value" strings, where a bare "name" means 1:
	/// Hold("Vertical=0.5", "Jump") holds Vertical at 0.5 and Jump at 1. With no arguments it
	/// passes an empty map, which the tests use to release everything.
	/// </summary>
	void Hold(params string[] inputs)
	{
		System.Collections.Generic.Dictionary<string, float> held = new System.Collections.Generic.Dictionary<string, float>();
		foreach (string input in inputs)
		{
			string[] pair = input.Split('=');
			// The indexer overwrites, so a repeated name keeps its last value; the invariant
			// culture keeps "0.5" parsing the same on any machine locale.
			held[pair[0]] = pair.Length > 1 ? float.Parse(pair[1], System.Globalization.CultureInfo.InvariantCulture) : 1f;
		}
		Input.Hold(held);
	}

	/// <summary>
	/// The release runs before Play returns, so the next step starts with no input held.
	/// </summary>
	void Play(int frames, params string[] inputs) { Hold(inputs); Frames(frames); Hold(); }

	// Starts the level and lets the player drop onto the start platform and settle.
	void Land(string level = "Level 2")
	{
		Boot(level);
		mPlayer = GameObject.FindWithTag("Player");
		mController = mPlayer.GetComponent<TPController>();
		// Waits at most 600 frames for the player to be grounded and nearly still (movement under
		// 1), then 30 more frames so the landing has finished; the assert fails a player that
		// never touched down.
		for (int i = 0; i < 600 && !(mController.mGrounded && mController.mCurrentMovement.magnitude < 1f); i++) Frames(1);
		Frames(30);
		Assert.True(mController.mGrounded);
	}

	Vector3 Position { get { return mPlayer.transform.position; } }

	// The Horizontal and Vertical input that moves the player along a world direction, seen from the camera.
	static string[] Toward(Vector3 direction)
	{
		// Flattens the camera's forward onto the ground plane so the camera's pitch does not
		// shrink the Vertical value.
		Vector3 forward = Camera.main.transform.forward;
		forward.y = 0f;
		forward.Normalize();
		// Forward turned a quarter turn clockwise seen from above: forward (0,0,1) gives right
		// (1,0,0).
		Vector3 right = new Vector3(forward.z, 0f, -forward.x);
		// Dot products give the axis values, formatted invariantly to match the parse in Hold:
		// with the camera facing +z, Vector3.right becomes Horizontal=1 and Vertical=0.
		return new[] { "Horizontal=" + Vector3.Dot(direction, right).ToString(System.Globalization.CultureInfo.InvariantCulture), "Vertical=" + Vector3.Dot(direction, forward).ToString(System.Globalization.CultureInfo.InvariantCulture) };
	}

	/// <summary>
	/// Returns a new array with one more input appended, leaving the given array unchanged.
	/// </summary>
	static string[] With(string[] inputs, string input) { return new System.Collections.Generic.List<string>(inputs) { input }.ToArray(); }

	[Fact]
	public void WalksRunsAlongTheCameraAndStopsOnRelease()
	{
		Land();
		Vector3 start = Position, forward = Camera.main.transform.forward;
		forward.y = 0f;
		// Six frames of forward input give the walking distance; the 30 frames that follow measure
		// the run.
		Play(6, "Vertical=1");
		float walked = (Position - start).magnitude;
		Vector3 afterWalk = Position;
		Play(30, "Vertical=1");
		Vector3 ran = Position - afterWalk;
		// The divisors 0.1 and 0.5 stand in the same 1:5 ratio as the 6 and 30 frames, so this
		// compares distance per frame: a walk of 0.6 scores 6, so the run must cover more than 3.
		Assert.True(ran.magnitude / 0.5f > walked / 0.1f, "runs faster than it walks");
		Assert.True(Vector3.Angle(ran, forward) < 5f);
		Assert.True(Vector3.Angle(mPlayer.transform.forward, forward) < 5f);
		// Input is already released; after 60 frames to stop, the player may drift less than 0.05
		// over another 30.
		Frames(60);
		Vector3 stopped = Position;
		Frames(30);
		Assert.True((Position - stopped).magnitude < 0.05f);
	}

	[Fact]
	public void JumpsDoubleJumpsGlidesAndLands()
	{
		Land();
		float ground = Position.y;
		Play(1, "Jump");
		float top = ground;
		// Tracks the peak height over 30 frames after the press, because the player may be falling
		// again by the time the loop ends.
		for (int i = 0; i < 30; i++) { Frames(1); top = Mathf.Max(top, Position.y); }
		Assert.True(top > ground + 2f);
		// Second jump in the air lifts again.
		float before = Position.y;
		Play(1, "Jump");
		Frames(10);
		Assert.True(Position.y > before);
		// Holding Jump while falling descends slowly.
		Play(60, "Jump");
		// The negated vertical movement is the fall speed, so it must be positive and under 20
		// while Jump stays held.
		float glideSpeed = -mController.mCurrentMovement.y;
		Assert.True(glideSpeed > 0f && glideSpeed < 20f, "glide " + glideSpeed);
		for (int i = 0; i < 300 && !mController.mGrounded; i++) Frames(1);
		Assert.True(mController.mGrounded);
		// Reads the player's own Animation component after the glide ends on the ground.
		Assert.True(mPlayer.animation.IsPlaying("fall_land_1"));
		// A press with no air jump left is not kept for the landing.
		Play(1, "Jump");
		// The presses are 5 frames apart, so each one lands while the player is still airborne
		// from the one before.
		Frames(5);
		Play(1, "Jump");
		Frames(5);
		Play(1, "Jump");
		for (int i = 0; i < 300 && !mController.mGrounded; i++) Frames(1);
		top = ground;
		for (int i = 0; i < 60; i++) { Frames(1); top = Mathf.Max(top, Position.y); }
		// Precision 1 rounds both heights to one decimal, so a jump carried over into the landing
		// would show as a lift above the ground.
		Assert.Equal(ground, top, 1);

		// A super jump sent by another script launches once.
		mPlayer.SendMessage("SuperJump", 5f);
		// Ten frames after the message the player must be more than 1 above the ground; after it
		// lands and waits 60 frames, it must be back at ground height, so it did not launch a
		// second time.
		Frames(10);
		Assert.True(Position.y > ground + 1f);
		for (int i = 0; i < 300 && !mController.mGrounded; i++) Frames(1);
		Frames(60);
		Assert.True(mController.mGrounded);
		Assert.Equal(ground, Position.y, 1);
	}

	[Fact]
	public void WallJumpPushesOffTheWallOnce()
	{
		Land();
		WallJumps wallJumps = mPlayer.AddComponent<WallJumps>();
		// Moves the player to x = 5; the wall the jump heads for lies toward +x from here.
		mPlayer.transform.position = new Vector3(5f, 0f, 0f);
		Frames(5);
		// Jump toward the wall (+x) with Jump held: on the way down the wall sends the player back; pressing
		// on toward the wall does not wall jump again before the player lands.
		bool pushedAway = false;
		// The i > 10 guard keeps the grounded state before takeoff from ending the loop; otherwise
		// it runs until landing or 200 frames.
		for (int i = 0; i < 200 && !(i > 10 && mController.mGrounded); i++)
		{
			// Re-holds the input every frame, since Toward reads the camera, which can turn during
			// the jump.
			Hold(With(Toward(Vector3.right), "Jump"));
			Frames(1);
			// Latches once the horizontal movement passes -10, that is, moving fast away from the
			// wall.
			pushedAway |= mController.mCurrentMovement.x < -10f;
		}
		Hold();
		Assert.True(pushedAway);
		Assert.Equal(1, wallJumps.mCount);
	}

	/// <summary>
	/// Added to the player by the wall jump test; it counts each call of onWALL_JUMP on the player
	/// object, and the test expects exactly one.
	/// </summary>
	class WallJumps : MonoBehaviour
	{
		public int mCount;
		void onWALL_JUMP() { mCount++; }
	}

	[Fact]
	public void DashBurstsAlongTheCameraWithACooldownButNotInLevelOne()
	{
		Land();
		Vector3 start = Position;
		Play(3, "Fire2=1");
		float dashed = (Position - start).magnitude;
		// The message includes the level name, because the dash is expected to differ between
		// levels.
		Assert.True(dashed > 5f, "dashed " + dashed + " level " + APP.mGamestate.mCurrentLevelName);
		Frames(20);
		Vector3 again = Position;
		// This second dash comes 20 frames after the first one ended and must cover less than a
		// third of its distance.
		Play(3, "Fire2=1");
		Assert.True((Position - again).magnitude < dashed / 3f);

		// Re-boots into Level 1, which replaces mPlayer and mController; here the same input must
		// move the player less than 1.
		Land("Level 1");
		start = Position;
		Play(3, "Fire2=1");
		Assert.True((Position - start).magnitude < 1f);
	}

	[Fact]
	public void SlidesDownSteepSlopesAndReboundsFromHardImpacts()
	{
		// Boots without Land, because the first drop from the spawn point is what gets measured.
		Boot("Level 2");
		mPlayer = GameObject.FindWithTag("Player");
		mController = mPlayer.GetComponent<TPController>();
		float rebound = 0f, fastest = 0f;
		// Keeps the peak upward momentum and the peak speed over 400 frames; the speed is printed
		// only to explain a failure.
		for (int i = 0; i < 400; i++) { Frames(1); rebound = Mathf.Max(rebound, mController.mMovementMomentum.y); fastest = Mathf.Max(fastest, mController.mCurrentMovementMagnitude); }
		Assert.True(rebound > 10f, "a fall from 300 bounces back up: " + rebound + " fastest " + fastest);
		// The slope falls toward +x; dropped onto it, the player slides down that way.
		mPlayer.transform.position = new Vector3(-32f, 15f, 0f);
		// Twenty frames to reach the slope, then x is sampled and compared with x after 20 more
		// frames.
		Frames(20);
		float x = Position.x;
		Frames(20);
		Assert.True(mController.mSlidingSpeed > 0f);
		Assert.True(Position.x > x);
		Assert.NotNull(GameObject.Find("SlidingDustTrail(Clone)"));
	}

	[Fact]
	public void RidesMovingPlatformsAndTurnsWithThem()
	{
		Land();
		// Drops the player 2 above the platform and gives it 30 frames to settle before the
		// platform's position is sampled.
		mPlayer.transform.position = GameObject.Find("MovingPlatform_1").transform.position + Vector3.up * 2f;
		Frames(30);
		Vector3 platform = GameObject.Find("MovingPlatform_1").transform.position, rider = Position;
		Frames(60);
		Vector3 carried = GameObject.Find("MovingPlatform_1").transform.position - platform;
		Assert.True(carried.magnitude > 1f);
		// Precision 0 compares whole units, so the player must follow the platform's x travel to
		// within rounding.
		Assert.Equal(carried.x, (Position - rider).x, 0);

		mPlayer.transform.position = GameObject.Find("SimpleMover_1").transform.position + Vector3.up * 2f;
		Frames(30);
		float facing = mPlayer.transform.eulerAngles.y;
		Frames(30);
		// The facing is sampled after 30 frames on the mover, and must change by at least a
		// rounded degree over the next 30.
		Assert.NotEqual(facing, mPlayer.transform.eulerAngles.y, 0);
	}

	[Fact]
	public void MovingCollidersPushThePlayerOutAndStruckObjectsReact()
	{
		Land();
		GameObject pusher = GameObject.Find("Pusher");
		// Places the player 3 toward +x and 1.5 below the pusher, in the path the pusher takes.
		mPlayer.transform.position = pusher.transform.position + new Vector3(3f, -1.5f, 0f);
		Frames(10);
		float x = Position.x;
		// A moving collider far behind the camera does not draw the camera out to it.
		Transform camera = Camera.main.transform;
		float near = (camera.position - Position).magnitude, farthest = 0f;
		// A 100-unit mover placed 300 units behind the player, along the line toward the camera,
		// on the Translating_Collider layer.
		LevelScenes.Box("FarMover", null, Position + (camera.position - Position).normalized * 300f, new Vector3(100f, 100f, 100f), Vector3.zero, "Translating_Collider");
		// The pusher moves 0.3 per frame for 20 frames, 6 units in all; the player must be pushed
		// more than 3, and the camera must never get more than 10 units further away.
		for (int i = 0; i < 20; i++) { pusher.transform.position += new Vector3(0.3f, 0f, 0f); Frames(1); farthest = Mathf.Max(farthest, (camera.position - Position).magnitude); }
		Assert.True(Position.x > x + 3f, "pushed from " + x + " to " + Position.x);
		Assert.True(farthest < near + 10f, "camera from " + near + " to " + farthest);

		// Jumping fast into it: the struck object reacts and goes back.
		Vector3 home = pusher.transform.position;
		mPlayer.transform.position = home + new Vector3(0f, 8f, 0f);
		// A downward momentum of 80 makes the player strike the pusher from 8 units above at high
		// speed.
		mController.mMovementMomentum = new Vector3(0f, -80f, 0f);
		Frames(10);
		Assert.NotNull(pusher.GetComponent<ImpactReaction>());
		Assert.NotNull(GameObject.Find("GeomImpactPuff1(Clone)"));
		// Waits up to 1200 frames for the ImpactReaction component to go away.
		for (int i = 0; i < 1200 && pusher.GetComponent<ImpactReaction>() != null; i++) Frames(1);
		Assert.Null(pusher.GetComponent<ImpactReaction>());
		Assert.True((pusher.transform.position - home).magnitude < 0.01f, "back home: " + pusher.transform.position);
		// The pusher must be back on the Translating_Collider layer once the reaction has ended.
		Assert.Equal(LayerMask.NameToLayer("Translating_Collider"), pusher.layer);

		// Struck while the player stands still, it stays where it is.
		Land();
		// The reboot replaced the scene objects, so the pusher is looked up again.
		pusher = GameObject.Find("Pusher");
		home = pusher.transform.position;
		// Adds the reaction directly, with no impact from the player; the exact position check
		// then expects no movement at all.
		pusher.AddComponent<ImpactReaction>();
		for (int i = 0; i < 1200 && pusher.GetComponent<ImpactReaction>() != null; i++) Frames(1);
		Assert.Null(pusher.GetComponent<ImpactReaction>());
		Assert.Equal(home, pusher.transform.position);
	}

	[Fact]
	public void HardLandingsRaiseDustAndTheTrailFollowsTheSetting()
	{
		Land();
		// The drop in Land is enough to leave a landing dust clone in the scene.
		Assert.NotNull(GameObject.Find("LandingImpactDust(Clone)"));
		// The check expects a slider value of 0.5 to give the trail a lifetime of 1 second.
		Find("Slider:MovementTrail").GetComponent<UISlider>().sliderValue = 0.5f;
		Assert.Equal(1f, LEVEL.mPlayerMovementTrailRenderer.time);
	}

	[Fact]
	public void FallingOffTheLevelOrHoldingTabRespawnsAboveTheWaypoint()
	{
		Land();
		Vector3 waypoint = LEVEL.mCurrentWaypoint.transform.position;
		// Starts the player 10 below the respawn altitude, far out at (300, 300), already falling
		// at 50.
		mPlayer.transform.position = new Vector3(300f, LEVEL.mPlayerFallRespawnAltitude - 10f, 300f);
		mController.mMovementMomentum = new Vector3(0f, -50f, 0f);
		Frames(60);
		Assert.Equal(waypoint.x, Position.x, 0);
		Assert.True(Position.y > waypoint.y + 200f);
		// Waits up to 600 frames for the respawn sequence flag to clear.
		for (int i = 0; i < 600 && PLAYER.mExecutingFallRespawn; i++) Frames(1);
		Assert.False(PLAYER.mExecutingFallRespawn);

		Land();
		// Moves the player off the waypoint, so a respawn shows up as a jump in height.
		mPlayer.transform.position = new Vector3(5f, 0f, 5f);
		int respawns = 0;
		Hold("tab");
		for (int i = 0; i < 150; i++)
		{
			float y = Position.y;
			Frames(1);
			// Counts frames where the height rises more than 20 in one step; holding tab for 150
			// frames must cause exactly one.
			if (Position.y > y + 20f) respawns++;
		}
		Hold();
		Assert.Equal(waypoint.x, Position.x, 0);
		Assert.Equal(1, respawns);
		for (int i = 0; i < 600 && PLAYER.mExecutingFallRespawn; i++) Frames(1);
		Assert.False(PLAYER.mExecutingFallRespawn);
	}

	[Fact]
	public void DirectedLandingSteersTowardAPlatformBelow()
	{
		Boot("Level 2");
		mPlayer = GameObject.FindWithTag("Player");
		mController = mPlayer.GetComponent<TPController>();
		// Holds left alt right after boot, before the player has landed; the error count must stay
		// at zero.
		Play(5, "left alt");
		Assert.Equal(0, UnityEngine.Debug.ErrorCount);
		Land();
		// Starts the player high above the area at x = 40; after 40 frames of left alt it must
		// have moved below x = 35.
		mPlayer.transform.position = new Vector3(40f, 80f, 130f);
		Play(40, "left alt");
		Assert.True(Position.x < 35f, "steered toward the low platform: " + Position);
	}

	[Fact]
	public void OrbitCameraTurnsZoomsFollowsAndDrawsTheReticle()
	{
		Land();
		Transform camera = Camera.main.transform;
		TPMouseLookCamera look = camera.GetComponent<TPMouseLookCamera>();
		float heading = look.angleH;
		Play(10, "Mouse X=1");
		Assert.True(look.angleH > heading);
		// The camera's forward must match a yaw of angleH and a pitch of minus angleV to within 1
		// degree.
		Assert.True(Vector3.Angle(camera.forward, Quaternion.Euler(-look.angleV, look.angleH, 0f) * Vector3.forward) < 1f);
		float far = (camera.position - Position).magnitude;
		// One frame of scroll, then 60 frames for the zoom to settle.
		Play(1, "Mouse ScrollWheel=1");
		Frames(60);
		Assert.True((camera.position - Position).magnitude < far);
		// Clearing the list before a single frame leaves only that frame's draws in it.
		GUI.Drawn.Clear();
		Frames(1);
		Assert.Contains(GUI.Drawn, d => d.StartsWith("texture reticle"));
		STGS.ReticleDisplay = false;
		GUI.Drawn.Clear();
		Frames(1);
		Assert.Empty(GUI.Drawn);

		// Set up again while it runs, it still looks through the Ignore TPCam layer and aims at what it sees.
		look.INITIALISE();
		float distance = (camera.position - Position).magnitude;
		// A box on the Ignore TPCam layer halfway between the player and the camera; the camera
		// distance must stay the same to one decimal, so the box must not pull the camera in.
		LevelScenes.Box("Veil", null, Vector3.Lerp(Position, camera.position, 0.5f), Vector3.one * 2f, Vector3.zero, "Ignore TPCam");
		// A Default-layer box 11 units straight ahead, which gives the aim ray something to hit.
		LevelScenes.Box("InSight", null, camera.position + camera.forward * 11f, Vector3.one, Vector3.zero, "Default");
		Frames(10);
		Assert.Equal(distance, (camera.position - Position).magnitude, 1);
		AimsAtWhatItSees(camera, look.aimTarget);
	}

	/// <summary>
	/// Casts from the camera along its forward, skipping only the Ignore Raycast layer, and expects
	/// the aim target 0.05 past the hit to one decimal: a hit at 10.5 expects a target about 10.55
	/// away. The assert fails if nothing is hit.
	/// </summary>
	static void AimsAtWhatItSees(Transform camera, Transform aimTarget)
	{
		RaycastHit hit;
		Assert.True(Physics.Raycast(camera.position, camera.forward, out hit, Mathf.Infinity, ~(1 << LayerMask.NameToLayer("Ignore Raycast"))));
		Assert.Equal(hit.distance + 0.05f, (aimTarget.position - camera.position).magnitude, 1);
	}

	[Fact]
	public void OlderOrbitCameraFollowsThePlayerWithTheMouse()
	{
		Land();
		GameObject old = new GameObject("OldCamera");
		ThirdPersonMouseLookCamera look = old.AddComponent<ThirdPersonMouseLookCamera>();
		look.player = mPlayer.transform;
		// Both references are set before any frame runs, so the camera has its player and aim
		// target on its first update.
		look.aimTarget = new GameObject("old_aim").transform;
		Frames(2);
		float heading = look.angleH;
		Play(10, "Mouse X=1");
		Assert.True(look.angleH > heading);
		// Checks only that this camera stays within 100 units of the player, not an exact follow
		// distance.
		Assert.True((old.transform.position - Position).magnitude < 100f);
		Assert.True(Screen.lockCursor);
		// Set up again while it runs, it still aims at what it sees.
		look.INITIALISE();
		LevelScenes.Box("InSight", null, old.transform.position + old.transform.forward * 40f, Vector3.one * 4f, Vector3.zero, "Default");
		Frames(10);
		AimsAtWhatItSees(old.transform, look.aimTarget);
	}

	[Fact]
	public void AnimationFollowsTheControllerState()
	{
		Land();
		Animation animation = mPlayer.animation;
		Assert.True(animation["idle"].weight > 0.5f);
		Play(30, "Vertical=1");
		Assert.Equal(1f, animation["run"].weight);
		Play(5, "Jump");
		Assert.True(animation.IsPlaying("jump_rise_1") || animation.IsPlaying("jump_somersault_1"));
		for (int i = 0; i < 300 && !mController.mGrounded; i++) Frames(1);
		Assert.True(animation.IsPlaying("fall_land_1"));

		// The older twin reads the same controller.
		mPlayer.GetComponent<TPPlayerAnimation>().enabled = false;
		// Added while the newer animation script is disabled, so the run weight read below comes
		// from this script alone.
		mPlayer.AddComponent<ThirdPersonPlayerAnimation>();
		Frames(2);
		Play(30, "Vertical=1");
		Assert.Equal(1f, animation["run"].weight);
	}

	[Fact]
	public void MotorRigWalksJumpsAndAnimates()
	{
		Land();
		GameObject rig = Find("Stickhero_maleM");
		// The rig starts inactive in the scene and is switched on here.
		Assert.False(rig.activeSelf);
		rig.SetActive(true);
		CharacterMotor motor = rig.GetComponent<CharacterMotor>();
		for (int i = 0; i < 120 && !motor.IsGrounded(); i++) Frames(1);
		Assert.True(motor.IsGrounded());
		// Jumping straight up neither walks nor runs, by either animation script alone.
		foreach (MonoBehaviour other in new MonoBehaviour[] { rig.GetComponent<ThirdPersonPlayerAnimationMTR>(), rig.GetComponent<TPPlayerAnimationM>() })
		{
			// Disables each animation script in turn, so the other one runs alone; the script is
			// enabled again after landing, before the next turn.
			other.enabled = false;
			Play(10, "Jump");
			// With no forward input, the walk and run weights together must be exactly zero during
			// the jump.
			Assert.Equal(0f, rig.animation["walk"].weight + rig.animation["run"].weight);
			for (int i = 0; i < 120 && !motor.IsGrounded(); i++) Frames(1);
			other.enabled = true;
		}
		Vector3 start = rig.transform.position;
		Play(30, "Vertical=1");
		// Forward input moves the rig itself, not just the player, by more than 3 units.
		Assert.True((rig.transform.position - start).magnitude > 3f);
		Assert.True(rig.animation["run"].weight > 0f);
		float ground = rig.transform.position.y;
		Play(10, "Jump");
		Assert.True(motor.IsJumping());
		Assert.True(rig.transform.position.y > ground + 0.5f);
		Assert.True(rig.animation.IsPlaying("jump_rise_1") || rig.animation.IsPlaying("jump_fall_1"));
		for (int i = 0; i < 120 && !motor.IsGrounded(); i++) Frames(1);
		Assert.True(rig.animation.IsPlaying("fall_land_1"));
	}

	[Fact]
	public void BlobShadowLiesOnTheGroundUnderThePlayer()
	{
		Land();
		GameObject shadow = Find("blob_shadow");
		// Precision 2 compares to two decimals.
		Assert.Equal(0.5f, shadow.transform.position.y, 2);
		Play(20, "Vertical=1");
		// After 20 frames of walking, the shadow's x and z must match the player's to two
		// decimals.
		Assert.Equal(Position.x, shadow.transform.position.x, 2);
		Assert.Equal(Position.z, shadow.transform.position.z, 2);
	}
}
