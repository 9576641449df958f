// The path-finding scenes: box geometry inside the region the editor harness builds by default
// (test case 1: from (-1875,-400,1629) to (-1400,-100,2082)), the harness, and units chasing a target.
using UnityEngine;

/// <summary>
/// Registers two path-finding scenes that share one layout of box colliders near (-1800,-300,1750).
/// Navmesh adds the pathFindV01_DEV harness with start and finish markers one unit above the low
/// and high floors. Units registers an empty_prefab resource, adds BlazeApp and three
/// Unit_Controller units, and places a Player-tagged target with Mob_Attributes on the high floor.
/// </summary>
public static class PathScenes
{
	public static void Register()
	{
		Runtime.Scenes["Navmesh"] = Navmesh;
		Runtime.Scenes["Units"] = Units;
	}

	// A low floor, a ramp up to a high floor, and a far floor beyond a gap; all on layer Default.
	public static void Geometry()
	{
		GameObject geometry = new GameObject("GEOMETRY");
		Box(geometry, "Floor_Low", new Vector3(-1800f, -301f, 1750f), new Vector3(100f, 2f, 100f), 0f);
		// For rise 20 and run 50 the tilt is atan2(20,50) ≈ 21.8° and the slope length √2900 ≈
		// 53.9.
		float rise = 20f, run = 50f, angle = Mathf.Atan2(rise, run) * Mathf.Rad2Deg, length = Mathf.Sqrt(rise * rise + run * run);
		Vector3 rampTop = new Vector3(-1725f, -290f, 1775f);
		// Moving the centre one unit down the rotated up axis (half the 2-unit thickness) puts the
		// top face's middle at rampTop, so the top runs from x -1750, y -300 to x -1700, y -280,
		// meeting both floors' edges.
		Box(geometry, "Ramp", rampTop - Quaternion.Euler(0f, 0f, angle) * Vector3.up, new Vector3(length, 2f, 50f), angle);
		Box(geometry, "Floor_High", new Vector3(-1650f, -281f, 1750f), new Vector3(100f, 2f, 100f), 0f);
		// Floor_Far starts at x -1590, leaving a 10-unit gap after Floor_High's edge at -1600.
		Box(geometry, "Floor_Far", new Vector3(-1540f, -281f, 1750f), new Vector3(100f, 2f, 100f), 0f);
	}

	static void Box(GameObject parent, string name, Vector3 center, Vector3 size, float zAngle)
	{
		GameObject box = new GameObject(name);
		box.transform.parent = parent.transform;
		box.transform.position = center;
		box.transform.rotation = Quaternion.Euler(0f, 0f, zAngle);
		box.AddComponent<BoxCollider>().size = size;
	}

	static GameObject Marker(string name, Vector3 position)
	{
		GameObject marker = new GameObject(name);
		marker.transform.position = position;
		return marker;
	}

	static void Navmesh()
	{
		Geometry();
		new GameObject("pathFind_DEV").AddComponent<pathFindV01_DEV>();
		Marker("path_start_marker", new Vector3(-1820f, -299f, 1740f));
		Marker("path_finish_marker", new Vector3(-1630f, -279f, 1760f));
		Marker("testMarker1", Vector3.zero);
		Marker("testMarker2", Vector3.zero);
	}

	static void Units()
	{
		Geometry();
		Resources.Register("empty_prefab", new GameObject("empty_prefab"));
		new GameObject("BlazeApp").AddComponent<BlazeApp>();
		for (int i = 0; i < 3; i++)
		{
			GameObject unit = new GameObject("Unit_" + i);
			unit.layer = LayerMask.NameToLayer("mobile_unit");
			// Units start one unit above the low floor's top, 20 apart on z: 1720, 1740, 1760.
			unit.transform.position = new Vector3(-1830f, -299f, 1720f + i * 20f);
			unit.AddComponent<Unit_Controller>();
		}
		GameObject target = new GameObject("Target");
		target.tag = "Player";
		target.transform.position = new Vector3(-1630f, -279f, 1760f);
		target.AddComponent<Mob_Attributes>();
	}
}
