using UnityEngine;
using System;
using System.Collections.Generic;
using RTree;
using System.IO;
using Debug=System.Diagnostics.Debug;

/// <summary>
/// Axis-aligned box of ground that is sampled on a regular x-z grid with step mSlopeSamplingRes.
/// </summary>
public class pathRegionV01 {
	// ---  VARIABLES  --------------------------------------------------------------------------------------
	public short mIndex;								// region index in list.
	public Vector3 mMin, mMax;  						// position of region bounds
	public float mWidth,mHeight,mLength;				// width, length and height of Valid Region
	public float mSlopeSamplingRes;						// distance between normal checks
	public RTree<PathSectorV01> mSectorRTree = new RTree<PathSectorV01>();	// Path Surface sector retrivial tree
	/// <summary>
	/// Minimum normal y for a walkable cell; 0.707 is the cosine of about 45 degrees.
	/// </summary>
	public float mClimbingTolerance = 0.707f;			// Max-steepness at which to orientate unit rotations
	// testing>
	public ushort mConnectedSectorGroupIDs;
	public ulong mNormalMapWidth; 						// number of normal checks in the x plane
	public ulong mNormalMapHeight;						// number of normal checks in the y plane
	public ulong mNormalMapLength;						// number of normal checks in the z plane
	public ulong mNormalMapSize;						// total number of normal checks in this Valid Region
	public ulong normalCount; 							// total number of normal objects in this Valid Region
	public Dictionary<short, PathSectorV01> mRegionSectorList2;	// full list of all sectors in this Valid Region
	public SectorOctreeV01 mSectorOctree;								// Sector-Sector relation calculator
	public Dictionary<short, LinkedList<pathRegionV01>> mAdjacentRegions;// list of regions sharing borders with this valid region
	public LinkedList<pathRegionV01> mIntersectRegions;					// list of regions intersecting with this valid region

// --- Methods ------------------------------------------------
	//> Constructor - new path region <>
	// When passed a start and end point of the path, calculate the Bounding Box and required indexes
	public pathRegionV01 ( Vector3 min, Vector3 max, float slopeSamplingRes ) {
		mMin = min;
		mMax = max;
		mSlopeSamplingRes = slopeSamplingRes;
		setProperties ();
	}
	//> Initialize Region Variables
	public void setProperties ()	
	{
		mWidth = mMax.x - mMin.x;											// Calculate region width
		mHeight = mMax.y - mMin.y;											// Calculate region height							
		mLength = mMax.z - mMin.z;											// Calculate region length
		
		// The +1 covers both edges: width 10 at step 0.5 gives 21 samples.
		mNormalMapWidth = (ulong)(mWidth / mSlopeSamplingRes + 1);			// Calculate max X Normal Index for region
		mNormalMapHeight = (ulong)(mHeight / mSlopeSamplingRes + 1);		// Calculate max Y Normal Index for region
		mNormalMapLength = (ulong)(mLength / mSlopeSamplingRes + 1);		// Calculate max Z Normal Index for region
		// Height is left out because the grid is only in x and z.
		mNormalMapSize = mNormalMapWidth * mNormalMapLength;						// Calculate total number of normals
		
		// Setting properties again replaces sector lists and the octree, dropping sectors already
		// made.
		mRegionSectorList2 = new Dictionary <short, PathSectorV01>();
		mSectorOctree = new SectorOctreeV01 (mMin, mMax, this);
		mAdjacentRegions = new Dictionary<short, LinkedList<pathRegionV01>> ();
		mIntersectRegions = new LinkedList<pathRegionV01> ();
	}
	//> Return true if specified location is inside region.
	public bool Contains (Vector3 point)
	{
		// Bounds are inclusive on every face.
		if ( point.x >= mMin.x && point.y >= mMin.y && point.z >= mMin.z
			&& point.x <= mMax.x && point.y <= mMax.y && point.z <= mMax.z )
			return true;
		return false;
	}
	public bool Contains (float x, float y, float z)
	{
		if ( x >= mMin.x && y >= mMin.y && z >= mMin.z
			&& x <= mMax.x && y <= mMax.y && z <= mMax.z )
			return true;
		return false;
	}
}
