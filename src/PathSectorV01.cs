using System.Collections.Generic;
using UnityEngine;
using Debug=System.Diagnostics.Debug;

/// <summary>
/// Box of walkable cells in one region, linked to neighbouring sectors that may be in other
/// regions.
/// </summary>
public class PathSectorV01
{
	public pathRegionV01 mRegion;						// parent region
	public short mIndex;								// sector index in parent list.
	public ushort mConnectedGroupID;					// used in calculations
	public Vector3 mMin, mMax;  						// position of sector bounds
	public openListElementV01 mOpenListElement;			// used in path finding
	// testing>
	public List <PathSectorV01> mSectorList=new List<PathSectorV01>();		// list of all sectors connected to this sector

// --- Methods ------------------------------------------------
	//> Constructor - new valid sector <>
	public PathSectorV01 (pathRegionV01 region, short index, Vector3 min, Vector3 max, ushort connectedGroupID)
	{
		mRegion = region;
		mIndex = index;
		mMin = min;
		mMax = max;
		mConnectedGroupID = connectedGroupID;
	}
	//>Construct Sector from Recursive boxing at boxing stage
	public PathSectorV01 (pathRegionV01 region, short index, ulong sectorStart, ulong sectorEnd, float sectorMinY, float sectorMaxY, SortedDictionary<ulong, PathCellV01> boxingPathCellList)
	{
		// A null region leaves the sector empty and unlinked.
		if (region == null)	return;
		mRegion = region;
		mIndex = index;
			
		// Row count is row(end) minus row(start); width is whatever remains of end minus start
		// after those full rows.
		ulong sectorHeightCount = sectorEnd / mRegion.mNormalMapWidth - sectorStart / mRegion.mNormalMapWidth;
		ulong sectorWidthCount = sectorEnd - (sectorHeightCount * mRegion.mNormalMapWidth) - sectorStart;
		mMin = boxingPathCellList[sectorStart].mPosition;
		// The max corner comes from the last cell of the last row, then grows by one step in x and
		// z to cover that cell.
		mMax = boxingPathCellList[sectorStart + mRegion.mNormalMapWidth *(sectorHeightCount -1) + sectorWidthCount -1].mPosition;
		mMax.x += mRegion.mSlopeSamplingRes;
		mMax.z += mRegion.mSlopeSamplingRes;
		// One step of vertical padding below and above the cell heights.
		mMin.y = sectorMinY - mRegion.mSlopeSamplingRes;
		mMax.y = sectorMaxY + mRegion.mSlopeSamplingRes;
		
		// Check if box collides with region walls and connect accordingly.
		if ( mMax.y >= mRegion.mMin.y && mMin.y <= mRegion.mMax.y)
			SectorConnections.CREATE_SECTOR_PORTALS (this, sectorStart, boxingPathCellList);
		
		// remove detail cells that are within this sector (PathCell == []PathCell[] -> [] = outside Sector; [] = jagged within Sector <Edge cells>)
		// Create a box with 2*creature collider dimensions at each Cell position, Except for cells with relative postions filling the entire Sector boxed space|
		foreach (KeyValuePair<ulong, PathCellV01> kvp in boxingPathCellList)
		{
			// A cell is handled only if its left, lower-left and lower neighbours all exist, and
			// it is its lower-left neighbour that changes.
			if (boxingPathCellList.ContainsKey(kvp.Key -1) && boxingPathCellList.ContainsKey(kvp.Key - mRegion.mNormalMapWidth -1) && boxingPathCellList.ContainsKey(kvp.Key - mRegion.mNormalMapWidth))
			{
				ulong triggerNmi = kvp.Key - mRegion.mNormalMapWidth -1;
				// Cells on any edge row or column of the sector are kept and tagged with this
				// sector.
				if (triggerNmi % mRegion.mNormalMapWidth == sectorStart % mRegion.mNormalMapWidth ||
					triggerNmi % mRegion.mNormalMapWidth == (sectorStart + (sectorWidthCount-1)) % mRegion.mNormalMapWidth ||
					triggerNmi / mRegion.mNormalMapWidth == sectorStart / mRegion.mNormalMapWidth ||
					triggerNmi / mRegion.mNormalMapWidth == (sectorStart + (sectorHeightCount-1) * mRegion.mNormalMapWidth) / mRegion.mNormalMapWidth)
				{
					boxingPathCellList[kvp.Key - mRegion.mNormalMapWidth -1].mSectorSet = true;
					boxingPathCellList[kvp.Key - mRegion.mNormalMapWidth -1].mSector = this;
				}
				else
				{
					// Inner cells are removed from the builder map and returned to the pool when
					// pooling is on.
					ulong nmi = boxingPathCellList[triggerNmi].mIndex;
					int vertI=boxingPathCellList[triggerNmi].mVertIndex;
					
					if (NavMeshBuilder.poolPathCells)
					{
						NavMeshBuilder.mPathCellPool.AddFirst (NavMeshBuilder.mPathCells[nmi][vertI]);
					}
					NavMeshBuilder.mPathCells[nmi].Remove (vertI);
					// An emptied index gets the shared empty list so the already-sampled check
					// still skips it.
					if (NavMeshBuilder.mPathCells[nmi].Count ==0)
					{
						NavMeshBuilder.mPathCells.Remove (nmi);
						NavMeshBuilder.mPathCells.Add (nmi, NavMeshBuilder.mEmptyVerticalPathCellList);
					}
				}
			}
		}
	}
}
