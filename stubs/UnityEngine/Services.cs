// Stand-in for Unity's services: Time, Input, Screen, Application, Resources, Debug, LayerMask.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	// A fixed step of 1/60 s, scaled by timeScale; timeScale 0 pauses.
	public static class Time
	{
		public const float Step = 1f / 60f;
		public static float timeScale = 1f;
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static int frameCount { get; private set; }
		// Time that runs on while the game is paused, as sound does.
		public static float unscaledTime { get { return frameCount * Step; } }
		internal static void Advance() { frameCount++; deltaTime = Step * timeScale; time += deltaTime; }
		internal static void Reset() { timeScale = 1f; deltaTime = 0f; time = 0f; frameCount = 0; }
	}

	// Axes, buttons, keys and mouse buttons are held by the host; "…Down"/"…Up" hold for the one frame they change in.
	public static class Input
	{
		static Dictionary<string, float> sHeld = new Dictionary<string, float>();
		static Dictionary<string, float> sNow = new Dictionary<string, float>();
		static Dictionary<string, float> sBefore = new Dictionary<string, float>();

		// Sets what is held from the next frame on: axis, button, key or "mouse N" names with their values.
		public static void Hold(IDictionary<string, float> held) { sHeld = new Dictionary<string, float>(held); }
		public static void Release() { sHeld.Clear(); sNow.Clear(); sBefore.Clear(); }
		internal static void BeginFrame() { sBefore = sNow; sNow = new Dictionary<string, float>(sHeld); }

		static bool Down(Dictionary<string, float> d, string name) { float v; return d.TryGetValue(name, out v) && v != 0f; }
		public static float GetAxis(string name) { float v; return sNow.TryGetValue(name, out v) ? v : 0f; }
		public static float GetAxisRaw(string name) { return GetAxis(name); }
		public static bool GetButton(string name) { return Down(sNow, name); }
		public static bool GetButtonDown(string name) { return Down(sNow, name) && !Down(sBefore, name); }
		public static bool GetButtonUp(string name) { return !Down(sNow, name) && Down(sBefore, name); }
		public static bool GetKeyDown(string name) { return GetButtonDown(name); }
		public static bool GetKeyUp(string name) { return GetButtonUp(name); }
		public static bool GetMouseButton(int button) { return GetButton("mouse " + button); }
		public static void ResetInputAxes() { sNow = new Dictionary<string, float>(); sBefore = new Dictionary<string, float>(); }
	}

	public static class Screen
	{
		public static int width { get { return 1280; } }
		public static int height { get { return 720; } }
		public static bool lockCursor;
	}

	public static class Application
	{
		public static string loadedLevelName { get; internal set; }
		// The folder the host sets for settings and saves.
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "persistent");
		public static void LoadLevel(string name)
		{
			if (!Runtime.Scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' couldn't be loaded: it is not among the scenes."); return; }
			Runtime.sPendingLevel = name;
		}
		public static void Quit() { Runtime.QuitRequested = true; }
	}

	// Prefabs and assets the host registers by path; anything else loads as a blank placeholder of the asked type.
	public static class Resources
	{
		static readonly Dictionary<string, Object> sAssets = new Dictionary<string, Object>();

		public static void Register(string path, Object asset)
		{
			GameObject go = asset as GameObject;
			if (go != null) MakeAsset(go);
			sAssets[path] = asset;
		}
		static void MakeAsset(GameObject go)
		{
			go.mIsAsset = true;
			Runtime.sObjects.Remove(go);
			foreach (Transform child in go.transform.mChildren) MakeAsset(child.gameObject);
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }
		public static Object Load(string path, Type type)
		{
			Object asset;
			if (sAssets.TryGetValue(path, out asset) && type.IsInstanceOfType(asset)) return asset;
			if (type == typeof(Object) || type == typeof(GameObject))
			{
				GameObject blank = new GameObject(Path.GetFileName(path));
				Register(path, blank);
				return blank;
			}
			asset = (Object)Activator.CreateInstance(type, true);
			asset.name = Path.GetFileName(path);
			sAssets[path] = asset;
			return asset;
		}
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { ErrorCount++; Console.WriteLine("Error: " + message); }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
		public static void LogException(Exception e) { ErrorCount++; Console.WriteLine(e.GetType().Name + ": " + e.Message + "\n" + e.StackTrace); }
		// Errors and exceptions logged so far, for the host's and the tests' checks.
		public static int ErrorCount;
	}

	public struct LayerMask
	{
		public int value;
		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }

		static Dictionary<string, int> sLayers;
		// The layer names live in Layers.txt beside the game's scripts: one "index=name" a line.
		public static int NameToLayer(string layerName)
		{
			if (sLayers == null)
			{
				sLayers = new Dictionary<string, int>();
				foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Layers.txt")))
				{
					string[] pair = line.Split('=');
					if (pair.Length == 2) sLayers[pair[1].Trim()] = int.Parse(pair[0]);
				}
			}
			int layer;
			return sLayers.TryGetValue(layerName, out layer) ? layer : -1;
		}
	}
}
