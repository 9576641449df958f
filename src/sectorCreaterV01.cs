/*
 * Splits a region's grid of path cells into rectangular sectors and indexes them for lookup.
 * CREATE_REGION_PATH_SECTORS grows boxes row by row from each start cell. It asks TRAVERSABLE_CELL
 * whether each cell fits, keeps boxes that reach a minimum side length, and registers each one as
 * a PathSectorV01 in the region's list, its SectorOctreeV01 and its RTree. The sweep runs with
 * minimum sides 5, 4 and then 2, and the last pass also holds boxes away from the border to
 * BRIDGE_SECTOR. Cells come from NavMeshBuilder.mPathCells, where each grid index maps to a set of
 * cells keyed by int that the code tells apart by height. The octree later answers point-in-sector
 * and nearest-sector queries.
 */
using UnityEngine;
using System.Collections.Generic;

public static class sectorCreaterV01 {
  /// <summary>
  /// Runs up to three full sweeps over the grid; each sweep tries start cells in index order, grows
  /// one box from each, and turns boxes that meet the pass minimum into sectors numbered from 0 in
  /// creation order, so earlier passes with larger minimums take ground first.
  /// </summary>
  public static void CREATE_REGION_PATH_SECTORS( pathRegionV01 region ) {
     // The shared stopwatch is reset and started here and read by the closing log, so it times
     // this call alone.
     region_ManagerV01.mRMStopwatch1.Reset();
     region_ManagerV01.mRMStopwatch1.Start();

     // Without pooling, cells must already be in NavMeshBuilder.mPathCells; an empty table ends
     // the call with no sectors, before the stopwatch is stopped.
     if( !NavMeshBuilder.poolPathCells && NavMeshBuilder.mPathCells.Count == 0 ) { Debug.Log("  !! CREATE_REGION_PATH_SECTORS(): No PathCells Available for Region [Pooling not set] --["+Random.value+"\n"); return; }

     region.mConnectedSectorGroupIDs = 0;
     // Sector index passed to each new PathSectorV01 and used as its key in mRegionSectorList2; it
     // only grows, so keys are distinct within one call.
     short t_PSIndex = 0;
     // Cells of the box being grown, keyed by grid index, each holding the layer chosen for that
     // index; emptied after every box.
     SortedDictionary<ulong, PathCellV01> boxingPathCellList = new SortedDictionary<ulong, PathCellV01>();
     // Serves both as the height of the first boxed cell (set by TRAVERSABLE_CELL) and as a marker
     // of why a row stopped: 2 means a claimed cell on the first row, 3 on a later row, 4 the
     // map's right edge; only 2 is read back.
     float refHeight = 0.0f;
     ulong t_boxStart = 0;
     ulong t_boxWidth = 0;
     ulong t_boxLength = 0;
     // Only its value 5 is used, as the first pass's minimum side length in cells.
     ulong sizeRange = 5;
     ulong maxSizeRange = 4;
     ulong minSizeRange = sizeRange;
     ulong stopSizeRange = 2;
     PathCellV01 adjPathCell;
     // False for the first two passes; true on the size-2 pass, where it turns on the HAS_MIN_BOX
     // border tests and the BRIDGE_SECTOR requirement.
     bool UPDATE_LOG1 = false;
     // Counts rows, boxes and passes together; once it exceeds ZZ_DBGIMAX1, each loop level logs
     // and breaks out.
     int ZZ_DBGI1 = 0;
     int ZZ_DBGIMAX1 = 999999;
     bool BOX_DBG1 = false;
     bool BOX_ROW_DBG1 = true;
     do {
           // Each pass restarts its start search at grid index 0.
           t_boxStart = 0;
           do {
                 t_boxWidth = 0;
                 t_boxLength = 0;

                 // Grid index of the first cell of the row being scanned; row n of the box starts
                 // at t_boxStart + n * mNormalMapWidth.
                 ulong currentWidth = t_boxStart;

                 if( minSizeRange < maxSizeRange ) { minSizeRange = maxSizeRange; }
                 // Marks a box that needs no BRIDGE_SECTOR test; it is only evaluated on the
                 // size-2 pass.
                 bool HAS_MIN_BOX = false;
                 if( BOX_DBG1 ) { 
                    Debug.Log( Random.value+"\n"); 
                    Debug.Log(" :SC(): )))))))))))))))))))))))))))))))))))))))))))))))))))))))NEW BOX ["+t_boxStart+"]:: boxingPathCellList.Count: "+boxingPathCellList.Count+" sres: "+minSizeRange+" ))))))))))))))))))))))))))))))))))) --["+Random.value+"\n"); 
                 }
                 //---select box
                 while( currentWidth < region.mNormalMapSize ) { //0 - normalMapSize, +/- adjacent sampling res (one row at a time) --x,z
                     if( BOX_DBG1 ) { Debug.Log(" :SC(): oooo Box["+t_boxStart+"] - NEW ROW ["+currentWidth+"]( "+t_boxWidth+" x "+t_boxLength+" ) :: boxingPathCellList.Count: "+boxingPathCellList.Count+" ----------- --["+Random.value+"\n"); }

                     //horizontal scan_line_sampling
                     ulong rowWidth = 0;
                     // Scan cursor for this row; it moves right only and never wraps, because the
                     // map-edge test stops the row on the last column.
                     ulong sci = currentWidth;

                     // On the first row the width is open, so the row runs until a cell fails;
                     // later rows are capped at the current box width.
                     while( t_boxWidth == 0 || rowWidth < t_boxWidth ) { 
                        // First row only: if the cell just added before sci has mSectorSet, the
                        // row ends here. At sci 0, sci-1 wraps to the largest ulong, which is not
                        // a key.
                        if( t_boxWidth == 0 && boxingPathCellList.ContainsKey(sci-1) && boxingPathCellList[sci-1].mSectorSet ) { refHeight = 2; 
                            if( BOX_DBG1 && BOX_ROW_DBG1 ) { Debug.Log(" :SC():>> EXISTING SECTOR REACHED [on First Row] - ci["+sci+"]: box:"+t_boxStart+"( "+t_boxWidth+"xL reHeight: "+refHeight+"--["+Random.value+"\n"); }
                            break; 
                        }
                        // Later rows: while sci's column minus the start column plus one is below
                        // the width, a claimed boxed cell directly above ends the row. Example:
                        // width 10, start column 3, sci column 7 gives 7-3+1 = 5 < 10.
                        if( t_boxWidth != 0 && sci%region.mNormalMapWidth - t_boxStart%region.mNormalMapWidth + 1 < t_boxWidth && boxingPathCellList[sci-region.mNormalMapWidth].mSectorSet ) { refHeight = 3; 
                            if( BOX_DBG1 && BOX_ROW_DBG1 ) { Debug.Log(" :SC():>> EXISTING SECTOR REACHED [on additional Row] - ci["+sci+"]: box:"+t_boxStart+"( "+t_boxWidth+"xL reHeight: "+refHeight+"--["+Random.value+"\n"); }
                            break; 
                        }
                        // Adds sci to the box when it fits its boxed left and upper neighbours;
                        // the first failing cell ends the row without being added.
                        if( !TRAVERSABLE_CELL( sci, t_boxStart, t_boxWidth, ref refHeight, boxingPathCellList, region, true) ) { if( BOX_DBG1 && BOX_ROW_DBG1 ) { Debug.Log(" :SC():>> BREAK ROW: non-traversable-cell: ci["+sci+"] :: rowWidth: "+rowWidth+"--["+Random.value+"\n"); } break; } //Horizontal_Sweep    (pivot on the edge of the bounding box)
                        rowWidth++;
                        // Counted before this test, so a row that reaches the last column includes
                        // it, and sci stays on that last cell.
                        if( (sci+1) % region.mNormalMapWidth == 0 ) { refHeight = 4; if( BOX_DBG1 && BOX_ROW_DBG1 ) { Debug.Log(" :SC():>> BREAK ROW: At-map-edge: ci["+sci+"] :: rowWidth: "+rowWidth+"--["+Random.value+"\n"); } break; }
                        sci++; //x
                    }
               
                    // The border exemption needs rowWidth > 1 and the box starting in the left
                    // column or top row, or, from the second row on, the box's right side on the
                    // map's right edge. Otherwise a first row stopped by a claimed cell (marker 2)
                    // qualifies when the cell left of the box start, at the start cell's height,
                    // is claimed.
                    if( UPDATE_LOG1 && !HAS_MIN_BOX ) {
                       if( rowWidth > 1 && ( t_boxStart%region.mNormalMapWidth==0 || t_boxStart/region.mNormalMapWidth==0 || t_boxLength>0 && (t_boxStart+t_boxWidth)%region.mNormalMapWidth==0 ) ) {
                          HAS_MIN_BOX = true;
                       } else if( refHeight == 2 ) {
                          if( (adjPathCell=GET_PATHCELL_FOR_HEIGHT( t_boxStart-1, boxingPathCellList[t_boxStart].mPosition.y, region )) != null && adjPathCell.mSectorSet ) {
                            HAS_MIN_BOX = true;
                          }
                       }
                    }
                    // Clears the marker so no stale value carries into the next row.
                    refHeight = 0.0f;
                    if( t_boxLength == 0 ) {
                       // A first row shorter than the pass minimum ends the box. If any cell was
                       // boxed, the start cell's normal y is negated; while mClimbingTolerance
                       // stays above the negated value, the slope test then rejects it for the
                       // rest of the pass, as a start and inside other boxes.
                       if( rowWidth<minSizeRange ) { if( rowWidth>0 ) { boxingPathCellList[t_boxStart].mNormal.y *= -1; } break; } //no first row box -- break out(stop)
                       else { t_boxWidth = rowWidth; }
                     } else if( rowWidth < t_boxWidth ) {
                          // A short row after the box already has the minimum length ends the box
                          // at its current length. The loop removes keys from sci+1 down to
                          // sci-rowWidth, which covers every cell this row added; Remove ignores
                          // keys that are absent.
                          if( t_boxLength >= minSizeRange ) { //remove partial row bring back all partial box columns into previous width range -- break out(stop)
                              for( ulong i=0; i<=rowWidth+1; i++ ) { boxingPathCellList.Remove(sci-i+1); } break;
                          } else { //Shrink Scan width if (rowScanWidth > width) else invalidate row
                               // The box is still shorter than the minimum, so a narrower row that
                               // is itself wide enough shrinks the whole box. Example: minimum 5,
                               // width 8, a third row 6 wide removes columns 6 and 7 from rows 0
                               // to 2, and the width becomes 6.
                               if( rowWidth >= minSizeRange ) { //remove column adjustment (removes every failed rows width from every 'above' row)
                                    for( ulong i=t_boxStart+rowWidth; i<t_boxStart+t_boxWidth; i++ ) {
                                        for( ulong k=0; k<=t_boxLength; k++ ) {
                                            boxingPathCellList.Remove(i+k*region.mNormalMapWidth);
                                        }
                                    }
                                    t_boxWidth = rowWidth;
                                    // The narrower box must earn its border or neighbour exemption
                                    // again.
                                    HAS_MIN_BOX = false;
                               } else { boxingPathCellList[t_boxStart].mNormal.y *= -1; break; } //invalidate row: failed_row_width < min_sector_width_size (-- sector missed (stop))
                          }
                     }
                     // Counts the row just accepted; a row that ended the box with break is not
                     // counted.
                     t_boxLength++;
                     currentWidth = t_boxStart + region.mNormalMapWidth * t_boxLength; // (+= normalMapWidth) next x_axis_step
                     if( (ZZ_DBGI1 = ZZ_DBGI1+1) > ZZ_DBGIMAX1 ) { Debug.Log(" :SC():>>111: !!!!!!!!!!!............ DEBUG BREAK :  while( true ) { :: createSectorPortals( ) <box> !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!--["+Random.value+"\n"); break; }
                } //end while( currentWidth ...
                if( BOX_DBG1 ) { Debug.Log(" :SC():>> BOX FINISHED :: ["+t_boxStart+"]("+t_boxWidth+" x "+t_boxLength+") [sres:"+minSizeRange+"] :: boxingPathCellList.Count: "+boxingPathCellList.Count+" _________________________--["+Random.value+"\n"); }

                // On the size-2 pass, a box without the exemption must pass BRIDGE_SECTOR;
                // otherwise its start cell is marked and a zero width blocks sector creation
                // below.
                if( UPDATE_LOG1 && !HAS_MIN_BOX && t_boxWidth>0 && !BRIDGE_SECTOR(region, t_boxStart, t_boxWidth, t_boxLength, boxingPathCellList) ) { boxingPathCellList[t_boxStart].mNormal.y *= -1;  if( BOX_DBG1 ) { Debug.Log(" :SC():>> -- !BRIDGE_SECTOR : invalidating: boxStart:  ["+t_boxStart+"]("+t_boxWidth+" x "+t_boxLength+") --["+Random.value+"\n"); } t_boxWidth = 0; }

                 //if ( box is a valid space for sector creation )
                 if( t_boxWidth >= minSizeRange && t_boxLength >= minSizeRange ) {
                      if( BOX_DBG1 ) { Debug.Log(" :SC():>> ######################################## NEW SECTOR :: ["+t_boxStart+"]("+t_boxWidth+" x "+t_boxLength+") :: boxingPathCellList.Count: "+boxingPathCellList.Count+" #######################################--["+Random.value+"\n"); Debug.Log( Random.value+"\n"); }
                      // Seeds the height range from the first and last boxed cells, then widens it
                      // over every boxed cell.
                      float SectorHeightMin = boxingPathCellList[t_boxStart].mPosition.y;
                      // Index of the last row's last column: start + mNormalMapWidth*(length-1) +
                      // width-1. Example: start 10, width 4, length 3 on a 100-wide map gives
                      // 10+200+3 = 213.
                      float SectorHeightMax = boxingPathCellList[t_boxStart+region.mNormalMapWidth*(t_boxLength-1)+t_boxWidth-1].mPosition.y;
                      foreach( KeyValuePair<ulong, PathCellV01> entry in boxingPathCellList ) {
                          if( entry.Value.mPosition.y < SectorHeightMin ) { SectorHeightMin = entry.Value.mPosition.y; }
                          if( entry.Value.mPosition.y > SectorHeightMax ) { SectorHeightMax = entry.Value.mPosition.y; }
                      }

                      // Only boxes whose height range overlaps the region's vertical bounds become
                      // sectors; this method does not claim the cells of a dropped box, so later
                      // boxes may use them.
                      if( SectorHeightMax >= region.mMin.y && SectorHeightMin <= region.mMax.y ) {
                         //--- create Sector
                         PathSectorV01 newSector = new PathSectorV01(region, t_PSIndex, t_boxStart, t_boxStart + region.mNormalMapWidth*(t_boxLength-1) + t_boxWidth-1, SectorHeightMin, SectorHeightMax, boxingPathCellList);
                         region.mRegionSectorList2.Add( t_PSIndex, newSector );

                         //--Mapping
                         region.mSectorOctree.AddSector( newSector ); t_PSIndex++;

                         // The R-tree rectangle runs from the first cell's position to the last
                         // cell's position plus one mSlopeSamplingRes in x and z, with y replaced
                         // by the full height range.
                         Vector3 Min = boxingPathCellList[t_boxStart].mPosition;
                         Vector3 Max = boxingPathCellList[t_boxStart+region.mNormalMapWidth*(t_boxLength-1) + t_boxWidth-1].mPosition;
                         Max.x += region.mSlopeSamplingRes;
                         Max.z += region.mSlopeSamplingRes;
                         Min.y = SectorHeightMin;
                         Max.y = SectorHeightMax;
                         region.mSectorRTree.Add( new RTree.Rectangle( Min, Max ), newSector );
                      }
                 }
                 //--clear BoxingPathCellList
                 boxingPathCellList.Clear();

                 //--move start to next traversable cell
                 t_boxStart++;
                 // Finds the next start: skips each row's last column and stops at the first index
                 // that TRAVERSABLE_CELL accepts in probe mode (empty box, nothing added), which
                 // rejects steep and claimed layers.
                 while( t_boxStart < region.mNormalMapSize-region.mNormalMapWidth-1 ) {
                     // A box started in the last column could only be one cell wide.
                     if( (t_boxStart+1) % region.mNormalMapWidth == 0 ) { t_boxStart++; continue; }
                     if( TRAVERSABLE_CELL( t_boxStart, t_boxStart, 0, ref refHeight, boxingPathCellList, region, false) ) {
                         break;
                     }
                     t_boxStart++;
                 }
                 if( (ZZ_DBGI1 = ZZ_DBGI1+1) > ZZ_DBGIMAX1 ) { Debug.Log("sres: "+minSizeRange+" :SC():>> 222: !!!!!!!!!!!............ DEBUG BREAK :  while( true ) { :: createSectorPortals( ) <box> !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!--["+Random.value+"\n"); break; }
           } while( t_boxStart < region.mNormalMapSize-region.mNormalMapWidth-1 );
           //--invalidate single remaining cells with negative normal y-axis directions ..which path_manager uses for sector traversal
           for( ulong ci=0; ci<region.mNormalMapSize; ci++ ) {
                if( NavMeshBuilder.mPathCells.ContainsKey( ci ) ) {
                  foreach( KeyValuePair<int, PathCellV01> entry in NavMeshBuilder.mPathCells[ci] ) {
                      if( entry.Value.mNormal.y < 0.0f ) { entry.Value.mNormal.y *=-1; }
                  }
                }
           }
           // Pass schedule: after the 5 pass minSizeRange drops to 4; after the 4 pass, where it
           // equals maxSizeRange, both become 2 and UPDATE_LOG1 turns on; after the 2 pass it
           // drops to 1, below maxSizeRange, which ends the loop.
           if( minSizeRange == maxSizeRange && maxSizeRange > stopSizeRange ) { maxSizeRange = stopSizeRange; minSizeRange = stopSizeRange; UPDATE_LOG1=true; } else { minSizeRange--; }
           if( (ZZ_DBGI1 = ZZ_DBGI1+1) > ZZ_DBGIMAX1 ) { Debug.Log("sres:"+minSizeRange+" 333: !!!!!!!!!!!............ DEBUG BREAK :  while( true ) { :: createSectorPortals( ) <box> !!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!!--["+Random.value+"\n"); break; }
     } while( minSizeRange>=maxSizeRange );

     region_ManagerV01.mRMStopwatch1.Stop();
     // Reports the sector count and the time for the whole call.
     Debug.Log(" :SC():>> REGION["+region.mIndex+"]: <SECTOR COUNT: "+region.mRegionSectorList2.Count+"> <Time: "+region_ManagerV01.mRMStopwatch1.Elapsed+"> -- <DBGi1: "+ZZ_DBGI1+">--["+Random.value+"\n");
  }
  //-----
  private static bool BRIDGE_SECTOR( pathRegionV01 region, ulong boxStart, ulong boxWidth, ulong boxLength, SortedDictionary<ulong, PathCellV01> boxingPathCellList ) {
    //---> ensure adjacent pathCell signifies sector adjacency to othersectors (not a 'bridge')
          bool hasAscendingBridge = false;
          bool hasDescendingBridge = false;
          PathCellV01 adjPC;
          // A box reaching the grid's last row, or starting in the first row, passes without a
          // check.
          if( boxStart + region.mNormalMapWidth * boxLength >= region.mNormalMapSize ) { return true; } //out of bounds

          if( boxStart < region.mNormalMapWidth ) { return true; } //out of bounds

          // Examines columns 0 to width-2, leaving out the last column; the caller passes only
          // widths above zero. The ascending test looks, at the box's last-row index in that
          // column, for the layer nearest that boxed cell's height; the descending test looks one
          // row above the box's first row. Each flag latches once a claimed layer is found.
          for( ulong i=0; i<boxWidth-1; i++ ) {
            if( !hasAscendingBridge ) {
                if( (adjPC = GET_PATHCELL_FOR_HEIGHT( boxStart+region.mNormalMapWidth*(boxLength-1)+i, boxingPathCellList[boxStart+region.mNormalMapWidth*(boxLength-1)+i].mPosition.y, region )) != null && adjPC.mSectorSet ) { hasAscendingBridge=true; }
            }
            if( !hasDescendingBridge ) {
                if( (adjPC = GET_PATHCELL_FOR_HEIGHT( boxStart-region.mNormalMapWidth+i, boxingPathCellList[boxStart+i].mPosition.y, region )) != null && adjPC.mSectorSet ) { hasDescendingBridge=true; }
            }
          }
          // True only when both tests found a claimed layer.
          return hasAscendingBridge && hasDescendingBridge;
  }
  /// <summary>
  /// Returns the layer at grid index ci whose height is nearest refHeight, if the gap is strictly
  /// under twice mSlopeSamplingRes, else null. Example: res 0.5 gives a 1.0 window; layers at 3.0
  /// and 3.8 with refHeight 3.5 differ by 0.5 and 0.3, so the 3.8 layer is returned, while a lone
  /// layer at 5.0 gives null.
  /// </summary>
  private static PathCellV01 GET_PATHCELL_FOR_HEIGHT( ulong ci, float refHeight, pathRegionV01 region ) {
          bool BOX_DBG1 = false;
          if( NavMeshBuilder.poolPathCells ) {
            // With pooling on, asks NavMeshBuilder for ci's cells before the lookup.
            NavMeshBuilder.GET_PATHCELLS_FOR_INDEX( ci, region );
          }
          // Indexes past the end of the grid, or with no cells, give null.
          if( ci<0 || ci>=region.mNormalMapSize || !NavMeshBuilder.mPathCells.ContainsKey( ci ) ) {
              if( BOX_DBG1 ) {
                Debug.Log("        :::::> GPCFH(): Cell Index OUT OF RANGE or path_ManagerV01.mPathCells.ContainsKey( ci ): ->"+NavMeshBuilder.mPathCells.ContainsKey(ci)+"<- is 'false' : ci["+ci+"]: refHeight:"+refHeight+"--["+Random.value+"\n");
              }
              return null;
          }
          float leastHeight = region.mSlopeSamplingRes * 2.0f;
          float tempHeight = leastHeight;
          PathCellV01 foundPC = null;
          bool HAS_MIN_HEIGHT=false;
            foreach( KeyValuePair<int, PathCellV01> entry in NavMeshBuilder.mPathCells[ci] ) {
                PathCellV01 pc = entry.Value;
                // Strict less-than: when gaps are equal, the layer met first in enumeration is
                // kept.
                if( (tempHeight = Mathf.Abs( pc.mPosition.y - refHeight )) < leastHeight ) {
                    leastHeight = tempHeight;
                    foundPC = pc;
                    HAS_MIN_HEIGHT=true;
                }
            }
           if( !HAS_MIN_HEIGHT ) {
              if( BOX_DBG1 ) {
                Debug.Log("        :::::> GPCFH(): No valid HeightDifference was Found : ci["+ci+"]: refHeight:"+refHeight+" leastHeightDiffTEMP: "+tempHeight+"   --["+Random.value+"\n");
              }
              return null; //not found
           }
          return foundPC;
  }
  /// <summary>
  /// Decides whether grid index ci can join the current box and, with addPathCell true, stores the
  /// chosen layer under ci. In an empty box the first layer that is neither too steep nor claimed
  /// wins and sets refHeight. Otherwise a layer must lie within twice mSlopeSamplingRes of every
  /// boxed neighbour, all neighbours must pick layers of the same height, and large gaps also need
  /// a clear shelf raycast.
  /// </summary>
  private static bool TRAVERSABLE_CELL( ulong ci, ulong boxStart, ulong boxWidth, ref float refHeight, SortedDictionary<ulong, PathCellV01> boxingPathCellList, pathRegionV01 region, bool addPathCell ) {
         bool BOX_DBG1 = false;
         bool BOX_ROW_DBG1 = true;

         if( NavMeshBuilder.poolPathCells ) {
            NavMeshBuilder.GET_PATHCELLS_FOR_INDEX( ci, region );
         }
         //--get the best choice path_cell <region.mClimbingTolerance, vertical_neighbors> = crossref{regionLevel_pathCell, adjLevel_pathCell}
         if( ci<0 || ci>=region.mNormalMapSize || !NavMeshBuilder.mPathCells.ContainsKey( ci ) ) { return false; }
         bool isTraversable = true;
         // Neighbour indexes in fixed slot order: 0 left, 1 top-left, 2 top, 3 top-right. Near
         // index 0 or in the first row they wrap as ulong and are not box keys.
         ulong[] cis = new ulong[4] { ci-1, ci-region.mNormalMapWidth-1, ci-region.mNormalMapWidth, ci-region.mNormalMapWidth+1 };
         // Per-slot best gaps start at twice mSlopeSamplingRes, so only layers strictly closer
         // than that count as compatible.
         float leastHeightDiff = region.mSlopeSamplingRes * 2.0f; //adjacent search height range
         float[] leastHeightDiffsMulti = new float[4] { leastHeightDiff, leastHeightDiff, leastHeightDiff, leastHeightDiff }; //adjacent search height range
         // Best-matching layer of ci for each neighbour slot; null means no layer came close
         // enough to that neighbour.
         PathCellV01[] validCompatiblePCs = new PathCellV01[4];
         bool hasCompatiblePC = false;
         Vector3 a1 = Vector3.zero, a2 = Vector3.zero;
         foreach( KeyValuePair<int, PathCellV01> entry in NavMeshBuilder.mPathCells[ci] ) {
                PathCellV01 pc = entry.Value;
                //--NON_TRAVERSABLE CELLS --Conditions
                if( region.mClimbingTolerance > pc.mNormal.y ) {// is it within climbing angle
                   if( BOX_DBG1 && BOX_ROW_DBG1 ) { Debug.Log(" xxxxx NON_TRAVERSABLE CELL: SLOPE TOO GREAT - ci["+ci+"]<"+pc.mPosition.y+">: box:"+boxStart+"( "+boxWidth+"xL reHeight: "+refHeight+"--["+Random.value+"\n"); } continue;
                }
                // Claimed layers are rejected at the box start and in probe mode; inside a growing
                // box they may be added, and the row then stops at them.
                if( pc.mSectorSet && (ci==boxStart || !addPathCell) ) { //--SET already mapped as a new_sector_starter cell
                   if( BOX_DBG1 && BOX_ROW_DBG1 ) { Debug.Log(" xxxxx NON_TRAVERSABLE CELL: ALREADY MAPPED - ci["+ci+"]<"+pc.mPosition.y+">: box:"+boxStart+"( "+boxWidth+"xL reHeight: "+refHeight+"--["+Random.value+"\n"); } continue;
                }
                // --TRAVERSABLE CELLS
                if( boxingPathCellList.Count == 0 ) { //--SET First Box Row Cell
                    if( addPathCell ) { boxingPathCellList.Add( ci, pc ); }
                    if( BOX_DBG1 && BOX_ROW_DBG1 ) { 
                        Debug.Log(" ==== TRAVERSABLE CELL: First Box Cell - ci["+ci+"]<"+pc.mPosition.y+">: box:"+boxStart+"( "+boxWidth+"xL ): boxingPathCellList.Count: "+boxingPathCellList.Count+"--["+Random.value+"\n");
                    }
                    refHeight = pc.mPosition.y;
                    return true;
                } else if( boxingPathCellList.ContainsKey( cis[0] ) && ci % region.mNormalMapWidth != 0 && (leastHeightDiff = Mathf.Abs( pc.mPosition.y - boxingPathCellList[cis[0]].mPosition.y )) < leastHeightDiffsMulti[0] ) { leastHeightDiffsMulti[0] = leastHeightDiff; validCompatiblePCs[0] = pc; hasCompatiblePC=true; } //--SET compatibility for adjustment at box right border
                if( boxingPathCellList.ContainsKey( cis[1] ) && ci % region.mNormalMapWidth != 0 && (leastHeightDiff = Mathf.Abs( pc.mPosition.y - boxingPathCellList[cis[1]].mPosition.y )) < leastHeightDiffsMulti[1] ) { leastHeightDiffsMulti[1] = leastHeightDiff; validCompatiblePCs[1] = pc; hasCompatiblePC=true; } //--SET compatibility for adjustment at box right border
                if( boxingPathCellList.ContainsKey( cis[2] ) && (leastHeightDiff = Mathf.Abs( pc.mPosition.y - boxingPathCellList[cis[2]].mPosition.y )) < leastHeightDiffsMulti[2] ) { leastHeightDiffsMulti[2] = leastHeightDiff; validCompatiblePCs[2] = pc; hasCompatiblePC=true; } //--SET compatibility for adjustment at box right border
                if( boxingPathCellList.ContainsKey( cis[3] ) && (leastHeightDiff = Mathf.Abs( pc.mPosition.y - boxingPathCellList[cis[3]].mPosition.y )) < leastHeightDiffsMulti[3] ) { leastHeightDiffsMulti[3] = leastHeightDiff; validCompatiblePCs[3] = pc; hasCompatiblePC=true; } //--SET compatibility for adjustment at box right border
          }
          // No boxed neighbour had a close layer, so the cell cannot join.
          if( !hasCompatiblePC ) { //--SET truth
              isTraversable = false;
              if( BOX_DBG1 && BOX_ROW_DBG1 ) {
                 Debug.Log(" xxxxx NON_TRAVERSABLE CELL - ALL MAPPED OR TOO STEEP : ci["+ci+"]: box:"+boxStart+"( "+boxWidth+"xL ): boxingPathCellList.Count: "+boxingPathCellList.Count+"--["+Random.value+"\n");
              }
          } else {
             // Placeholder meaning no reference layer yet, recognised by mIndex 0; the first
             // compatible layer replaces it, and later ones must match its y exactly.
             PathCellV01 compareHeightPC = new PathCellV01(0,0,Vector3.zero,Vector3.zero,null);
             for( int i=0; i<4; i++ ) { //--0-left 1-top-left 2-top 3-top-right
                // Visits each boxed neighbour, skipping left and top-left in the first column and
                // top-right in the last column; every visited neighbour needs a compatible layer.
                if( boxingPathCellList.ContainsKey( cis[i] ) && ( i >= 2 || ci % region.mNormalMapWidth != 0 ) && ( i <= 2 || (ci+1) % region.mNormalMapWidth != 0 ) ) {
                    if( validCompatiblePCs[i] != null ) {
                        // Example: if the left neighbour matched the layer at y 2.0 and the top
                        // neighbour the layer at y 2.6, the cell fails here.
                        if( compareHeightPC.mIndex != 0 && validCompatiblePCs[i].mPosition.y != compareHeightPC.mPosition.y) { 
                            isTraversable=false; //---FAILED
                            if( BOX_DBG1 && BOX_ROW_DBG1 ) { 
                                Debug.Log(" xxxxx NON_TRAVERSABLE CELL - UNEQUAL ADJACENT CELL HEIGHT COMPARISONS: ai:<"+cis[i]+"> : ci["+ci+"]: box:"+boxStart+"( "+boxWidth+"xL ): boxingPathCellList.Count: "+boxingPathCellList.Count+"--["+Random.value+"\n");
                            }
                            break; 
                        } //! equal adjacent vertical comparison
                        else if( compareHeightPC.mIndex == 0 ) { compareHeightPC = validCompatiblePCs[i]; } //---SET first comparison point for height/shelf check
                        // When the chosen layer's gap to this neighbour exceeds
                        // mSHELF_CHECK_HEIGHT, a line is cast from the lower to the higher
                        // position, both raised by mSHELF_CHECK_HEIGHT/30 (0.01 for a threshold of
                        // 0.3); a hit on a surface with normal y below mClimbingTolerance fails
                        // the cell.
                        if( leastHeightDiffsMulti[i] > path_ManagerV01.mSHELF_CHECK_HEIGHT ) { //--check for shelf ON TOP REGION CELLS ...only when their is no corresponding(new_sector) matching adjcell height
                              // No shelf test for top or top-right in the first column, nor for
                              // left, top-left or top in the last column.
                              if( i > 1 && ci % region.mNormalMapWidth == 0 || i < 3 && (ci+1) % region.mNormalMapWidth == 0 ) { } //!shelf_check() Near-Edge
                              else {
                                 if( boxingPathCellList[cis[i]].mPosition.y > validCompatiblePCs[i].mPosition.y ) { a2 = boxingPathCellList[cis[i]].mPosition; a1 = validCompatiblePCs[i].mPosition; }
                                 else { a1 = boxingPathCellList[cis[i]].mPosition; a2 = validCompatiblePCs[i].mPosition; }
                                 a1 = a1+Vector3.up*(path_ManagerV01.mSHELF_CHECK_HEIGHT/30.0f);
                                 a2 = a2+Vector3.up*(path_ManagerV01.mSHELF_CHECK_HEIGHT/30.0f);
                                 RaycastHit hit1;
                                 if( Physics.Linecast( a1,a2,out hit1 ) ) {
                                    // A failed shelf test does not leave the loop, but the result
                                    // stays false.
                                    if( hit1.normal.y < region.mClimbingTolerance ) {
                                       //--FAIL SHELF CHECK -- dont add as valid map cell
                                       isTraversable = false;
                                       if( BOX_DBG1 && BOX_ROW_DBG1 ) { 
                                           Debug.Log(" xxxxx NON_TRAVERSABLE CELL - SHELF CHECK FAILED : ci["+ci+"]: box:"+boxStart+"( "+boxWidth+"xL ): boxingPathCellList.Count: "+boxingPathCellList.Count+"--["+Random.value+"\n");
                                       }
                                    }
                                 }
                              }
                         }
                    } else { 
                        // A boxed neighbour with no layer close enough fails the cell.
                        isTraversable = false; //---FAILED
                        if( BOX_DBG1 && BOX_ROW_DBG1 ) {
                            Debug.Log(" xxxxx NON_TRAVERSABLE CELL - NO TOLERABLE HEIGHT DIFFERENCE FOUND: ai:<"+cis[i]+"> : ci["+ci+"]: box:"+boxStart+"( "+boxWidth+"xL ) : boxingPathCellList.Count: "+boxingPathCellList.Count+"--["+Random.value+"\n");
                        }
                    }
                }
            }
            if( isTraversable ) { 
                // Stores the agreed layer, which need not be the first layer enumerated for ci.
                if( addPathCell ) { boxingPathCellList.Add( ci, compareHeightPC ); }
                if( BOX_DBG1 && BOX_ROW_DBG1 ) {
                    Debug.Log(" ==== TRAVERSABLE CELL ADDED - ADJACENCY VALID : ci["+ci+"]: box:"+boxStart+"( "+boxWidth+"xL ) : boxingPathCellList.Count: "+boxingPathCellList.Count+"--["+Random.value+"\n");
                }
            }
        }
        return isTraversable;
  }
};

/// <summary>
/// One cell layer at a grid index: its position, surface normal, and the sector it belongs to.
/// </summary>
public class PathCellV01 {
    public ulong mIndex; // x + z * normalMapWidth
    public int mVertIndex; //instantiate time
    /// <summary>
    /// Its y is compared with the region's climbing tolerance; the sector sweep negates it for a
    /// while to mark failed box starts.
    /// </summary>
    public Vector3 mNormal;
    public Vector3 mPosition;
    /// <summary>
    /// True once the cell is tied to a sector; the sweep and TRAVERSABLE_CELL treat such cells as
    /// claimed.
    /// </summary>
    public bool mSectorSet;
    public PathSectorV01 mSector;

    /// <summary>
    /// Leaves mSectorSet false even when a sector is given.
    /// </summary>
    public PathCellV01( ulong index, int vertIndex, Vector3 normal, Vector3 position, PathSectorV01 sector ) { mIndex = index; mVertIndex = vertIndex; mNormal = normal; mPosition = position; mSector = sector; }
    /// <summary>
    /// Builds a claimed cell with its normal straight up and its position at the origin.
    /// </summary>
    public PathCellV01( ulong index, int vertIndex, PathSectorV01 sector ) { mIndex = index; mVertIndex = vertIndex; mNormal = Vector3.up; mPosition = Vector3.zero; mSector = sector; mSectorSet = true; }
    /// <summary>
    /// Overwrites every field; mSectorSet follows whether sector is null.
    /// </summary>
    public void SET( ulong index, int vertIndex, Vector3 normal, Vector3 position, PathSectorV01 sector ) { mIndex = index; mVertIndex = vertIndex; mNormal = normal; mPosition = position; mSector = sector; mSectorSet = (sector==null)?false:true; }
};
//----
public class SectorOctreeV01 {
    /// <summary>
    /// Root node spanning the bounds given to the constructor; AddSector and both queries start
    /// here.
    /// </summary>
    SectorOctreeNodeV01 mRoot;
    /// <summary>
    /// Read only by the log line in longestSquaredDistanceToBox.
    /// </summary>
    pathRegionV01 mRegion;
    //--dev
    bool _DBG_MSG__DEV1 = true;

    public SectorOctreeV01(Vector3 min, Vector3 max, pathRegionV01 region) {
        mRoot = new SectorOctreeNodeV01(min, max);
        mRegion = region;
    }
    /// <summary>
    /// Depth-first search with an explicit stack. Each popped node's sectors are measured by
    /// squared distance from point to their boxes, with 0 for a point inside. Children are pushed
    /// only when their bounds are no farther than the best found so far. Returns null if the tree
    /// holds no sectors, and on equal distances the later sector wins because the test uses &lt;=.
    /// </summary>
    public PathSectorV01 FindNearestSector( Vector3 point )
    {
        SectorOctreeNodeV01 oct;
        PathSectorV01 closestSector = null;
        List<SectorOctreeNodeV01> closerOctantList = new List<SectorOctreeNodeV01>();
        closerOctantList.Add(mRoot);
        float closestDstSqr = float.MaxValue;
        int loopCount = 0;
        while (closerOctantList.Count > 0)
        {
            oct = closerOctantList[closerOctantList.Count - 1];
            closerOctantList.RemoveAt(closerOctantList.Count - 1);
            float closestSectorDistSqr;
            foreach (PathSectorV01 sector in oct.mSectors)
            {
                closestSectorDistSqr = shortestSquaredDistanceToBox(point, sector.mMin, sector.mMax);
                if (closestSectorDistSqr <= closestDstSqr)
                {
                    closestDstSqr = closestSectorDistSqr;
                    closestSector = sector;
                }
            }
            for (int i = 0; i < 8; ++i)//--sweep child-octants for currentClosestSector
            {
                if (oct.mChild[i] == null) { continue; }
                closestSectorDistSqr = shortestSquaredDistanceToBox(point, oct.mChild[i].mMin, oct.mChild[i].mMax);
                if (closestSectorDistSqr <= closestDstSqr)
                {
                    closerOctantList.Add(oct.mChild[i]);
                }
            }
            // Logs on every iteration past 9999 but keeps looping.
            if (loopCount++ > 9999) { BLAZEDU.MSG(" !! XX Octree.FindNearestSector(): INFINITE LOOP: while( closerOctantList.Count > 0 ) { : DBGX:" + loopCount); }
        }
        return closestSector;
    }
    /// <summary>
    /// Squared distance from point to the box's farthest corner, summed per axis. Example on one
    /// axis with box 0..4: point 6 gives (6-4+4)^2 = 36, and point 1 gives max(3,1)^2 = 9.
    /// </summary>
    float longestSquaredDistanceToBox(Vector3 point, Vector3 boxMin, Vector3 boxMax)
    {
        if( _DBG_MSG__DEV1 ) { BLAZEDU.MSG("     >>> region.longestSquaredDistanceToBox(): point:"+point+" : sampleRes: "+mRegion.mSlopeSamplingRes);  }

        float dist = 0;
        for (int i = 0; i < 3; ++i)
        {
            float minToPoint  = System.Math.Max(boxMin[i], point[i]);
            float pointToBoxMax = System.Math.Min(boxMax[i], point[i]);
            float boxRange = boxMax[i] - boxMin[i];
            if( minToPoint > pointToBoxMax ) {
                dist += (minToPoint-pointToBoxMax+boxRange)*(minToPoint-pointToBoxMax+boxRange);
            } else {
                float rangeMax = System.Math.Max((boxMax[i] - point[i]), (point[i] - boxMin[i]));
                dist += rangeMax*rangeMax;
            }
        }
        return dist;
    }
    /// <summary>
    /// Squared distance from point to the nearest point of the box; an axis where the point lies
    /// within the box adds nothing. Example on x with box 0..4: point 6 adds (6-4)^2 = 4, point 2
    /// adds 0.
    /// </summary>
    float shortestSquaredDistanceToBox(Vector3 point, Vector3 boxMin, Vector3 boxMax)
    {
        float dist = 0;
        for (int i = 0; i < 3; ++i)
        {
            float maxRange  = System.Math.Max(boxMin[i], point[i]);
            float maxBounds = System.Math.Min(boxMax[i], point[i]);
            if (maxRange > maxBounds) {
                dist += (maxRange - maxBounds ) * ( maxRange - maxBounds );
            }
        }
        return dist;
    }
    /// <summary>
    /// Follows one path from the root toward the octant holding pos, collecting sectors on each
    /// visited node whose boxes contain pos (bounds inclusive), and stops when that child does not
    /// exist. One match is returned as is; several are settled by the smallest gap between pos.y
    /// and the sector's vertical middle; none gives null.
    /// </summary>
    public PathSectorV01 FindSector( Vector3 pos )
    {
        SectorOctreeNodeV01 oct = mRoot;
        List<PathSectorV01> matchingSectorList = new List<PathSectorV01>();
        float closestHeightFromSectorCenter = float.MaxValue;
        float heightDiff;
        PathSectorV01 selectedSector = null;
        while( true ) {
            foreach (PathSectorV01 sector in oct.mSectors)
            {
                //--SECTOR BOX CONTAINS POINT CHECK
                if( (pos.x >= sector.mMin.x && pos.x <= sector.mMax.x) && (pos.y >= sector.mMin.y && pos.y <= sector.mMax.y) && (pos.z >= sector.mMin.z && pos.z <= sector.mMax.z) )
                {
                    matchingSectorList.Add(sector);
                }
            }

            // Child index is x + 2z + 4y, each bit set when pos is at or above the node's middle
            // on that axis, which matches the child bounds built by SectorOctreeNodeV01.
            Vector3 middle = (oct.mMax + oct.mMin) * 0.5f;
            bool subnodeIntersect = false;
            if(pos.y < middle.y)
            {
                if(pos.z < middle.z)
                {
                    if(pos.x < middle.x) { if(oct.mChild[0] != null) { oct = oct.mChild[0]; subnodeIntersect = true; } }
                    else { if(oct.mChild[1] != null) { oct = oct.mChild[1]; subnodeIntersect = true; } }
                } else
                {
                    if(pos.x < middle.x) { if(oct.mChild[2] != null) { oct = oct.mChild[2]; subnodeIntersect = true; } }
                    else { if(oct.mChild[3] != null) { oct = oct.mChild[3]; subnodeIntersect = true; } }
                }
            } else
            {
                if(pos.z < middle.z)
                {
                    if(pos.x < middle.x) { if(oct.mChild[4] != null) { oct = oct.mChild[4]; subnodeIntersect = true; } }
                    else { if(oct.mChild[5] != null) { oct = oct.mChild[5]; subnodeIntersect = true; } }
                } else
                {
                    if(pos.x < middle.x) { if(oct.mChild[6] != null) { oct = oct.mChild[6]; subnodeIntersect = true; } }
                    else { if(oct.mChild[7] != null) { oct = oct.mChild[7]; subnodeIntersect = true; } }
                }
            }
            if( !subnodeIntersect ) { break; }
        }
        if( matchingSectorList.Count == 1 ) { return matchingSectorList[0]; }

        foreach( PathSectorV01 sector in matchingSectorList ) {
            // Example: pos.y 5 with sectors spanning 0..4 and 4..10 gives gaps 3 and 2, so the
            // second is chosen.
            if( (heightDiff = Mathf.Abs(((sector.mMax.y+sector.mMin.y)/2.0f) - pos.y)) < closestHeightFromSectorCenter ) {
                selectedSector = sector;
                closestHeightFromSectorCenter = heightDiff;
            }
        }

        return selectedSector;
    }

    //-----
    public void AddSector(PathSectorV01 sector)
    {
        // Descends while the sector's min and max corners fall in the same child octant, creating
        // the child if needed, and stores the sector at the first node where they differ. Example:
        // root 0..100, sector (10,0,10)-(20,5,20) goes to child 0 (0..50), then to its child 0
        // (0..25); there middle 12.5 puts min in octant 0 and max in octant 3, so it is stored on
        // that node.
        SectorOctreeNodeV01 oct = mRoot;
        while (true)
        {
            int ind1 = -1;
            int ind2 = -2;

            // A corner lying exactly on a middle plane counts as the upper half, since the tests
            // use <.
            Vector3 middle = (oct.mMax + oct.mMin) * 0.5f;
            //ind1
            if(sector.mMin.y < middle.y)
            {
                if(sector.mMin.z < middle.z)
                {
                    if(sector.mMin.x < middle.x) { ind1 = 0; }
                    else { ind1 = 1; }
                } else
                {
                    if(sector.mMin.x < middle.x) { ind1 = 2; }
                    else { ind1 = 3; }
                }
            } else
            {
                if(sector.mMin.z < middle.z)
                {
                    if(sector.mMin.x < middle.x) { ind1 = 4; }
                    else { ind1 = 5; }
                } else
                {
                    if(sector.mMin.x < middle.x) { ind1 = 6; }
                    else { ind1 = 7; }
                }
            }
            //ind2
            if(sector.mMax.y < middle.y)
            {
                if(sector.mMax.z < middle.z)
                {
                    if(sector.mMax.x < middle.x) { ind2 = 0; }
                    else { ind2 = 1; }
                } else
                {
                    if(sector.mMax.x < middle.x) { ind2 = 2; }
                    else { ind2 = 3; }
                }
            } else
            {
                if(sector.mMax.z < middle.z)
                {
                    if(sector.mMax.x < middle.x) { ind2 = 4; }
                    else { ind2 = 5; }
                } else
                {
                    if(sector.mMax.x < middle.x) { ind2 = 6; }
                    else { ind2 = 7; }
                }
            }

            if(ind1 == ind2)
            {
                if(oct.mChild[ind1] == null) { oct.mChild[ind1] = new SectorOctreeNodeV01(ind1, oct); }
                oct = oct.mChild[ind1];
                continue;
            }
            break;
        }
        oct.mSectors.Add(sector);
    }
};
/// <summary>
/// Octree node holding its bounds, the sectors stored at it, and eight optional children indexed x
/// + 2z + 4y, with a bit set for the upper half.
/// </summary>
public class SectorOctreeNodeV01 {
    public Vector3 mMin;
    public Vector3 mMax;
    public List<PathSectorV01> mSectors;
    public SectorOctreeNodeV01[] mChild = new SectorOctreeNodeV01[8];

    public SectorOctreeNodeV01(Vector3 min, Vector3 max) {
        mMin = min; mMax = max; mSectors = new List<PathSectorV01>();
    }
    /// <summary>
    /// Starts from the parent's box and, per axis, replaces the min or max with the parent's middle
    /// according to the index bits; e.g. child 5 (x and y upper, z lower) spans middle to max in x
    /// and y and min to middle in z.
    /// </summary>
    public SectorOctreeNodeV01(int childIndex, SectorOctreeNodeV01 parent) {
        mMin = parent.mMin; mMax = parent.mMax;
        Vector3 middle = (parent.mMax + parent.mMin) * 0.5f;
        switch (childIndex)//0-1-2-3-4-5-6-7
        {
            case 0: mMax = middle; break;
            case 1: mMin.x = middle.x; mMax.y = middle.y; mMax.z = middle.z; break;
            case 2: mMin.z = middle.z; mMax.x = middle.x; mMax.y = middle.y; break;
            case 3: mMin.x = middle.x; mMin.z = middle.z; mMax.y = middle.y; break;
            case 4: mMin.y = middle.y; mMax.x = middle.x; mMax.z = middle.z; break;
            case 5: mMin.x = middle.x; mMin.y = middle.y; mMax.z = middle.z; break;
            case 6: mMin.y = middle.y; mMin.z = middle.z; mMax.x = middle.x; break;
            case 7: mMin = middle; break;
        }
        mSectors = new List<PathSectorV01>();
    }
};
//---
public class ZZSectorPortalV01 {
    /// <summary>
    /// Takes a region and two sectors, but its body is empty, so it keeps no state.
    /// </summary>
    public ZZSectorPortalV01( pathRegionV01 region, PathSectorV01 sector1, PathSectorV01 sector2 ) {

    }
};
