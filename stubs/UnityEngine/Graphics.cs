// Stand-in for Unity's rendering types: plain holders that keep what is set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	// Keeps colours by property name.
	public class Material : Object
	{
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Shader shader;
		readonly Dictionary<string, Color> mColors = new Dictionary<string, Color>();
		public Color GetColor(string propertyName) { Color c; return mColors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { mColors[propertyName] = color; }
	}

	public class Shader : Object
	{
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material material;
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] mPositions = new Vector3[0];
		public void SetColors(Color start, Color end) { }
		public void SetWidth(float start, float end) { }
		public void SetVertexCount(int count) { System.Array.Resize(ref mPositions, count); }
		public void SetPosition(int index, Vector3 position) { mPositions[index] = position; }
	}

	// Keeps what it is asked to draw, as text, until the host clears it for the next pass.
	public static class Gizmos
	{
		public static Color color = Color.white;
		public static readonly List<string> Drawn = new List<string>();
		public static void DrawLine(Vector3 from, Vector3 to) { Drawn.Add("line " + color + " " + from + " -> " + to); }
		public static void DrawWireCube(Vector3 center, Vector3 size) { Drawn.Add("wire cube " + color + " at " + center + " size " + size); }
	}
}
