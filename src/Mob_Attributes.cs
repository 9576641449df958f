using UnityEngine;

/// <summary>
/// Attributes of a mob that units may chase. Keeps the path sector its object stands in, the way
/// Unit_Controller keeps its own, so chasing units can ask for a path to it.
/// </summary>
public class Mob_Attributes : MonoBehaviour {

	public PathSectorV01 mCurrentSector;

	void Update () {
		PUTIL.GET_OCTREE_SECTOR( transform.position, ref mCurrentSector );
	}

}
