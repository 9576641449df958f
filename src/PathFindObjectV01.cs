/*
 * Tracks one path request for a moving object and decides whether it can be answered at once or
 * must wait for an A* search. REQUEST_PATH resets the request, then RESOLVE_PATH_REQUEST tries a
 * chain of shortcuts in order: start and finish nearly equal, finish inside or next to the start
 * sector, sectors in different connection groups, same sector, or a route already in
 * path_ManagerV01.mCachedPaths. Only when every shortcut fails is the object added to
 * path_ManagerV01.mPathFindObjectList and mState set to 1. mState uses 0, 1, 2 and 3 as named in
 * the inline comments.
 */
using System.Collections.Generic;
using UnityEngine;

struct PathPointItemV01
{
    public Vector3 mPathPoint;
    public PathSectorV01 mSector;
    public int mSectorIndex;
    public Vector3 mPortalMin;
    public Vector3 mPortalMax;

    public PathPointItemV01(PathSectorV01 sector, Vector3 pathPoint, Vector3 portalMin, Vector3 portalMax)
    {
        mPathPoint = pathPoint;
        mSector = sector;
        // No sector index was passed, so -1 stands in for it.
        mSectorIndex = -1;
        mPortalMin = portalMin;
        mPortalMax = portalMax;
    }

    public PathPointItemV01(PathSectorV01 sector, Vector3 pathPoint, int sectorIndex, Vector3 portalMin, Vector3 portalMax)
    {
        mPathPoint = pathPoint;
        mSector = sector;
        mSectorIndex = sectorIndex;
        mPortalMin = portalMin;
        mPortalMax = portalMax;
    }
}


public class PathFindObjectV01
{
    public Transform mTransform;
    public Vector3 mStart;
    public Vector3 mFinish;
    public PathSectorV01 mStartSector;
    public PathSectorV01 mFinishSector;

    public int mState;
    public List<Vector3> mPathPointList = new List<Vector3>();
    public CachedPathV01 mCachedPath;

    /// <summary>
    /// Gates all BLAZEDU.MSG logging in this class.
    /// </summary>
    bool _mDBG_PR1 = false;

    /// <summary>
    /// A caller-supplied list becomes mPathPointList itself, so SETUP_PATH_REQUEST clears the
    /// caller's list too. Nothing is resolved here and mState stays 0.
    /// </summary>
    public PathFindObjectV01(Transform transform, Vector3 start, Vector3 finish, List<Vector3> pathPointList)
    {
        mTransform = transform;
        if (pathPointList != null)
            this.mPathPointList = pathPointList;

        SETUP_PATH_REQUEST(start, finish, null, null);
    }

    /// <summary>
    /// Null sectors mean "look them up later" in RESOLVE_PATH_REQUEST. Dropping mCachedPath keeps
    /// an old route from leaking into the new request.
    /// </summary>
    void SETUP_PATH_REQUEST(Vector3 start, Vector3 finish, PathSectorV01 startSector, PathSectorV01 finishSector)
    {
        mStart = start;
        mFinish = finish;
        mStartSector = startSector;
        mFinishSector = finishSector;
        mCachedPath = null;
        if (mPathPointList != null)
            mPathPointList.Clear();
    }

    /// <summary>
    ///  1. get start and finish sector, if not explicitly set
    /// </summary>
    /// <param name="start"></param>
    /// <param name="finish"></param>
    /// <param name="startSector"></param>
    /// <param name="finishSector"></param>
    public int REQUEST_PATH(Vector3 start, Vector3 finish, PathSectorV01 startSector, PathSectorV01 finishSector)
    {
        SETUP_PATH_REQUEST(start, finish, startSector, finishSector);
        if (mState == 2) // STATE_CALCULATING
        {
            // A search already running for this object causes a pop at index 0 of the path
            // finder's queue before resolving again.
            path_ManagerV01.mPathFinder.PATHFIND_QUEUE_POP(0);
        }

        if (RESOLVE_PATH_REQUEST())
        {
            // A request that was queued but now resolves at once must leave the manager's list.
            // REMOVE_QUEUED_PATH_REQUEST sets state 0, which is then overwritten with 3.
            if (mState == 1) // STATE_QUEUED
                REMOVE_QUEUED_PATH_REQUEST();
            mState = 3; // STATE_READY
        }

        // Always 1 or 3 here: a false resolve leaves state 1 and a true one sets 3.
        return mState;
    }

    public int REMOVE_QUEUED_PATH_REQUEST()
    {
        // Any state other than 1 is returned unchanged and the list is not touched.
        if (mState == 1) // STATE_QUEUED
        {
            path_ManagerV01.mPathFindObjectList.Remove(this);
            mState = 0; // STATE_NOT_INIT
        }
        return mState;
    }

    /// <returns> true if calculate immediately </returns>
    public bool RESOLVE_PATH_REQUEST()
    {
        // nothingt to do if Start and Finish are VERY close
        if ((mStart - mFinish).sqrMagnitude < 0.001f )
        {
            if (_mDBG_PR1)
                BLAZEDU.MSG("      ! oo RESOLVE_PATH_REQUEST() : Location == Destination - transform.position:" + mTransform.position);
            // A squared distance below 0.001 means the points are less than about 0.0316 apart.
            return true;
        }

        // The transform's current position is tried first; if it lies in a sector it also replaces
        // mStart. Otherwise, or with no transform, the stored mStart is looked up.
        if (mStartSector == null)
        {
            if (mTransform != null)
                PUTIL.GET_OCTREE_SECTOR(mTransform.position, ref mStartSector);
            if (mStartSector != null)
                mStart = mTransform.position;
            else
                PUTIL.GET_OCTREE_SECTOR(mStart, ref mStartSector);

            if (mStartSector == null)
            {
                if (_mDBG_PR1)
                    BLAZEDU.MSG("    !! xx RESOLVE_PATH_REQUEST() : Could not get START Sector - mStart:" + mStart);
                // True here, as in the other failure branches, means "done" rather than "found";
                // mCachedPath stays null and REQUEST_PATH still sets state 3.
                return true;
            }
        }

        // target inside start sector... just move in straight line
        if (PUTIL.POINT_INSIDE_SECTOR(mStartSector, mFinish))
        {
            if (_mDBG_PR1)
                BLAZEDU.MSG("      ! oo RESOLVE_PATH_REQUEST() : > Finish Point in START Sector < ");
            // Finish shares the start sector, so no sector route is needed.
            mFinishSector = mStartSector;
            return true;
        }

        // target sector adjacent to start sector... just move in straight line... unless we are the king sector
        if (mStartSector.mSectorList.Count < 10 && START_FINISH_SECTOR_ADJACENT())
        {
            if (_mDBG_PR1)
                BLAZEDU.MSG("      ! oo RESOLVE_PATH_REQUEST() : > Finish sector "
                + "ADJACENT to Start sector < ");
            // Sectors with 10 or more neighbours skip this shortcut. On a match
            // START_FINISH_SECTOR_ADJACENT has already set mFinishSector and mCachedPath.
            return true;
        }

        if (mFinishSector == null)
        {
            // When the lookup returns false yet still gives a sector, mFinish is moved into that
            // sector with MAP_POINT_TO_SECTOR.
            if (!PUTIL.GET_OCTREE_SECTOR_OR_NEAREST(mFinish, ref mFinishSector) && mFinishSector != null)
            {
                // clamp to inside sector - large objects may span sectors for shit like targeting
                mFinish = PUTIL.MAP_POINT_TO_SECTOR(mFinish, mFinishSector, 1f);
                if (_mDBG_PR1)
                    BLAZEDU.MSG("      ! oo RESOLVE_PATH_REQUEST() : Mapping Target "
                    + "Position inside target Sector - NEW mFinish:" + mFinish);
            }

            if (mFinishSector == null)
            {
                if (_mDBG_PR1)
                    BLAZEDU.MSG("    !! xx RESOLVE_PATH_REQUEST() : Could not get FINISH Sector - mFinish: " + mFinish);
                return true;
            }
        }

        if (_mDBG_PR1)
            BLAZEDU.MSG("      ! oo RESOLVE_PATH_REQUEST() : > Sectors FOUND: Start[" + mStartSector.mIndex + "]:"
                + mStartSector.mMin + "-" + mStartSector.mMax
                + " - Finish[" + mFinishSector.mIndex + "]:" + mFinishSector.mMin + "-" + mFinishSector.mMax + " < ");
        
        // SECTORS NOT IN SAME CONNECTION GROUP
        if (mStartSector.mConnectedGroupID != 0 && mFinishSector.mConnectedGroupID != 0 && 
            mStartSector.mConnectedGroupID != mFinishSector.mConnectedGroupID)
        {
            if (_mDBG_PR1)
                BLAZEDU.MSG("    !! xx RESOLVE_PATH_REQUEST() : Sectors in DIFFERENT Sector Connection Groups - transform.position:" + mTransform.position);
            // A group ID of 0 on either side skips this test, so such sectors are never rejected
            // here.
            return true;
        }

        // IMMEDIATELY IF STARTIN AND GOING TO SAME SECTOR - JUST GO DIRECTLY TO LOCATION
        if (mStartSector == mFinishSector)
        {
            if (_mDBG_PR1)
                BLAZEDU.MSG("      ! oo RESOLVE_PATH_REQUEST() : > Target in SAME SECTOR; Start[" + mStartSector.mIndex + 
                            "] == Finish[" + mFinishSector.mIndex + "] < ");
            // Reachable when an explicit or nearest-sector finish equals the start sector even
            // though mFinish itself lay outside it.
            return true;
        }

        // The key is built from the region and sector indices, start first, then finish. A hit
        // fills mCachedPath directly.
        if (path_ManagerV01.mCachedPaths.TryGetValue(PUTIL.CACHED_PATH_KEY(mStartSector.mRegion.mIndex, mStartSector.mIndex,
            mFinishSector.mRegion.mIndex, mFinishSector.mIndex), out mCachedPath))
        {
            if (_mDBG_PR1)
                BLAZEDU.MSG("      ! oo RESOLVE_PATH_REQUEST() : > Accessing CACHED Path < ");
            return true;
        }

        // Keeps the object from being added to the manager's list twice on repeated requests.
        if (mState != 1) // STATE_QUEUED
        {
            path_ManagerV01.mPathFindObjectList.Add(this);
            mState = 1; // STATE_QUEUED
        }

        if (_mDBG_PR1)
            BLAZEDU.MSG("      ! oo RESOLVE_PATH_REQUEST() : > Queueing Astar request < ");
        // The caller must wait for the queued A* search to produce the route.
        return false;
    }

    /// <summary>
    /// A match is found either by sector identity or, when no finish sector is given, by mFinish
    /// lying inside a neighbour. On a match it fills in mFinishSector if unset and makes sure a
    /// two-sector cached route exists.
    /// </summary>
    public bool START_FINISH_SECTOR_ADJACENT()
    {
        // The first neighbour that matches wins. With no finish sector given, list order decides
        // between neighbours that all contain mFinish.
        foreach (PathSectorV01 sector in mStartSector.mSectorList)
        {
            if (mFinishSector == sector || mFinishSector == null && PUTIL.POINT_INSIDE_SECTOR(sector, mFinish))
            {
                if (mFinishSector == null)
                    mFinishSector = sector;

                string key = PUTIL.CACHED_PATH_KEY(mStartSector.mRegion.mIndex, mStartSector.mIndex,
                    mFinishSector.mRegion.mIndex, mFinishSector.mIndex);
                if (!path_ManagerV01.mCachedPaths.TryGetValue(key, out mCachedPath))
                {
                    // TryGetValue left mCachedPath null on the miss. The new start-to-finish route
                    // is stored under the same key that RESOLVE_PATH_REQUEST checks later.
                    mCachedPath = new CachedPathV01();
                    mCachedPath.mPathSectorList.Add(mStartSector);
                    mCachedPath.mPathSectorList.Add(mFinishSector);
                    path_ManagerV01.mCachedPaths.Add(key, mCachedPath);
                }
                return true;
            }
        }

        // No neighbour matched, and mFinishSector and mCachedPath are left as they were.
        return false;
    }
}
