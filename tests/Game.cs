/*
 * Gives every test a fresh run of the game: the constructor makes a uniquely named temp folder,
 * makes it the working directory and persistent data path, sends console output to mLog, puts the
 * scripts' static fields back to their first values and zeroes the error count, and Dispose undoes
 * each of these. Tests run one at a time because all of this is process-wide state.
 */
using System;
using System.Collections.Generic;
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
	/// <summary>
	/// Captured at construction so Dispose can put the console and working directory back.
	/// </summary>
	readonly TextWriter mConsole = Console.Out;
	readonly string mWorkingDirectory = Directory.GetCurrentDirectory();

	protected Game()
	{
		Directory.CreateDirectory(mData);
		Directory.SetCurrentDirectory(mData);
		Console.SetOut(mLog);
		Application.persistentDataPath = mData;
		ResetScriptStatics();
		UnityEngine.Debug.ErrorCount = 0;
	}

	// The scripts keep much in static fields; each test starts them as a new run of the game would, from a deep
	// copy of the values they had before any test ran.
	static readonly MethodInfo sMemberwiseClone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
	static readonly List<KeyValuePair<FieldInfo, object>> sInitialStatics = Snapshot();

	static List<KeyValuePair<FieldInfo, object>> Snapshot()
	{
		List<KeyValuePair<FieldInfo, object>> statics = new List<KeyValuePair<FieldInfo, object>>();
		// Open generic types are skipped since their static fields can't be read without type
		// arguments; constants and readonly fields are not recorded, so they are never reset.
		foreach (Type type in typeof(APP).Assembly.GetTypes())
			if (!type.ContainsGenericParameters)
				foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsLiteral && !f.IsInitOnly) statics.Add(new KeyValuePair<FieldInfo, object>(f, Copy(f.GetValue(null))));
		return statics;
	}

	static void ResetScriptStatics()
	{
		// Copies again on each reset so one test's changes to those objects never reach the
		// snapshot.
		foreach (KeyValuePair<FieldInfo, object> pair in sInitialStatics) pair.Key.SetValue(null, Copy(pair.Value));
	}

	/// <summary>
	/// Keyed by reference so shared objects and cycles map to one copy whatever Equals the types
	/// define.
	/// </summary>
	static object Copy(object value) { return Copy(value, new Dictionary<object, object>(ReferenceEqualityComparer.Instance)); }

	static object Copy(object value, Dictionary<object, object> copies)
	{
		// Strings, Unity objects, reflection members and delegates are handed back shared, not
		// copied.
		if (value == null || value is string || value is UnityEngine.Object || value is MemberInfo || value is Delegate) return value;
		Type type = value.GetType();
		if (type.IsPrimitive || type.IsEnum || type.Name.Contains("Comparer")) return value;
		object copy;
		// Each copy is registered before its contents are copied, so a cycle back to it returns
		// the copy in progress.
		if (copies.TryGetValue(value, out copy)) return copy;
		Array array = value as Array;
		if (array != null)
		{
			Array arrayCopy = (Array)array.Clone();
			copies[value] = arrayCopy;
			// Clone already copied primitive elements; other elements are deep-copied one by one.
			if (!type.GetElementType().IsPrimitive)
				for (int i = 0; i < array.Length; i++) arrayCopy.SetValue(Copy(array.GetValue(i), copies), i);
			return arrayCopy;
		}
		copy = sMemberwiseClone.Invoke(value, null);
		copies[value] = copy;
		// DeclaredOnly gives each class's own fields, so the loop walks up the base types;
		// primitive fields were already copied by MemberwiseClone.
		for (Type t = type; t != null; t = t.BaseType)
			foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				if (!f.FieldType.IsPrimitive) f.SetValue(copy, Copy(f.GetValue(value), copies));
		return copy;
	}

	protected void Boot(string scene) { Assert.True(Scenes.Start(scene, mData)); }

	protected void Frames(int n) { for (int i = 0; i < n; i++) Runtime.Frame(); }

	protected void Write(string file, string text) { File.WriteAllText(Path.Combine(mData, file), text); }

	protected GameObject Find(string name) { return Scenes.Find(name); }

	// The source playing the clip, if one is.
	protected static AudioSource Playing(string clip)
	{
		foreach (GameObject go in Runtime.Objects)
			foreach (AudioSource source in go.GetComponents<AudioSource>())
				if (source.clip != null && source.clip.name == clip && source.isPlaying) return source;
		return null;
	}

	public void Dispose()
	{
		Runtime.Reset();
		Console.SetOut(mConsole);
		Directory.SetCurrentDirectory(mWorkingDirectory);
		Directory.Delete(mData, true);
	}
}
