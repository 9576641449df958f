/*
 * Boots each level scene from the host and runs it briefly, then checks the start screen. The
 * first test loads every listed scene, runs 60 frames, and checks the loaded name, a Player-tagged
 * object and a zero error count; after all scenes it checks the shared log. The second test clicks
 * Play on the start menu and checks that Level 1 loads with the cursor locked and the player
 * spawned high above the first waypoint.
 */
using UnityEngine;
using Xunit;

// The game starts from the host: every scene builds and runs, the start screen leads to the first level.
public class SceneTests : Game
{
	[Fact]
	public void EveryLevelSceneStartsAndRunsWithoutAnError()
	{
		foreach (string scene in new[] { "Start Menu", "Level 1", "Level 2", "Level 2_NIGHT", "Level 3", "Level 4", "Prototype Finish" })
		{
			Boot(scene);
			Frames(60);
			Assert.Equal(scene, Application.loadedLevelName);
			Assert.NotNull(GameObject.FindWithTag("Player"));
			Assert.Equal(0, UnityEngine.Debug.ErrorCount);
		}
		// Checked once, against the log gathered across all the boots.
		Assert.Contains("name: test1", mLog.ToString());
	}

	[Fact]
	public void PlayOnTheStartScreenLoadsLevelOneWithThePlayerAboveTheFirstWaypoint()
	{
		Boot("Start Menu");
		Frames(5);
		Assert.True(Find("Start Menu").activeInHierarchy);
		Assert.False(Screen.lockCursor);
		// Sends OnClick as a click would; one frame is enough for Level 1 to load.
		Find("Button:Play").SendMessage("OnClick");
		Frames(1);
		Assert.Equal("Level 1", Application.loadedLevelName);
		Assert.Equal("Level 1", APP.mGamestate.mCurrentLevelName);
		Assert.False(Find("Start Menu").activeInHierarchy);
		Assert.True(Screen.lockCursor);
		Vector3 waypoint = Find("/_LEVEL/WAYPOINTS/Waypoint_0").transform.position;
		Vector3 player = GameObject.FindWithTag("Player").transform.position;
		Assert.Equal(waypoint.x, player.x, 2);
		// The player shares the waypoint's x but is placed more than 250 above it.
		Assert.True(player.y > waypoint.y + 250f);
	}
}
