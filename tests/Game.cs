using System;
using System.IO;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game afresh: a new data folder, the settings at their defaults.
public abstract class Game : IDisposable
{
	protected readonly string mData = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	protected readonly StringWriter mLog = new StringWriter();
	readonly TextWriter mConsole = Console.Out;
	readonly string mWorkingDirectory = Directory.GetCurrentDirectory();

	protected Game()
	{
		Directory.CreateDirectory(mData);
		Directory.SetCurrentDirectory(mData);
		Console.SetOut(mLog);
		Application.persistentDataPath = mData;
		foreach (FieldInfo f in typeof(STGS).GetFields()) f.SetValue(null, typeof(STGS_DEFAULT).GetField(f.Name).GetValue(null));
		APP.mGamestate = new Gamestate();
		UnityEngine.Debug.ErrorCount = 0;
	}

	protected void Boot(string scene) { Assert.True(Scenes.Start(scene, mData)); }

	protected void Frames(int n) { for (int i = 0; i < n; i++) Runtime.Frame(); }

	protected void Write(string file, string text) { File.WriteAllText(Path.Combine(mData, file), text); }

	protected GameObject Find(string name) { return Scenes.Find(name); }

	public void Dispose()
	{
		Runtime.Reset();
		Console.SetOut(mConsole);
		Directory.SetCurrentDirectory(mWorkingDirectory);
		Directory.Delete(mData, true);
	}
}
