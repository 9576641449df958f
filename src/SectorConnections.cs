/*
 * Links navigation sectors to their neighbours by walking each sector's four edges over a
 * row-major grid, where a cell's index is row * mNormalMapWidth + column and every index must be
 * below mNormalMapSize. At each edge step, a cell inside the sector (from boxingPathCellList) is
 * paired with the grid cell just outside it. NavMeshBuilder.mPathCells holds the stacked layers at
 * that outside index, and the layer nearest in height decides the neighbour sector.
 * GET_SECTOR_CONNECTIONS and CREATE_SECTOR_PORTALS both group consecutive steps that share a
 * neighbour into runs, and add mutual mSectorList entries when a run closes. Layers without a
 * sector set are ignored, so sectors must be assigned to their cells before either walker runs.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class SectorConnections
{
    /// <summary>
    /// Gates the trace messages in the __PNCI helpers used by PROCESS_NEIGHBOURING_CELL_INDEX.
    /// </summary>
    private static bool DBG_PNCI1 = false;
    /// <summary>
    /// Gates the message in __CSP00.
    /// </summary>
    private static bool DBG_CSP1 = false;

    /*
     * Get a pre-existing sector based on the given normal map point index and the normal map offset
     */
    public static PathSectorV01 GET_ADJACENT_SECTOR( PathSectorV01 sector, ulong nni, ulong sni,
        SortedDictionary<ulong, PathCellV01> boxingPathCellList )
    {
        // Both indices must address a grid cell; out-of-range input is logged and gives null
        // rather than an exception.
        if( nni < 0 || nni >= sector.mRegion.mNormalMapSize )
        {
            Debug.Log(" ##### ERROR: GET_ADJACENT_SECTOR( sector, ): 'nni' out of range: " + nni);
            return null;
        }
        if( sni < 0 || sni >= sector.mRegion.mNormalMapSize )
        {
            Debug.Log(" ##### ERROR: GET_ADJACENT_SECTOR( sector, ): 'sni' out of range: " + sni);
            return null;
        }

        // A step has no neighbour when the outside index has no stacked layers or the inside index
        // has no sector cell.
        if( !NavMeshBuilder.mPathCells.ContainsKey(nni) )
        {
            return null;
        }

 		if( !boxingPathCellList.ContainsKey(sni) )
		{
			return null;
		}

        // Seeding the best difference with the limit means only layers strictly closer than
        // mMAX_PORTAL_VERT_DIFF can win. Example with a limit of 0.5 and an inside cell at y=1.2:
        // layers at y=1.0 and y=3.0 differ by 0.2 and 1.8, so the first layer's sector is chosen.
        // If every layer differed by 0.5 or more, tempSector would stay equal to sector.
        float currentLowestHeight = path_ManagerV01.mMAX_PORTAL_VERT_DIFF;
        float currentHeight = currentLowestHeight;
        PathSectorV01 tempSector = sector;

        foreach( KeyValuePair<int, PathCellV01> item in NavMeshBuilder.mPathCells[nni] )
        {
            PathCellV01 cell = item.Value;
            currentHeight = Mathf.Abs(cell.mPosition.y - boxingPathCellList[sni].mPosition.y);
            // Layers without an assigned sector are skipped even when they are the closest in
            // height.
            if (cell.mSectorSet && currentHeight < currentLowestHeight)
            {
                currentLowestHeight = currentHeight;
                tempSector = cell.mSector;
            }
        }
        // When the nearest layer belongs to this same sector, the result is null, so such a step
        // reads as "no neighbour".
        if (tempSector != sector)
        {
            return tempSector;
        }
       return null;
    }

    /*
     * Warning - If mSlopeSamplingRes =/= 1, then rounditm * mSlopeSamplingRes MUST be performed.....
     * Small errors in long accumulate ~ like above - where mSlopeSamplingRes = 0.2f
     */
    public static void GET_SECTOR_CONNECTIONS( PathSectorV01 sector, ulong sectorStart, 
        SortedDictionary<ulong, PathCellV01> boxingPathCellList )
    {
        // These values count steps, not cells, rounded to the nearest step as the warning above
        // asks: a width of 2.0 with a resolution of 0.2 that comes out as 1.9999 / 0.2 still gives
        // 10. Both loops below use <= to include the far edge.
        ulong sectorEndCell = (ulong)( (sector.mMax.x - sector.mMin.x) / sector.mRegion.mSlopeSamplingRes + 0.5f );
        ulong sectorEndRow = (ulong)( (sector.mMax.z - sector.mMin.z) / sector.mRegion.mSlopeSamplingRes + 0.5f );
        // In every pass, tempEndCell marks where the open run began, and tempEndRow or
        // tempStartRow receives the run's length when it closes.
        ulong tempStartCell = 0;
        ulong tempEndCell = 0;
        ulong tempStartRow = 0;
        ulong tempEndRow = 0;



        /*
         * Loops iterate the boundaries of a sector grid.
         */
        PathSectorV01 tempAdjacentSector = null;
        // Holds the neighbour of the open run in all four passes; null means no run is open.
        PathSectorV01 leftAdjSector = null;

        // Left edge. It is skipped for sectors starting in column 0, where one cell to the left
        // would be the last cell of the previous row.
        if( sectorStart % sector.mRegion.mNormalMapWidth != 0 )
        {
            for( uint sector_iter = 0; sector_iter <= sectorEndRow; sector_iter++ )
            {
                // The outside cell is one left of the sector's first column in row sector_iter;
                // the inside cell is tempStartCell + 1.
                tempStartCell = sectorStart + (sector_iter * sector.mRegion.mNormalMapWidth) - 1;
                tempAdjacentSector = GET_ADJACENT_SECTOR( sector, tempStartCell, tempStartCell + 1, boxingPathCellList );
                if( tempAdjacentSector != null )
                {
                    // A different neighbour closes the previous run and opens a new one at this
                    // step.
                    if( tempAdjacentSector != leftAdjSector )
                    {
                        if( leftAdjSector != null )
                        {
                            // Run length in rows is the current row minus the row where the run
                            // began. Example with width 100: a run begun at inside cell 205 (row
                            // 2), closing at outside cell 499 (row 4), gives 4 - 2 = 2, so the
                            // link is added.
                            tempEndRow = (tempStartCell / sector.mRegion.mNormalMapWidth) - (tempEndCell / sector.mRegion.mNormalMapWidth);
                            tempStartRow = 0;
                            if( tempEndRow > 0 )
                            {
                                sector.mSectorList.Add( leftAdjSector );
                                leftAdjSector.mSectorList.Add( sector );
                            }
                        }
                        // Records the inside cell where the new run begins.
                        tempEndCell = tempStartCell + 1;
                    }
                    leftAdjSector = tempAdjacentSector;
                }
                else
                {
                    // A step with no neighbour closes any open run.
                    if( leftAdjSector != null )
                    {
                        tempEndRow = (tempStartCell / sector.mRegion.mNormalMapWidth) - (tempEndCell / sector.mRegion.mNormalMapWidth);
                        tempStartRow = 0;
                        if( tempEndRow > 0 )
                        {
                            sector.mSectorList.Add( leftAdjSector );
                            leftAdjSector.mSectorList.Add( sector );
                        }
                    }
                    leftAdjSector = null;
                }
            }
            // Closes a run still open after the last row. The current row here is the last one
            // visited, so a run that began on that row measures 0 and adds no link.
            if( leftAdjSector != null )
            {
                tempEndRow = (tempStartCell / sector.mRegion.mNormalMapWidth) - (tempEndCell / sector.mRegion.mNormalMapWidth);
                tempStartRow = 0;
                if( tempEndRow > 0 )
                {
                    sector.mSectorList.Add( leftAdjSector );
                    leftAdjSector.mSectorList.Add( sector );
                }
            }
        }

        // Top edge. It is skipped for sectors in the first grid row, where subtracting the width
        // would wrap the unsigned index.
        if( sectorStart >= sector.mRegion.mNormalMapWidth )
        {
            // Run state is reset so a run cannot carry over from the previous edge.
            tempEndCell = 0;
            tempAdjacentSector = null;
            leftAdjSector = null;
            for( uint sector_iter = 0; sector_iter <= sectorEndCell; sector_iter++ )
            {
                // The outside cell is in the row above; the inside cell is directly below it.
                tempStartCell = sectorStart + (sector_iter) - sector.mRegion.mNormalMapWidth;
                tempAdjacentSector = GET_ADJACENT_SECTOR( sector, tempStartCell, tempStartCell + sector.mRegion.mNormalMapWidth,
                    boxingPathCellList );
                if( tempAdjacentSector != null )
                {
                    if( tempAdjacentSector != leftAdjSector )
                    {
                        if( leftAdjSector != null )
                        {
                            tempEndRow = 0;
                            // Run length in columns is the current inside cell minus the inside
                            // cell where the run began, e.g. 312 - 308 = 4.
                            tempStartRow = tempStartCell + (sector.mRegion.mNormalMapWidth) - tempEndCell;
                            if( tempStartRow > 0 )
                            {
                                sector.mSectorList.Add( leftAdjSector );
                                leftAdjSector.mSectorList.Add( sector );
                            }

                        }
                        // Records the inside cell where the new run begins.
                        tempEndCell = (tempStartCell + sector.mRegion.mNormalMapWidth);
                    }
                    leftAdjSector = tempAdjacentSector;
                }
                else
                {
                    if( leftAdjSector != null )
                    {
                        tempEndRow = 0;
                        tempStartRow = tempStartCell + (sector.mRegion.mNormalMapWidth) - tempEndCell;
                        if( tempStartRow > 0 )
                        {
                            sector.mSectorList.Add( leftAdjSector );
                            leftAdjSector.mSectorList.Add( sector );
                        }
                    }
                    leftAdjSector = null;
                }
            }
            if( leftAdjSector != null )
            {
                tempEndRow = 0;
                tempStartRow = tempStartCell + (sector.mRegion.mNormalMapWidth) - tempEndCell;
                if( tempStartRow > 0 )
                {
                    sector.mSectorList.Add( leftAdjSector );
                    leftAdjSector.mSectorList.Add( sector );
                }
            }
        }

        // Right edge. It is skipped when stepping sectorEndCell columns from the start lands in
        // column 0 of the next row.
        if( (sectorStart + sectorEndCell) % sector.mRegion.mNormalMapWidth != 0 )
        {
            tempEndCell = 0;
            tempAdjacentSector = null;
            leftAdjSector = null;
            for( uint sector_iter = 0; sector_iter <= sectorEndRow; sector_iter++ )
            {
                // The outside cell is sectorEndCell columns right of the start in row sector_iter;
                // the inside cell is one to its left.
                tempStartCell = sectorStart + (sector.mRegion.mNormalMapWidth * sector_iter) + sectorEndCell;
                tempAdjacentSector = GET_ADJACENT_SECTOR( sector, tempStartCell, tempStartCell - 1, boxingPathCellList );
                if( tempAdjacentSector != null )
                {
                    if( tempAdjacentSector != leftAdjSector )
                    {
                        if( leftAdjSector != null )
                        {
                            tempEndRow = tempStartCell / sector.mRegion.mNormalMapWidth - tempEndCell / sector.mRegion.mNormalMapWidth;
                            tempStartRow = 0;
                            if( tempEndRow > 0 )
                            {
                                sector.mSectorList.Add( leftAdjSector );
                                leftAdjSector.mSectorList.Add( sector );
                            }
                        }
                        // This pass records the outside cell as the run start. Only rows are
                        // compared, so this counts the same as the inside cell would.
                        tempEndCell = tempStartCell;
                    }
                    leftAdjSector = tempAdjacentSector;
                }
                else
                {
                    if( leftAdjSector != null )
                    {
                        tempEndRow = tempStartCell / sector.mRegion.mNormalMapWidth - tempEndCell / sector.mRegion.mNormalMapWidth;
                        tempStartRow = 0;
                        if( tempEndRow > 0 )
                        {
                            sector.mSectorList.Add( leftAdjSector );
                            leftAdjSector.mSectorList.Add( sector );
                        }
                    }
                    leftAdjSector = null;
                }
            }
            if( leftAdjSector != null )
            {
                tempEndRow = tempStartCell / sector.mRegion.mNormalMapWidth - tempEndCell / sector.mRegion.mNormalMapWidth;
                tempStartRow = 0;
                if( tempEndRow > 0 )
                {
                    sector.mSectorList.Add( leftAdjSector );
                    leftAdjSector.mSectorList.Add( sector );
                }
            }

        }

        // Bottom edge. It runs only when the first cell of row sectorEndRow lies below
        // mNormalMapSize - mNormalMapWidth, that is, before the grid's final row.
        if( sectorStart + (sectorEndRow * sector.mRegion.mNormalMapWidth) < sector.mRegion.mNormalMapSize - sector.mRegion.mNormalMapWidth )
        {
            tempEndCell = 0;
            tempAdjacentSector = null;
            leftAdjSector = null;
            for( uint sector_iter = 0; sector_iter <= sectorEndCell; sector_iter++ )
            {
                // The outside cell is in row sectorEndRow; the inside cell is directly above it.
                tempStartCell = sectorStart + (sectorEndRow * sector.mRegion.mNormalMapWidth) + sector_iter;
                tempAdjacentSector = GET_ADJACENT_SECTOR( sector, tempStartCell, tempStartCell - sector.mRegion.mNormalMapWidth,
                    boxingPathCellList );
                if( tempAdjacentSector != null )
                {
                    if( tempAdjacentSector != leftAdjSector )
                    {
                        if( leftAdjSector != null )
                        {
                            tempEndRow = 0;
                            // Run length in columns, measured on inside cells as in the top pass.
                            tempStartRow = tempStartCell - sector.mRegion.mNormalMapWidth - tempEndCell;
                            if( tempStartRow > 0 )
                            {
                                sector.mSectorList.Add( leftAdjSector );
                                leftAdjSector.mSectorList.Add( sector );
                            }
                        }
                        tempEndCell = tempStartCell - sector.mRegion.mNormalMapWidth;
                    }
                    leftAdjSector = tempAdjacentSector;
                }
                else
                {
                    if( leftAdjSector != null )
                    {
                        tempEndRow = 0;
                        tempStartRow = tempStartCell - sector.mRegion.mNormalMapWidth - tempEndCell;
                        if( tempStartRow > 0 )
                        {
                            sector.mSectorList.Add( leftAdjSector );
                            leftAdjSector.mSectorList.Add( sector );
                        }
                    }
                    leftAdjSector = null;
                }
            }
            if( leftAdjSector != null )
            {
                tempEndRow = 0;
                tempStartRow = tempStartCell - sector.mRegion.mNormalMapWidth - tempEndCell;
                if( tempStartRow > 0 )
                {
                    sector.mSectorList.Add( leftAdjSector );
                    leftAdjSector.mSectorList.Add( sector );
                }
            }
        }

    }

    /*
     * Creates Sector Portals using the same method as GET_SECTOR_CONNECTIONS.
     */
    public static void CREATE_SECTOR_PORTALS( PathSectorV01 sector, ulong sectorStart,
        SortedDictionary<ulong, PathCellV01> boxingPathCellList )
    {
        // Uses the same step counts as GET_SECTOR_CONNECTIONS.
        ulong sectorEndCell = (ulong)( (sector.mMax.x - sector.mMin.x) / sector.mRegion.mSlopeSamplingRes + 0.5f );
        ulong sectorEndRow = (ulong)( (sector.mMax.z - sector.mMin.z) / sector.mRegion.mSlopeSamplingRes + 0.5f );

        // Each edge has its own start index, last inside index, neighbour index and run length.
        // The last two are passed by ref, so the four edges keep separate open runs within one
        // loop. The bottom edge walks row sectorEndRow - 1 of the sector, and the top edge its
        // first row.
        ulong rowEnd = sectorStart + (sectorEndRow - 1) * sector.mRegion.mNormalMapWidth;
        ulong cellEnd = rowEnd + sectorEndCell;
        short cellSectorIndex = -1;
        ulong portalSize = 0;

        ulong cellStart = sectorStart;
        ulong cellEnd2 = cellStart + sectorEndCell;
        short cellSectorIndex2 = -1;
        ulong portalSize2 = 0;

        ulong rowStart = sectorStart;
        ulong rowEnd2 = rowStart + sectorEndRow * sector.mRegion.mNormalMapWidth;
        short rowSectorIndex = -1;
        ulong portalSize3 = 0;

        // The left edge walks column 0 of the sector and the right edge column sectorEndCell - 1,
        // each for sectorEndRow + 1 rows.
        ulong rowStart2 = sectorStart + sectorEndCell - 1;
        ulong rowEnd3 = rowStart2 + sectorEndRow * sector.mRegion.mNormalMapWidth;
        short rowSectorIndex2 = -1;
        ulong portalSize4 = 0;

        // Both counters advance together. Horizontal edges take sectorEndCell + 1 steps and
        // vertical ones sectorEndRow + 1, so the loop runs to the longer count and the inner
        // checks stop the shorter edges. Example: 5 columns and 2 rows give 6 iterations, with the
        // left and right edges handled in the first 3.
        for( ulong sector_iter = 0, sector_iter2 = 0; sector_iter <= sectorEndCell || sector_iter2 <= sectorEndRow;
            sector_iter++, sector_iter2++ )
        {
            if( sector_iter <= sectorEndCell )
            {
                // The edge guards match GET_SECTOR_CONNECTIONS; the outside cell is one row below
                // the inside cell.
                if( sectorStart + sectorEndRow * sector.mRegion.mNormalMapWidth < sector.mRegion.mNormalMapSize - sector.mRegion.mNormalMapWidth )
                {
                    PROCESS_NEIGHBOURING_CELL_INDEX( sector, rowEnd + sector_iter, cellEnd, rowEnd + sector_iter + sector.mRegion.mNormalMapWidth,
                        ref cellSectorIndex, ref portalSize, boxingPathCellList );

                }
                // Top edge, with the outside cell one row above.
                if( sectorStart >= sector.mRegion.mNormalMapWidth )
                {
                PROCESS_NEIGHBOURING_CELL_INDEX( sector, cellStart + sector_iter, cellEnd2, cellStart + sector_iter - sector.mRegion.mNormalMapWidth,
                    ref cellSectorIndex2, ref portalSize2, boxingPathCellList );
                }

            }

            if( sector_iter2 <= sectorEndRow )
            {
                // Left edge, with the outside cell one column left.
                if( sectorStart % sector.mRegion.mNormalMapWidth > 0 )
                {
                PROCESS_NEIGHBOURING_CELL_INDEX( sector, rowStart + sector_iter2 * sector.mRegion.mNormalMapWidth,
                    rowEnd2, rowStart - 1 + sector_iter2 * sector.mRegion.mNormalMapWidth,
                    ref rowSectorIndex, ref portalSize3, boxingPathCellList );

                }
                // Right edge, with the outside cell one column right.
                if( (sectorStart + sectorEndCell) % sector.mRegion.mNormalMapWidth != 0 )
                {
                PROCESS_NEIGHBOURING_CELL_INDEX( sector, rowStart2 + sector_iter2 * sector.mRegion.mNormalMapWidth,
                    rowEnd3, rowStart2 + 1 + sector_iter2 * sector.mRegion.mNormalMapWidth,
                    ref rowSectorIndex2, ref portalSize4, boxingPathCellList );


                }
            }
        }
    }

    /// <summary>
    /// Debugging for CREATE_SECTOR_PORTALS(...)
    /// </summary>
    private static void __CSP00()
    {
		if( DBG_CSP1 )
		{
			BLAZEDU.MSG( ">>>>>>>>>>>>", "CREATE_SECTOR_PORTALS", string.Empty, 10000.0f );
		}
    }

	/// <summary>
	/// Advances one edge's run by one step. The neighbour sector index and run length live in the
	/// caller's ref variables, with -1 and 0 meaning no open run. A run is linked both ways only
	/// once it covers at least two consecutive steps. Example: neighbours A, A, B, B, with the last
	/// B at the end index. The first B links A (length 2) and opens B at 1, and the end index
	/// raises B to 2 and links it.
	/// </summary>
	private static void PROCESS_NEIGHBOURING_CELL_INDEX( PathSectorV01 sector, ulong sci, ulong sectorEdgeEndIndex, ulong nci,
        ref short currentNeighbourSectorIndex, ref ulong portalSize, SortedDictionary<ulong, PathCellV01> boxingPathCellList )
    {
        __PNCI10( sector, sci, sectorEdgeEndIndex, nci );

        PathCellV01 neighbourCell = null;
        PathCellV01 currentBoxingPathCell = null;
        // A missing inside cell falls through to the closing branch below.
        boxingPathCellList.TryGetValue( sci, out currentBoxingPathCell );

        if( currentBoxingPathCell != null )
        {
            // Gets the height-matched layer at nci, or null when no layer qualifies.
            if( (neighbourCell = GET_SECTOR_PATHCELL_FOR_HEIGHT( nci, currentBoxingPathCell.mPosition.y,
                sector.mRegion )) != null )
            {
                //Start a New Neighbour Region Portal
                if( currentNeighbourSectorIndex < 0 )
                {
                    __PNCI20( sci, nci );
                    currentNeighbourSectorIndex = neighbourCell.mSector.mIndex;
                    portalSize = 1;
                }

                //Neighbour Region has changed - Add Portal to List
                else if( neighbourCell.mSector.mIndex != currentNeighbourSectorIndex )
                {
                    if( portalSize > 1 )
                    {
                        // Links go through this sector's region's mRegionSectorList2, keyed by the
                        // stored index, so the neighbour's mIndex must be its key in that same
                        // list.
                        sector.mSectorList.Add( sector.mRegion.mRegionSectorList2[currentNeighbourSectorIndex] );

                        sector.mRegion.mRegionSectorList2[currentNeighbourSectorIndex].mSectorList.Add( sector );
                    }
                    currentNeighbourSectorIndex = neighbourCell.mSector.mIndex;
                    portalSize = 1;
                }

                //Add Portal to List if region is at the end
                else if( sci == sectorEdgeEndIndex )
                {
                    // The end index links without resetting the ref state. portalSize is at least
                    // 1 here, so the increment always reaches 2 or more.
                    if( ++portalSize > 1 )
                    {
                        sector.mSectorList.Add( sector.mRegion.mRegionSectorList2[currentNeighbourSectorIndex] );

                        sector.mRegion.mRegionSectorList2[currentNeighbourSectorIndex].mSectorList.Add( sector );
                    }
                }

                //Same Neighbour Region Portal - Add Point
                else
                {
					__PNCI80();
                    ++portalSize;
                }

                // Returning keeps a matched step away from the closing branch.
                return;
            }
        }

        //End Neighbour Region Portal
        if( currentNeighbourSectorIndex >= 0 )
        {
            // Reached when the inside cell is absent or no layer matches. An open run is linked if
            // it spans two or more steps, then the state is reset so the next match starts a fresh
            // run.
            __PNCI90();
            if( portalSize > 1 )
            {
                sector.mSectorList.Add( sector.mRegion.mRegionSectorList2[currentNeighbourSectorIndex] );

                sector.mRegion.mRegionSectorList2[currentNeighbourSectorIndex].mSectorList.Add( sector );
            }
            currentNeighbourSectorIndex = -1;
            portalSize = 0;
        }
    }


	/// <summary>
	/// Debugging utils
	/// </summary>

    private static void __PNCI10( PathSectorV01 sector, ulong sci, ulong sectorEdgeEndIndex, ulong nci )
    {
        // Prints only when DBG_PNCI1 is set.
        if( DBG_PNCI1 )
        {
            BLAZEDU.MSG( "Sector["+sector.mIndex+"]: sci: "+sci+" end: "+sectorEdgeEndIndex+" nci: "+nci, "PROCESS_NEIGHBOURING_CELL_INDEX", string.Empty, 10000.0f );
        }
    }

    private static void __PNCI20( ulong sci, ulong nci )
    {
        if( DBG_PNCI1 )
        {
            BLAZEDU.MSG( "FOUND Neighbour: sci: "+sci+" nci: "+nci, "PROCESS_NEIGHBOURING_CELL_INDEX", string.Empty, 10000.0f );
        }
    }

    private static void __PNCI80() {
        if( DBG_PNCI1 ) { BLAZEDU.MSG( "Neighbour Continues", "PROCESS_NEIGHBOURING_CELL_INDEX", string.Empty, 10000.0f ); } }

    private static void __PNCI90() {
        if( DBG_PNCI1 ) { BLAZEDU.MSG( "Neighbour Ended", "PROCESS_NEIGHBOURING_CELL_INDEX", string.Empty, 10000.0f ); } }

    /// <summary>
    /// Returns the layer at ci whose height is nearest refHeight, among layers with a sector set
    /// that differ by strictly less than mMAX_PORTAL_VERT_DIFF. It returns null when ci is out of
    /// range, has no layers, or nothing qualifies. Unlike GET_ADJACENT_SECTOR, it returns the cell
    /// itself and does not filter out any particular sector.
    /// </summary>
    private static PathCellV01 GET_SECTOR_PATHCELL_FOR_HEIGHT( ulong ci, float refHeight, pathRegionV01 region )
    {
		// verbose is fixed to false, so neither log line below prints.
		bool verbose = false;

        if( ci < 0 || ci >= region.mNormalMapSize || !NavMeshBuilder.mPathCells.ContainsKey( ci ) )
        {
			if( verbose ) { Debug.Log("        :::::> GPCFH(): Cell Index OUT OF RANGE or path_ManagerV01.mPathCells.ContainsKey( ci ): ->"+NavMeshBuilder.mPathCells.ContainsKey( ci )+"<- is 'false' : ci["+ci+"]: refHeight:"+refHeight+"--["+UnityEngine.Random.value+"\n"); }
            return null;
        }

        float leastHeightDiffCURRENT = path_ManagerV01.mMAX_PORTAL_VERT_DIFF;
        float leastHeightDiffTEMP = leastHeightDiffCURRENT;

        PathCellV01 cellReturn = null;

        bool foundAndValid = false;
        foreach( KeyValuePair<int, PathCellV01> item in NavMeshBuilder.mPathCells[ci] )
        {
            PathCellV01 cell = item.Value;
            if( cell.mSectorSet ) 
            {
				if( (leastHeightDiffTEMP=Mathf.Abs(cell.mPosition.y - refHeight)) < leastHeightDiffCURRENT )
				{
					leastHeightDiffCURRENT = leastHeightDiffTEMP;
					cellReturn = cell;
					foundAndValid = true;
				}
            }
        }

        // foundAndValid is set together with cellReturn, so this test matches checking cellReturn
        // for null.
        if( !foundAndValid )
        {
			if( verbose ) { Debug.Log("        :::::> GPCFH(): No valid HeightDifference was Found : ci["+ci+"]: refHeight:"+refHeight+" leastHeightDiffTEMP: "+leastHeightDiffTEMP+"   --["+UnityEngine.Random.value+"\n"); }
            return null;
        }

        return cellReturn;
    }
}
