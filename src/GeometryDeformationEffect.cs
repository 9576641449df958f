using UnityEngine;

/// <summary>
/// Marks geometry that jump pads and jump spheres deform; no member of it is called.
/// </summary>
public class GeometryDeformationEffect : MonoBehaviour {
}
