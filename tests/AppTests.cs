/*
 * Checks what the game keeps between runs: settings and a saved game are written into the test's
 * data folder, read back by Boot or by the file calls, and compared field by field. Each test
 * starts from Game's fresh folder and reset statics, so a file exists only if the test writes it
 * or a call in the test saves it.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class AppTests : Game
{
	/// <summary>
	/// Ten lines under one header; the tests below make their broken variants by exact string
	/// replacement, so a change here must keep those substrings.
	/// </summary>
	const string Settings = "[Settings]\nlanguage=zz\nGameplayHints=False\nReticleDisplay=True\nMovementTrail=0.5\nCRFDirectionAssist=True\nVolumeMaster=1\nVolumeAmbience=1\nVolumeSFX=0.3\nVolumeMusic=1\n";

	[Fact]
	public void BootLoadsSettingsLanguageAndSavedGame()
	{
		Write("Settings.ini", Settings);
		Write(FILE.GAMESTATE_FILENAME, "<?xml version=\"1.0\"?><Gamestate><mCurrentLevelName>Level 2</mCurrentLevelName><mCurrentWaypointName>Waypoint_3</mCurrentWaypointName></Gamestate>");
		Gamestate before = APP.mGamestate;
		Boot("Start Menu");
		Assert.Equal("zz", STGS.language);
		Assert.False(STGS.GameplayHints);
		Assert.Equal(0.3f, STGS.VolumeSFX);
		Assert.Same(LZN.mGamePlayHints_zz, LZN.mGamePlayHints);
		// The saved state replaced the one in memory; the level then records where the player starts.
		Assert.NotSame(before, APP.mGamestate);
		Assert.Equal("Waypoint_0", APP.mGamestate.mCurrentWaypointName);
	}

	[Fact]
	public void SettingsWrittenOnQuitAreReadBackAtTheNextBoot()
	{
		Boot("Start Menu");
		STGS.language = "zz";
		STGS.VolumeMusic = 0.25f;
		APP.QUIT();
		Assert.True(Runtime.QuitRequested);
		STGS.language = "en";
		STGS.VolumeMusic = 1f;
		Boot("Start Menu");
		Assert.Equal("zz", STGS.language);
		Assert.Equal(0.25f, STGS.VolumeMusic);
		// Carriage returns are stripped so the check holds with either line ending; the language
		// line must directly follow the header.
		Assert.StartsWith("[Settings]\nlanguage=zz\n", File.ReadAllText(Path.Combine(mData, "Settings.ini")).Replace("\r", ""));
	}

	[Fact]
	public void SettingsFileWithAnotherFieldCountIsIgnoredWhole()
	{
		Write("Settings.ini", Settings.Replace("VolumeMusic=1\n", ""));
		Boot("Start Menu");
		Assert.Equal("en", STGS.language);
		Assert.Same(LZN.mGamePlayHints_en, LZN.mGamePlayHints);
	}

	[Fact]
	public void MalformedSettingsLogTheErrorAndKeepTheDefaultsFromThere()
	{
		Write("Settings.ini", Settings.Replace("GameplayHints=False", "GameplayHints"));
		Boot("Start Menu");
		// The broken line comes after language, so language keeps the value read before it, while
		// GameplayHints and VolumeSFX, at or after that line, keep their defaults.
		Assert.Equal("zz", STGS.language);
		Assert.True(STGS.GameplayHints);
		Assert.Equal(1f, STGS.VolumeSFX);
	}

	[Fact]
	public void GameStateSavesAndLoadsBack()
	{
		APP.mGamestate.mCurrentLevelName = "Level 3";
		APP.mGamestate.mCurrentWaypointName = "Waypoint_2";
		FILE.SAVE_GAME_STATE();
		APP.mGamestate = new Gamestate();
		Assert.True(FILE.LOAD_GAME_STATE());
		Assert.Equal("Level 3", APP.mGamestate.mCurrentLevelName);
		Assert.Equal("Waypoint_2", APP.mGamestate.mCurrentWaypointName);
		File.Delete(Path.Combine(mData, FILE.GAMESTATE_FILENAME));
		Assert.False(FILE.LOAD_GAME_STATE());
	}

	[Fact]
	public void BinderBindsTypeNamesToThisAssemblyWhateverAssemblyIsNamed()
	{
		VersionDeserializationBinder binder = new VersionDeserializationBinder();
		Assert.Equal(typeof(Gamestate), binder.BindToType("Assembly-CSharp, Version=0.0.0.0, Culture=neutral, PublicKeyToken=null", "Gamestate"));
		Assert.Equal(typeof(Gamestate), binder.BindToType("SomeOlderBuild", "Gamestate"));
		Assert.Null(binder.BindToType("SomeOlderBuild", "NoSuchType"));
		// An unknown type name and an empty assembly name both give null; any other assembly name
		// resolves against the type names here.
		Assert.Null(binder.BindToType("", "Gamestate"));
	}
}
