/*
 * Plays the menus and world effects as a player would: keys go through Input.Hold and advance
 * frames, buttons get an OnClick message, and each check reads the settings statics, UI
 * components, audio sources or materials after some number of fixed 1/60 s frames. Press and Click
 * each end with frames run so the scripts have reacted before the next line.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

// Menus, settings, hints, sound and sky as played from the host.
public class MenuTests : Game
{
	/// <summary>
	/// A held value reaches the scripts only from the next frame, so the key is held one frame to
	/// give a key-down and then released one frame to give a key-up, letting the next Press
	/// register a new down.
	/// </summary>
	void Press(string key) { Input.Hold(new Dictionary<string, float> { { key, 1f } }); Frames(1); Input.Hold(new Dictionary<string, float>()); Frames(1); }
	/// <summary>
	/// Skips input and sends the message straight to the button, then runs one frame.
	/// </summary>
	void Click(string button) { Find(button).SendMessage("OnClick"); Frames(1); }

	[Fact]
	public void StartScreenOpensSettingsAndExitSavesAndQuits()
	{
		Boot("Start Menu");
		Frames(2);
		Click("Button:Settings");
		Assert.True(Find("Main Menu").activeInHierarchy);
		Assert.False(Find("Start Menu").activeInHierarchy);
		Assert.Equal(0f, Time.timeScale);
		// Resume in the start menu scene goes back to the start screen.
		Click("Button:Resume");
		Assert.True(Find("Start Menu").activeInHierarchy);
		Frames(1);
		STGS.VolumeMusic = 0.4f;
		Click("Button:Exit");
		Assert.True(Runtime.QuitRequested);
		Assert.Contains("VolumeMusic=0.4", File.ReadAllText(Path.Combine(mData, "Settings.ini")));
	}

	[Fact]
	public void EscapeOpensTheMainMenuWithOneTabAtATimeAndClosingSaves()
	{
		Boot("Level 1");
		// 240 frames are four seconds at the fixed step, time for the player to land before the
		// menu opens.
		Frames(240);
		Press("escape");
		Assert.Equal(0f, Time.timeScale);
		// The paused player stays where it landed.
		Assert.Equal(0f, PLAYER.mTransform.position.y, 2);
		Assert.False(Screen.lockCursor);
		Assert.True(Find("General Options").activeInHierarchy);
		// A button whose colour tween has no target still has its look put back when its tab closes.
		GameObject plain = new GameObject("Button:Plain");
		plain.transform.parent = Find("General Options").transform;
		plain.AddComponent<UIButtonColor>();
		plain.AddComponent<RevertAppearance>();
		Frames(1);
		plain.transform.localScale = Vector3.one * 1.2f;
		// QUIT is clicked last, so after the loop the quit confirmation is the one window shown.
		foreach (string tab in new[] { "Graphics", "Difficulty", "Audio", "QUIT" })
		{
			Click("Button:" + tab);
			int shown = 0;
			foreach (string window in new[] { "General Options", "Graphics Options", "Difficulty Options", "Audio Options", "Quit Confirm" })
				if (Find(window).activeInHierarchy) shown++;
			Assert.Equal(1, shown);
		}
		Assert.True(Find("Quit Confirm").activeInHierarchy);
		Assert.Equal(Vector3.one, plain.transform.localScale);
		Assert.Equal(0, UnityEngine.Debug.ErrorCount);
		// A click does not lock the cursor while a menu is open.
		Input.Hold(new Dictionary<string, float> { { "mouse 0", 1f } });
		Frames(1);
		Input.Hold(new Dictionary<string, float>());
		Assert.False(Screen.lockCursor);
		// A hovered button's look is put back when its screen closes.
		Transform resume = Find("Button:Resume").transform;
		resume.localScale = Vector3.one * 1.2f;
		resume.Find("Background").GetComponent<UIWidget>().color = Color.red;
		// Closing the menu unpauses, locks the cursor and writes Settings.ini.
		Press("escape");
		Assert.Equal(Vector3.one, resume.localScale);
		Assert.Equal(Color.white, resume.Find("Background").GetComponent<UIWidget>().color);
		Assert.Equal(1f, Time.timeScale);
		Assert.True(Screen.lockCursor);
		Assert.True(File.Exists(Path.Combine(mData, "Settings.ini")));
		Screen.lockCursor = false;
		Input.Hold(new Dictionary<string, float> { { "mouse 0", 1f } });
		Frames(1);
		// With no menu open the same click locks the cursor again.
		Assert.True(Screen.lockCursor);
		Input.Hold(new Dictionary<string, float>());
		Press("escape");
		Click("Button:QUIT");
		Frames(1);
		Click("Button:QuitConfirmed");
		Assert.True(Runtime.QuitRequested);
	}

	[Fact]
	public void SettingsControlsShowChangeAndResetTheSettings()
	{
		Write("Settings.ini", "[Settings]\nlanguage=en\nGameplayHints=False\nReticleDisplay=True\nMovementTrail=0.25\nCRFDirectionAssist=True\nVolumeMaster=0.5\nVolumeAmbience=1\nVolumeSFX=1\nVolumeMusic=1\n");
		Boot("Level 1");
		Frames(2);
		Assert.False(Find("Check:GameplayHints").GetComponent<UICheckbox>().isChecked);
		Assert.Equal(0.5f, Find("Slider:VolumeMaster").GetComponent<UISlider>().sliderValue);
		Assert.Equal(0.5f, AudioListener.volume);
		Press("escape");
		Frames(1);
		Find("Check:ReticleDisplay").GetComponent<UICheckbox>().isChecked = false;
		Assert.False(STGS.ReticleDisplay);
		Click("Button:Audio");
		Frames(1);
		Find("Slider:VolumeSFX").GetComponent<UISlider>().sliderValue = 0.5f;
		Assert.Equal(0.5f, STGS.VolumeSFX);
		// The listener volume is SFX times master: 0.5 × 0.5 = 0.25.
		Assert.Equal(0.25f, AudioListener.volume);
		Find("Slider:VolumeAmbience").GetComponent<UISlider>().sliderValue = 0.2f;
		// The ambience source plays at ambience times master: 0.2 × 0.5 = 0.1.
		Assert.Equal(0.2f * 0.5f, Playing("ambience_dev_1").volume, 3);
		// The audio defaults put the audio values and their sliders back to 1 but leave
		// ReticleDisplay as it was set.
		Click("Button:DefaultAudio");
		Assert.Equal(1f, STGS.VolumeSFX);
		Assert.Equal(1f, STGS.VolumeMaster);
		Assert.Equal(1f, Find("Slider:VolumeSFX").GetComponent<UISlider>().sliderValue);
		Assert.False(STGS.ReticleDisplay);
		// Closing saves ReticleDisplay=False, so the next boot reads false back over the true set
		// in memory.
		Press("escape");
		STGS.ReticleDisplay = true;
		Boot("Level 1");
		Assert.False(STGS.ReticleDisplay);
	}

	[Fact]
	public void TheTrailSettingReachesALevelLoadedFromTheStartMenu()
	{
		Write("Settings.ini", "[Settings]\nlanguage=en\nGameplayHints=True\nReticleDisplay=True\nMovementTrail=0.6\nCRFDirectionAssist=True\nVolumeMaster=1\nVolumeAmbience=1\nVolumeSFX=1\nVolumeMusic=1\n");
		Boot("Start Menu");
		Frames(2);
		Click("Button:Play");
		Frames(2);
		// The renderer's time is twice the setting: 0.6 gives 1.2, and the 0.3 set below gives 0.6
		// at once, before the menu closes.
		Assert.Equal(1.2f, LEVEL.mPlayerMovementTrailRenderer.time, 3);
		Press("escape");
		Click("Button:Graphics");
		Find("Slider:MovementTrail").GetComponent<UISlider>().sliderValue = 0.3f;
		Assert.Equal(0.6f, LEVEL.mPlayerMovementTrailRenderer.time, 3);
		Press("escape");
		Assert.Contains("MovementTrail=0.3", File.ReadAllText(Path.Combine(mData, "Settings.ini")));
	}

	[Fact]
	public void PrototypeFinishScreenPlaysAgainOrExits()
	{
		Boot("Prototype Finish");
		Frames(2);
		Assert.True(Find("Prototype Finish").activeInHierarchy);
		Click("Button:Play");
		// The level is loaded within the one frame Click runs.
		Assert.Equal("Level 1", Application.loadedLevelName);
		// Booting again starts from the same screen to try its other button.
		Boot("Prototype Finish");
		Frames(2);
		Click("Button:Exit");
		Assert.True(Runtime.QuitRequested);
	}

	[Fact]
	public void TextAndSimpleStartMenusAnswerTheMouse()
	{
		Boot("Level 1");
		Frames(2);
		Material play = Find("txt_PLAY").GetComponent<Renderer>().material;
		Assert.Equal(Color.red, play.color);
		Find("txt_PLAY").SendMessage("OnMouseEnter");
		// Hovering turns the text green (0, 180/255, 0) and leaving turns it back to red.
		Assert.Equal(new Color(0f, 180f / 255f, 0f), play.color);
		Find("txt_PLAY").SendMessage("OnMouseExit");
		Assert.Equal(Color.red, play.color);
		Find("Quit button").SendMessage("OnMouseUp");
		Assert.True(Runtime.QuitRequested);
		// After the quit request the play text still loads Level 1, and the reload leaves no
		// cloned copy of it.
		Find("txt_PLAY").SendMessage("OnMouseUp");
		Frames(1);
		Assert.Equal("Level 1", Application.loadedLevelName);
		Assert.Null(GameObject.Find("txt_PLAY(Clone)"));
	}

	[Fact]
	public void TutorialHintsShowTheHintSizedToItsTextAndFadeOut()
	{
		Boot("Level 2");
		Frames(2);
		GameObject hint = Find("x#1");
		// The hint is triggered by sending the player's own collider, as an entry into the trigger
		// would.
		hint.SendMessage("OnTriggerEnter", PLAYER.mCollider);
		Frames(10);
		UILabel label = Find("Tutorial Hints").GetComponentInChildren<UILabel>();
		Assert.Equal(LZN.mGamePlayHints_en[1], label.text);
		Assert.Equal(1f, label.color.a);
		Vector3 box = label.transform.parent.Find("Background").localScale;
		// The background is as wide as the printed text scaled by 32, plus 60.
		Assert.Equal(label.font.CalculatePrintedSize(label.text, true, UIFont.SymbolStyle.None).x * 32f + 60f, box.x, 2);
		GameObject shown = label.transform.parent.gameObject;
		// Eleven seconds at 60 frames each; by then the shown hint's object has been removed.
		Frames(11 * 60);
		Assert.True(shown == null, "removed after its time");
		// With hints off the same trigger shows no label.
		STGS.GameplayHints = false;
		hint.SendMessage("OnTriggerEnter", PLAYER.mCollider);
		Frames(2);
		Assert.Null(Find("Tutorial Hints").GetComponentInChildren<UILabel>());
	}

	[Fact]
	public void SoundPlaysThroughThePoolAtItsCategoryVolume()
	{
		Boot("Level 1");
		Frames(2);
		Assert.Equal(20, Find("FreeAudioSourcePool").transform.childCount);
		AudioSource ambience = Playing("ambience_dev_1");
		// The ambience is looping, so it keeps one of the 20 pooled sources; that is why 19 are
		// free once the landing sound has returned.
		Assert.True(ambience.loop);
		// The player lands on the first waypoint, whose sound finishes and goes back to the pool.
		Frames(10 * 60);
		Assert.Equal(19, SND.mFreeAudioSourcePoolX.Count);
		SND.PLAY_CLIP(RES.mWaypointAchieved_1, 0.5f);
		Find("Slider:VolumeMaster").GetComponent<UISlider>().sliderValue = 0.5f;
		// Ambience at 1 times master 0.5 gives 0.5; the listener likewise follows SFX 1 times
		// master 0.5.
		Assert.Equal(0.5f, ambience.volume, 3);
		Assert.Equal(0.5f, AudioListener.volume, 3);
		int free = SND.mFreeAudioSourcePoolX.Count;
		Frames(5 * 60);
		// Five seconds later the clip played here has finished and its source is back in the pool,
		// while the looping ambience plays on.
		Assert.Equal(free + 1, SND.mFreeAudioSourcePoolX.Count);
		Assert.True(ambience.isPlaying);
	}

	[Fact]
	public void SkyDriftsTurnsAndScrolls()
	{
		Boot("Level 1");
		Frames(2);
		Material lateral = Find("dynLowLatClouds_1").GetComponent<Renderer>().materials[0];
		Vector2 offset = lateral.GetTextureOffset("_DetailTex");
		float sun = Find("sun_layer_2").transform.eulerAngles.y, layer = Find("CloudLayer").transform.eulerAngles.y;
		Frames(120);
		Assert.NotEqual(offset, lateral.GetTextureOffset("_DetailTex"));
		// The angles are compared to two decimal places, so the sun and cloud layer must turn by
		// more than rounding.
		Assert.NotEqual(sun, Find("sun_layer_2").transform.eulerAngles.y, 2);
		Assert.NotEqual(layer, Find("CloudLayer").transform.eulerAngles.y, 2);
		// The animated clouds' offset x is -0.2 times the scaled time, e.g. -0.4 at two seconds.
		Assert.Equal(-Time.time * 0.2f, Find("AnimatedClouds").GetComponent<Renderer>().materials[0].GetTextureOffset("_DetailTex").x, 3);
	}

	[Fact]
	public void CloudPlanesSpawnAtTheLevelAltitudesAndDriftWithTheWind()
	{
		Boot("Level 1");
		Frames(2);
		Transform planes = Find("CLOUDPLANES").transform;
		// One plane is spawned per altitude the level starts with.
		Assert.Equal(LEVEL.mInitCloudPlaneAltitudes.Length, planes.childCount);
		List<float> altitudes = new List<float>();
		foreach (Transform plane in planes) altitudes.Add(plane.localPosition.y);
		foreach (float altitude in LEVEL.mInitCloudPlaneAltitudes) Assert.Contains(altitude, altitudes);
		// Each plane starts with the level's wind.
		CloudPlane[] spawned = (CloudPlane[])typeof(CloudPlanes).GetField("mCloudPlanes", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(LEVEL.mCloudPlanesScript);
		Assert.NotEqual(Vector2.zero, spawned[0].mWindDirection);
		Material first = planes.GetChild(0).GetComponent<Renderer>().materials[0];
		Vector2 offset = first.GetTextureOffset("_DetailTex");
		Frames(2);
		// Two frames are enough for the wind to move the first plane's texture.
		Assert.NotEqual(offset, first.GetTextureOffset("_DetailTex"));
	}

	[Fact]
	public void TheCloudFieldAfterTheFirstLandingStandsWhereARebuildPutsIt()
	{
		Boot("Level 1");
		Frames(240);
		Transform field = Find("CLOUDPLANES").transform;
		Vector3 landed = field.position;
		LEVEL.mCloudPlanesScript.SETUP_VISIBLE_CLOUD_PLANES();
		Assert.Equal(landed.y, field.position.y, 3);
	}

	[Fact]
	public void CloudPlanesAreRebuiltAroundARespawnBelowThemAll()
	{
		Boot("Level 1");
		Frames(2);
		// Far below every altitude: the planes within sight above are the three lowest ones.
		LEVEL.mCloudPlanesScript.SETUP_VISIBLE_CLOUD_PLANES(PLAYER.mTransform.position + Vector3.down * 10000f);
		Frames(1);
		Assert.Equal(3, Find("CLOUDPLANES").transform.childCount);
	}

	// Rebuilds the cloud planes around a respawn that puts the field at the given height.
	void RebuildCloudsAround(float fieldHeight)
	{
		// The first rebuild at the player only reads where the field stands now. The helper then
		// relies on the field's local height falling 0.03 for each unit the respawn point rises:
		// from field f, a respawn (f - h) / 0.03 higher puts it at h, e.g. f = 0 and h = -450.1
		// gives about 15003.3 units up.
		LEVEL.mCloudPlanesScript.SETUP_VISIBLE_CLOUD_PLANES(PLAYER.mTransform.position);
		float field = Find("CLOUDPLANES").transform.localPosition.y;
		LEVEL.mCloudPlanesScript.SETUP_VISIBLE_CLOUD_PLANES(PLAYER.mTransform.position + Vector3.up * (field - fieldHeight) / 0.03f);
	}

	// Sends the player falling fast from the start height, away from the level.
	void Fall()
	{
		// Far from the level, at the start height, with a downward momentum of 50; one frame lets
		// the controller take it.
		PLAYER.mTransform.position = new Vector3(300f, 0f, 300f);
		PLAYER.mController.mMovementMomentum = new Vector3(0f, -50f, 0f);
		Frames(1);
	}

	bool HasPlaneAt(float altitude)
	{
		// A plane counts as at an altitude when within 0.01 of it.
		foreach (Transform plane in Find("CLOUDPLANES").transform) if (Mathf.Abs(plane.localPosition.y - altitude) < 0.01f) return true;
		return false;
	}

	[Fact]
	public void CloudPlanesFollowThePlayerUpAndDown()
	{
		Boot("Level 1");
		Frames(240);
		Fall();
		// -150 lies just beyond sight below at the rebuild: it spawns once the fall brings it within sight.
		RebuildCloudsAround(-450.1f);
		Frames(1);
		// Right after the rebuild three planes are visible.
		Assert.Equal(3, Find("CLOUDPLANES").transform.childCount);
		Frames(40);
		Assert.True(HasPlaneAt(-150f));

		// The last plane passing out of sight above while the player falls ends the field without an error, and so does
		// the last one below while the player climbs. The planes are rebuilt so that it passes on the second frame; one
		// rebuild a frame later lets that frame meet the half-second spawn check.
		Fall();
		for (int i = 0; i < 40; i++) { RebuildCloudsAround(749.99f); Frames(i == 20 ? 3 : 2); }
		Fall();
		for (int i = 0; i < 40; i++)
		{
			RebuildCloudsAround(-999.99f);
			// Climbing is forced by moving the player up 6 units before each frame.
			for (int frame = 0; frame < (i == 20 ? 3 : 2); frame++) { PLAYER.mTransform.position += Vector3.up * 6f; Frames(1); }
		}
		Assert.Equal(0, UnityEngine.Debug.ErrorCount);

		// A lower altitude made on the way down joins the bottom of the list: a respawn at the start shows the level's planes.
		LEVEL.mCloudPlaneAltitudeProbability = 100f;
		Fall();
		RebuildCloudsAround(130.5f);
		Frames(40);
		// Forty frames into the fall five planes stand.
		Assert.Equal(5, Find("CLOUDPLANES").transform.childCount);
		// Respawning at the current waypoint must show a plane at each of the level's starting
		// altitudes, the new lower one notwithstanding.
		LEVEL.mCloudPlanesScript.SETUP_VISIBLE_CLOUD_PLANES(LEVEL.mCurrentWaypoint.transform.position);
		Frames(1);
		foreach (float altitude in LEVEL.mInitCloudPlaneAltitudes) Assert.True(HasPlaneAt(altitude), "plane at " + altitude);
	}
}
