// The scenes, built in code from what the scripts look up (the engine's scene files are not in the repository).
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public static class Scenes
{
	static Scenes()
	{
		LevelScenes.Register();
		PathScenes.Register();
	}

	// Builds the first scene, with settings and saves in the given folder.
	public static bool Start(string scene, string dataPath)
	{
		if (!Runtime.Scenes.ContainsKey(scene)) return false;
		Runtime.Reset();
		Application.persistentDataPath = dataPath;
		Directory.CreateDirectory(dataPath);
		Runtime.BuildScene(scene);
		return true;
	}

	// An object by path or name, inactive ones too (the active one first).
	public static GameObject Find(string name)
	{
		GameObject found = GameObject.Find(name);
		if (found != null) return found;
		foreach (GameObject go in Runtime.Objects)
			if (go.name == name || PathOf(go.transform) == name || PathOf(go.transform).EndsWith("/" + name)) return go;
		throw new KeyNotFoundException("no object " + name);
	}

	public static string PathOf(Transform t) { return t.parent == null ? "/" + t.name : PathOf(t.parent) + "/" + t.name; }
}
