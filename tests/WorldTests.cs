/*
 * Tests world objects in Level 2: waypoints, gravity spheres, jump pads and spheres, pickups,
 * spawn areas, the finish vortex, movers and the level bounds. Land boots Level 2, caches the
 * player and its controller, and waits for the player to settle; unlike the player tests it
 * asserts nothing. Put teleports the player and clears its momentum. Ink reads the private
 * ink-pickup counts from the inventory by reflection. Input is held through Input.Hold directly,
 * and each hold is released again within the same test.
 */
using System.Collections.Generic;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

// The world objects as the player meets them in the level scenes.
public class WorldTests : Game
{
	GameObject mPlayer;
	TPController mController;

	/// <summary>
	/// Waits at most 600 frames for the player to be grounded with movement under 1, then 30 more;
	/// it does not check that the player landed.
	/// </summary>
	void Land()
	{
		Boot("Level 2");
		mPlayer = GameObject.FindWithTag("Player");
		mController = mPlayer.GetComponent<TPController>();
		for (int i = 0; i < 600 && !(mController.mGrounded && mController.mCurrentMovement.magnitude < 1f); i++) Frames(1);
		Frames(30);
	}

	/// <summary>
	/// Zeroing the momentum keeps speed gained before the teleport from carrying over to the new
	/// spot.
	/// </summary>
	void Put(Vector3 position) { mPlayer.transform.position = position; mController.mMovementMomentum = Vector3.zero; }

	static int Ink(string colour)
	{
		// Reads the private mInkPickups dictionary off PLAYER.mInventory by reflection; a colour
		// missing from it throws KeyNotFoundException.
		Dictionary<string, int> inks = (Dictionary<string, int>)typeof(PlayerInventory).GetField("mInkPickups", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(PLAYER.mInventory);
		return inks[colour];
	}

	[Fact]
	public void TouchingAWaypointMakesItCurrentSavesAndRespawnsThere()
	{
		Land();
		GameObject first = Find("Waypoint_0"), second = Find("Waypoint_1");
		Put(second.transform.position + Vector3.up * 0.5f);
		Frames(2);
		Assert.Same(second, LEVEL.mCurrentWaypoint);
		// The newly touched waypoint is in state 2, and the one it replaced is in state 1.
		Assert.Equal(2, second.GetComponent<Waypoint>().mWaypointState);
		Assert.Equal(1, first.GetComponent<Waypoint>().mWaypointState);
		// The gamestate file in the data folder must already name Waypoint_1 as the current
		// waypoint.
		Assert.Contains("<mCurrentWaypointName>Waypoint_1</mCurrentWaypointName>", File.ReadAllText(Path.Combine(mData, FILE.GAMESTATE_FILENAME)));
		Assert.NotNull(Playing("waypoint_achieved_1"));
		Frames(20);
		// Twenty frames after the touch, the current beam is tinted green and the earlier dais
		// yellow.
		Assert.Equal(new Color(0f, 1f, 0f, 1f), second.transform.Find("waypoint_beam_ctnr/waypoint_beam").GetComponent<Renderer>().materials[0].GetColor("_TintColor"));
		Assert.Equal(new Color(1f, 1f, 0f, 1f), first.transform.Find("waypoint_dais").GetComponent<Renderer>().materials[1].GetColor("_TintColor"));
		Put(new Vector3(0f, 0f, 10f));
		Input.Hold(new Dictionary<string, float> { { "tab", 1f } });
		Frames(30);
		Input.Hold(new Dictionary<string, float>());
		// Thirty frames of tab bring the player back to z = 60, to whole-unit precision, and more
		// than 200 high.
		Assert.Equal(60f, mPlayer.transform.position.z, 0);
		Assert.True(mPlayer.transform.position.y > 200f);
	}

	[Fact]
	public void GravitySpheresPullThePlayerInAndLetGo()
	{
		Land();
		Vector3 centre = Find("GravitySphere_1").transform.position;
		Put(centre + new Vector3(6f, 0f, 0f));
		Frames(2);
		// Within 2 frames of arriving 6 from the centre, the controller's own gravity is switched
		// off.
		Assert.False(mController.mGravityEnabled);
		float start = (mPlayer.transform.position - centre).magnitude;
		Frames(180);
		Assert.True((mPlayer.transform.position - centre).magnitude < start - 1f);
		Put(centre + new Vector3(40f, 0f, 0f));
		Frames(3);
		Assert.True(mController.mGravityEnabled);

		GameObject trigger = Find("GravitySphereTrigger_1");
		Put(trigger.transform.position + new Vector3(6f, 0f, 0f));
		Frames(2);
		// The trigger sphere gains a GravitySphereActive component while the player is in range
		// and loses it once the player is 40 away.
		Assert.NotNull(trigger.GetComponent<GravitySphereActive>());
		float before = (mPlayer.transform.position - trigger.transform.position).magnitude;
		Frames(20);
		Assert.True((mPlayer.transform.position - trigger.transform.position).magnitude < before);
		Put(trigger.transform.position + new Vector3(40f, 0f, 0f));
		Frames(3);
		Assert.Null(trigger.GetComponent<GravitySphereActive>());
	}

	[Fact]
	public void JumpPadsAndSpheresBoostTheJumpAndShowTheirForce()
	{
		Land();
		float plain = JumpHeight(new Vector3(5f, 0f, 5f));
		float pad = JumpHeight(Find("jumppad_dais").transform.position + Vector3.up * 0.5f);
		// The pad jump must beat a plain jump from open ground by more than 3.
		Assert.True(pad > plain + 3f, "pad " + pad + " plain " + plain);
		Assert.True(Find("jumppad_active_surface2").GetComponent<Renderer>().materials[0].GetFloat("_Opacity") > 0f);
		Assert.True(Find("jumpsphere_magnitude_particles_1").GetComponent<ParticleSystem>().emissionRate > 0f);
		// The jump sphere's boost is turned toward its CRF_direction_target (+z).
		GameObject sphere = Find("jumpsphere_active_surface");
		Put(sphere.transform.position + Vector3.up * 3.2f);
		Frames(10);
		Input.Hold(new Dictionary<string, float> { { "Jump", 1f } });
		Frames(1);
		Input.Hold(new Dictionary<string, float>());
		// The boost must leave the player's momentum with more than 5 toward +z.
		Assert.True(mController.mMovementMomentum.z > 5f, "assisted " + mController.mMovementMomentum);
	}

	/// <summary>
	/// Teleports the player, waits up to 60 frames to land plus 5 more, presses Jump for one frame,
	/// and returns the peak rise over the next 90 frames.
	/// </summary>
	float JumpHeight(Vector3 from)
	{
		Put(from);
		for (int i = 0; i < 60 && !mController.mGrounded; i++) Frames(1);
		Frames(5);
		float ground = mPlayer.transform.position.y, top = ground;
		Input.Hold(new Dictionary<string, float> { { "Jump", 1f } });
		Frames(1);
		Input.Hold(new Dictionary<string, float>());
		for (int i = 0; i < 90; i++) { Frames(1); top = Mathf.Max(top, mPlayer.transform.position.y); }
		return top - ground;
	}

	[Fact]
	public void PickupsAreCollectedFollowAndCount()
	{
		Land();
		GameObject blue = Find("InkPickup_Blue");
		// Puts the player one unit below the blue pickup, close enough to collect it within 2
		// frames.
		Put(blue.transform.position + Vector3.down);
		Frames(2);
		Assert.Equal(1, Ink("Blue"));
		Assert.NotNull(Playing("ink_pickup_1"));
		Frames(60);
		// The collected pickup's visual has shrunk to under a tenth of its scale within 60 frames.
		Assert.True(blue.transform.Find("ink_pickup").localScale.x < 0.1f);

		GameObject follow = Find("InkPickup_Follow");
		Vector3 from = follow.transform.position;
		Put(from + new Vector3(4f, -1f, 0f));
		Frames(60);
		// With the player 4 to the side, this pickup must move more than 0.5 from where it
		// started.
		Assert.True((follow.transform.position - from).magnitude > 0.5f);

		GameObject gold = Find("InkPickup_Gold");
		Put(gold.transform.position + new Vector3(5f, -1f, 0f));
		Frames(2);
		// From 5 away, the gold pickup becomes active and is counted within 120 frames.
		Assert.NotNull(gold.GetComponent<Pickup_Active>());
		Frames(120);
		Assert.Equal(1, Ink("Gold"));
	}

	[Fact]
	public void SpawnAreasPlacePickupsOnTheGroundAndHide()
	{
		Boot("Level 2");
		Frames(1);
		Transform spawned = Find("SpawnedPickupsContainer").transform;
		// After one frame the container holds five spawned pickups, each between 2 and 4 high, two
		// of them blue.
		Assert.Equal(5, spawned.childCount);
		int blue = 0;
		foreach (Transform pickup in spawned)
		{
			Assert.InRange(pickup.position.y, 2f, 4f);
			if (pickup.name == "InkPickup_Blue") blue++;
		}
		Assert.Equal(2, blue);
		Assert.False(Find("SpawnArea_1").activeSelf);
	}

	[Fact]
	public void FinishVortexPullsThePlayerInOpensTheFinishScreenAndContinues()
	{
		Land();
		GameObject vortex = Find("FinishVortex");
		Put(vortex.transform.position + new Vector3(8f, -2f, 0f));
		// Waits up to 600 frames for the game to pause, which shows the finish has triggered.
		for (int i = 0; i < 600 && Time.timeScale > 0f; i++) Frames(1);
		Assert.Equal(0f, Time.timeScale);
		Assert.True(Find("Finish Screen").activeInHierarchy);
		Assert.True((mPlayer.transform.position - vortex.transform.position).magnitude < 3f);
		// One frame before reading the next level name; Continue must load that level and set the
		// time scale back to 1.
		Frames(1);
		string next = LEVEL.mLevel.mNextLevelName;
		Find("Button:Continue").SendMessage("OnClick");
		Frames(1);
		Assert.Equal(next, Application.loadedLevelName);
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void MoversGoBackAndForthAndTurn()
	{
		Boot("Level 2");
		Transform platform = Find("MovingPlatform_1").transform, mover = Find("SimpleMover_1").transform;
		Vector3 platformStart = platform.position, moverStart = mover.position;
		float furthest = 0f;
		// Keeps the platform's largest x offset over 900 frames.
		for (int i = 0; i < 900; i++) { Frames(1); furthest = Mathf.Max(furthest, platform.position.x - platformStart.x); }
		Assert.Equal(20f, furthest, 0);
		// The peak rounds to 20, and the offset is now below 20, so the platform has turned back.
		Assert.True(platform.position.x - platformStart.x < 20f);
		Assert.True((mover.position - moverStart).magnitude > 0.5f);
		Assert.NotEqual(0f, mover.eulerAngles.y, 1);

		// A platform that only turns, with no travel, turns too.
		movingPlatform_1 turner = LevelScenes.Box("Turner", null, new Vector3(0f, 50f, 200f), Vector3.one, Vector3.zero, "Terrain").AddComponent<movingPlatform_1>();
		turner.mTranslate = false;
		turner.mRotate = true;
		turner.mRotationSpeed = 30f;
		turner.mRotationVector = Vector3.up;
		Frames(60);
		// At 30 degrees per second, the expected 30 degrees corresponds to 60 frames taking one
		// second.
		Assert.Equal(30f, turner.transform.eulerAngles.y, 0);
	}

	[Fact]
	public void LevelBoundsGiveTheRespawnAltitude()
	{
		Boot("Level 2");
		// Expects 500 below -62, that is -562, to two decimals.
		Assert.Equal(-62f - 500f, LEVEL.mPlayerFallRespawnAltitude, 2);
		Object.Destroy(Find("GEOMETRY"));
		// Object.Destroy takes effect at the end of the frame, so a frame runs before the bounds
		// are read again.
		Frames(1);
		LEVEL.mLevel.GET_LEVEL_GEOMETRY_BOUNDS();
		// With the geometry gone, recomputing the bounds logs that '/_LEVEL/GEOMETRY' could not be
		// found.
		Assert.Contains("COULD NOT FIND '/_LEVEL/GEOMETRY'", mLog.ToString());
	}
}
