// Stand-in for Unity's rendering types: plain holders that keep what is set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	// Keeps colours, floats and texture offsets by property name.
	public class Material : Object
	{
		public Material() { }
		public Material(Shader shader) { this.shader = shader; }
		public Shader shader;
		internal Dictionary<string, Color> mColors = new Dictionary<string, Color>();
		internal Dictionary<string, float> mFloats = new Dictionary<string, float>();
		internal Dictionary<string, Vector2> mOffsets = new Dictionary<string, Vector2>();
		public Color GetColor(string propertyName) { Color c; return mColors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { mColors[propertyName] = color; }
		public Color color { get { return GetColor("_Color"); } set { SetColor("_Color", value); } }
		public void SetFloat(string propertyName, float value) { mFloats[propertyName] = value; }
		public float GetFloat(string propertyName) { float f; return mFloats.TryGetValue(propertyName, out f) ? f : 0f; }
		public void SetTextureOffset(string propertyName, Vector2 offset) { mOffsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return mOffsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
	}

	public class Texture : Object
	{
		public int width, height;
	}

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here; Unity returns null for a shader it cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	// sharedMaterials are the asset's; material and materials give this renderer its own copies on first use.
	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials = new Material[0];
		bool mInstanced;
		public Material[] materials
		{
			get
			{
				if (!mInstanced)
				{
					mInstanced = true;
					// The copies replace sharedMaterials in place, so sharedMaterials then return
					// this renderer's copies; in Unity sharedMaterials keep the asset's materials.
					for (int i = 0; i < sharedMaterials.Length; i++) sharedMaterials[i] = (Material)Instantiate(sharedMaterials[i]);
				}
				return sharedMaterials;
			}
		}
		public Material material
		{
			get { return materials.Length > 0 ? materials[0] : null; }
			set { sharedMaterials = new[] { value }; mInstanced = true; }
		}
	}

	public class MeshRenderer : Renderer { }

	public class Mesh : Object
	{
		public Bounds bounds;
	}

	public class MeshFilter : Component
	{
		public Mesh sharedMesh;
	}
	public class SkinnedMeshRenderer : Renderer { }

	public class TrailRenderer : Renderer
	{
		public float time = 5f;
	}

	public class Projector : Behaviour { }

	public class ParticleSystem : Component
	{
		public float startSize = 1f, startLifetime = 5f, duration = 5f, emissionRate = 10f;
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}

	public class ParticleEmitter : Component
	{
		public float minSize = 0.1f, maxSize = 0.1f;
	}

	public class Camera : Behaviour
	{
		public float[] layerCullDistances = new float[32];
		public bool layerCullSpherical;
		// The enabled camera tagged MainCamera.
		public static Camera main
		{
			get
			{
				// Any object tagged MainCamera is taken, enabled or not; Unity returns only an
				// enabled camera.
				GameObject go = GameObject.FindWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
	}

	// Records what is drawn in OnGUI, as text.
	public static class GUI
	{
		public static readonly List<string> Drawn = new List<string>();
		public static void DrawTexture(Rect position, Texture image) { Drawn.Add("texture " + (image == null ? "none" : image.name) + " " + position); }
	}

	public class LineRenderer : Renderer
	{
		public Vector3[] mPositions = new Vector3[0];
		/// <summary>
		/// This method and SetWidth ignore their arguments here; Unity applies colours and widths
		/// to the drawn line.
		/// </summary>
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
