/*
 * Holds pathfinding state that is shared across the whole program as static fields: one path
 * finder, regions keyed by short id, start and finish sectors, a list of path-find objects, a
 * string-keyed cache of paths, and height and climbing tuning values.
 */
using UnityEngine;
using System.Collections.Generic;



public class path_ManagerV01
{
	/// <summary>
	/// Status codes for a path-find object, running from 0 to 3: idle, queued, in A* search, and
	/// returned.
	/// </summary>
	public const int PATHOBJECT_IDLE=0;
	public const int PATHOBJECT_QUEUED=1;
	public const int PATHOBJECT_ASTARING=2;
	public const int PATHOBJECT_RETURNED=3;
	public const float BASE_PORTAL_EDGE_OFFSET=4;
	public const float BASE_PORTAL_SIDE_INSET=4;

	public static bool _mDBG_GEN1=false;
	
	public static bool _mDBG_GEN5=false;

	public static PathFinderV01 mPathFinder=new PathFinderV01();
	public static Dictionary<short,pathRegionV01> mPathRegions=new Dictionary<short,pathRegionV01>();
	
	public static PathSectorV01 mStartSector;
	public static PathSectorV01 mFinishSector;
	
	public static List<PathFindObjectV01> mPathFindObjectList=new List<PathFindObjectV01>();
	
	public static float mMAX_PATH_VERT_DIFF=0.5f;
	public static float mSHELF_CHECK_HEIGHT=1.5f;
	public static float mMAX_PORTAL_VERT_DIFF=2f;
	public static float mMIN_PATHPOINT_YDIFF=5f;
	public static float mDefClimbing=0.9f;
	
	public static Dictionary<string,CachedPathV01> mCachedPaths=new Dictionary<string,CachedPathV01>();

	public void QUEUE_PATHFIND_OBJECT(PathFindObjectV01 pathObject)
  	{
  	}
  	
}
