using UnityEngine;

// -------------------------------------------------------------------------
// Name : openListElementV01
// Desc : Main pathfinder open element structure holding F, G & H costs, plus
//		  a pointer to the parent node.
// -------------------------------------------------------------------------
public class openListElementV01 : System.IComparable<openListElementV01>
{
    public float mFcost;
    public float mGcost;
    public float mHcost;
    public Vector3 mPortalMin;
    public Vector3 mPortalMax;
	public openListElementV01		mParentOLNode;
    public PathSectorV01			mNextSector;
    public Vector3 mPathPoint;
    public uint						mSearchState;
	/// <summary>
	/// The heap updates this whenever it moves the element.
	/// </summary>
	public int						mOpenListIndex = -1; //Offset in open list binary heap, or -1 if not on open list...

    public openListElementV01() {}
	
	// openListElementV01() constructor : For root node only.
    public openListElementV01(PathSectorV01 nextSector, uint searchState)
    {
        mNextSector = nextSector;
        mSearchState = searchState;
    }

    public openListElementV01(float Fcost, float Gcost, float Hcost, openListElementV01 parentOLNode, PathSectorV01 nextSector, Vector3 pathPoint, uint searchState)
    {
        mFcost			= Fcost;
        mGcost			= Gcost;
        mHcost			= Hcost;
        mParentOLNode	= parentOLNode;
        mNextSector		= nextSector;
        mPathPoint		= pathPoint;
        mSearchState	= searchState;
        // Links the sector back to this node, so nextSector must not be null.
        mNextSector.mOpenListElement = this;
    }
	
	// ---------------------------------
	// Required by IComparable<T>
	// ---------------------------------
	public int CompareTo(openListElementV01 other)
    {
        // FCosts are scaled by 10000 and truncated, so nodes whose costs differ by less than
        // 0.0001 compare equal. Example: 2.00005 against 2.0 gives 0.
        return (int)((mFcost - other.mFcost)*10000);
    }

	// default initialisation, root node created once per search per scripted AI, reused again and again until object destroyed
    public void Initialise()
    {
        mFcost			= 0f;
        mGcost			= 0f;
        mHcost			= 0f;
        mParentOLNode	= null;
        mNextSector		= null;
        mPathPoint		= Vector3.zero;
        mSearchState	= 0;
        mOpenListIndex  = -1;
    }
	
	public void Initialise(PathSectorV01 nextSector, Vector3 pathPoint)
    {
        mNextSector = nextSector;
        mPathPoint  = pathPoint;
        mParentOLNode = null;
        mFcost			= 0f;
        mGcost			= 0f;
        mHcost			= 0f;
        mSearchState	= 0;
        mOpenListIndex  = -1;
    }
	
	public void Set(float Fcost, float Gcost, float Hcost, openListElementV01 parentOLNode, PathSectorV01 nextSector, Vector3 pathPoint, uint searchState)
	{
        mFcost			= Fcost;
        mGcost			= Gcost;
        mHcost			= Hcost;
        mNextSector		= nextSector;
        mParentOLNode	= parentOLNode;
        mPathPoint		= pathPoint;
        mSearchState	= searchState;
        // Same back-link as in the constructor; a null nextSector throws here.
        mNextSector.mOpenListElement = this;
	}
}
