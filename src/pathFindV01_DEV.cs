/*
 * Builds or loads a test nav mesh, queries it and draws it in the editor. Reset clears every
 * shared static collection, creates a path manager and runs the build; after regions are built,
 * they are connected, inter-region portals are created and connected sector groups are computed.
 * The test actions time a path search between two scene markers and compare R-tree and octree
 * sector lookups. OnDrawGizmos resumes any queued search and draws regions, sectors, portals, the
 * found path and test markers from shared static state, but only once a manager exists.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Diagnostics;



public class pathFindV01_DEV : MonoBehaviour {

	/// <summary>
	/// Holds the octree's nearest-sector hit from the lookup test so OnDrawGizmos can outline it in
	/// magenta.
	/// </summary>
	List<PathSectorV01> octreeSectorList = new List<PathSectorV01> ();
	/// <summary>
	/// Stays null until the lookup test runs; OnDrawGizmos checks for null before drawing it in
	/// green.
	/// </summary>
	List<PathSectorV01> RTreeSectorList;
	
	/// <summary>
	/// Copies the manager's static default once, when the component is constructed.
	/// </summary>
	public float mDefClimbing = path_ManagerV01.mDefClimbing;

	public path_ManagerV01 mPathFind_MGR;

	NavMesh_FileIO_V01 NavMeshFileIO_Manager = new NavMesh_FileIO_V01 ();

	/// <summary>
	/// Regions built directly in build mode 2; the lookup test returns early while mSelectedRegion
	/// is null.
	/// </summary>
	public pathRegionV01 mSelectedRegion;
	public pathRegionV01 mSelectedRegion2;
	/// <summary>
	/// Only read in build mode 1, where only the default test case turns it off.
	/// </summary>
	bool mWriteNavMeshtoDisk = true;

	public bool showPathAreaBounds = true;
	public bool showPathAreaNormals = false;
	public bool toggleSectorDisplay = false;


	/// <summary>
	/// Filled by the path request that PATHFIND_TEST creates, cleared before each test, and drawn
	/// by OnDrawGizmos.
	/// </summary>
	public static List<Vector3> mDEV_pathPointList = new List<Vector3>();
	public static bool mDEV_addToPathPointList = true;
	
	/// <summary>
	/// Shared by the lookup, read and write timers; each use resets it first so times don't add up.
	/// </summary>
	public static Stopwatch mDevStopwatch1 = new Stopwatch ();
	public static Stopwatch mDevStopwatch2 = new Stopwatch ();

	public static int _dev_dbg1 = 0;

	Color[] mDEV_colorList;



	//===========================================================================
	// MARKER:01 :: main / init / startup ( )...
	//===========================================================================
	
	public void BUILD_DEV_NAVMESH() {
		
		// Times building plus connection and portal steps; the disk-read branch returns before
		// this timer is logged.
		Stopwatch stopwatch = new Stopwatch();
		stopwatch.Start();
		
		BLAZEDU.MSG ("====================================================");
		// Cleared so a region left over from a previous mode-2 build is neither queried nor drawn
		// after a mode-1 or read build.
		mSelectedRegion = null;
		mSelectedRegion2 = null;
		
		// Build mode: 1 tiles a grid of regions, 2 builds one or two fixed regions, and any other
		// value reads the nav mesh from disk instead.
		int buildTest = 2;
		
		if (buildTest == 1) {
			
			Vector3 NavMeshRegionOrigin = Vector3.zero;
			
			float regionWidth = 0f;
			float regionHeight = 0f;
			float regionLength = 0f;
			
			
			
			// Every case below overwrites these dimensions, so the initial values never reach the
			// build.
			int meshWidth = 2;
			
			int meshHeight = 1;
			int meshLength = 1;
			
			int uniformRegionSideLength = 20;
			mWriteNavMeshtoDisk = true;

			// Case 99 tiles a 2 by 1 by 3 grid of 1550 by 550 by 2000 regions starting at (-500,
			// 0, -1700).
			int testCase = 99;		
			switch (testCase) {
				
				case 1:
					uniformRegionSideLength = 20;
					
					regionWidth = 100f;
					regionHeight = 100f;
					regionLength = 100f;
					
					meshWidth = 1;
					meshHeight = 1;
					meshLength = 1;
					
					NavMeshRegionOrigin.x = 1700f;
					NavMeshRegionOrigin.y = 0f;
					NavMeshRegionOrigin.z = 1550f;
					break;
				
				case 2:
					uniformRegionSideLength = 20;
					
					regionWidth = 2000f;
					regionHeight = 100f;
					regionLength = 1000f;
					
					meshWidth = 1;
					meshHeight = 1;
					meshLength = 1;
					
					NavMeshRegionOrigin.x = 500f;
					NavMeshRegionOrigin.y = 0f;
					NavMeshRegionOrigin.z = 1200f;
					break;

				case 3:
					uniformRegionSideLength = 20;
					
					regionWidth = 1000f;
					regionHeight = 100f;
					regionLength = 1000f;
					
					meshWidth = 2;
					meshHeight = 1;
					meshLength = 1;
					
					NavMeshRegionOrigin.x = 500f;
					NavMeshRegionOrigin.y = 0f;
					NavMeshRegionOrigin.z = 1200f;
					break;
					
				case 4:
					uniformRegionSideLength = 2;
					
					regionWidth = 50f;
					regionHeight = 50f;
					regionLength = 50f;
					
					meshWidth = 2;
					meshHeight = 2;
					meshLength = 2;
					
					NavMeshRegionOrigin.x = 1600f;
					NavMeshRegionOrigin.y = 0f;
					NavMeshRegionOrigin.z = 1700f;
					
					break;
				
				case 5:
					uniformRegionSideLength = 20;
					regionWidth = 700f;
					regionHeight = 550f;
					regionLength = 650f;
					
					meshWidth = 1;
					meshHeight = 1;
					meshLength = 1;
					
					NavMeshRegionOrigin.x = 1900f;
					NavMeshRegionOrigin.y = 0f;
					NavMeshRegionOrigin.z = 1900f;
					break;
				
				case 666:
					uniformRegionSideLength = 2;
					
					regionWidth = 1200f;
					regionHeight = 550f;
					regionLength = 1150f;
					
					meshWidth = 1;
					
					meshHeight = 1;
					meshLength = 1;
					
					NavMeshRegionOrigin.x = 1400f;
					NavMeshRegionOrigin.y = 0f;
					NavMeshRegionOrigin.z = 1400f;
					break;
				
				case 777:
					uniformRegionSideLength = 2;
					
					regionWidth = 500f;
					regionHeight = 100f;
					regionLength = 500f;
					
					meshWidth = 1;
					meshHeight = 1;
					meshLength = 1;
					
					NavMeshRegionOrigin.x = 1500f;
					NavMeshRegionOrigin.y = 0f;
					NavMeshRegionOrigin.z = 1500f;
					break;
				case 99:
					uniformRegionSideLength = 20;
					
					regionWidth = 1550f;
					regionHeight = 550f;
					regionLength = 2000f;
					
					meshWidth = 2;
					meshHeight = 1;
					meshLength = 3;
					
					NavMeshRegionOrigin.x = -500f;
					NavMeshRegionOrigin.y = 0f;
					NavMeshRegionOrigin.z = -1700f;
					break;
				
				
				default:
					uniformRegionSideLength = 2;
					
					regionWidth = 100f;
					regionHeight = 500f;
					regionLength = 100f;
					
					meshWidth = 1;
					meshHeight = 1;
					meshLength = 1;
					
					NavMeshRegionOrigin.x = 1600f;
					NavMeshRegionOrigin.y = 0f;
					NavMeshRegionOrigin.z = 1700f;
					mWriteNavMeshtoDisk = false;
					
					break;
					
			}
			
			
			// A region's min corner is the origin plus its grid index times the region size, and
			// its max corner is one index further, so neighbours share faces. Case 99 example:
			// widthIndex 1, heightIndex 0, lengthIndex 2 gives min (1050, 0, 2300) and max (2600,
			// 550, 4300).
			for ( int heightIndex = 0; heightIndex < meshHeight; heightIndex ++ ) {
				for ( int lengthIndex = 0; lengthIndex < meshLength; lengthIndex ++ ) {
					for ( int widthIndex = 0; widthIndex < meshWidth; widthIndex ++ ) {
						
						NavMeshBuilder.BUILD_REGION ( new pathRegionV01 ( new Vector3 ( NavMeshRegionOrigin.x + ( widthIndex * regionWidth ), NavMeshRegionOrigin.y + ( heightIndex * regionHeight ), NavMeshRegionOrigin.z + ( lengthIndex * regionLength ) ), 
						                                       new Vector3 ( NavMeshRegionOrigin.x + ( ( widthIndex + 1 ) * regionWidth ), NavMeshRegionOrigin.y + ( ( heightIndex + 1 ) * regionHeight ), NavMeshRegionOrigin.z + ( ( lengthIndex + 1 ) * regionLength ) ), 
						                                      uniformRegionSideLength ), true ); // true = include navmesh debug draw
						
					}
				}
			}	
			
			
		} else if ( buildTest == 2 ) {
			
			// Case 6 builds two regions that overlap in x from 1790 to 1800 and in z from 1550 to
			// 1600.
			int testCase = 1;			
			switch ( testCase ) {
				
				case 1:
					mSelectedRegion = new pathRegionV01 ( new Vector3 ( -1875f, -400f, 1629f ), new Vector3 ( -1400f, -100f, 2082f ), 2f ); // jump down
					break;
				
				case 2:
					mSelectedRegion = new pathRegionV01 ( new Vector3 ( 1500f, 0f, 1500f ), new Vector3 ( 2000f, 500f, 2000f ), 2f );
					break;
				
				case 3:
					mSelectedRegion = new pathRegionV01 ( new Vector3 ( 1700f, 50f, 1550f ), new Vector3 ( 2500f, 500f,  1650f ), 2f );
					break;
					
				case 4:
					mSelectedRegion = new pathRegionV01 ( new Vector3 ( 0f, 0f, 1500f ), new Vector3 ( 2000f, 500f, 2000f ), 2f );
					break;
				
				case 5:
					mSelectedRegion = new pathRegionV01 ( new Vector3 ( 1900, 0f, 1900f ), new Vector3 ( 2600, 550f, 2550f ), 2f );
					break;
				
				case 6:
					mSelectedRegion = new pathRegionV01 ( new Vector3 ( 1700f, 0f, 1550f ), new Vector3 ( 1800f, 100f,  1750f ), 2f );
					mSelectedRegion2 = new pathRegionV01 ( new Vector3 ( 1790f, 0f, 1400f ), new Vector3 ( 1890f, 100f,  1600f ), 2f );
					break;
				
				default:
					mSelectedRegion = new pathRegionV01 ( new Vector3 ( 1600f, 0f, 1700f ), new Vector3 ( 1700f, 500f, 1800f ), 2f );
					break;
				
			}

			if ( mSelectedRegion != null ) {
				NavMeshBuilder.BUILD_REGION ( mSelectedRegion, true ); // true = include navmesh debug draw
			}
			if ( mSelectedRegion2 != null ) {
				NavMeshBuilder.BUILD_REGION ( mSelectedRegion2, true ); // true = include navmesh debug draw
			}
		}
		else {
			// GetTotalMemory(true) forces a collection before each reading, so the difference
			// approximates memory kept by the loaded mesh. Returning here skips the connection,
			// portal and group steps below.
			long memBefore = System.GC.GetTotalMemory ( true );
			READ_NAVMESH ();
			BLAZEDU.MSG ( " >>>>>>> Navmesh Memeory Bytes: " + ( System.GC.GetTotalMemory ( true ) - memBefore ) );
			return;
		}
		
		// Runs only after every region of this build exists: regions are connected first, then
		// portals between regions are created, then connected sector groups are computed.
		region_ManagerV01.REGION_CONNECTION ();
		
		region_ManagerV01.CREATE_INTERREGION_PORTALS ();
		path_ManagerV01.mPathFinder.GET_CONNECTED_SECTOR_GROUPS ();

		// Only the tiled grid build writes to disk, and only when the chosen case leaves writing
		// enabled.
		if ( buildTest == 1 && mWriteNavMeshtoDisk == true ) {
			WRITE_NAVMESH ();
		}
		
		stopwatch.Stop();
		
		BLAZEDU.MSG (	" +++ NAV MESH - Creation Time: " + stopwatch.Elapsed + 
		             " PathCells Created: " + NavMeshBuilder.mCreatedPathCellsCount );
		BLAZEDU.MSG (	"-----------------------------------------------------------------------------" + stopwatch.Elapsed + "\n" );
		

    }
	
	/// <summary>
	/// The path search runs before the R-tree and octree lookup test.
	/// </summary>
	public void CURRENT_MAIN_DEV_TEST_ACTION () {

		PATHFIND_TEST ();
		RTREE_OCTREE_TEST ();
		return;

	}

	public void RTREE_OCTREE_TEST () {

		if ( mSelectedRegion == null ) {
			BLAZEDU.MSG ( " !! oo mSelectedRegion == null : pathFindV01_DEV() ");
			return;
		}

		BLAZEDU.MSG ( " ================================================ ");
		// Both lookups query around the position of the scene object named path_start_marker.
		GameObject testTransform = GameObject.Find ( "path_start_marker" );

		if ( mSelectedRegion.mSectorRTree.Count <= 0 ) {
			BLAZEDU.MSG ( " !! oo RTREE EMPTY : pathFindV01_DEV() ");
		}
		else {
			mDevStopwatch1. Reset ();
			mDevStopwatch1. Start ();

			// The sectors found are kept in RTreeSectorList so OnDrawGizmos can outline them in
			// green.
			RTreeSectorList = mSelectedRegion.mSectorRTree.Nearest ( testTransform.transform.position, 2000f );

			mDevStopwatch1.Stop ();
			BLAZEDU.MSG ( " ... RTREE :   Time: " + mDevStopwatch1.Elapsed + "<---" );

			if ( RTreeSectorList != null && RTreeSectorList.Count > 0 ) {
				
				foreach ( PathSectorV01 sector in RTreeSectorList ) {
					BLAZEDU.MSG ( " --> RTreeSector[" + sector.mIndex + "]" );
				}
				
			}
			else {
				BLAZEDU.MSG ( " RTree.Nearest(" + testTransform.transform.position + "): NO SECTORS FOUND " );
			}
		}


		
		//--------
		octreeSectorList. Clear ();
		// The octree list is cleared just above so that only this run's hit is drawn.
		mDevStopwatch1. Reset ();
		mDevStopwatch1. Start ();

		// FindNearestSector is timed here; FindSector below is timed separately, logged only when
		// it finds a sector, and its result is not added to the drawn list.
		PathSectorV01 octreeSector = mSelectedRegion.mSectorOctree.FindNearestSector ( testTransform.transform.position );

		mDevStopwatch1.Stop ();
		BLAZEDU.MSG ( " ... OCTREE: Time: " + mDevStopwatch1.Elapsed + "<---" );

		if ( octreeSector != null ) {
			BLAZEDU.MSG ( " ooo> octreeSector[" + octreeSector.mIndex + "]" );
			octreeSectorList. Add ( octreeSector );
		}
		else {
			BLAZEDU.MSG ( "octreeSector: NOT FOUND" );
		}

		//--------
		mDevStopwatch1. Reset ();
		mDevStopwatch1. Start ();
		
		octreeSector = mSelectedRegion.mSectorOctree.FindSector ( testTransform.transform.position );
		
		mDevStopwatch1.Stop ();
		
		if ( octreeSector != null ) {
			BLAZEDU.MSG ( " ... OCTREE.FindSector[" + octreeSector.mIndex + "]: Time: " + mDevStopwatch1.Elapsed + "<---" );
		}

	}

	/// <summary>
	/// Times the file write with the shared stopwatch.
	/// </summary>
	public void WRITE_NAVMESH () {

		mDevStopwatch1.Reset ();
		mDevStopwatch1.Start ();
		
		NavMeshFileIO_Manager.WRITE_NAV_MESH ();
		
		mDevStopwatch1.Stop ();
		BLAZEDU.MSG ( " +++ NAVMESH - WRITE Timer: " + mDevStopwatch1.Elapsed );

	}

	/// <summary>
	/// Times the file read with the shared stopwatch; unlike the start-up load in BlazeApp, it does
	/// not clear the shared collections first.
	/// </summary>
	public void READ_NAVMESH () {

		mDevStopwatch1.Reset ();
		mDevStopwatch1.Start ();
		
		NavMeshFileIO_Manager.READ_NAV_MESH ();
		
		mDevStopwatch1.Stop ();
		BLAZEDU.MSG ( " +++ NAVMESH - READ Timer: " + mDevStopwatch1.Elapsed );
		
	}
	
	/// <summary>
	/// Does nothing until Reset has created a manager.
	/// </summary>
	public void PATHFIND_TEST () {

		if ( mPathFind_MGR == null ) {
			return;
		}

		// Cleared because the new request fills this same list, which OnDrawGizmos draws.
		mDEV_pathPointList.Clear();
		Vector3 pathStartLocation, pathEndLocation;

		GameObject markerEntity = GameObject.Find ( "path_start_marker" );
		GameObject markerTarget = GameObject.Find ( "path_finish_marker" );

		pathStartLocation = markerEntity.transform.position;
		pathEndLocation = markerTarget.transform.position;

		Stopwatch pathfindingTimer = new Stopwatch ();
		pathfindingTimer.Start();

		// Adding Vector3.up * 0 leaves the marker positions unchanged. The request is queued on
		// the shared list and PATHFIND is called once, so the timer covers that single call;
		// requests still queued afterwards are resumed by OnDrawGizmos or by BlazeApp's Update.
		PathFindObjectV01 pathObject = new PathFindObjectV01 ( null, pathStartLocation + Vector3.up * 0, pathEndLocation + Vector3.up * 0, mDEV_pathPointList );
		path_ManagerV01.mPathFindObjectList. Add ( pathObject );

		path_ManagerV01.mPathFinder. PATHFIND ();

		pathfindingTimer.Stop();
		BLAZEDU.MSG ( " +++ PathFind Timer: " + pathfindingTimer.Elapsed );


	}
	
	void Start() {
	}
	void Update() {
	}
	void Awake () {

	}
	/// <summary>
	/// Unity calls this on each scene-view repaint, so a queued search keeps advancing while the
	/// view redraws, even before a manager exists.
	/// </summary>
	void OnDrawGizmos() {

		if ( path_ManagerV01.mPathFindObjectList.Count > 0 ) {
			BLAZEDU.MSG ( "pathFindV01_DEV( ): RESUMING PATHFIND <:::::::::::::" );
			path_ManagerV01.mPathFinder.PATHFIND ();
		}

		// The statics drawn below are filled by the build that setUpPathManager runs, after
		// creating this manager.
		if ( mPathFind_MGR != null ) {

			foreach ( KeyValuePair<short,pathRegionV01> pathRegion in path_ManagerV01.mPathRegions ) {

				if ( showPathAreaBounds == true && pathRegion.Value != null ) {
					path_DEVUTIL. drawRegionBoundingBox ( pathRegion.Value );
				}

				if ( showPathAreaNormals == true && pathRegion.Value != null ) {
					path_DEVUTIL. drawRegionNormals ( pathRegion.Value );	
				}

				if ( toggleSectorDisplay == true && pathRegion.Value != null ) {
					path_DEVUTIL. drawRegionSectors ( pathRegion.Value );
					// Portals are drawn only for regions with fewer than 400 sectors.
					if ( pathRegion.Value.mRegionSectorList2.Count < 400 ) {
						path_DEVUTIL.drawRegionPortals ( pathRegion.Value );
					}

				}

			}
			
			// The start sector is outlined in green and the finish sector in red.
			if ( path_ManagerV01.mStartSector != null ) {
				path_DEVUTIL. drawSingleSector ( path_ManagerV01.mStartSector, new Color ( 0f, 1f, 0f ), 0.6f, path_ManagerV01.mStartSector.mRegion );
			}

			if ( path_ManagerV01.mFinishSector != null ) {
				path_DEVUTIL. drawSingleSector ( path_ManagerV01.mFinishSector, new Color ( 1f, 0f, 0f ), 0.6f, path_ManagerV01.mFinishSector.mRegion );
			}

			if ( mDEV_pathPointList. Count != 0 ) {
				path_DEVUTIL. drawPath ( mDEV_pathPointList, new Color ( 1f, 0f, 1f ) );
			}

			//-------------------
			if ( RTreeSectorList != null && RTreeSectorList.Count > 0 ) {

				foreach ( PathSectorV01 sector in RTreeSectorList ) {
					path_DEVUTIL.drawSingleSector ( sector, Color.green, 0.9f, mSelectedRegion );
				}
				

			}

			if ( octreeSectorList != null && octreeSectorList.Count > 0 ) {
				
				foreach ( PathSectorV01 sector in octreeSectorList ) {
					path_DEVUTIL.drawSingleSector ( sector, new Color ( 1f, 0f, 1f ), 0.9f, mSelectedRegion );
				}
				
			}
			//-------------
			if ( testMarker1Pos != Vector3.zero ) {
				GameObject marker1 = GameObject.Find ( "testMarker1" );
				marker1.transform.position = testMarker1Pos;
			}
			if ( testMarker2Pos != Vector3.zero ) {
				GameObject marker1 = GameObject.Find ( "testMarker2" );
				marker1.transform.position = testMarker2Pos;
			}

			if ( testMarker1Pos != Vector3.zero && testMarker2Pos != Vector3.zero ) {
				Gizmos.color = new Color ( 1f, 0f, 1f );
				Gizmos.DrawLine ( testMarker1Pos, testMarker2Pos );

			}

			// The jump arc from launch to apex to landing is drawn twice, once shifted 0.1 in x
			// and z, so it shows as a doubled line.
			if ( jumpLaunchPoint != Vector3.zero && jumpLandingPoint != Vector3.zero && jumpHighPoint != Vector3.zero ) {
				
				Gizmos.color = new Color ( 0f, 0f, 0f );
				
				Gizmos.DrawLine ( jumpLaunchPoint + new Vector3 ( 0.1f, 0f, 0.1f ), jumpHighPoint + new Vector3 ( 0.1f, 0f, 0.1f ) );
				Gizmos.DrawLine ( jumpHighPoint + new Vector3 ( 0.1f, 0f, 0.1f ), jumpLandingPoint + new Vector3 ( 0.1f, 0f, 0.1f ) );
				
				Gizmos.DrawLine ( jumpLaunchPoint, jumpHighPoint );
				Gizmos.DrawLine ( jumpHighPoint, jumpLandingPoint );
			}

		}
	}

	/// <summary>
	/// Set by other code and read by OnDrawGizmos; Vector3.zero means not set.
	/// </summary>
	public static Vector3 testMarker1Pos = Vector3.zero;
	public static Vector3 testMarker2Pos = Vector3.zero;
	public static Vector3 jumpLaunchPoint = Vector3.zero;
	public static Vector3 jumpLandingPoint = Vector3.zero;
	public static Vector3 jumpHighPoint = Vector3.zero;

	/// <summary>
	/// Unity calls Reset when the component is added or reset in the editor, which rebuilds
	/// everything from scratch.
	/// </summary>
	void Reset () {
		
		setUpPathManager ();
	}
	
	/// <summary>
	/// Every shared static collection and the cell counter are cleared before the build, so cells
	/// and regions from an earlier build don't mix with the new ones. SETUP fills the colour table
	/// before any sector is drawn by group.
	/// </summary>
	public void setUpPathManager () {

		_dev_dbg1 = 0;
		path_ManagerV01.mPathRegions. Clear();

		path_ManagerV01.mPathFindObjectList. Clear();

		path_ManagerV01.mCachedPaths.Clear();

		NavMeshBuilder.mPathCells. Clear();
		NavMeshBuilder.mPathCellPool.Clear();
		NavMeshBuilder.mCreatedPathCellsCount = 0;

		mPathFind_MGR = new path_ManagerV01();
		path_DEVUTIL.SETUP();
		BUILD_DEV_NAVMESH ();

    }

}
