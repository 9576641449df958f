/*
 * Samples walkable surface points over a region's grid by casting rays straight down from above
 * it. Each accepted hit becomes a PathCellV01 in mPathCells, keyed first by grid index and then by
 * a 1-based level number within that vertical stack. BUILD_REGION returns the previous build's
 * cells to mPathCellPool, clears the map, optionally samples the whole grid, then hands the region
 * to sectorCreaterV01 and region_ManagerV01. GET_PATHCELLS_FOR_INDEX samples one grid index on
 * demand. Both paths end in MULTI_LEVEL_RAYCAST, which filters the hits of one downward ray and
 * reuses pooled cells before constructing new ones.
 */
using UnityEngine;
using System.Collections.Generic;
using RTree;
using System;
using System.Diagnostics;

public static class NavMeshBuilder 
{
	// ---  VARIABLES  --------------------------------------------------------------------------------------

	// -- TESTING --
	public static System.Diagnostics.Stopwatch mRMStopwatch1 = new System.Diagnostics.Stopwatch ();
	
	public static ulong mRegionPathCellsCount = 0;					// hold path cell count for current region
	public static ulong mCreatedPathCellsCount = 0;					// hold instantiated path cell count
	// --- 

	public static Dictionary<ulong, Dictionary<int, PathCellV01>> mPathCells = new Dictionary<ulong, Dictionary<int, PathCellV01>>();
	
	/// <summary>
	/// Recycled cells. BUILD_REGION and sector boxing push to the front and MULTI_LEVEL_RAYCAST
	/// takes from the front, so the most recently returned cell is reused first.
	/// </summary>
	public static LinkedList<PathCellV01> mPathCellPool = new LinkedList<PathCellV01> ();

	public static bool poolPathCells = true;
	/// <summary>
	/// Sector boxing stores this single shared empty dictionary under every grid index whose cells
	/// were all removed. The key therefore stays present, and GET_PATHCELLS_FOR_INDEX treats that
	/// index as already sampled.
	/// </summary>
	public static Dictionary<int, PathCellV01> mEmptyVerticalPathCellList = new Dictionary<int, PathCellV01>();
	
	// --- METHODS  **************************************************************************************

	// BUILDER : ADD NEW REGION TO A PATH MANAGER
	public static void BUILD_REGION(pathRegionV01 region, bool getNormals)
	{
		// With pooling on, every cell of the previous build goes back to the pool before the map
		// is cleared; with pooling off those cells are simply dropped.
		if (poolPathCells &&  mPathCells.Count >0)
		{
			foreach (KeyValuePair<ulong, Dictionary<int, PathCellV01>> kvp1 in mPathCells)
			{
				foreach (KeyValuePair<int, PathCellV01> kvp2 in kvp1.Value)
				{
					mPathCellPool.AddFirst (kvp2.Value);
				}
			}
		}
		mPathCells.Clear ();
		
		// The whole grid is sampled up front only when pooling is off and getNormals is set.
		// Otherwise cells are created later, one index at a time, through GET_PATHCELLS_FOR_INDEX.
		if (!poolPathCells)
			if (getNormals)			GET_REGION_NORMALS (region);
		sectorCreaterV01.CREATE_REGION_PATH_SECTORS(region);
		region_ManagerV01.ADD_REGION (region);
	}
	
	// BUILDER : BUILD SPECIFIED REGION DATA
	public static void GET_PATHCELLS_FOR_INDEX (ulong nmi, pathRegionV01 region)
	{
		// An index that already has an entry, including the shared empty list, is never resampled.
		if (mPathCells.ContainsKey(nmi))	return;
		// Example with the default tolerance 0.707 and resolution 1: the factor is 1/0.499849 - 1
		// ≈ 1.0006, so raycastHeight ≈ 1.5006. The ray starts that far above the region top, and
		// its length of height + 3.0012 + 0.0001 reaches the same distance below the bottom.
		float maxSlopeHeightFactor = ((1/(region.mClimbingTolerance*region.mClimbingTolerance))-1);
		float raycastHeight = (region.mSlopeSamplingRes * maxSlopeHeightFactor) + (region.mSlopeSamplingRes/2);
		float rayDepth = region.mHeight + (2 * raycastHeight) + 0.0001f;
		// The column is nmi % width and the row is nmi / width. Example: width 10 and nmi 23 give
		// column 3, row 2, so x = min.x + 3*res and z = min.z + 2*res.
		Vector3 rayPoint = new Vector3 (region.mMin.x + (nmi % region.mNormalMapWidth) * region.mSlopeSamplingRes, region.mMax.y + raycastHeight, region.mMin.z + (nmi / region.mNormalMapWidth) * region.mSlopeSamplingRes);
		MULTI_LEVEL_RAYCAST (region, nmi, rayPoint, rayDepth, true);
	}

	public static void GET_REGION_NORMALS (pathRegionV01 region)
	{
		// TESTING
		region_ManagerV01.mRMStopwatch1.Reset ();
		region_ManagerV01.mRMStopwatch1.Start ();
		mRegionPathCellsCount = 0;
		
		if (region.mSlopeSamplingRes <= 0)
		{
			UnityEngine.Debug.Log ("getRegionNormals( ) : ERROR: Normal Sampling Resolution is INVALID");
			return;
		}
		
		float maxSlopeHeightFactor = ((1/(region.mClimbingTolerance*region.mClimbingTolerance))-1);
		float raycastHeight = (region.mSlopeSamplingRes * maxSlopeHeightFactor) + (region.mSlopeSamplingRes/2);
		Vector3 rayPoint = new Vector3 (region.mMin.x, region.mMax.y + raycastHeight, region.mMin.z);
		float rayDepth = region.mHeight + 2 * raycastHeight + 0.0001f;
		
		ulong nmi = 0;
		for (ulong j=0; j<region.mNormalMapLength; j++)
		{
			for (ulong i=0; i<region.mNormalMapWidth; i++)
			{
				MULTI_LEVEL_RAYCAST(region, nmi, rayPoint, rayDepth, true);
				nmi++;
				rayPoint.x += region.mSlopeSamplingRes;
			}
			rayPoint.x = region.mMin.x;
			rayPoint.z += region.mSlopeSamplingRes;
		}
		region_ManagerV01.mRMStopwatch1.Stop ();
		UnityEngine.Debug.Log (" :GET_REGION_NORMALS():>> Region["+region.mIndex+"]: <PathCell Count: "+NavMeshBuilder.mRegionPathCellsCount+" (Keys:"+NavMeshBuilder.mPathCells.Count+")> <Time: "+ region_ManagerV01.mRMStopwatch1.Elapsed + "> --["+UnityEngine.Random.value+"\n");
	}
	// First, Check Raycast hit at current point, toward region BOTTOM
	// -If current(first) hit belongs to steep slope(based on climbingTolerance), discard current(first) hit. CONTINUE | discardSteep=true
	// -Else, check if raydown from hit enters any other path surface (check other colliders'bound first). Count other hits.
	// -If there are other hits, discard current hit. CONTINUE
	public static void MULTI_LEVEL_RAYCAST(pathRegionV01 region, ulong normalMapIndex, Vector3 mainRayPoint, float rayDepth, bool discardSteep)
	{
		// The "Ignore Raycast" and "mobile_unit" layers are excluded from this downward ray only;
		// the upward clearance check further down passes no mask.
		int layerMask = ((1 << LayerMask.NameToLayer("Ignore Raycast")) | (1 << LayerMask.NameToLayer("mobile_unit")));
		layerMask = ~layerMask;
		RaycastHit[] hits = Physics.RaycastAll (mainRayPoint, -Vector3.up, rayDepth, layerMask);
	
		bool validNormal;
		int normalIndex = 0;
		Vector3 platformRayHeight = Vector3.zero;
		for (int ii=0; ii < hits.Length; ii++) 
		{
			if (discardSteep)
			{
				// For a unit normal, normal.y is the cosine of the surface tilt. With tolerance
				// 0.707, a face tilted past about 45 degrees is skipped.
				if (region.mClimbingTolerance > hits[ii].normal.y)
				{
					continue;
				}
			}
			validNormal = true;
			Vector3 hitPoint = hits[ii].point;
		
			for (int jj=0; jj < hits.Length && validNormal; jj++) 
			{
				if (jj == ii)
				{
				}
				else 
				{
					RaycastHit otherSurfaceHit = hits[jj];
					// Only other colliders whose bounding box contains this hit point are examined
					// further.
					if (otherSurfaceHit.collider.bounds.Contains(hitPoint))
					{
						// Create check ray
						RaycastHit upwardHit, downwardHit;
						Ray checkRay = new Ray (hitPoint, Vector3.up);
						// Other hits lower than this point are ignored; only surfaces above it can
						// reject it.
						if (hitPoint.y > otherSurfaceHit.point.y)
						{
							continue;
						}
						// A ray goes up from the hit point into the other collider. Missing that
						// collider rejects the point, and so does meeting it within 0.0005 of the
						// height where the main ray struck it.
						if (!otherSurfaceHit.collider.Raycast (checkRay, out upwardHit, 500000.0f))
						{
							validNormal = false;
							break;
						}else if (checkRay.direction == Vector3.up)	{
							if (Mathf.Abs(upwardHit.point.y - otherSurfaceHit.point.y) < 0.0005)
							{
								validNormal = false;
								break;
							}
						}
						
						// A ray cast back down from the upward hit over the same distance rejects
						// the point if it strikes the other collider again.
						if (otherSurfaceHit.collider.Raycast (new Ray(upwardHit.point, -Vector3.up), out downwardHit, upwardHit.distance))
						{
							validNormal = false;
							break;
						}
					}
				}
			}
		
			platformRayHeight.x = hitPoint.x;
			platformRayHeight.y = hitPoint.y + 0.0001f;
			platformRayHeight.z = hitPoint.z;
			// The start is raised 0.0001 above the hit surface; any collider within 5 units above
			// the point rejects it.
			if (Physics.Raycast(platformRayHeight, Vector3.up, 5.0f))
			{
				validNormal = false;
			}
			if (validNormal == true)
			{
				// Check if PathCell list for specified normal vector index exists. Create it if it doesn't
				if (!mPathCells.ContainsKey(normalMapIndex))	mPathCells.Add(normalMapIndex, new Dictionary<int, PathCellV01>() );
				normalIndex ++;
			
				// A pooled cell is reset through SET with the new index, level, normal and
				// position, stored, and then unlinked from the pool.
				if (mPathCellPool.Count >0)
				{
					mPathCellPool.First.Value.SET(normalMapIndex, normalIndex, hits[ii].normal, hits[ii].point, null);
					mPathCells[normalMapIndex].Add(normalIndex, mPathCellPool.First.Value);
					mPathCellPool.RemoveFirst ();
				} else

				{
					mPathCells[normalMapIndex].Add (normalIndex, new PathCellV01(normalMapIndex, normalIndex, hits[ii].normal, hits[ii].point, null));
					mCreatedPathCellsCount +=1;
				}
				// TESTING
				mRegionPathCellsCount ++;
			}
		}
	}
}
