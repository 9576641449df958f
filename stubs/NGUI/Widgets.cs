// Stand-in for NGUI's widgets, root, tweens and NGUITools: the members the scripts call.
using System.Text.RegularExpressions;
using UnityEngine;

public class UIRoot : MonoBehaviour
{
	public int manualHeight = 720;
}

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;
	public int depth;
}

public class UILabel : UIWidget
{
	public string text = "";
	public UIFont font;
}

public class UISlicedSprite : UIWidget { }

// A fixed-width font: each printed character is half a line high in width.
public class UIFont : MonoBehaviour
{
	public enum SymbolStyle { None, Uncolored, Colored }

	// The printed size in line heights; with encoding, [RRGGBB] and [-] colour tags take no room.
	public Vector2 CalculatePrintedSize(string text, bool encoding, SymbolStyle symbolStyle)
	{
		if (encoding) text = Regex.Replace(text, @"\[([0-9A-Fa-f]{6}|-)\]", "");
		string[] lines = text.Split('\n');
		int longest = 0;
		foreach (string line in lines) longest = Mathf.Max(longest, line.Length);
		return new Vector2(longest * 0.5f, lines.Length);
	}
}

public class UIButtonColor : MonoBehaviour
{
	public GameObject tweenTarget;
}

public class TweenColor : MonoBehaviour { }
public class TweenScale : MonoBehaviour { }
public class TweenPosition : MonoBehaviour { }

public static class NGUITools
{
	// A copy of the prefab under the parent, at the parent's origin and on its layer.
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject child = (GameObject)Object.Instantiate(prefab);
		child.transform.parent = parent.transform;
		child.transform.localPosition = Vector3.zero;
		child.transform.localRotation = Quaternion.identity;
		child.transform.localScale = Vector3.one;
		child.layer = parent.layer;
		return child;
	}
}
