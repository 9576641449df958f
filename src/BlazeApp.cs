/*
 * On start, clears the shared path and cell collections, loads the nav mesh from file and records
 * how much the heap grew during the load; each frame it advances the path finder while any
 * requests are queued.
 */
using UnityEngine;
using System;



public class BlazeApp : MonoBehaviour {
	
	NavMesh_FileIO_V01 NavMeshFileIO_Manager = new NavMesh_FileIO_V01 ();

	public static long initBytes;
	public static long navMeshBytes;

	public bool mGlobalDebugMessageToggle = false;
	
	
	void Start() {
		path_ManagerV01.mPathRegions. Clear();
		path_ManagerV01.mPathFindObjectList. Clear();	
		NavMeshBuilder.mPathCells. Clear();
		path_ManagerV01.mCachedPaths.Clear();
		
		initBytes = System.GC.GetTotalMemory ( true );
		
		NavMeshFileIO_Manager.READ_NAV_MESH ();
		
		navMeshBytes = System.GC.GetTotalMemory ( true ) - initBytes;

    }
	
	
	void Update() {

		if (path_ManagerV01.mPathFindObjectList.Count > 0) {
			path_ManagerV01.mPathFinder. PATHFIND ();
		}

	}
}
