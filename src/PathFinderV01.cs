using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;

using System.Diagnostics;


/// <summary>
/// Serves path requests from path_ManagerV01.mPathFindObjectList one at a time. Each request goes
/// through setup, then A* across sector portals spread over frames, then caching of the sector
/// chain and building of the waypoint list. The state carried between frames lives in members, so
/// one instance works on one request at a time.
/// </summary>
public class PathFinderV01 
{
    private bool m_DBG_MSG__DEV1 = false;
    private bool m_DBG_MSG__DEV2 = true;
    private bool m_DBG_MSG__DEV3 = true;

    public PathFindObjectV01 mCurrentPathObject; 

    /// <summary>
    /// Number of A* expansions allowed per PATHFIND call before ASTAR returns 2 and the search
    /// continues next call.
    /// </summary>
    private int mMaxAstarCycles = 1000;
    public CachedPathV01 mNewCachedPath = null;

    /// <summary>
    /// Inset kept from portal ends when placing points, capped at half the portal width.
    /// </summary>
    public float mBasePortalEdgeOffset = BLAZECNST.BASE_PORTAL_EDGE_OFFSET;
    public float mBasePortalSideInset = BLAZECNST.BASE_PORTAL_SIDE_INSET;

    /// <summary>
    /// Margin used in ASTAR when a point is near a portal end, and in the skip tests when checking
    /// that a crossing stays inside a portal.
    /// </summary>
    public float mPointInset = 1;
    public float mROOT2 = 1.4142135f;

    public bool mPathFinding = false;
    public bool mPathFound = false;

    private pathRegionV01 mStartRegion;
    private pathRegionV01 mFinishRegion;

    private PathSectorV01 mStartSector;
    private PathSectorV01 mFinishSector;

    /// <summary>
    /// Search marks. mOpenListValue is always even and mClosedListValue is always one less. Each
    /// RESET_OPENLIST raises both by 2. An element left on a sector by an earlier search therefore
    /// carries a lower value, and the current search reads it as neither open nor closed, so
    /// sectors need no clearing between searches.
    /// </summary>
    private uint mOpenListValue;
    private uint mClosedListValue;

    /// <summary>
    /// Reused for every search and for the flood fill. Its sector is the root of the parent chain.
    /// </summary>
    private openListElementV01 mStartOLNode;
    private openListElementV01 mLowestOLNode;
    private AStarBinaryHeapV01 mOpenListNodes;

    private int mCurrentAstarCycles;
    private bool mFindingConnectedSectorGroups;

    private bool mGameObjectRequester = false;

    private System.Diagnostics.Stopwatch mWatch_dev = new System.Diagnostics.Stopwatch();

    public PathFinderV01()
    {
    mOpenListValue = 2; // == "OLV"
    mClosedListValue = 1; // == "CLV"

    mCurrentPathObject = null;

    mPathFinding = false;
    mPathFound = false;

    mCurrentAstarCycles = 0;

    mStartOLNode = new openListElementV01();

    mOpenListNodes = new AStarBinaryHeapV01();
    }

    private void PATHFINDER_HOUSEKEEPING()
    {

    }

/// <summary>
/// Note: This function must only be called after confirming that the 'mPathFindObjectList' is not empty . 
/// </summary>
    public void PATHFIND() 
    {
    // false means the request was popped inside setup, served from the cache, or the queue was
    // empty. Nothing is left to search on this call.
    if( !PATHFIND_SETUP() ) 
        return;

    // mGameObjectRequester was set in setup from a transform that existed then. A null transform
    // now means the requester went away while its search was spread over frames.
    if( mGameObjectRequester && mCurrentPathObject.mTransform == null ) 
    {
        PATHFIND_QUEUE_POP(0);
        BLAZEDU.MSG( "      !! oo PATHFIND_SETUP(): REQUESTOR DOESN'T EXIST - Voiding Path Request" );
        return;
    }


    // ASTAR can return 2 many times for one request. The request stays at the head of the queue,
    // and mCurrentPathObject stays set, until one of the pops below.
    int aStarResult = ASTAR(); // ASTAR returns an int : 0 == "finished !failure!", 1 == "finished !success!", 2 == needs more cycles

    switch( aStarResult )
    {
        case 0:
        // No path was found, remove this path from the list.
        PATHFIND_QUEUE_POP(3);
        break;

        case 1:
        
        // If the current pathObject's 'mPathPointList' is null, do the simpler cached path sector processing
        if( mCurrentPathObject.mPathPointList == null ) 
            {
            CACHE_PATH_SECTOR_LIST(mLowestOLNode); 
            }
            else // create mCurrentPathObject.mPathPointList.
            {
            CACHE_PATH_AND_CREATE_PATH_POINT_LIST(mLowestOLNode); 
            }
        
        // Popping clears mCurrentPathObject so the next PATHFIND_SETUP takes the next request.
        PATHFIND_QUEUE_POP(3); // remove this path from the list, it has been processed.
        break;

        case 2: // the pathfinder reached mMaxAstarCycles, this path keeps its place and is processed further on the next call.
        break;
        
        default:
        break;
        
    }
    
    }
    
/// This function will cache the path ( Fill the mNewCachedPath member ) with the
/// sectors of the path chain ending at the passed lowestOLNode.
    public bool CACHE_PATH_SECTOR_LIST( openListElementV01 lowestOLNode ) 
    {
    // Fills mNewCachedPath from the found chain. Returns false when no path was found or the pair
    // is already cached.
    int DBGX = 0;
    //
    // Safety to make sure this function is only called after a Path has been found.
    //
    if( !mPathFound ) 
        {
        if( m_DBG_MSG__DEV2 ) BLAZEDU.MSG(" !! xx CACHE_PATH_SECTOR_LIST() : Called when A* failed to find a Path" );
        return false;
        }

    // Create a new Cached Path.
    CREATE_PATH_CACHE();

    if( mNewCachedPath == null ) 
        {
        if( m_DBG_MSG__DEV3 ) BLAZEDU.MSG(" !! xx CACHE_PATH_SECTOR_LIST() : Cached Path Member Object == null" );
        return false;
        }


    openListElementV01 currentOLNode = lowestOLNode;
    // The walk starts at the finish element and follows parent links until it has passed the start
    // element. The list therefore holds the finish sector first and the start sector last, and the
    // index-based readers of cached lists below depend on that order.
    while( currentOLNode != mStartOLNode.mParentOLNode )
        {
        mNewCachedPath.mPathSectorList.Add( currentOLNode.mNextSector ); 

        // set the current position to the parent node.
        currentOLNode = currentOLNode.mParentOLNode;
        
        // The cap stops the walk if the parent links ever loop. The list is then left partial and
        // true is still returned.
        if( DBGX++ > 100000 ) 
            { 
            BLAZEDU.MSG( "!!! ### CACHE_PATH_SECTOR_LIST:  DEBUG INFINITE LOOP BREAK: "
            +"while( currentOLNode != mStartOLNode.mParentOLNode ) :: DBGX: " + DBGX ); 
            break; 
            }
        }
        

    return true;
    }
    
/// Note: We should set the 'mNewCachedPath' member when this function is called, AND NOT
/// have it as a parameter, using it as a parameter caused a huge resource leak sometimes.
    public void CREATE_PATH_CACHE() 
    {
    // The check fires above 500 and removes one entry per add, so adds made here leave at most 501
    // entries.
    if( path_ManagerV01.mCachedPaths.Count > 500 )
        {
        // Remove an element from the Dictionary.
        foreach( KeyValuePair< string, CachedPathV01 > kPair in path_ManagerV01.mCachedPaths)
            {
            path_ManagerV01.mCachedPaths.Remove( kPair.Key );
            // Break straight after Remove. Changing a Dictionary invalidates its enumerator, and
            // the next MoveNext would throw. Which entry goes depends on enumeration order, not on
            // age or use.
            break; 
            }
        }

    
    string cachedPathKey = PUTIL.CACHED_PATH_KEY( mCurrentPathObject.mStartSector.mRegion.mIndex, mCurrentPathObject.mStartSector.mIndex, 
                                                        mCurrentPathObject.mFinishSector.mRegion.mIndex, mCurrentPathObject.mFinishSector.mIndex );

    // When the pair is already cached, mNewCachedPath is left null and callers must check it
    // before adding sectors.
    if( path_ManagerV01.mCachedPaths.ContainsKey( cachedPathKey ) )
        {
        UnityEngine.Debug.Log("CREATE_CACHED_PATH( ) : Path Already Cached for Start Sector and Finish Sector" );
        // Path Already Cached for this Start Sector and Finish Sector.
        mNewCachedPath = null;
        return;
        }

    mNewCachedPath = new CachedPathV01();
    // The entry is in the cache while its sector list is still empty. The caller fills it in the
    // same call chain.
    path_ManagerV01.mCachedPaths.Add( cachedPathKey, mNewCachedPath );
    }
    
/// This function should always be called before any pathfinding routine
/// It will create a new group of openlist node handles.
    public void RESET_OPENLIST() 
    {
    // Clear removes heap entries only. Element handles on sectors stay and are told apart by the
    // raised values below.
    mOpenListNodes.Clear();
    
    // Raising by 2 keeps the open value even and the closed value odd. Starting from the
    // constructor's 2/1, the first reset gives 4/3 and the n-th gives 2+2n / 1+2n.
    mOpenListValue += 2;
    
    
    // Reset End of NodeData Storage By Cycle through each region's node data.
    if( mOpenListValue > 1073741824 ) // 2^30
        {
        
        foreach( KeyValuePair< System.Int16, pathRegionV01 > obj in path_ManagerV01.mPathRegions) 
            {
            
            foreach( KeyValuePair< System.Int16 , PathSectorV01 > obj2 in obj.Value.mRegionSectorList2 ) 
                {
                obj2.Value.mOpenListElement = null; // reset the openListElement handle on all nodes, const check
                }
            }

        mOpenListValue = 2; // set open list handle, even number
        }

    // The closed value is derived after the wrap, so it is always the open value minus one.
    mClosedListValue = mOpenListValue - 1; // set closed list handle, odd number
    
    return;
    }

/// This function is a quick pop function that should be called by the FindPath dispatcher
/// in the Pathfinder class.
    public PathFindObjectV01 PATHFIND_QUEUE_POP(int ObjectState) 
    {
    // Always removes the head of the queue, and an empty queue throws here, so pops happen only
    // while a request is current. The state value is stored on the popped object.
    PathFindObjectV01 pFObj = path_ManagerV01.mPathFindObjectList[0];
    path_ManagerV01.mPathFindObjectList.RemoveAt(0);
    mCurrentPathObject = null;
    if( path_ManagerV01.mPathFindObjectList.Count == 0 ) 
        mPathFinding = false; // all path requests processed.
        
    // What was the result of pathfinding the object just popped ?
    pFObj.mState = ObjectState;

    return pFObj;

    }
    
    /// <summary>
    /// Flood-fills each region's sectors along their mSectorList links and gives every sector it
    /// reaches a group ID. IDs count from 1 within each region, and 0 means not reached.
    /// PATHFIND_SETUP rejects a start and finish in different groups. The fill reuses mStartOLNode
    /// and the open list and leaves the values at 2/1 with all handles cleared, so it must not run
    /// while a search is in progress.
    /// </summary>
    public void GET_CONNECTED_SECTOR_GROUPS( ) 
    {
    if( path_ManagerV01.mPathRegions.Count == 0 ) 
        {
        UnityEngine.Debug.Log("PathFinderV01().GET_CONNECTEDSECTOR_GROUPS( ): No Regions" );
        return;
        }
        

    foreach( KeyValuePair< System.Int16, pathRegionV01 > regionPair in path_ManagerV01.mPathRegions) 
        {
        pathRegionV01 region = regionPair.Value;

        if( region.mRegionSectorList2.Count == 0 ) continue;
        
        // Counting restarts for each region, so a group ID is only unique inside its region.
        region.mConnectedSectorGroupIDs = 0;

        foreach( KeyValuePair<System.Int16, PathSectorV01> sectorPair in region.mRegionSectorList2 )
            {
            PathSectorV01 startSectorAnchor = sectorPair.Value;
            
            // Group IDs are not cleared here, so sectors that already carry an ID from an earlier
            // run are not used as new anchors.
            if( startSectorAnchor.mConnectedGroupID == 0 ) // a Group ID of zero means it's not been traversed ( "Not Visited" )
                {
                
                region.mConnectedSectorGroupIDs++;

                //
                // Set the PathSectorV01 object the starting searching node references.
                //
                mStartOLNode.mNextSector = startSectorAnchor;

                mOpenListNodes.Clear();
                mOpenListNodes.Add( mStartOLNode ); 

                PathSectorV01 sNode = null;
                PathSectorV01 nSNode = null;
                openListElementV01 cNode = null;
                while( mOpenListNodes.Count != 0 ) 
                    {
                    cNode = mOpenListNodes.Pop();
                    cNode.mSearchState = mClosedListValue; // Assign Closed List State to mark this node class object as completed.

                    sNode = cNode.mNextSector;
                    sNode.mConnectedGroupID = region.mConnectedSectorGroupIDs;
                    for ( int nsl = 0; nsl < sNode.mSectorList.Count; nsl++ ) 
                        {
                        // Pathfind following the node's portal connections
                        nSNode = sNode.mSectorList[ nsl ] ;
                        
                        // if this proximity sector point has already been visited, skip and continue !!
                        if( nSNode.mOpenListElement != null && nSNode.mOpenListElement.mSearchState >= mClosedListValue ) 
                            {
                            continue;
                            }
                        
                        //
                        // If this neighbouring node hasn't been visited ( has not been checked ) 
                        // create a new open list element and register it with the open list.
                        mOpenListNodes.Add( new openListElementV01( nSNode, mOpenListValue ) ); 

                        // Store a handle to this openList element instance.
                        sNode.mOpenListElement = mOpenListNodes.Top();
                        }
                    }
                } 

             }
        }

    // Reset End of NodeData Storage By Cycle through each region's node data
    foreach( KeyValuePair< System.Int16, pathRegionV01 > obj in path_ManagerV01.mPathRegions) 
        {
        foreach( KeyValuePair< Int16, PathSectorV01 > obj2 in obj.Value.mRegionSectorList2 ) 
            {
            obj2.Value.mOpenListElement = null; // reset the openListElement handle on all nodes, const check
            }
        }

    // Restarting at 2/1 is only valid because every handle was cleared just above.
    mOpenListValue = 2; // == "OLV"
    mClosedListValue = mOpenListValue - 1; // == "CLV"
    mOpenListNodes.Clear();
    }
    
    public int ASTAR() 
    {
    mWatch_dev.Start();
        

    PathSectorV01 currentNode = null;
    PathSectorV01 neighbour = null;

    Vector3 pathPoint = Vector3.zero;
    Vector3 portalMin = Vector3.zero;
    Vector3 portalMax = Vector3.zero;

    float currentNodeGcost = 0; // Current A* search path cost
    
    mPathFound = false; // Path has been found, and in "chain" format awaiting processing from the PathFindManager
    mCurrentPathObject.mState = 2; // Set the path state early, before any path has been found.

    mPathFinding = true;
    
    //
    // Repeat until there are no more nodes in the open list.
    //
    while( mOpenListNodes.Count != 0 ) 
        {  
        // this cycle counter allows us to limit 
        // the amount of A* pathfinding computations per frame,
        // distributing it over several frames if needbe.
        if( mCurrentAstarCycles++ > mMaxAstarCycles ) 
            {
            // reset counter to zero
            mCurrentAstarCycles = 0; 
            
            if( m_DBG_MSG__DEV1 ) UnityEngine.Debug.Log(" ____ PathFinderV01( ): DISTRIBUTING PATHFIND <<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<<  --[" 
                                       + UnityEngine.Random.value + "\n" );
    
            // Returning here skips the Stop below, so the stopwatch keeps running between frames
            // and the logged time covers all of them.
            return 2; 
            }
            
        // Pop the lowest F value element of the heap.
        mLowestOLNode = mOpenListNodes.Pop(); 
              
        mLowestOLNode.mSearchState = mClosedListValue; // Assign Closed List State to mark this node class object as completed.
        currentNode = mLowestOLNode.mNextSector;
        currentNodeGcost = mLowestOLNode.mGcost;
        
        //
        // Destination Check.
        //

        // have we reached the finish ???    
        if( currentNode == mFinishSector ) 
            {
            mPathFound = true;
            break; // exit the loop, the path point list is assembled in other functions.
            }


        // Complete the list of this nodes connections.
        for(int nsl = 0; nsl < currentNode.mSectorList.Count; nsl++ ) 
            {
            // Pathfind following the node's portal connections
            neighbour = currentNode.mSectorList[ nsl ] ;
            
            // if this proximity sector point has already been visited, skip and continue !!
            if( neighbour.mOpenListElement != null && neighbour.mOpenListElement.mSearchState == mClosedListValue ) 
                {
                continue;
                }
            
              
            Vector3 lastPathPoint = ( ( neighbour.mOpenListElement != null ) ? 
                                         neighbour.mOpenListElement.mPathPoint : Vector3.zero );

            PUTIL.PORTAL_CHARACTERISTICS( neighbour, currentNode , ref portalMin, ref portalMax );

            
            float pDX = portalMax.x - portalMin.x;
            // A span at or below float.Epsilon counts as zero, which sends the portal to the z
            // branch below.
            if( pDX <= float.Epsilon )
                {
                pDX = 0; // zero out near zero
                }
            
            float pDZ = portalMax.z - portalMin.z;
            if( pDZ <= float.Epsilon )
                {
                pDZ = 0; // zero out near zero
                }

            // A portal with x extent lies on a line of constant z (portalMin.z), so only x is
            // chosen here. If the parent's point is within mPointInset of an end, the new point
            // goes a quarter or three quarters of the way across. Otherwise it moves 1% of the
            // remaining span toward the finish's side. Example with portal x 10..30 and
            // mPointInset 1: parent x 10.5 gives 15, parent x 29.5 gives 25, parent x 20 with
            // finish x 5 gives 19.9, and parent x 20 with finish x 40 gives 20.1.
            if ( pDX > 0 )
                {
                //x-normal so z-barrier aligned
                pathPoint.z = portalMin.z;
                if( mLowestOLNode.mPathPoint.x < ( portalMin.x + mPointInset ) ) 
                    {
                    pathPoint.x = portalMin.x + ( ( pDX ) * 0.25f );
                    }
                else
                if( mLowestOLNode.mPathPoint.x > ( ( portalMin.x + pDX ) - mPointInset ) ) 
                    {
                    pathPoint.x = portalMin.x + ( ( pDX ) * 0.75f );
                    }
                else
                    {
                    pathPoint.x = mLowestOLNode.mPathPoint.x + 
                                    ( ( mCurrentPathObject.mFinish.x < mLowestOLNode.mPathPoint.x ) ?  
                                    // target is left of portal, decrease towards portalmin
                                    ( mLowestOLNode.mPathPoint.x - portalMin.x ) * -0.01f : 
                                    // calculate the distance to portalmax and take a percent of this
                                    ( ( portalMin.x + pDX ) - mLowestOLNode.mPathPoint.x ) * 0.01f ); // target is right of portal
                    }
                float y1 = portalMin.y;
                float y2 = portalMax.y;
                // y = mx + c  -->  m = (y1 - y2) / (x1 - x2) and  c = y1 - m.x1
                float m1  = (y2 - y1) / pDX;
                float c1 = y1 - (m1 * portalMin.x);
                pathPoint.y = ( m1 * pathPoint.x ) + c1;
                }
            else 
                { // z-normal so x-barrier aligned
                pathPoint.x = portalMin.x;
                if( mLowestOLNode.mPathPoint.z < ( portalMin.z  + mPointInset ) )
                    {
                    pathPoint.z = portalMin.z + ( ( pDZ ) * 0.25f );
                    }
                else
                if( mLowestOLNode.mPathPoint.z > ( ( portalMin.z + pDZ ) - mPointInset ) ) 
                    {
                    pathPoint.z = portalMin.z + ( ( pDZ ) * 0.75f );
                    }
                else
                    {
                    pathPoint.z = mLowestOLNode.mPathPoint.z + 
                                    ( ( mCurrentPathObject.mFinish.z < mLowestOLNode.mPathPoint.z ) ? 
                                    // target is left of portal, decrease towards portalmin
                                    ( mLowestOLNode.mPathPoint.z - portalMin.z ) * -0.01f : 
                                    // calculate the distance to portalmax and take a percent of this
                                    ( ( portalMin.z + pDZ ) - mLowestOLNode.mPathPoint.z ) * 0.01f ); // target is right of portal
                    }
                float y1 = portalMin.y;
                float y2 = portalMax.y;
                // y = mx + c  -->  m = (y1 - y2) / (x1 - x2) and  c = y1 - m.x1
                float m1  = (y2 - y1) / pDZ;
                float c1 = y1 - (m1 * portalMin.z);
                pathPoint.y = ( m1 * pathPoint.z ) + c1;
                }

            // g is the parent's g plus the straight distance between the parent's portal point and
            // this one. cost scales that distance and is 1 here.
            float cost = 1;
            float gCost = (currentNodeGcost + ( Mathf.Sqrt( 
                            Mathf.Abs( pathPoint.x - mLowestOLNode.mPathPoint.x ) * Mathf.Abs( pathPoint.x - mLowestOLNode.mPathPoint.x ) + 
                            Mathf.Abs( pathPoint.y - mLowestOLNode.mPathPoint.y ) * Mathf.Abs( pathPoint.y - mLowestOLNode.mPathPoint.y ) + 
                            Mathf.Abs( pathPoint.z - mLowestOLNode.mPathPoint.z ) * Mathf.Abs( pathPoint.z - mLowestOLNode.mPathPoint.z ) ) * cost ) 
                           ); 
                                
            // An open neighbour keeps its entry only when the new g is larger. An equal or smaller
            // g goes on to UpHeapOpenElement below.
            if ( neighbour.mOpenListElement != null && neighbour.mOpenListElement.mSearchState == mOpenListValue 
                 && gCost > neighbour.mOpenListElement.mGcost ) 
                {
                pathPoint = lastPathPoint;
                continue;
                }

            float hCost = 0;
            
            // there are 2 cases here 
            // #1: The neighbour has not been visited before in this search, so we must
            // calculate the h cost and add it with g to get the new f cost.
            // #2: The node *has* been visited before, but this visit is through a
            // less costly path, so we can use the node's h cost, and
            // add it with g (calculated above) to get the new f cost.

            if( neighbour.mOpenListElement == null || neighbour.mOpenListElement.mSearchState != mOpenListValue ) 
                { //CASE #1
                float xdiff = Mathf.Abs(mCurrentPathObject.mFinish.x - pathPoint.x);
                float ydiff = Mathf.Abs(mCurrentPathObject.mFinish.y - pathPoint.y);
                float zdiff = Mathf.Abs(mCurrentPathObject.mFinish.z - pathPoint.z);

                // Take the square root of SOA
                hCost = Mathf.Sqrt( xdiff*xdiff + ydiff*ydiff + zdiff*zdiff ); 
                }
            else  // CASE #2 : registered in the open list with at least 1 visit
                if( neighbour.mOpenListElement != null ) 
                    { // h cost was given when the node was opened and added to the open list.
                    hCost = neighbour.mOpenListElement.mHcost;
                    }
                    
            // There are three cases here. With no element yet, a new one is made. An element from
            // an earlier search is reset with Set and pushed again. An element already open in
            // this search is re-sorted by its new f. Closed elements never reach this point
            // because of the skip above.
            if( neighbour.mOpenListElement == null ) 
                {
                mOpenListNodes.Add( new openListElementV01( gCost + hCost, gCost, hCost, 
                                               mLowestOLNode, neighbour, pathPoint, mOpenListValue ) );
                }
            else // node has never been visited for this target, hence use set instead of adding
            if( neighbour.mOpenListElement.mSearchState != mOpenListValue )
                {
                neighbour.mOpenListElement.Set( gCost + hCost, gCost, hCost, mLowestOLNode, neighbour, pathPoint, mOpenListValue ); 
                mOpenListNodes.Add( neighbour.mOpenListElement );
                }
            else
                { // the node has been a member of the open list -
                // The cheaper route replaces its g, parent and path point, and since the F value
                // has been modified we must re-position the element in the heap.
                neighbour.mOpenListElement.mGcost = gCost;
                neighbour.mOpenListElement.mParentOLNode = mLowestOLNode;
                neighbour.mOpenListElement.mPathPoint = pathPoint;
                mOpenListNodes.UpHeapOpenElement( gCost + hCost, neighbour.mOpenListElement ); 
                }
            }
        }
    mWatch_dev.Stop();


    if( !mPathFound ) 
        {
        if( m_DBG_MSG__DEV2) BLAZEDU.MSG( " XX -- ASTAR() : PATH *NOT* FOUND !! : start: " + mCurrentPathObject.mStart 
        + " Finish: " + mCurrentPathObject.mFinish + " : " + mWatch_dev.Elapsed + "\n" );
        }
    else
        {
        if( m_DBG_MSG__DEV1 ) BLAZEDU.MSG( " oooooooo> -- ASTAR() : PATH FOUND ooo Time : " 
                               + mWatch_dev.Elapsed + " : mCurrentAstarCycles: " + mCurrentAstarCycles );
        }

    // 0 means the open list emptied without reaching mFinishSector.
    if( !mPathFound ) return 0;
    
    return 1;
    }

/// Find the leading sector points ( the goalward points achieved by successively skipping 
/// sectors along the direction of the final path ) and build the path point list from the sectorList.
    public void CREATE_CACHED_PATH_POINT_LIST( List<PathSectorV01> sectorList ) 
    {
    // Builds mCurrentPathObject.mPathPointList from the finish toward the start, reading
    // sectorList from index 0 upward. Each round finds a leading point, then tests the segment
    // from the last added point to that leading point against each portal passed. A point is added
    // only where the test returns false, and it becomes the start of the next segment. The list is
    // appended to, so any points already in it stay.
    mWatch_dev.Reset();
    mWatch_dev.Start();
    bool DBG_Local = false;

    if( DBG_Local ) 
        {
        BLAZEDU.MSG( "  >>>> CREATE_PATH_POINT_LIST2() : BEGIN <<--- " );
        BLAZEDU.MSG( "----------------------------------------------------------------------------------------------------------");
        }

    if( sectorList.Count == 0 ) 
        {
        if( m_DBG_MSG__DEV1 ) UnityEngine.Debug.Log(" !!!!!!! CREATE_CACHED_PATH_POINT_LIST() : Portal List Empty" );
        return;
        }

    int sectorListIndex = 0;

    //
    // The finish node passed in to the class gets added straight in to the mPathPointList first.
    //
    mCurrentPathObject.mPathPointList.Add( mCurrentPathObject.mFinish );

    Vector3 pathPoint = Vector3.zero;
    Vector3 lastPathPoint = mCurrentPathObject.mFinish;
    Vector3 pathSegmentPoint = Vector3.zero;

    int DBGX = 0;
    int sectorListIndex2 = sectorListIndex;
    
    do
    {
            // The leading index must stay at or below Count-1 so that sectorList[sectorListIndex +
            // 1] in the loop stays in range.
            PUTIL.GET_LEADING_SECTOR_POINT( sectorList, sectorListIndex, ref sectorListIndex2, ref pathPoint, mCurrentPathObject.mStart );
    
            for(; sectorListIndex < sectorListIndex2; sectorListIndex += 1 ) 
                {
                if( !PUTIL.PATHSEGMENT_INTERSECTS_PORTAL( sectorList[ sectorListIndex ], sectorList[ sectorListIndex+1 ], lastPathPoint, pathPoint, ref pathSegmentPoint ) )
                    {
                    //
                    // Return the legit path to the waypoint.
                    //
                    mCurrentPathObject.mPathPointList.Add( pathSegmentPoint );
                    lastPathPoint = pathSegmentPoint;
                    }
                }

        // Stops the rounds if the leading index ever stops advancing.
        if( DBGX++ > 10000 ) 
            { 
            BLAZEDU.MSG( "-XX- CCPP(): while( sectorListIndex < sectorList.Count ) :: INFINITE LOOP BREAK: " + DBGX ); 
            BLAZEDU.MSG( "   ..> sectorList.Count: " + sectorList.Count + " :: sectorListIndex: "+ sectorListIndex +
                         " :: leadingSectorListIndex: " +sectorListIndex2 );
            break; 
            }
        }
        while( sectorListIndex < sectorList.Count - 1 ); // compensate for final sector index ( missing from sector loop above ) 
     

    mWatch_dev.Stop();
  
    if( m_DBG_MSG__DEV1 ) UnityEngine.Debug.Log( " >>>>> CREATE_CACHED_PATH_POINT_LIST2(): Timer: " + mWatch_dev.Elapsed  
                                                     + "<-- : Points Count: " + ( mCurrentPathObject.mPathPointList.Count )
                                                     + " --[" + UnityEngine.Random.value + "\n" );
    }

    /// <summary>
    /// Walks forward from the portal after sectorListIndex while portals keep the same orientation
    /// and stay within a third of the first portal's width. It stops at the first portal that
    /// breaks either rule, and the start point is then clamped inside that portal, inset by lDX or
    /// lDZ. When nothing stops the walk, the ref leadingPathPoint is mStart while the return value
    /// is Vector3.zero. Requires sectorListIndex + 1 &lt; sectorList.Count.
    /// </summary>
    private Vector3 GET_LEADING_SECTOR_POINT( List<PathSectorV01> sectorList, int sectorListIndex, ref int leadingSectorListIndex, ref Vector3 leadingPathPoint ) 
    {
    Vector3 pMin = Vector3.zero;
    Vector3 pMax = Vector3.zero;

    PUTIL.PORTAL_CHARACTERISTICS( sectorList[ sectorListIndex ], sectorList[ sectorListIndex+1 ], ref pMin, ref pMax );
    
    // 0 == x-normal, 1 == z-normal - a "perpendicular" to the portal surface, regardless of the portal shape !
    int nTypePrev = pMax.x - pMin.x  > float.Epsilon ? 0 : 1; 
    
    int nType = -1;
    
    leadingPathPoint = mCurrentPathObject.mStart;
    
    Vector3 ePMin = Vector3.zero;
    Vector3 ePMax = Vector3.zero;
    
    float lDX = 0;
    float lDZ = 0;

    bool stopFlag = false;
    
    leadingSectorListIndex = sectorListIndex + 1;
    while( leadingSectorListIndex < sectorList.Count - 1 ) 
        {
        PUTIL.PORTAL_CHARACTERISTICS( sectorList[ leadingSectorListIndex ], sectorList[ leadingSectorListIndex+1 ], ref ePMin, ref ePMax );
        
        lDX = 0;
        lDZ = 0;

        if(  ePMax.x - ePMin.x  > float.Epsilon )
            {
            nType = 0;
            // The inset is mBasePortalEdgeOffset, or half the width for narrow portals. With the
            // offset at 4, a width of 10 gives 4 and a width of 3 gives 1.5.
            lDX = ePMax.x - ePMin.x  >= mBasePortalEdgeOffset ? mBasePortalEdgeOffset : (ePMax.x - ePMin.x)/2 ;
            }
        else
            {
            nType = 1;
            lDZ = ePMax.z - ePMin.z  >= mBasePortalEdgeOffset ? mBasePortalEdgeOffset : (ePMax.z - ePMin.z)/2 ;
            }
        
        // if we have a normal change ( indication of a corner portal) , stop.
        if( nType != nTypePrev )
            { 
            stopFlag = true;
            break;
            }
        // else - we're still traveling in a straight line, 
        // check for close proximity "reverse" direction checks,
        // indicating again we've crossed a corner.
        if( nType == 1 )
            {
            // Example: a first portal at z 0..9 gives a third of 3. A later portal at z 0..5 has
            // pMax.z - ePMax.z = 4, which is more than 3, so the walk stops. A portal at z 2..9
            // has a gap of 2, so the walk goes on.
            if( pMax.z - ePMax.z  > ( pMax.z - pMin.z ) / 3  ||  
                ePMin.z - pMin.z  > ( pMax.z - pMin.z ) / 3  ) 
                {
                stopFlag = true;
                break; 
                } 
            }

        if( nType == 0 )
            {
            if( pMax.x - ePMax.x  > ( pMax.x - pMin.x ) / 3  ||  
                ePMin.x - pMin.x  > ( pMax.x - pMin.x ) / 3  ) 
                {
                stopFlag = true;
                break; 
                } 
            }

        leadingSectorListIndex = leadingSectorListIndex + 1;
        }

    if( stopFlag ) 
        {
        leadingPathPoint = mCurrentPathObject.mStart;
        // Only the axis with a non-zero inset is pulled in from the ends; the other axis is
        // clamped to the portal's own min..max. Example: a portal at x 10..20 with lDX 4 moves
        // start x 2 to 14 and start x 30 to 16. A portal at x 10..13 (lDX 1.5) pins any start to
        // 11.5.
        if( leadingPathPoint.x < ePMin.x + lDX ) leadingPathPoint.x = ePMin.x + lDX;
        else if( leadingPathPoint.x > ePMax.x - lDX ) leadingPathPoint.x = ePMax.x - lDX;

        if( leadingPathPoint.z < ePMin.z + lDZ ) leadingPathPoint.z = ePMin.z + lDZ;
        else if( leadingPathPoint.z > ePMax.z - lDZ ) leadingPathPoint.z = ePMax.z - lDZ; 

        return leadingPathPoint;
        }

        
    return Vector3.zero;
    }

/// Find the leading sector points ( the goalward points achieved by successively skipping 
/// sectors along the direction of the final path ) and build the path point list from the sectorList.
/// Bidirectional version.
    public void CREATE_CACHED_PATH_POINT_LIST_BIDIR( List<PathSectorV01> sectorList ) 
    {
    // dir is fixed at -1, so the walk starts at the list's last index, begins the point list with
    // mStart, and moves toward index 0. For sector lists cached by this class, which hold the
    // finish first, that means start to finish. With dir -1 the inner loop runs once per outer
    // pass, and the outer loop repeats while the leading index is above 0.
    mWatch_dev.Reset();
    mWatch_dev.Start();
    bool DBG_Local = false;

    if( DBG_Local ) 
        {
        BLAZEDU.MSG( "  >>>> CREATE_PATH_POINT_LIST2() : BEGIN <<--- " );
        BLAZEDU.MSG( "----------------------------------------------------------------------------------------------------------");
        }

    if( sectorList.Count == 0 ) 
        {
        if( m_DBG_MSG__DEV1 ) UnityEngine.Debug.Log(" !!!!!!! CREATE_CACHED_PATH_POINT_LIST() : Portal List Empty" );
        return;
        }

    int dir = -1; // 1 == finish forward ( end of labyrinth ), -1 == finish backward 
    
    //
    // The first path point passed in to the class gets added straight in to the mPathPointList first.
    //
    int sectorListIndex = 0;
    Vector3 lastPathPoint;
    Vector3 pathPoint = Vector3.zero;
    Vector3 pathSegmentPoint = Vector3.zero;
    if( dir > 0 ) 
        {
        sectorListIndex = 0;
        lastPathPoint = mCurrentPathObject.mFinish;
        mCurrentPathObject.mPathPointList.Add( mCurrentPathObject.mFinish );
        }
    else // dir < 0 
        {
        sectorListIndex = sectorList.Count-1;
        lastPathPoint = mCurrentPathObject.mStart;
        mCurrentPathObject.mPathPointList.Add( mCurrentPathObject.mStart );
        }

    int leadingSectorListIndex = sectorListIndex;
    
    int DBGX = 0;    
    bool loopBreak = false;
    
    do
        {
        do 
            {
            // GET_LEADING_SECTOR_POINT_BIDIR reads the last point in mPathPointList, so an
            // endpoint has to be added before the first call.
            GET_LEADING_SECTOR_POINT_BIDIR( sectorList, sectorListIndex, ref leadingSectorListIndex, ref pathPoint, dir );

            while( sectorListIndex != leadingSectorListIndex  ) 
                {
                if( !PUTIL.PATHSEGMENT_INTERSECTS_PORTAL( sectorList[ sectorListIndex ], sectorList[ sectorListIndex+dir ], lastPathPoint, pathPoint, ref pathSegmentPoint ) )
                    {
                    //
                    // Return the legit path to the waypoint.
                    //
                    mCurrentPathObject.mPathPointList.Add( pathSegmentPoint );
                    lastPathPoint = pathSegmentPoint;
                    }
                
                // Stepping by dir until the index equals the leading index requires the leading
                // index to lie in the dir direction.
                sectorListIndex = sectorListIndex + dir ; // advance the points

                }

            if( DBGX++ > 10000 ) 
                { 
                BLAZEDU.MSG( "-XX- CCPP(): while( sectorListIndex < sectorList.Count ) :: INFINITE LOOP BREAK: " + DBGX ); 
                BLAZEDU.MSG( "   ..> sectorList.Count: " + sectorList.Count + " :: sectorListIndex: "+ sectorListIndex +
                             " :: leadingSectorListIndex: " +leadingSectorListIndex );
                loopBreak = true;
                break; 
                }
            }
            while( dir > 0 && leadingSectorListIndex < sectorList.Count - 1 );
        }
        while( !loopBreak && dir < 0 && leadingSectorListIndex > 0 );  

    // Only requests without a transform get the far endpoint appended.
    if( mCurrentPathObject.mTransform == null ) 
        {
        if( dir > 0 ) 
            mCurrentPathObject.mPathPointList.Add( mCurrentPathObject.mStart );
         else
            mCurrentPathObject.mPathPointList.Add( mCurrentPathObject.mFinish );
        }

    mWatch_dev.Stop();
  
    if( m_DBG_MSG__DEV1 ) BLAZEDU.MSG( " >>>>> CREATE_CACHED_PATH_POINT_LIST_BIDIR(): Timer: " + mWatch_dev.Elapsed  
                        + "<-- : Points Count: " + ( mCurrentPathObject.mPathPointList.Count ) );
                                     
    }

    /// <summary>
    /// Walks from sectorListIndex in the given direction using the same stop rules as
    /// GET_LEADING_SECTOR_POINT, but measures the reverse test against the last point in
    /// mPathPointList. When the walk reaches the list end, the far endpoint is returned unchanged.
    /// Otherwise the chosen value is moved onto the portal leading into the leading sector. y is
    /// left as chosen.
    /// </summary>
    private Vector3 GET_LEADING_SECTOR_POINT_BIDIR( List<PathSectorV01> sectorList, int sectorListIndex, ref int leadingSectorListIndex, ref Vector3 leadingPathPoint, int direction ) 
    {
    Vector3 pMin = Vector3.zero;
    Vector3 pMax = Vector3.zero;

    PUTIL.PORTAL_CHARACTERISTICS( sectorList[ sectorListIndex ], sectorList[ sectorListIndex+direction ], ref pMin, ref pMax );
    
    // 0 == x-normal, 1 == z-normal - a "perpendicular" to the portal surface, regardless of the portal shape !
    int nTypePrev = pMax.x - pMin.x  > float.Epsilon ? 0 : 1; 
    
    int nType = 1;
   
    leadingPathPoint = direction > 0 ? mCurrentPathObject.mStart : mCurrentPathObject.mFinish;
    
    Vector3 ePMin = Vector3.zero;
    Vector3 ePMax = Vector3.zero;
    
    float lDX = 0;
    float lDZ = 0;

    bool stopFlag = false;
    
    leadingSectorListIndex = sectorListIndex + direction;
    while( ( direction > 0 && leadingSectorListIndex < sectorList.Count-1 ) || ( direction < 0 && leadingSectorListIndex > 0 )  ) 
        {
        PUTIL.PORTAL_CHARACTERISTICS( sectorList[ leadingSectorListIndex ], sectorList[ leadingSectorListIndex+direction ], ref ePMin, ref ePMax );
        
        lDX = 0;
        lDZ = 0;

        if(  ePMax.x - ePMin.x  > float.Epsilon )
            {
            nType = 0;
            lDX = ePMax.x - ePMin.x  >= mBasePortalEdgeOffset ? mBasePortalEdgeOffset : (ePMax.x - ePMin.x)/2 ;
            }
        else
            {
            nType = 1;
            lDZ = ePMax.z - ePMin.z  >= mBasePortalEdgeOffset ? mBasePortalEdgeOffset : (ePMax.z - ePMin.z)/2 ;
            }
        
        // if we have a normal change ( indication of a corner portal) , stop and return the 
        // 'portal mid-point' of the first portal in the potential leading chain.
        if( nType != nTypePrev )
            { 
            leadingPathPoint = ( ePMin + ePMax ) / 2;

            stopFlag = true;
            break;
            }
        else
            {
            if( nType == 1 )
                {
                // Example: a first portal at z 0..9 gives a margin of 3. With the current portal
                // at z 10..20, a last path point at z 24 (above 23) makes ePMax the starting
                // value, which the code below moves onto the portal into the leading sector.
                if( mCurrentPathObject.mPathPointList[mCurrentPathObject.mPathPointList.Count-1].z > ePMax.z + ( pMax.z - pMin.z ) / 3 )
                    {
                    stopFlag = true;
                    leadingPathPoint = ePMax;
                    break; 
                    } 
                if( mCurrentPathObject.mPathPointList[mCurrentPathObject.mPathPointList.Count-1].z < ePMin.z - ( pMax.z - pMin.z ) / 3 )
                    {
                    stopFlag = true;
                    leadingPathPoint = ePMin;
                    break; 
                    }
                }
            else
                {
                if( mCurrentPathObject.mPathPointList[mCurrentPathObject.mPathPointList.Count-1].x > ePMax.x + ( pMax.x - pMin.x ) / 3 )
                    {
                    stopFlag = true;
                    leadingPathPoint = ePMax;
                    break; 
                    } 
                if( mCurrentPathObject.mPathPointList[mCurrentPathObject.mPathPointList.Count-1].x < ePMin.x - ( pMax.x - pMin.x ) / 3 )
                    {
                    stopFlag = true;
                    leadingPathPoint = ePMin;
                    break; 
                    }
                }
            }

        leadingSectorListIndex = leadingSectorListIndex + direction;
        }
    
    if( !stopFlag ) return leadingPathPoint;
    
    // Use the portal leading in to the leading sector.
    PUTIL.PORTAL_CHARACTERISTICS( sectorList[ leadingSectorListIndex + direction*-1 ], sectorList[ leadingSectorListIndex ], ref ePMin, ref ePMax );

    lDX = 0;
    lDZ = 0;
    
    // Choose best In/Out point of the leading edge.
    if(  ePMax.x - ePMin.x  > float.Epsilon )
        {
        // For a portal with x extent, the point is placed on its z line and x is inset from both
        // ends. The z branch mirrors this.
        leadingPathPoint.z = ePMin.z;
        lDX = ePMax.x - ePMin.x  >= mBasePortalEdgeOffset ? mBasePortalEdgeOffset : (ePMax.x - ePMin.x)/2 ;

        // amend x pos if neccessary
        if( leadingPathPoint.x < ( ePMin.x + lDX ) ) leadingPathPoint.x = ePMin.x + lDX;
        else if( leadingPathPoint.x > ( ePMax.x - lDX ) ) leadingPathPoint.x = ePMax.x - lDX;
        } 
    else
        {
        leadingPathPoint.x = ePMin.x;
        lDZ = ePMax.z - ePMin.z  >= mBasePortalEdgeOffset ? mBasePortalEdgeOffset : (ePMax.z - ePMin.z)/2 ;

            // amend z pos if neccessary
        if( leadingPathPoint.z < ( ePMin.z + lDZ ) ) leadingPathPoint.z = ePMin.z + lDZ;
        else if( leadingPathPoint.z > ( ePMax.z - lDZ ) ) leadingPathPoint.z = ePMax.z - lDZ; 
        }

    return leadingPathPoint;
    }

/// Find the leading sector points ( the goalward points achieved by successively skipping 
/// sectors along the direction of the final path ) and fill the passed pathPointList from the sectorList.
/// Bidirectional version.
    public void SECTOR_LIST_PATH_POINTS( List<PathSectorV01> sectorList, List<Vector3> pathPointList, 
                                           PathSectorV01 finishSector,
                                           Vector3 startPoint, Vector3 finishPoint ) 
    {
    // Works like the BIDIR builder but writes to the passed list, and lets
    // PATH_SECTOR_LIST_INDEXES choose dir and the first index from where finishSector sits.
    // Returns without adding anything when sectorList is empty or pathPointList is null.
    mWatch_dev.Reset();
    mWatch_dev.Start();
    bool DBG_Local = false;

    if( DBG_Local ) 
        {
        BLAZEDU.MSG( "  >>>> CREATE_PATH_POINT_LIST2() : BEGIN <<--- " );
        BLAZEDU.MSG( "----------------------------------------------------------------------------------------------------------");
        }

    if( sectorList.Count == 0 ) 
        {
        if( m_DBG_MSG__DEV1 ) UnityEngine.Debug.Log(" !!!!!!! CREATE_CACHED_PATH_POINT_LIST() : Portal List Empty" );
        return;
        }
        
    if( pathPointList == null ) 
        {
        if( m_DBG_MSG__DEV1 ) UnityEngine.Debug.Log(" !!!!!!! CREATE_CACHED_PATH_POINT_LIST() : pathPointList == null" );
        return;
        }
    
    // 1 == finish forward ( end of labyrinth ), -1 == finish backward
    int dir = -1; 
    int finishSectorIndex = -1;
    int pathPointDestinationSectorIndex = -1;
    PUTIL.PATH_SECTOR_LIST_INDEXES( sectorList, finishSector, 
                                     ref dir, ref finishSectorIndex, ref pathPointDestinationSectorIndex );
    
    //
    // The first path point gets added straight in to the pathPointList.
    //
    Vector3 pathPoint;
    Vector3 sp = Vector3.zero;
    Vector3 pathSegmentPoint = Vector3.zero;
    if( dir > 0 ) 
        {
        pathPoint = finishPoint;
        pathPointList.Add( finishPoint );
        }
    else // dir < 0 
        {
        pathPoint = startPoint;
        pathPointList.Add( startPoint );
        }

    int leadingSectorListIndex = finishSectorIndex;

    int DBGX = 0;    
    bool loopBreak = false;
    
    do
        {
        do 
            {
            // SECTOR_LIST_LEADING_POINT returns the incoming value when no corner is found, so sp
            // is reset to the far endpoint each round. Without the reset, the previous leading
            // point would become the target.
            sp = dir > 0 ? startPoint : finishPoint;
            SECTOR_LIST_LEADING_POINT( sectorList, pathPointList, finishSectorIndex, ref leadingSectorListIndex, ref sp, dir );
            
            while( finishSectorIndex != leadingSectorListIndex  ) 
                {
                if( !PUTIL.PATHSEGMENT_INTERSECTS_PORTAL( sectorList[ finishSectorIndex ], sectorList[ finishSectorIndex + dir ], pathPoint, sp, ref pathSegmentPoint ) )
                    {
                    //
                    // Return the legit path to the waypoint.
                    //
                    pathPointList.Add( pathSegmentPoint );
                    pathPoint = pathSegmentPoint;
                    }
                
                finishSectorIndex = finishSectorIndex + dir ; // advance the points

                }
        
            if( DBGX++ > 10000 ) 
                { 
                BLAZEDU.MSG( "-XX- CCPP(): while( sectorListIndex < sectorList.Count ) :: INFINITE LOOP BREAK: " + DBGX ); 
                BLAZEDU.MSG( "   ..> sectorList.Count: " + sectorList.Count + " :: sectorListIndex: "+ finishSectorIndex +
                             " :: leadingSectorListIndex: " +leadingSectorListIndex );
                loopBreak = true;
                break; 
                }
            }
            while( dir > 0 && leadingSectorListIndex < sectorList.Count - 1 );
        }
        while( !loopBreak && dir < 0 && leadingSectorListIndex > 0 );  


    if( pathPointList != null ) 
        {
        if( dir > 0 ) 
            pathPointList.Add( startPoint );
         else
            pathPointList.Add( finishPoint );
        }

    mWatch_dev.Stop();
  
    if( m_DBG_MSG__DEV1 ) BLAZEDU.MSG( " >>>>> CREATE_CACHED_PATH_POINT_LIST_BIDIR(): Timer: " + mWatch_dev.Elapsed  
                        + "<-- : Points Count: " + ( pathPointList.Count ) );
                                     
    }

    /// <summary>
    /// Same rules as GET_LEADING_SECTOR_POINT_BIDIR, reading the last point of the passed list, so
    /// pathPointList must not be empty.
    /// </summary>
    private Vector3 SECTOR_LIST_LEADING_POINT( List<PathSectorV01> sectorList, List<Vector3> pathPointList, int sectorListIndex, ref int leadingSectorListIndex, 
                                         ref Vector3 leadingPathPoint, int direction ) 
    {
    Vector3 pMin = Vector3.zero;
    Vector3 pMax = Vector3.zero;

    PUTIL.PORTAL_CHARACTERISTICS( sectorList[ sectorListIndex ], sectorList[ sectorListIndex+direction ], ref pMin, ref pMax );
    
    // 0 == x-normal, 1 == z-normal - a "perpendicular" to the portal surface, regardless of the portal shape !
    int nTypePrev = pMax.x - pMin.x  > float.Epsilon ? 0 : 1; 
    
    int nType = 1;
    
    Vector3 ePMin = Vector3.zero;
    Vector3 ePMax = Vector3.zero;
    
    float lDX = 0;
    float lDZ = 0;

    bool stopFlag = false;
    
    leadingSectorListIndex = sectorListIndex + direction;
    while( ( direction > 0 && leadingSectorListIndex < sectorList.Count-1 ) || ( direction < 0 && leadingSectorListIndex > 0 )  ) 
        {
        PUTIL.PORTAL_CHARACTERISTICS( sectorList[ leadingSectorListIndex ], sectorList[ leadingSectorListIndex+direction ], ref ePMin, ref ePMax );
        
        lDX = 0;
        lDZ = 0;

        if(  ePMax.x - ePMin.x  > float.Epsilon )
            {
            nType = 0;
            lDX = ePMax.x - ePMin.x  >= mBasePortalEdgeOffset ? mBasePortalEdgeOffset : (ePMax.x - ePMin.x)/2 ;
            }
        else
            {
            nType = 1;
            lDZ = ePMax.z - ePMin.z  >= mBasePortalEdgeOffset ? mBasePortalEdgeOffset : (ePMax.z - ePMin.z)/2 ;
            }
        
        // if we have a normal change ( indication of a corner portal) , stop and return the 
        // 'portal mid-point' of the first portal in the potential leading chain.
        if( nType != nTypePrev )
            { 
            leadingPathPoint = ( ePMin + ePMax ) / 2;

            stopFlag = true;
            break;
            }
        else
            {
            if( nType == 1 )
                {
				if( pathPointList[pathPointList.Count-1].z > ePMax.z + ( pMax.z - pMin.z ) / 3 )
                    {
                    stopFlag = true;
                    leadingPathPoint = ePMax;
                    break; 
                    } 
				if( pathPointList[pathPointList.Count-1].z < ePMin.z - ( pMax.z - pMin.z ) / 3 )
                    {
                    stopFlag = true;
                    leadingPathPoint = ePMin;
                    break; 
                    }
                }
            else
                {
				if( pathPointList[pathPointList.Count-1].x > ePMax.x + ( pMax.x - pMin.x ) / 3 )
                    {
                    stopFlag = true;
                    leadingPathPoint = ePMax;
                    break; 
                    } 
				if( pathPointList[pathPointList.Count-1].x < ePMin.x - ( pMax.x - pMin.x ) / 3 )
                    {
                    stopFlag = true;
                    leadingPathPoint = ePMin;
                    break; 
                    }
                }
            }

        leadingSectorListIndex = leadingSectorListIndex + direction;
        }
    
    if( !stopFlag ) return leadingPathPoint;
    
    // Use the portal leading in to the leading sector.
    PUTIL.PORTAL_CHARACTERISTICS( sectorList[ leadingSectorListIndex + direction*-1 ], sectorList[ leadingSectorListIndex ], ref ePMin, ref ePMax );

    lDX = 0;
    lDZ = 0;
    
    // Choose best In/Out point of the leading edge.
    if(  ePMax.x - ePMin.x  > float.Epsilon )
        {
        leadingPathPoint.z = ePMin.z;
        lDX = ePMax.x - ePMin.x  >= mBasePortalEdgeOffset ? mBasePortalEdgeOffset : (ePMax.x - ePMin.x)/2 ;

        // amend x pos if neccessary
        if( leadingPathPoint.x < ( ePMin.x + lDX ) ) leadingPathPoint.x = ePMin.x + lDX;
        else if( leadingPathPoint.x > ( ePMax.x - lDX ) ) leadingPathPoint.x = ePMax.x - lDX;
        } 
    else
        {
        leadingPathPoint.x = ePMin.x;
        lDZ = ePMax.z - ePMin.z  >= mBasePortalEdgeOffset ? mBasePortalEdgeOffset : (ePMax.z - ePMin.z)/2 ;

            // amend z pos if neccessary
        if( leadingPathPoint.z < ( ePMin.z + lDZ ) ) leadingPathPoint.z = ePMin.z + lDZ;
        else if( leadingPathPoint.z > ( ePMax.z - lDZ ) ) leadingPathPoint.z = ePMax.z - lDZ; 
        }

    return leadingPathPoint;
    }

/// Caches the found path and builds the path point list by finding the leading node points
/// ( the goalward nodes achieved by successively skipping nodes along the direction of the final path ),
/// starting from the lowest open list node.
    public void CACHE_PATH_AND_CREATE_PATH_POINT_LIST( openListElementV01 lowestOLNode ) 
    {
    // Walks the found chain once. It builds the point list with the finish first and fills the new
    // cached path with each node's sector. The start sector is appended after the loop because the
    // loop stops on reaching mStartOLNode. If the pair was already cached, mNewCachedPath is null
    // and only points are built.
    mWatch_dev.Reset();
    mWatch_dev.Start();
    bool DBG_LOCAL = false;

    if( DBG_LOCAL ) 
        {
        UnityEngine.Debug.Log( "  >>>> CREATE_PATH_POINT_LIST2() : BEGIN <<---  --["+UnityEngine.Random.value+"\n" );
        UnityEngine.Debug.Log( "---------------------------------------------------------------------------------------------------------- --["+UnityEngine.Random.value+"\n");
        }

    if( mCurrentPathObject.mPathPointList == null ) 
        {
        if( m_DBG_MSG__DEV1)BLAZEDU.MSG(" !! xx CREATE_PATH_POINT_LIST() : Called without a 'Path Point List' being Passed");
        return;
        }

    if( !mPathFound ) 
        {
        if( m_DBG_MSG__DEV1 ) BLAZEDU.MSG(" !! xx CREATE_PATH_POINT_LIST() : Called when A* failed to find a Path");
        return;
        }

    // Create a new Cached Path.
    CREATE_PATH_CACHE();

    if( mNewCachedPath == null && m_DBG_MSG__DEV2 ) UnityEngine.Debug.Log(" Warning: CREATE_PATH_POINT_LIST() : Cached Path Member Object == null --["+UnityEngine.Random.value+"\n" );

    //
    // The finish node passed in to the class gets added straight in to the mPathPointList first.
    //
    mCurrentPathObject.mPathPointList.Add( mCurrentPathObject.mFinish );


    Vector3 pathPoint = Vector3.zero; // leading path point if we find one, the start point otherwise

    Vector3 lastPathPoint = mCurrentPathObject.mFinish; // the last point added to the pathpointlist
    Vector3 pathSegmentPoint = Vector3.zero;

    int DBGX = 0;
    openListElementV01 currentOLNode = lowestOLNode;
    openListElementV01 leadingOLNode = currentOLNode;
    do
        {
        // leadingOLNode is always an ancestor of currentOLNode along parent links, which lets the
        // inner loop reach it by parent steps.
        GET_LEADING_NODE_POINT( currentOLNode, ref leadingOLNode, ref pathPoint );

        while( currentOLNode != leadingOLNode ) 
            {
            if( mNewCachedPath != null ) 
                {
                mNewCachedPath.mPathSectorList.Add( currentOLNode.mNextSector );
                }

            if( !PUTIL.PATHSEGMENT_INTERSECTS_PORTAL( currentOLNode.mNextSector, currentOLNode.mParentOLNode.mNextSector, 
                                                     lastPathPoint, pathPoint, ref pathSegmentPoint ) )
                {
                //
                // Return the legit path to the waypoint.
                //
                mCurrentPathObject.mPathPointList.Add( pathSegmentPoint );
                lastPathPoint = pathSegmentPoint;
                }

            currentOLNode = currentOLNode.mParentOLNode;
            }

        if( DBGX++ > 10000 ) 
            { 
            BLAZEDU.MSG( "-XX- CPP(): while( currentOLNode != null ) :: DEBUG INFINITE LOOP BREAK: " + DBGX ); 
            break; 
            }
        }
    while( currentOLNode != mStartOLNode );

    if( mNewCachedPath != null ) mNewCachedPath.mPathSectorList.Add( mStartSector ); // add starting sector

    // The dictionary keeps its own reference. Clearing this one stops later code in this class
    // from appending to an entry that is already cached.
    mNewCachedPath = null; // so the next call can create a new cached path.

    // A request with a transform gets no start point appended. One without a transform ends its
    // list at mStart.
    if( mCurrentPathObject.mTransform == null ) 
        {
        mCurrentPathObject.mPathPointList.Add( mCurrentPathObject.mStart );
        }

    mWatch_dev.Stop();
  
    if( m_DBG_MSG__DEV1 ) BLAZEDU.MSG( " >>>>> CREATE_PATH_POINT_LIST2(): Timer: " + mWatch_dev.Elapsed  
                        + "<-- : Points Count: " + ( mCurrentPathObject.mPathPointList.Count ) );
                                     
    }

/// Find the leading node ( the goalward node achieved by successively skipping 
/// nodes along the direction of the final path ) starting from the passed node.
// leadingPathPoint is the leading path point, or the path start if none can be found. 
    private Vector3 GET_LEADING_NODE_POINT( openListElementV01 currentOLNode, 
                                        ref openListElementV01 leadingOLNode, ref Vector3 leadingPathPoint ) 
    {
    // Walks parent links from currentOLNode's parent toward mStartOLNode using the same stop rules
    // as the sector-list versions. currentOLNode must not be mStartOLNode, since its parent's
    // sector is read. When nothing stops the walk, leadingOLNode ends at mStartOLNode and mStart
    // is returned, so the caller covers all remaining nodes in one round.
    Vector3 pMin = Vector3.zero;
    Vector3 pMax = Vector3.zero;

    PUTIL.PORTAL_CHARACTERISTICS( currentOLNode.mNextSector, currentOLNode.mParentOLNode.mNextSector, ref pMin, ref pMax );
    
    // 0 == x-normal, 1 == z-normal - a "perpendicular" to the portal surface, regardless of the portal shape !
    int nTypePrev = pMax.x - pMin.x  > float.Epsilon ? 0 : 1; 
    
    int nType = -1;
    
    leadingPathPoint = mCurrentPathObject.mStart;
    
    Vector3 ePMin = Vector3.zero;
    Vector3 ePMax = Vector3.zero;
    
    float lDX = 0;
    float lDZ = 0;

    bool stopFlag = false;
    
        // Skip the first node in our overall sector path as we've just checked that one above explicitly.
        leadingOLNode = currentOLNode.mParentOLNode;

        openListElementV01 nthLeadingOLNode = currentOLNode; // trails leadingOLNode by one node, starting from the node the walk begins at

        int DBGX = 0;
        while( leadingOLNode != mStartOLNode ) 
            {
            DBGX++;
            PUTIL.PORTAL_CHARACTERISTICS( leadingOLNode.mNextSector, leadingOLNode.mParentOLNode.mNextSector, ref ePMin, ref ePMax );
            
            lDX = 0;
            lDZ = 0;

            // if the portal is wider in the x axis then get an in/out x amend position which
            // will be a little off the portal sides.
            if(  ePMax.x - ePMin.x  > float.Epsilon )
                {
                nType = 0;
                lDX = ePMax.x - ePMin.x  >= mBasePortalEdgeOffset ? mBasePortalEdgeOffset : (ePMax.x - ePMin.x)/2 ;
                }
            else
                {
                nType = 1;
                lDZ = ePMax.z - ePMin.z  >= mBasePortalEdgeOffset ? mBasePortalEdgeOffset : (ePMax.z - ePMin.z)/2 ;
                }
            
            // if we have a normal change ( indication of a corner portal) , stop and return the 
            // 'portal mid-point' of the first portal in the potential leading chain.
            if( nType != nTypePrev )
                { 
                leadingPathPoint = ( ePMin + ePMax ) / 2;

                stopFlag = true;
                break;
                }
                
                
            // else - we're still traveling in a straight line, 
            // check for close proximity "reverse" direction checks,
            // indicating again we've crossed a corner and should 
            // choose the safest path ( "leading portal line" ).
            if( nType == 1 )
                {
                if( mCurrentPathObject.mPathPointList[mCurrentPathObject.mPathPointList.Count-1].z > ePMax.z + ( pMax.z - pMin.z ) / 3 )
                    {
                    stopFlag = true;
                    leadingPathPoint = ePMax;
                    break; 
                    } 
                if( mCurrentPathObject.mPathPointList[mCurrentPathObject.mPathPointList.Count-1].z < ePMin.z - ( pMax.z - pMin.z ) / 3 )
                    {
                    stopFlag = true;
                    leadingPathPoint = ePMin;
                    break; 
                    }
                }
            else
                {
                if( mCurrentPathObject.mPathPointList[mCurrentPathObject.mPathPointList.Count-1].x > ePMax.x + ( pMax.x - pMin.x ) / 3 )
                    {
                    stopFlag = true;
                    leadingPathPoint = ePMax;
                    break; 
                    } 
                if( mCurrentPathObject.mPathPointList[mCurrentPathObject.mPathPointList.Count-1].x < ePMin.x - ( pMax.x - pMin.x ) / 3 )
                    {
                    stopFlag = true;
                    leadingPathPoint = ePMin;
                    break; 
                    }
                }

            // nthLeadingOLNode trails leadingOLNode by one node, so after a break the pair names
            // the portal into the leading node's sector.
            nthLeadingOLNode = leadingOLNode;
            leadingOLNode = leadingOLNode.mParentOLNode;
            }

        if( !stopFlag ) 
            {
            return mCurrentPathObject.mStart;
            }
            
        
        
        PUTIL.PORTAL_CHARACTERISTICS( nthLeadingOLNode.mNextSector, leadingOLNode.mNextSector, ref ePMin, ref ePMax );
        lDX = 0;
        lDZ = 0;
        
        // Choose best In/Out point of the leading edge.
        if(  ePMax.x - ePMin.x  > float.Epsilon )
            {
            leadingPathPoint.z = ePMin.z;
            lDX = ePMax.x - ePMin.x  >= mBasePortalEdgeOffset ? mBasePortalEdgeOffset : (ePMax.x - ePMin.x)/2 ;

            // amend x pos if neccessary
            if( leadingPathPoint.x < ( ePMin.x + lDX ) ) leadingPathPoint.x = ePMin.x + lDX;
            else if( leadingPathPoint.x > ( ePMax.x - lDX ) ) leadingPathPoint.x = ePMax.x - lDX;
            } 
        else
            {
            leadingPathPoint.x = ePMin.x;
            lDZ = ePMax.z - ePMin.z  >= mBasePortalEdgeOffset ? mBasePortalEdgeOffset : (ePMax.z - ePMin.z)/2 ;

             // amend z pos if neccessary
            if( leadingPathPoint.z < ( ePMin.z + lDZ ) ) leadingPathPoint.z = ePMin.z + lDZ;
            else if( leadingPathPoint.z > ( ePMax.z - lDZ ) ) leadingPathPoint.z = ePMax.z - lDZ; 
            }

        // Height is set from the first portal's top minus twice the edge offset. With
        // mBasePortalEdgeOffset at 4, that is pMax.y - 8.
        leadingPathPoint.y = pMax.y + mBasePortalEdgeOffset * -2;
    
    return leadingPathPoint;
    }


/// <summary>
/// Sets up the first path request of the queue for A* processing.
///
/// We will map the finish point to a position inside the nearest sector, using
/// GET_OCTREE_SECTOR_OR_NEAREST, when it is not inside a sector.
/// Returns false when there is nothing ( more ) to pathfind for this request.
/// </summary>
    public bool PATHFIND_SETUP( ) 
    {

    //  --------------------------------------
    //  : Perform checks and start the a star
    //  :
    
    if( m_DBG_MSG__DEV1 ) BLAZEDU.MSG( "----------------------------------------------------------------------------------PATHFIND_SETUP()------------------ : " );
    
    //
    // Grab the first PathFindObject on the Queue.
    //
    if( mCurrentPathObject != null ) return true;

    
    // The early return above resumes an unfinished search. While mCurrentPathObject is set, its
    // open list and cycle count are left untouched.
    if( path_ManagerV01.mPathFindObjectList.Count > 0 ) 
        {
        mCurrentPathObject = path_ManagerV01.mPathFindObjectList[0];
        } else 
            {
            if( m_DBG_MSG__DEV3 ) BLAZEDU.MSG("FINDPATH ERROR: FindPath() has been called, yet the 'mPathFindObjectList' is empty, this is probably because 'mPathFinding' was not set to 'false' after the last object was processed ( thus FindPath() was called in frameStarted() ).");
            return false;
            }

    //
    // Check if we are setting up a path for a gameobject.
    //
    if( mCurrentPathObject.mTransform != null ) 
        {
        // Set the requesting message indicator that this path is game object owned one.
        mGameObjectRequester = true;

        // Set the start point with the gameobject's position as the actor may have moved away a bit since the request was added.
        mCurrentPathObject.mStart = mCurrentPathObject.mTransform.position;
        }
    else
        {
        // Set the requesting message indicator that this path is 'nongameobject' owned path.
        mGameObjectRequester = false;
        }

    //
    // Check if start and finish are the same point.
    //
    while( ( mCurrentPathObject.mStart - mCurrentPathObject.mFinish ).sqrMagnitude < 0.0001f ) 
        {
        // The requester wants a path to the same point, 
        // thus there is no need to process this path.
        PATHFIND_QUEUE_POP(0);
        // A sqrMagnitude below 0.0001 means the points are closer than 0.01 units. Such requests
        // are popped, and the loop takes the next head until one differs or the queue empties.
        if( m_DBG_MSG__DEV3 ) BLAZEDU.MSG("FINDPATH WARNING: Start and Finish point are the same." );
        if( path_ManagerV01.mPathFindObjectList.Count == 0 ) 
            {
            return false; // we have no paths waiting to be processed, exit function 
            }
        else // mPathFindObjectList.Count is not zero, so grab another path to setup processing on below when we exit loop
            {
            mCurrentPathObject = path_ManagerV01.mPathFindObjectList[0];
            // Set up as the first one was: a game object's request starts where the object is now.
            mGameObjectRequester = mCurrentPathObject.mTransform != null;
            if( mGameObjectRequester ) mCurrentPathObject.mStart = mCurrentPathObject.mTransform.position;
            }
        }

    //
    // Mark the start sector, is it null ? 
    //
    PUTIL.GET_OCTREE_SECTOR( mCurrentPathObject.mStart, ref mStartSector );
    // A start outside every sector ends the request.
    if( mStartSector == null ) 
        {
        if( m_DBG_MSG__DEV2 ) BLAZEDU.MSG( "    !! xx PATHFIND_SETUP() : Could not get START Sector - mCurrentPathObject.mStart:" + mCurrentPathObject.mStart );

        // Discard the current path and exit setup.
        PATHFIND_QUEUE_POP(0);
        return false; 
        }

    //
    // Mark the finish sector, and if the finish point isn't inside a sector, map it
    // inside the nearest sector.
    //
    if( !PUTIL.GET_OCTREE_SECTOR_OR_NEAREST( mCurrentPathObject.mFinish, ref mFinishSector ) &&
         mFinishSector != null ) 
        {        
        // The finish is pulled inside the nearest sector only when it lies outside all sectors and
        // a nearest one was found. The request's mFinish is overwritten.
        mCurrentPathObject.mFinish = PUTIL.MAP_POINT_TO_SECTOR( mCurrentPathObject.mFinish, mFinishSector, 1 );
        if( m_DBG_MSG__DEV2 ) BLAZEDU.MSG( "      ! oo PATHFIND_SETUP() : Mapping Target Position inside target Sector - mCurrentPathObject.mFinish:"+mCurrentPathObject.mFinish  );
       }    

    if( mFinishSector == null ) 
        {
        if( m_DBG_MSG__DEV2) BLAZEDU.MSG( "    !! xx PATHFIND_SETUP() : Could not get TARGET Sector - mCurrentPathObject.mFinish:"+mCurrentPathObject.mFinish  );

        PATHFIND_QUEUE_POP(0);
        return false; 
        }


    mCurrentPathObject.mStartSector = mStartSector;
    mCurrentPathObject.mFinishSector = mFinishSector;

    // set member values for quick mapping of start end sector id's when getting a path for an immediate-system npc request.
    path_ManagerV01.mStartSector = mStartSector;
    path_ManagerV01.mFinishSector = mFinishSector;

    if( m_DBG_MSG__DEV1) BLAZEDU.MSG( ">> START: SECTOR["+mStartSector.mIndex+"]: Pt:"+mCurrentPathObject.mStart+" - FINISH: SECTOR["+mFinishSector.mIndex+"]: Pt:"+mCurrentPathObject.mFinish );

    // 
    // Sectors in different connected groups can't reach each other.
    //
    if( mStartSector.mConnectedGroupID != 0 &&
        mFinishSector.mConnectedGroupID != 0 &&
        mStartSector.mConnectedGroupID != mFinishSector.mConnectedGroupID )
        {
        // A group ID of 0 on either side skips this test, so sectors the fill never reached are
        // still searched.
        if( m_DBG_MSG__DEV2) BLAZEDU.MSG(" ## Sectors belong to Different Connected Groups");
        PATHFIND_QUEUE_POP(0);
        return false; 
        }


    // When both ends are in the same sector, the finish point alone is the path and no search is
    // run.
    if( mStartSector == mFinishSector ) 
        {
        if( m_DBG_MSG__DEV2) BLAZEDU.MSG("SETUP_PATH( ) : Start & Finish Sectors are the Same.");
        // Add the finishpoint as the path point list.
        if( mCurrentPathObject.mPathPointList != null ) mCurrentPathObject.mPathPointList.Add( mCurrentPathObject.mFinish );

        PATHFIND_QUEUE_POP(3);
        return false; 
        }
    else
        {
        // Look up a cached path for the start and finish sectors.
        CachedPathV01 cP;
        // A cached sector path for the same pair skips A*. The request is completed from the cache
        // and popped.
        if( path_ManagerV01.mCachedPaths.TryGetValue(
            PUTIL.CACHED_PATH_KEY( mCurrentPathObject.mStartSector.mRegion.mIndex, 
                                           mCurrentPathObject.mStartSector.mIndex, 
                                           mCurrentPathObject.mFinishSector.mRegion.mIndex, 
                                           mCurrentPathObject.mFinishSector.mIndex  ), out cP ) )
            {
            // The sector path has already been established for this set of sectors via a previous pathfind
            // request, so use it.
            int pathPointDestinationSectorIndex = -1; 
            int finishSectorIndex = -1;
            int dir = -1;
            PUTIL.PATH_SECTOR_LIST_INDEXES( cP.mPathSectorList, mCurrentPathObject.mFinishSector, 
                                             ref pathPointDestinationSectorIndex, ref finishSectorIndex, ref dir );
            
            // Create the path point list from the cached sector path.
            if( mCurrentPathObject.mPathPointList != null ) 
                {
                PUTIL.SECTOR_PATH_SEGMENT_POINTS( cP.mPathSectorList, pathPointDestinationSectorIndex, finishSectorIndex, mCurrentPathObject.mStart, mCurrentPathObject.mFinish, mCurrentPathObject.mPathPointList );
                // The segment points stop at the last portal; the path ends at the finish point.
                mCurrentPathObject.mPathPointList.Add( mCurrentPathObject.mFinish );
                }

            mCurrentPathObject.mCachedPath = cP;

            // Remove this object from our processing queue.
            PATHFIND_QUEUE_POP(3);
            return false; // Don't do any more processing on this path.
            }
        // Reset the open list prior to getting a new path.
        RESET_OPENLIST();
    
        // Add the starting point to openList
        mStartOLNode.Initialise(  mStartSector  , mCurrentPathObject.mStart);     
        // The start element is seeded after the reset, so it carries the new values, and ASTAR
        // begins from it.
        mOpenListNodes.Add( mStartOLNode );

        // The cycle budget restarts for each new request.
        mCurrentAstarCycles = 0;

        if( m_DBG_MSG__DEV1) BLAZEDU.MSG( "mStart: " + mCurrentPathObject.mStart + " mFinish: " + mCurrentPathObject.mFinish + " mNormalMapWidth: " + mStartSector.mRegion.mNormalMapWidth + " mNormalMapLength: "+mStartSector.mRegion.mNormalMapLength);
        return true;
        } 
    }

/// Find the leading points ( the goalward points achieved by successively skipping 
/// sectors along the direction of the final path ) from the sectorList, testing each
/// skip segment against the portals it crosses.
    public void CREATE_CACHED_PATH_POINT_LIST_OLD1( List<PathSectorV01> sectorList ) 
    {
    mWatch_dev.Reset();
    mWatch_dev.Start();
    bool DBG_Local = false;

    if( DBG_Local ) 
        {
        UnityEngine.Debug.Log( "  >>>> CREATE_CACHED_PATH_POINT_LIST() : BEGIN <<---  --["+UnityEngine.Random.value+"\n" );
        UnityEngine.Debug.Log( "---------------------------------------------------------------------------------------------------------- --["+UnityEngine.Random.value+"\n");
        }

    if( sectorList.Count == 0 ) 
        {
        if( m_DBG_MSG__DEV1 ) UnityEngine.Debug.Log(" !!!!!!! CREATE_CACHED_PATH_POINT_LIST() : Portal List Empty" );
        return;
        }

    // Older form. Walks sectorList from index 0 and computes a point on each portal. It then tests
    // whether the straight line from the last accepted point to each candidate passes through
    // every skipped portal, and the first failing item becomes the next waypoint. The point list
    // is cleared first.
    int sectorListIndex = 0;

    //
    // The finish node passed in to the class gets added straight in to the mPathPointList first.
    //
    mCurrentPathObject.mPathPointList.Clear();
    mCurrentPathObject.mPathPointList.Add( mCurrentPathObject.mFinish );

    int nTypePrev;
    int nType;
    int pathPortalIndex = 1; // index into the pathPointItem list for mid-point entry points.
    Vector3 pathPoint = Vector3.zero;
    Vector3 skipPathPoint = Vector3.zero;
    Vector3 leadingPoint = Vector3.zero;
    Vector3 portalMin = Vector3.zero;
    Vector3 portalMax = Vector3.zero;
    
    
    List<PathPointItemV01> pathPointItems = new List<PathPointItemV01>();

    List<PathPointItemV01> skipPathPointItems = new List<PathPointItemV01>();
    List<PathPointItemV01> acceptedPortalsItems = new List<PathPointItemV01>();
    // Both lists start with the finish so that entryPoint-1 and Count-1 are valid on the first
    // round.
    acceptedPortalsItems.Add( new PathPointItemV01( mFinishSector, mCurrentPathObject.mFinish,mCurrentPathObject.mFinish, mCurrentPathObject.mFinish ) );

    pathPointItems.Add( new PathPointItemV01( mFinishSector, mCurrentPathObject.mFinish , mCurrentPathObject.mFinish, mCurrentPathObject.mFinish ) );

    PathPointItemV01 lastNonSkippableItem = new PathPointItemV01( null, Vector3.zero, Vector3.zero, Vector3.zero );
    float pathPortalInset = mBasePortalEdgeOffset; // how far the portal edge should be inset on one
    // side only ( "half of the full inset" ).
    
    
    int DBGX = 0;
    int waypointDestinationIndex = sectorListIndex; // Index of the sector where the next leading point is searched.
    do
        {
        if( DBG_Local ) 
            {
            UnityEngine.Debug.Log( " ----------------:> sectorList["+sectorListIndex+"].mNextSector: " +
                  sectorList[ sectorListIndex ].mIndex + " :: pathPointItems.Count: " + pathPointItems.Count +" --["+UnityEngine.Random.value+"\n" );
            }

        if( DBGX++ > 1000 ) 
            { 
            UnityEngine.Debug.Log("while( currentOLNode != null ) :: DEBUG INFINITE LOOP BREAK: " + DBGX ); 
            break; 
            }

         //
         // Cache the count of accepted portals to find the last accepted point ( entryPoint-1 ).
         //
        int entryPoint = acceptedPortalsItems.Count;

        if( sectorListIndex < sectorList.Count - 1 )
            {
            PUTIL.PORTAL_CHARACTERISTICS( sectorList[ sectorListIndex ], 
                                     sectorList[ sectorListIndex + 1 ], 
                                        ref portalMin, ref portalMax );

            // A new leading point is searched for only when the walk reaches the previous leading
            // index.
            if( sectorListIndex == waypointDestinationIndex ) 
                {
                // tally the normal *type* of the portal in the list.
                // 0 == x-normal, 1 == z-normal - a "perpendicular" to the portal surface, regardless of the portal shape !
                nTypePrev = portalMax.x - portalMin.x  > float.Epsilon ? 0 : 1; 
                nType = nTypePrev;

                leadingPoint.x = mCurrentPathObject.mStart.x;
                leadingPoint.z = mCurrentPathObject.mStart.z;

                Vector3 leadingPMin = Vector3.zero;
                Vector3 leadingPMax = Vector3.zero;

                //  go forwards until we hit the first portal of another normal type.
                waypointDestinationIndex = sectorListIndex + 1;
                for(; waypointDestinationIndex < sectorList.Count - 1; waypointDestinationIndex++ ) 
                    {
                    PUTIL.PORTAL_CHARACTERISTICS( sectorList[waypointDestinationIndex], 
                                             sectorList[ waypointDestinationIndex + 1 ], 
                                             ref leadingPMin, 
                                             ref leadingPMax );

                    nType = leadingPMax.x - leadingPMin.x  > float.Epsilon ? 0 : 1;
                    if( nType != nTypePrev )
                        { 
                        // the leading point is the finish, clamped inside the current portal.
                        leadingPoint = mCurrentPathObject.mFinish;
                        if( leadingPoint.x < leadingPMin.x ) leadingPoint.x = leadingPMin.x;
                        else if( leadingPoint.x > leadingPMax.x ) leadingPoint.x = leadingPMax.x;

                        if( leadingPoint.z < leadingPMin.z ) leadingPoint.z = leadingPMin.z;
                        else if( leadingPoint.z > leadingPMax.z ) leadingPoint.z = leadingPMax.z;

                        break; 
                        }
                    }
                }
    
            //
            // Design x and z and then y
            //
            if(Mathf.Abs(portalMax.x - portalMin.x) > float.Epsilon )
                {
                pathPortalInset = portalMax.x - portalMin.x  > mBasePortalEdgeOffset ? mBasePortalEdgeOffset 
                                                         : (portalMax.x - portalMin.x)/2 ;
                pathPoint.z = portalMin.z;
                if(leadingPoint.z != pathPointItems[pathPointItems.Count-1].mPathPoint.z)
                    {
                    float lastGradient = ( leadingPoint.x - pathPointItems[pathPointItems.Count-1].mPathPoint.x ) / ( leadingPoint.z - pathPointItems[pathPointItems.Count-1].mPathPoint.z );
                    // If the last point lies between the portal line and the leading point on z,
                    // the leading x is used directly.
                    if( ( portalMin.z < pathPointItems[pathPointItems.Count-1].mPathPoint.z 
                        && pathPointItems[pathPointItems.Count-1].mPathPoint.z < leadingPoint.z )
                        ||
                    ( leadingPoint.z < pathPointItems[pathPointItems.Count-1].mPathPoint.z
                        && pathPointItems[pathPointItems.Count-1].mPathPoint.z < portalMin.z )
                    )
                        {
                        pathPoint.z = portalMin.z;
                        pathPoint.x = leadingPoint.x;

                        if( pathPoint.x < portalMin.x + pathPortalInset ) pathPoint.x = portalMin.x + pathPortalInset;
                        else if( pathPoint.x > portalMax.x - pathPortalInset ) pathPoint.x = portalMax.x - pathPortalInset;
                        }
                    else
                        {
                        // lastGradient is the change in x per unit of z between the last item's
                        // point and the leading point. pathPoint.x works out to leading.x -
                        // lastGradient*(leading.z - portalMin.z), which is where that line crosses
                        // the portal. Example: last point (10,_,10) and leading point (20,_,30)
                        // give 0.5, and a portal at z 20 gives x 15.
                        float c = leadingPoint.x - ( portalMin.x + portalMax.x ) / 2 - lastGradient * ( leadingPoint.z - portalMin.z );

                        pathPoint.x = ( portalMin.x + portalMax.x ) / 2 + c;
 
                        pathPoint.z = portalMin.z;
                        }
                    }
                else
                    {
                    pathPoint.x = leadingPoint.x;
                    }

                if( pathPoint.x < portalMin.x + pathPortalInset ) pathPoint.x = portalMin.x + pathPortalInset;
                else if( pathPoint.x > portalMax.x - pathPortalInset ) pathPoint.x = portalMax.x - pathPortalInset;
                    
                float y1 = portalMin.y;
                float y2 = portalMax.y;
                // y = mx + c  -->  m = (y1 - y2) / (x1 - x2) and  c = y1 - m.x1
                float m1  = (y2 - y1) / (portalMax.x - portalMin.x);
                float c1 = y1 - (m1 * portalMin.x);
                pathPoint.y = ( m1 * pathPoint.x ) + c1;

                pathPoint.y = portalMax.y + pathPortalInset;    
                }
            else
                {
                pathPortalInset = portalMax.z - portalMin.z  > mBasePortalEdgeOffset ? mBasePortalEdgeOffset 
                                                         : (portalMax.z - portalMin.z)/2 ;
                pathPoint.x = portalMin.x;
                if(leadingPoint.x != pathPointItems[pathPointItems.Count-1].mPathPoint.x)
                    {
                    float lastGradient = ( leadingPoint.z - pathPointItems[pathPointItems.Count-1].mPathPoint.z ) / ( leadingPoint.x - pathPointItems[pathPointItems.Count-1].mPathPoint.x );
                    if( ( portalMin.x < pathPointItems[pathPointItems.Count-1].mPathPoint.x 
                        && pathPointItems[pathPointItems.Count-1].mPathPoint.x < leadingPoint.x )
                        ||
                    ( leadingPoint.x < pathPointItems[pathPointItems.Count-1].mPathPoint.x
                        && pathPointItems[pathPointItems.Count-1].mPathPoint.x < portalMin.x )
                    )
                        {
                        pathPoint.x = portalMin.x;
                        pathPoint.z = leadingPoint.z;

                        if( pathPoint.z < portalMin.z + pathPortalInset ) pathPoint.z = portalMin.z + pathPortalInset;
                        else if( pathPoint.z > portalMax.z - pathPortalInset ) pathPoint.z = portalMax.z - pathPortalInset;
                        }
                    else
                        {
                        float c = leadingPoint.z - ( portalMin.z + portalMax.z ) / 2 - lastGradient * ( leadingPoint.x - portalMin.x );
                        
                        pathPoint.z = ( portalMin.z + portalMax.z ) / 2 + c;
                        pathPoint.x = portalMin.x; 
                        }
                    }
                else
                    {
                    pathPoint.z = leadingPoint.z;
                    }

                if( pathPoint.z < portalMin.z + pathPortalInset ) pathPoint.z = portalMin.z + pathPortalInset;
                else if( pathPoint.z > portalMax.z - pathPortalInset ) pathPoint.z = portalMax.z - pathPortalInset;
                    
                float y1 = portalMin.y;
                float y2 = portalMax.y;
                // y = mx + c  -->  m = (y1 - y2) / (x1 - x2) and  c = y1 - m.x1
                float m1  = (y2 - y1) / (portalMax.z - portalMin.z);
                float c1 = y1 - (m1 * portalMin.z);
                pathPoint.y = ( m1 * pathPoint.z ) + c1;

                pathPoint.y = portalMax.y + pathPortalInset;        
                }
                
            pathPointItems.Add( new PathPointItemV01( sectorList[sectorListIndex], pathPoint, portalMin, portalMax ) );
            pathPortalIndex =  pathPointItems.Count-1; 
            }
        else if( pathPointItems[pathPointItems.Count-1].mSector != mStartSector ) 
            {
            // If the last item is not the start sector, add the exact start point.
            if( DBG_Local ) 
                {
                UnityEngine.Debug.Log( "PathPoints:::::::::::::::::::: --["+UnityEngine.Random.value+"\n"  );
                foreach( PathPointItemV01 PPI in pathPointItems ) 
                    {
                    UnityEngine.Debug.Log( "pPI: " + PPI.mPathPoint + " --["+UnityEngine.Random.value+"\n"  );
                    }
                }
        
            pathPointItems.Add( new PathPointItemV01( mStartSector, mCurrentPathObject.mStart, portalMin, portalMax ) );

            pathPortalIndex =  pathPointItems.Count-1; 
            }

        if( DBG_Local ) 
            {
            UnityEngine.Debug.Log( " ========================== pathPortalIndex: " + pathPortalIndex + " :: pathPointItems.Count: " + pathPointItems.Count  +" --["+UnityEngine.Random.value+"\n" );
            }

        // 0 == x-normal, so z-barrier, 1 == z-normal, so x-barrier
        nTypePrev = Mathf.Abs( pathPointItems[pathPortalIndex].mPortalMax.x - pathPointItems[pathPortalIndex].mPortalMin.x ) > float.Epsilon ? 0 : 1;
        
        for( int i = pathPortalIndex; i < pathPointItems.Count ; i++) // go to the end in case the last good portal has a good way accross but the reverse list start is colinear
            {
            skipPathPoint = pathPointItems[i].mPathPoint;
                
            if( DBG_Local ) 
                {
                UnityEngine.Debug.Log( " ^^^ SkipPathPoint: " + skipPathPoint + " pathPortalIndex: " + pathPortalIndex + " pathPointItems.Count: " + pathPointItems.Count +" --["+UnityEngine.Random.value+"\n" );
                }

            if( skipPathPointItems.Count > 0 ) 
                {
                if( DBG_Local ) 
                    {
                    UnityEngine.Debug.Log( "CHECKING SKIP PORTALS: startPoint: " + acceptedPortalsItems[entryPoint-1].mPathPoint + " SkipPathPoint:  " + 
                    skipPathPoint+ " =========== --["+UnityEngine.Random.value+"\n" );
                    }

                bool horizontal = false;
                bool vertical = false;
                float gradient = 0;
                float c = 0;

                // Calculate the line of direction accross that last accepted pathpoint and the 
                // entry point in to the current skip accross sector.
                if( skipPathPoint.x - acceptedPortalsItems[entryPoint-1].mPathPoint.x == 0 ) horizontal = true;
                if( skipPathPoint.z - acceptedPortalsItems[entryPoint-1].mPathPoint.z == 0 ) vertical = true;
                // The line is z = gradient*x + c through the last accepted point and the
                // candidate. horizontal marks equal x; gradient is then left unset and the
                // candidate's x is used.
                if( !horizontal ) 
                    {
                    gradient = ( skipPathPoint.z - acceptedPortalsItems[entryPoint-1].mPathPoint.z ) 
                               / ( skipPathPoint.x - acceptedPortalsItems[entryPoint-1].mPathPoint.x );
                    c = skipPathPoint.z - gradient * skipPathPoint.x;                    
                    }

                bool skipSegmentOK = true;
                int si = 0;
                for( ; si < skipPathPointItems.Count; si++)
                    {

                    if( DBG_Local ) 
                        {
                        UnityEngine.Debug.Log( "skipPathPointItems[si].mPathPoint: " + skipPathPointItems[si].mPathPoint + " skipPathPointItems.Count: "+ skipPathPointItems.Count +" Portal ( "+skipPathPointItems[si].mPortalMin+" - "+skipPathPointItems[si].mPortalMax+" ) --["+UnityEngine.Random.value+"\n" );
                        }
                    
                    if(Mathf.Abs(skipPathPointItems[si].mPortalMax.x - skipPathPointItems[si].mPortalMin.x) > float.Epsilon ) // x-normal so z-barrier and horizontal test
                        {
                        if( vertical ) 
                            {
                            if( skipPathPointItems[si].mPathPoint.z - skipPathPoint.z != 0 )
                                {
                                skipSegmentOK = false;
                                break; // lines don't overlap in the z's
                                }
                            }

                        // Example: last accepted (0,_,0) and candidate (10,_,20) give gradient 2
                        // and c 0. A skipped portal at z 8 spanning x 0..10 is crossed at x 4,
                        // which is inside 1..9 with mPointInset 1, so it passes.
                        float Xcoord = horizontal ? skipPathPoint.x : ( skipPathPointItems[si].mPathPoint.z - c ) / gradient ;
						if( Xcoord < ( skipPathPointItems[si].mPortalMin.x + mPointInset ) || 
						    Xcoord > ( skipPathPointItems[si].mPortalMax.x - mPointInset ) )
                            {
                            skipSegmentOK = false;
                            if( DBG_Local ) 
                                {
                                UnityEngine.Debug.Log( "Xcoord: " + Xcoord + " :: horizontal FAIL xxxxxxxxxxxxxxxxxxxxx" );
                                }
                                break;
                            }

                        if( DBG_Local ) 
                            {
                            UnityEngine.Debug.Log( "horizontal SUCCESS ooooooooooooooooooooooooo --["+UnityEngine.Random.value+"\n" );
                            }
                        }
                    else // z-normal so x-barrier and vertical test
                        {
                        if( horizontal ) 
                            {
                            if( skipPathPointItems[si].mPathPoint.x - skipPathPoint.x  != 0 ) 
                                {
                                skipSegmentOK = false;
                                break; // lines don't overlap in the x's
                                }
                            }

                        float Zcoord = vertical ? skipPathPoint.z : skipPathPointItems[si].mPathPoint.x * gradient + c ;
						if( Zcoord < ( skipPathPointItems[si].mPortalMin.z + mPointInset ) || 
						    Zcoord > ( skipPathPointItems[si].mPortalMax.z - mPointInset ) )
                            {
                            skipSegmentOK = false;
                            if( DBG_Local ) 
                                {
                                UnityEngine.Debug.Log( "Zcoord: " + Zcoord + " :: vertical FAIL xxxxxxxxxxxxxxxxxxxxx" );
                                }
                            break; // didn't pass test
                            }
                        if( DBG_Local ) 
                            {
                            UnityEngine.Debug.Log( "vertical SUCCESS ooooooooooooooooooooooooo --["+UnityEngine.Random.value+"\n" );
                            }
                        }
                    }
                    
                // Only the first failure is kept, and a later pass clears it.
                if( !skipSegmentOK && lastNonSkippableItem.mSector == null ) // we want to cache only the first failed test point as the last 'PathPointItemV01' in case we need to use this for future chain.
                    {
                        lastNonSkippableItem = skipPathPointItems[si];
                    if( DBG_Local ) 
                        {
                        UnityEngine.Debug.Log( "__setting lastnonskippable: " + si + " --["+UnityEngine.Random.value+"\n" );
                        }
                        
                    }
                else if( skipSegmentOK && lastNonSkippableItem.mSector != null )
                    {
                    lastNonSkippableItem.mSector = null;
                    }
                    
                }
                
            skipPathPointItems.Add( new PathPointItemV01( pathPointItems[i].mSector, skipPathPoint, i, pathPointItems[i].mPortalMin, pathPointItems[i].mPortalMax ) );

            if( nTypePrev != ( pathPointItems[i].mPortalMax.x - pathPointItems[i].mPortalMin.x > float.Epsilon ? 0 : 1 ) )
                { 
                // End of route;
                if( lastNonSkippableItem.mSector == null ) 
                    lastNonSkippableItem = skipPathPointItems[ skipPathPointItems.Count - 1 ];
                break; 
                }
            }

        // At the end of the list, the remembered item becomes a waypoint and the skip chain
        // restarts after its index. With no remembered item the loop ends.
        if( sectorListIndex == sectorList.Count - 1 ) // end of list, do we have a last nonskipable node ?
            {
            if( lastNonSkippableItem.mSector != null ) 
                {
                if( DBG_Local ) 
                    {
                    UnityEngine.Debug.Log( " ******** ADDING POINT: " + lastNonSkippableItem.mPathPoint + " pathPortalIndex: " + lastNonSkippableItem.mSectorIndex +" --["+UnityEngine.Random.value+"\n" );
                    UnityEngine.Debug.Log("  --["+UnityEngine.Random.value+"\n" );
                    }
                //
                // Return the legit path to the waypoint.
                //
                mCurrentPathObject.mPathPointList.Add( lastNonSkippableItem.mPathPoint );
                //
                // Add the portal to the accepted portals chain.
                acceptedPortalsItems.Add( lastNonSkippableItem );

                pathPortalIndex = lastNonSkippableItem.mSectorIndex + 1;
                lastNonSkippableItem = new PathPointItemV01( null, Vector3.zero, Vector3.zero, Vector3.zero ); // clear memory

                // Clear the skiparray because we're starting the skip chain again, from the waypoint added
                // above.
                skipPathPointItems.Clear();
                }
            else 
                {
                if( DBG_Local ) 
                    {
                    UnityEngine.Debug.Log( "BREAKING 1111" );
                    }
                break;
                }
            }
        else 
            {
            // Increment the sector we're working on for the next loop.
            sectorListIndex++;
            }

        } while( sectorListIndex < sectorList.Count );

     
    mWatch_dev.Stop();
  
    if( m_DBG_MSG__DEV1 ) UnityEngine.Debug.Log( " ^^^^^ CREATE_CACHED_PATH_POINT_LIST(): Timer: " + mWatch_dev.Elapsed  
                                                     + "<-- : Points Count: " + ( mCurrentPathObject.mPathPointList.Count )
                                                         +" : sectorList.Count: "+ sectorList.Count +" --["+UnityEngine.Random.value+"\n" );
    }

/// Find the leading points ( the goalward points achieved by successively skipping 
/// nodes along the direction of the final path ) from the open list node chain, testing each
/// skip segment against the portals it crosses, and cache the path.
    public void CREATE_PATH_POINT_LIST_OLD1( openListElementV01 lowestOLNode ) 
    {
    // Same steps as the sector-list form, but over the open list chain. It also fills the new
    // cached path with each node's sector.
    mWatch_dev.Reset();
    mWatch_dev.Start();
    bool DBG_Local = false;

    if( DBG_Local ) 
        {
        UnityEngine.Debug.Log( "  >>>> CREATE_PATH_POINT_LIST() : BEGIN <<---  --["+UnityEngine.Random.value+"\n" );
        UnityEngine.Debug.Log( "---------------------------------------------------------------------------------------------------------- --["+UnityEngine.Random.value+"\n");
        }
    //
    // Safety to make sure this function is only called after a Path has been found.
    //
    if( !mPathFound ) 
        {
        if( m_DBG_MSG__DEV1 ) UnityEngine.Debug.Log(" !!!!!!! CREATE_PATH_POINT_LIST() : PATH **NOT** FOUND --["+UnityEngine.Random.value+"\n" );
        return;
        }

    // Create a new Cached Path.
    CREATE_PATH_CACHE( ); 

    if( mNewCachedPath == null && m_DBG_MSG__DEV2 ) UnityEngine.Debug.Log(" Warning: CREATE_PATH_POINT_LIST() : Cached Path Member Object == null --["+UnityEngine.Random.value+"\n" );

    //
    // The finish node passed in to the class gets added straight in to the mPathPointList first.
    //
    mCurrentPathObject.mPathPointList.Clear();
    mCurrentPathObject.mPathPointList.Add( mCurrentPathObject.mFinish );

    int nTypePrev;
    int nType;
    int pathPortalIndex = 1; // index into the pathPointItem list for mid-point entry points.
    Vector3 pathPoint = Vector3.zero;
    Vector3 skipPathPoint = Vector3.zero;
    Vector3 leadingPoint = Vector3.zero;
    Vector3 portalMin = Vector3.zero;
    Vector3 portalMax = Vector3.zero;
    
    List<PathPointItemV01> pathPointItems = new List<PathPointItemV01>();

    List<PathPointItemV01> skipPathPointItems = new List<PathPointItemV01>();
    List<PathPointItemV01> acceptedPortalsItems = new List<PathPointItemV01>();
    acceptedPortalsItems.Add( new PathPointItemV01( mFinishSector, mCurrentPathObject.mFinish,mCurrentPathObject.mFinish, mCurrentPathObject.mFinish ) );

    pathPointItems.Add( new PathPointItemV01( mFinishSector, mCurrentPathObject.mFinish , mCurrentPathObject.mFinish, mCurrentPathObject.mFinish ) );

    PathPointItemV01 lastNonSkippableItem = new PathPointItemV01( null, Vector3.zero, Vector3.zero, Vector3.zero );
    float pathPortalInset = mBasePortalEdgeOffset; // how far the portal edge should be inset on one
    // side only ( "half of the full inset" ).
    
    int DBGX = 0;
    openListElementV01 currentOLNode = lowestOLNode;
    openListElementV01 waypointDestinationOLNode = currentOLNode;
    do
        {
        if( DBG_Local ) 
            {
            UnityEngine.Debug.Log( " ----------------:> currentOLNode.mNextSector: " +
                  currentOLNode.mNextSector.mIndex + " :: pathPointItems.Count: " + pathPointItems.Count +" --["+UnityEngine.Random.value+"\n" );
            }

        if( DBGX++ > 10000 ) 
            { 
            UnityEngine.Debug.Log("while( currentOLNode != null ) :: DEBUG INFINITE LOOP BREAK: " 
                                       +DBGX+" --["+UnityEngine.Random.value+"\n" ); 
            break; 
            }

         //
         // Cache the count of accepted portals to find the last accepted point ( entryPoint-1 ).
         //
        int entryPoint = acceptedPortalsItems.Count;

        // The start element has no portal toward a parent, so it only adds the start point.
        if( currentOLNode != mStartOLNode ) // not the first node in AStar !!
            {
            PUTIL.PORTAL_CHARACTERISTICS( currentOLNode.mNextSector, currentOLNode.mParentOLNode.mNextSector, 
                                     ref portalMin, ref portalMax );

            if( currentOLNode == waypointDestinationOLNode ) 
                {
                // tally the normal *type* of the portal in the list.
                // 0 == x-normal, 1 == z-normal - a "perpendicular" to the portal surface, regardless of the portal shape !
                nTypePrev = portalMax.x - portalMin.x  > float.Epsilon ? 0 : 1; 
                nType = nTypePrev;

                leadingPoint.x = mCurrentPathObject.mStart.x;
                leadingPoint.z = mCurrentPathObject.mStart.z;

                waypointDestinationOLNode = currentOLNode.mParentOLNode;

                Vector3 leadingPMin = Vector3.zero;
                Vector3 leadingPMax = Vector3.zero;

                // go forwards until we hit the first portal of another normal type.
                for( ; waypointDestinationOLNode != mStartOLNode; waypointDestinationOLNode = waypointDestinationOLNode.mParentOLNode )
                    {
                    PUTIL.PORTAL_CHARACTERISTICS( waypointDestinationOLNode.mNextSector, 
                                             waypointDestinationOLNode.mParentOLNode.mNextSector, 
                                             ref leadingPMin, 
                                             ref leadingPMax );

                    nType = leadingPMax.x - leadingPMin.x  > float.Epsilon ? 0 : 1;
                    if( nType != nTypePrev )
                        { 
                        // the leading point is the finish, clamped inside the current portal.
                        leadingPoint = mCurrentPathObject.mFinish;

                        if( leadingPoint.x < leadingPMin.x ) leadingPoint.x = leadingPMin.x;
                        else if( leadingPoint.x > leadingPMax.x ) leadingPoint.x = leadingPMax.x;

                        if( leadingPoint.z < leadingPMin.z ) leadingPoint.z = leadingPMin.z;
                        else if( leadingPoint.z > leadingPMax.z ) leadingPoint.z = leadingPMax.z;

                        break; 
                        }
                    }
                }
    
            //
            // Design x and z and then y
            //
            if(Mathf.Abs(portalMax.x - portalMin.x) > float.Epsilon )
                {
                pathPortalInset = portalMax.x - portalMin.x  > mBasePortalEdgeOffset ? mBasePortalEdgeOffset 
                                                         : (portalMax.x - portalMin.x)/2 ;
                pathPoint.z = portalMin.z;
                if(leadingPoint.z != pathPointItems[pathPointItems.Count-1].mPathPoint.z)
                    {
                    float lastGradient = ( leadingPoint.x - pathPointItems[pathPointItems.Count-1].mPathPoint.x ) / ( leadingPoint.z - pathPointItems[pathPointItems.Count-1].mPathPoint.z );
                    if( ( portalMin.z < pathPointItems[pathPointItems.Count-1].mPathPoint.z 
                        && pathPointItems[pathPointItems.Count-1].mPathPoint.z < leadingPoint.z )
                        ||
                    ( leadingPoint.z < pathPointItems[pathPointItems.Count-1].mPathPoint.z
                        && pathPointItems[pathPointItems.Count-1].mPathPoint.z < portalMin.z )
                    )
                        {
                        pathPoint.z = portalMin.z;
                        pathPoint.x = leadingPoint.x;

                        if( pathPoint.x < portalMin.x + pathPortalInset ) pathPoint.x = portalMin.x + pathPortalInset;
                        else if( pathPoint.x > portalMax.x - pathPortalInset ) pathPoint.x = portalMax.x - pathPortalInset;
                        }
                    else
                        {
                        float c = leadingPoint.x - ( portalMin.x + portalMax.x ) / 2 - lastGradient * ( leadingPoint.z - portalMin.z );

                        pathPoint.x = ( portalMin.x + portalMax.x ) / 2 + c;
 
                        pathPoint.z = portalMin.z;
                        }
                    }
                else
                    {
                    pathPoint.x = leadingPoint.x;
                    }

                if( pathPoint.x < portalMin.x + pathPortalInset ) pathPoint.x = portalMin.x + pathPortalInset;
                else if( pathPoint.x > portalMax.x - pathPortalInset ) pathPoint.x = portalMax.x - pathPortalInset;
                    
                float y1 = portalMin.y;
                float y2 = portalMax.y;
                // y = mx + c  -->  m = (y1 - y2) / (x1 - x2) and  c = y1 - m.x1
                float m1  = (y2 - y1) / (portalMax.x - portalMin.x);
                float c1 = y1 - (m1 * portalMin.x);
                pathPoint.y = ( m1 * pathPoint.x ) + c1;

                pathPoint.y = portalMax.y + pathPortalInset;    
                }
            else
                {
                pathPortalInset = portalMax.z - portalMin.z  > mBasePortalEdgeOffset ? mBasePortalEdgeOffset 
                                                         : (portalMax.z - portalMin.z)/2 ;
                pathPoint.x = portalMin.x;
                if(leadingPoint.x != pathPointItems[pathPointItems.Count-1].mPathPoint.x)
                    {
                    float lastGradient = ( leadingPoint.z - pathPointItems[pathPointItems.Count-1].mPathPoint.z ) / ( leadingPoint.x - pathPointItems[pathPointItems.Count-1].mPathPoint.x );
                    if( ( portalMin.x < pathPointItems[pathPointItems.Count-1].mPathPoint.x 
                        && pathPointItems[pathPointItems.Count-1].mPathPoint.x < leadingPoint.x )
                        ||
                    ( leadingPoint.x < pathPointItems[pathPointItems.Count-1].mPathPoint.x
                        && pathPointItems[pathPointItems.Count-1].mPathPoint.x < portalMin.x )
                    )
                        {
                        pathPoint.x = portalMin.x;
                        pathPoint.z = leadingPoint.z;

                        if( pathPoint.z < portalMin.z + pathPortalInset ) pathPoint.z = portalMin.z + pathPortalInset;
                        else if( pathPoint.z > portalMax.z - pathPortalInset ) pathPoint.z = portalMax.z - pathPortalInset;
                        }
                    else
                        {
                        float c = leadingPoint.z - ( portalMin.z + portalMax.z ) / 2 - lastGradient * ( leadingPoint.x - portalMin.x );
                        
                        pathPoint.z = ( portalMin.z + portalMax.z ) / 2 + c;
                        pathPoint.x = portalMin.x; 
                        }
                    }
                else
                    {
                    pathPoint.z = leadingPoint.z;
                    }

                if( pathPoint.z < portalMin.z + pathPortalInset ) pathPoint.z = portalMin.z + pathPortalInset;
                else if( pathPoint.z > portalMax.z - pathPortalInset ) pathPoint.z = portalMax.z - pathPortalInset;
                    
                float y1 = portalMin.y;
                float y2 = portalMax.y;
                // y = mx + c  -->  m = (y1 - y2) / (x1 - x2) and  c = y1 - m.x1
                float m1  = (y2 - y1) / (portalMax.z - portalMin.z);
                float c1 = y1 - (m1 * portalMin.z);
                pathPoint.y = ( m1 * pathPoint.z ) + c1;

                pathPoint.y = portalMax.y + pathPortalInset;        
                }
                
            pathPointItems.Add( new PathPointItemV01( currentOLNode.mNextSector, pathPoint, portalMin, portalMax ) );

            pathPortalIndex =  pathPointItems.Count-1; 

            if( mNewCachedPath != null) mNewCachedPath.mPathSectorList.Add( currentOLNode.mNextSector );
            }
        else if( pathPointItems[pathPointItems.Count-1].mSector != mStartSector ) 
            {
            // If the last item is not the start sector, add the exact start point.
            if( DBG_Local ) 
                {
                UnityEngine.Debug.Log( "PathPoints:::::::::::::::::::: --["+UnityEngine.Random.value+"\n"  );
                foreach( PathPointItemV01 PPI in pathPointItems ) 
                    {
                    UnityEngine.Debug.Log( "pPI: " + PPI.mPathPoint + " --["+UnityEngine.Random.value+"\n"  );
                    }
                }
        
            pathPointItems.Add( new PathPointItemV01( mStartSector, mCurrentPathObject.mStart,  portalMin, portalMax ) );

            pathPortalIndex =  pathPointItems.Count-1; 
            }

        if( DBG_Local ) 
            {
            UnityEngine.Debug.Log( " ========================== pathPortalIndex: " + pathPortalIndex + " :: pathPointItems.Count: " + pathPointItems.Count +" --["+UnityEngine.Random.value+"\n" );
            }

        // 0 == x-normal, so z-barrier, 1 == z-normal, so x-barrier
        nTypePrev = Mathf.Abs( pathPointItems[pathPortalIndex].mPortalMax.x - pathPointItems[pathPortalIndex].mPortalMin.x ) > float.Epsilon ? 0 : 1;
        
        for( int i = pathPortalIndex; i < pathPointItems.Count ; i++) // go to the end in case the last good portal has a good way accross but the reverse list start is colinear
            {
            skipPathPoint = pathPointItems[i].mPathPoint;
                
            if( DBG_Local ) 
                {
                UnityEngine.Debug.Log( " ^^^ SkipPathPoint: " + skipPathPoint + " pathPortalIndex: " + pathPortalIndex + " pathPointItems.Count: " + pathPointItems.Count +" --["+UnityEngine.Random.value+"\n" );
                }

            if( skipPathPointItems.Count > 0 ) 
                {
                if( DBG_Local ) 
                    {
                    UnityEngine.Debug.Log( "CHECKING SKIP PORTALS: startPoint: " + acceptedPortalsItems[entryPoint-1].mPathPoint + " SkipPathPoint:  " + 
                    skipPathPoint+ " =========== --["+UnityEngine.Random.value+"\n" );
                    }

                bool horizontal = false;
                bool vertical = false;
                float gradient = 0;
                float c = 0;

                // Calculate the line of direction accross that last accepted pathpoint and the 
                // entry point in to the current skip accross sector.
                if( skipPathPoint.x - acceptedPortalsItems[entryPoint-1].mPathPoint.x == 0 ) horizontal = true;
                if( skipPathPoint.z - acceptedPortalsItems[entryPoint-1].mPathPoint.z == 0 ) vertical = true;
                if( !horizontal ) 
                    {
                    gradient = ( skipPathPoint.z - acceptedPortalsItems[entryPoint-1].mPathPoint.z ) 
                               / ( skipPathPoint.x - acceptedPortalsItems[entryPoint-1].mPathPoint.x );
                    c = skipPathPoint.z - gradient * skipPathPoint.x;                    
                    }
                
                bool skipSegmentOK = true;
                int si = 0;
                for( ; si < skipPathPointItems.Count; si++)
                    {

                    if( DBG_Local ) 
                        {
                        UnityEngine.Debug.Log( "skipPathPointItems["+si+"].mPathPoint: " + skipPathPointItems[si].mPathPoint + " skipPathPointItems.Count: "
                        + skipPathPointItems.Count +" Portal ( "+skipPathPointItems[si].mPortalMin+" - "+skipPathPointItems[si].mPortalMax+" ) --["+UnityEngine.Random.value+"\n" );
                        }

                    if(Mathf.Abs(skipPathPointItems[si].mPortalMax.x - skipPathPointItems[si].mPortalMin.x) > float.Epsilon ) // x-normal so z-barrier and horizontal test
                        {
                        pathPortalInset = skipPathPointItems[si].mPortalMax.x - skipPathPointItems[si].mPortalMin.x  > mBasePortalEdgeOffset ? mBasePortalEdgeOffset : (skipPathPointItems[si].mPortalMax.x - skipPathPointItems[si].mPortalMin.x)/2 ;
                        if( vertical ) 
                            {
                            if( skipPathPointItems[si].mPathPoint.z - skipPathPoint.z != 0 )
                                {
                                skipSegmentOK = false;
                                break; // lines don't overlap in the z's
                                }
                            }

                        float Xcoord = horizontal ? skipPathPoint.x : ( skipPathPointItems[si].mPathPoint.z - c ) / gradient ;
						if( Xcoord < ( skipPathPointItems[si].mPortalMin.x + pathPortalInset ) || 
						    Xcoord > ( skipPathPointItems[si].mPortalMax.x - pathPortalInset ) )
                            {
                            skipSegmentOK = false;
                            if( DBG_Local ) 
                                {
                                UnityEngine.Debug.Log( "Xcoord: " + Xcoord + " :: horizontal FAIL XXXXXXXXXXXXXXXXXXXXXXXXXXXX" );
                                }
                                break;
                            }

                        if( DBG_Local ) 
                            {
                            UnityEngine.Debug.Log( "horizontal SUCCESS ooooooooooooooooooooooooo --["+UnityEngine.Random.value+"\n" );
                            }
                        }
                    else // z-normal so x-barrier and vertical test
                        {
							pathPortalInset = skipPathPointItems[si].mPortalMax.z - skipPathPointItems[si].mPortalMin.z  > mBasePortalEdgeOffset ? mBasePortalEdgeOffset : (skipPathPointItems[si].mPortalMax.z - skipPathPointItems[si].mPortalMin.z)/2 ;
                        if( horizontal ) 
                            {
                            if( skipPathPointItems[si].mPathPoint.x - skipPathPoint.x  != 0 ) 
                                {
                                skipSegmentOK = false;
                                break; // lines don't overlap in the x's
                                }
                            }

                        float Zcoord = vertical ? skipPathPoint.z : skipPathPointItems[si].mPathPoint.x * gradient + c ;
						if( Zcoord < ( skipPathPointItems[si].mPortalMin.z + pathPortalInset ) || 
						    Zcoord > ( skipPathPointItems[si].mPortalMax.z - pathPortalInset ) )
                            {
                            skipSegmentOK = false;
                            if( DBG_Local ) 
                                {
                                UnityEngine.Debug.Log( "Zcoord: " + Zcoord + " :: vertical FAIL XXXXXXXXXXXXXXXXXXXXXXXXXXXX" );
                                }
                            break; // didn't pass test
                            }
                        if( DBG_Local ) 
                            {
                            UnityEngine.Debug.Log( "vertical SUCCESS ooooooooooooooooooooooooo --["+UnityEngine.Random.value+"\n" );
                            }
                        }
                    }
                    
                if( !skipSegmentOK && lastNonSkippableItem.mSector == null ) // we want to cache only the first failed test point as the last 'PathPointItemV01' in case we need to use this for future chain.
                    {
                    lastNonSkippableItem = skipPathPointItems[si];
                    if( DBG_Local ) 
                        {
                        UnityEngine.Debug.Log( "__setting lastnonskippable: " + skipPathPointItems[si].mPathPoint 
                                              + " : si: " + si +" --["+UnityEngine.Random.value+"\n" );
                        }
                    }
                else if( skipSegmentOK && lastNonSkippableItem.mSector != null )
                    {
                    lastNonSkippableItem.mSector = null;
                    }
                    
                }
                
            skipPathPointItems.Add( new PathPointItemV01( pathPointItems[i].mSector, skipPathPoint, i,
                                                          pathPointItems[i].mPortalMin, pathPointItems[i].mPortalMax ) );
            }

        if( currentOLNode == mStartOLNode ) // in the case of the start node, we want to add the waypoint or exit
            {
            if( lastNonSkippableItem.mSector != null ) 
                {
                if( DBG_Local ) 
                    {
                    UnityEngine.Debug.Log( " ################################## ADDING POINT: " + lastNonSkippableItem.mPathPoint + " pathPortalIndex: " + lastNonSkippableItem.mSectorIndex +" --["+UnityEngine.Random.value+"\n" );
                    UnityEngine.Debug.Log("  --["+UnityEngine.Random.value+"\n" );
                    }
                //
                // Return the legit path to the waypoint.
                //
                mCurrentPathObject.mPathPointList.Add( lastNonSkippableItem.mPathPoint );
                //
                // Add the portal to the accepted portals chain.
                acceptedPortalsItems.Add( lastNonSkippableItem );

                pathPortalIndex = lastNonSkippableItem.mSectorIndex + 1;
                lastNonSkippableItem = new PathPointItemV01( null, Vector3.zero, Vector3.zero, Vector3.zero ); // clear memory

                // Clear the skiparray because we're starting the skip chain again, from the waypoint added
                // above.
                skipPathPointItems.Clear();
                }
            else 
                {
                if( DBG_Local ) 
                    {
                    UnityEngine.Debug.Log( "BREAKING 1111 --["+UnityEngine.Random.value+"\n" );
                    }
                break;
                }
            }
        else 
            {
            currentOLNode = currentOLNode.mParentOLNode;
            }
        }
    while( currentOLNode != null );

    if( mNewCachedPath != null) mNewCachedPath.mPathSectorList.Add( mStartSector ); // the loop ends before we can actually store this sector in the cached path

    mNewCachedPath = null; // so the next call can create a new cached path.

    mWatch_dev.Stop();
  
    if( m_DBG_MSG__DEV1 ) UnityEngine.Debug.Log( " >>>>> CREATE_PATH_POINT_LIST(): Timer: " + mWatch_dev.Elapsed  
                                                     + "<-- : Points Count: " + ( mCurrentPathObject.mPathPointList.Count ) +" --["+UnityEngine.Random.value+"\n" );

    }
}
