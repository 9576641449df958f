// Stand-in for the R-tree spatial index: a linear scan over the added rectangles, with the same answers.
using System.Collections.Generic;
using UnityEngine;

namespace RTree
{
	public class Rectangle
	{
		public readonly Vector3 mMin, mMax;
		public Rectangle(Vector3 min, Vector3 max) { mMin = Vector3.Min(min, max); mMax = Vector3.Max(min, max); }

		// Distance from a point to the box; 0 inside it.
		public float Distance(Vector3 p)
		{
			Vector3 d = Vector3.Max(Vector3.Max(mMin - p, p - mMax), Vector3.zero);
			return d.magnitude;
		}
	}

	public class RTree<T>
	{
		readonly List<KeyValuePair<Rectangle, T>> mEntries = new List<KeyValuePair<Rectangle, T>>();

		public int Count { get { return mEntries.Count; } }

		public void Add(Rectangle r, T item) { mEntries.Add(new KeyValuePair<Rectangle, T>(r, item)); }

		// The items whose rectangles lie nearest to the point, ties all included, within furthestDistance.
		public List<T> Nearest(Vector3 p, float furthestDistance)
		{
			List<T> found = new List<T>();
			float best = furthestDistance;
			foreach (KeyValuePair<Rectangle, T> e in mEntries)
			{
				float d = e.Key.Distance(p);
				if (d > best) continue;
				if (d < best) { found.Clear(); best = d; }
				found.Add(e.Value);
			}
			return found;
		}
	}
}
