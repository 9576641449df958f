// Stand-in for Unity's rendering types: plain holders that keep what is set; nothing is drawn.
using System.Collections.Generic;

namespace UnityEngine
{
	// Keeps colours by property name.
	public class Material : Object
	{
		readonly Dictionary<string, Color> mColors = new Dictionary<string, Color>();
		public Color GetColor(string propertyName) { Color c; return mColors.TryGetValue(propertyName, out c) ? c : Color.white; }
		public void SetColor(string propertyName, Color color) { mColors[propertyName] = color; }
	}
}
