/*
 * Builds the region adjacency graph and the sector links that cross region borders. ADD_REGION
 * numbers each region into path_ManagerV01.mPathRegions. REGION_CONNECTION compares bounding boxes
 * of every ordered pair to fill each region's per-face mAdjacentRegions and its mIntersectRegions.
 * CREATE_INTERREGION_PORTALS then reads those face lists to pair border sectors of neighbouring
 * regions, confirms each pair with raycasts, and adds mutual mSectorList entries. Regions must
 * therefore be added and connected, and their sectors built, before portals are created; the
 * vertical case also moves sector bounds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public static class region_ManagerV01
{
    public static System.Diagnostics.Stopwatch mRMStopwatch1 = new System.Diagnostics.Stopwatch();

	public static void ADD_REGION( pathRegionV01 region )
	{
		// The index equals the key the region is stored under, so mPathRegions[region.mIndex]
		// finds it again as long as no region is removed.
		region.mIndex = (short)path_ManagerV01.mPathRegions.Count;
		path_ManagerV01.mPathRegions.Add( (short)path_ManagerV01.mPathRegions.Count, region );
	}

	public static void REGION_CONNECTION()
	{
		// Every ordered pair is visited, so each region of a pair is tested once as region1 and
		// records only its own neighbours. Calling this again appends the same entries a second
		// time.
		foreach( KeyValuePair<short, pathRegionV01> item1 in path_ManagerV01.mPathRegions )
        {
		    foreach( KeyValuePair<short, pathRegionV01> item2 in path_ManagerV01.mPathRegions )
            {
				if( item1.Value != item2.Value )
                {
					CHECK_REGION_ADJACENCY( item1.Value, item2.Value );
                }
            }
        }
	}

	private static void CHECK_REGION_ADJACENCY( pathRegionV01 region1, pathRegionV01 region2 )
	{
		// A negative tolerance lets adjacency accept a gap of up to 0.1 between facing sides but
		// no overlap. Example: region1's top at y=5 and region2's bottom at 5.05 give 5 - 5.05 =
		// -0.05 ≥ -0.1 with 5.05 ≥ 5, so up holds; a bottom at 5.2 gives -0.2 and fails.
		float regionDist = -0.1f;
		bool intersect = false;
		bool up = region1.mMax.y - region2.mMin.y >= regionDist && region2.mMin.y >= region1.mMax.y;
		// Each V flag is strict overlap of the two ranges on its axis. upV and downV are the same
		// test, as are leftV and rightV and forwardV and backwardV, so boxes that only touch on an
		// axis do not overlap there.
		bool upV = region2.mMin.y < region1.mMax.y && region2.mMax.y > region1.mMin.y;
		bool down = region2.mMax.y - region1.mMin.y >= regionDist && region1.mMin.y >= region2.mMax.y;
		bool downV = region2.mMax.y > region1.mMin.y && region2.mMin.y < region1.mMax.y;

		bool left = region2.mMax.x - region1.mMin.x >= regionDist && region1.mMin.x >= region2.mMax.x;
		bool leftV = region2.mMax.x > region1.mMin.x && region2.mMin.x < region1.mMax.x;
		bool right = region1.mMax.x - region2.mMin.x >= regionDist && region2.mMin.x >= region1.mMax.x;
		bool rightV = region2.mMin.x < region1.mMax.x && region2.mMax.x > region1.mMin.x;

		bool forward = region1.mMax.z - region2.mMin.z >= regionDist && region2.mMin.z >= region1.mMax.z;
		bool forwardV = region2.mMin.z < region1.mMax.z && region2.mMax.z > region1.mMin.z;
		bool backward = region2.mMax.z - region1.mMin.z >= regionDist && region1.mMin.z >= region2.mMax.z;
		bool backwardV = region2.mMax.z > region1.mMin.z && region2.mMin.z < region1.mMax.z;

		// A side counts only when the boxes overlap on both other axes. Face ids, from region1's
		// view, are 1 for -x, 3 for +x, 2 for +z, 4 for -z, 0 for +y and 5 for -y.
		if( left && (upV || downV) && (forwardV || backwardV) )
		{
			REGIONS_ADJACENT( 1, region1, region2 );
		}
		// intersect ends true exactly when the boxes overlap strictly on all three axes, since all
		// six checks reduce to that test. Adjacent boxes, being separate or touching on one axis,
		// never intersect.
		if( leftV && (upV || downV) && (forwardV || backwardV) )
		{
			intersect = true;
		}

		if( right && (upV || downV) && (forwardV || backwardV) )
		{
			REGIONS_ADJACENT( 3, region1, region2 );
		}
		if( rightV && (upV || downV) && (forwardV || backwardV) )
		{
			intersect = true;
		}

		if( forward && (upV || downV) && (leftV || rightV) )
		{
			REGIONS_ADJACENT( 2, region1, region2 );
		}
		if( forwardV && (upV || downV) && (leftV || rightV) )
		{
			intersect = true;
		}

		if( backward && (upV || downV) && (leftV || rightV) )
		{
			REGIONS_ADJACENT( 4, region1, region2 );
		}
		if( backwardV && (upV || downV) && (leftV || rightV) )
		{
			intersect = true;
		}


		if( up && (forwardV || backwardV) && (leftV || rightV) )
		{
			REGIONS_ADJACENT( 0, region1, region2 );
		}
		if( upV && (forwardV || backwardV) && (leftV || rightV) )
		{
			intersect = true;
		}

		if( down && (forwardV || backwardV) && (leftV || rightV) )
		{
			REGIONS_ADJACENT( 5, region1, region2 );
		}
		if( downV && (forwardV || backwardV) && (leftV || rightV) )
		{
			intersect = true;
		}

		if( intersect )
		{
			REGIONS_INTERSECT( region1, region2 );
		}
	}

	private static void REGIONS_ADJACENT( short faceId, pathRegionV01 region1, pathRegionV01 region2 )
	{
		// The list for a face is created on first use.
		if( !region1.mAdjacentRegions.ContainsKey(faceId) )
		{
			region1.mAdjacentRegions.Add( faceId, new LinkedList<pathRegionV01>() );
		}
		region1.mAdjacentRegions[faceId].AddLast( region2 );
	}

	private static void REGIONS_INTERSECT( pathRegionV01 region1, pathRegionV01 region2 )
	{
		// Only region1's list receives region2; the reverse entry comes from the mirrored pair in
		// REGION_CONNECTION.
		region1.mIntersectRegions.AddLast( region2 );
		Debug.Log( "INTERSECTING regions: ("+region1.mMin+"-"+region1.mMax+")||("+region2.mMin+"-"+region2.mMax+") --["+UnityEngine.Random.value+"\n" );
	}


	public static void CREATE_INTERREGION_PORTALS()
	{
		foreach( KeyValuePair<short, pathRegionV01> item in path_ManagerV01.mPathRegions )
		{
			foreach( KeyValuePair<short, PathSectorV01> sectorPair in item.Value.mRegionSectorList2 )
            {
				PathSectorV01 sector = sectorPair.Value;


				// float.Epsilon is the smallest positive float, so these tests require the
				// sector's side to lie exactly on the region's side.
				if( Mathf.Abs(sector.mMin.x - item.Value.mMin.x) < float.Epsilon )
				{
					if( item.Value.mAdjacentRegions.ContainsKey( 1 ) )
					{
						MATCH_ADJACENT_REGION_SECTORS( item.Value, sector, 1 );
					}
				}

				if( Mathf.Abs(sector.mMax.x - item.Value.mMax.x) < float.Epsilon )
				{
					if( item.Value.mAdjacentRegions.ContainsKey( 3 ) )
					{
						MATCH_ADJACENT_REGION_SECTORS( item.Value, sector, 3 );
					}
				}

				if( Mathf.Abs(sector.mMin.z - item.Value.mMin.z) < float.Epsilon )
				{
					if( item.Value.mAdjacentRegions.ContainsKey( 4 ) )
					{
						MATCH_ADJACENT_REGION_SECTORS( item.Value, sector, 4 );
					}
				}

				if( Mathf.Abs(sector.mMax.z - item.Value.mMax.z) < float.Epsilon )
				{
					if( item.Value.mAdjacentRegions.ContainsKey( 2 ) )
					{
						MATCH_ADJACENT_REGION_SECTORS( item.Value, sector, 2 );
					}
				}

				// The vertical faces instead select sectors that reach above the region's top or
				// below its bottom.
				if( sector.mMax.y > item.Value.mMax.y )
				{
					if( item.Value.mAdjacentRegions.ContainsKey( 0 ) )
					{
						MATCH_ADJACENT_REGION_SECTORS( item.Value, sector, 0 );
					}
				}

				if( sector.mMin.y < item.Value.mMin.y )
				{
					if( item.Value.mAdjacentRegions.ContainsKey( 5 ) )
					{
						MATCH_ADJACENT_REGION_SECTORS( item.Value, sector, 5 );
					}
				}
            }
		}

	}

	private static void MATCH_ADJACENT_REGION_SECTORS( pathRegionV01 baseRegion, PathSectorV01 baseSector, short faceId )
	{
		// Only sectors on the neighbour's opposite side are candidates. For example, base face 1
		// (-x) pairs with neighbour sectors whose max.x equals that neighbour region's max.x.
		foreach( pathRegionV01 region in baseRegion.mAdjacentRegions[faceId] )
        {
		    foreach( KeyValuePair<short, PathSectorV01> item2 in region.mRegionSectorList2 )
            {
		    	PathSectorV01 sector = item2.Value;
		    	switch( faceId )
                {
                case 1:
                    if( Mathf.Abs(sector.mMax.x - region.mMax.x) < float.Epsilon )
                    {
                        // Overlap along z is strict, so sectors that share only a corner are not
                        // linked.
                        if( sector.mMax.z > baseSector.mMin.z && sector.mMin.z < baseSector.mMax.z )
                        {
                            NEW_INTERREGION_PORTAL( baseSector, sector, 1 );
                        }
                    }
                    break;
                case 3:
                    if( Mathf.Abs(sector.mMin.x - region.mMin.x) < float.Epsilon )
                    {
                        if( sector.mMax.z > baseSector.mMin.z && sector.mMin.z < baseSector.mMax.z )
                        {
                            NEW_INTERREGION_PORTAL( baseSector, sector, 3 );
                        }
                    }
                    break;
                case 4:
                    if( Mathf.Abs(sector.mMax.z - region.mMax.z) < float.Epsilon )
                    {
                        if( sector.mMax.x > baseSector.mMin.x && sector.mMin.x < baseSector.mMax.x )
                        {
                            NEW_INTERREGION_PORTAL( baseSector, sector, 4 );
                        }
                    }
                    break;
                case 2:
                    if( Mathf.Abs(sector.mMin.z - region.mMin.z) < float.Epsilon )
                    {
                        if( sector.mMax.x > baseSector.mMin.x && sector.mMin.x < baseSector.mMax.x )
                        {
                            NEW_INTERREGION_PORTAL( baseSector, sector, 2 );
                        }
                    }
                    break;
                case 0:
                    // For face 0, the neighbour sector must reach below its own region's bottom
                    // and the footprints must overlap in x and z. Unlike the side faces, touching
                    // edges count here.
                    if( sector.mMin.y < region.mMin.y )
                    {
                        if( !(baseSector.mMax.x < sector.mMin.x || baseSector.mMin.x > sector.mMax.x
				    		|| baseSector.mMax.z < sector.mMin.z || baseSector.mMin.z > sector.mMax.z) )
				    	{
                            NEW_VERTICAL_INTERREGION_PORTAL( baseSector, sector, 0 );
				    	}
                    }
                    break;
                case 5:
                    if( sector.mMax.y > region.mMax.y )
                    {
                        if( !(baseSector.mMax.x < sector.mMin.x || baseSector.mMin.x > sector.mMax.x
				    		|| baseSector.mMax.z < sector.mMin.z || baseSector.mMin.z > sector.mMax.z) )
				    	{
							NEW_VERTICAL_INTERREGION_PORTAL( baseSector, sector, 5 );
				    	}
                    }
                    break;
                }
            }
        }
	}


	private static void NEW_INTERREGION_PORTAL( PathSectorV01 baseSector, PathSectorV01 adjacentSector, short faceId )
	{
		// Each ray starts this far above its sector's top.
		float normalInc = 2.0f;

		Vector3 edgeMin = Vector3.zero;
		Vector3 edgeMax = Vector3.zero;
		// PUTIL.PORTAL_CHARACTERISTICS fills edgeMin and edgeMax; only edgeMin's x and z are used
		// below.
		PUTIL.PORTAL_CHARACTERISTICS( baseSector, adjacentSector, ref edgeMin, ref edgeMax );

		RaycastHit rayHit;
		// Both rays fall from the same x,z but from different heights, so they can hit different
		// surfaces only when geometry lies between the two start heights. Example: base top 3,
		// adjacent top 8, a floor at 7. The adjacent ray from 10 hits 7 while the base ray from 5
		// hits lower ground, so the heights differ and no link is made. A miss aborts without a
		// link.
		if( !Physics.Raycast( new Vector3( edgeMin.x,
			baseSector.mMax.y + normalInc, edgeMin.z ), (-Vector3.up), out rayHit) )
		{
			Debug.Log(" !!! NEW_INTERREGION_PORTAL( ) :: Raycast failed - Could not get baseSector Height");
			return;
		}
		float baseHeight = rayHit.point.y;

		if( !Physics.Raycast( new Vector3( edgeMin.x,
			adjacentSector.mMax.y + normalInc, edgeMin.z ), (-Vector3.up), out rayHit) )
		{
			Debug.Log(" !!! NEW_INTERREGION_PORTAL( ) :: Raycast failed - Could not get adjacentSector Height");
			return;
		}
		float adjHeight = rayHit.point.y;

		// Any height difference above this tiny tolerance rejects the link.
		if( Mathf.Abs(baseHeight - adjHeight) > 1.401e-42f )
		{
			return;
		}

		// Existing entries are matched by region and index, so a link is never added twice.
		foreach( PathSectorV01 sector in baseSector.mSectorList )
		{
			if( sector.mRegion == adjacentSector.mRegion && sector.mIndex == adjacentSector.mIndex )
			{
				return;
			}
		}
		baseSector.mSectorList.Add( adjacentSector );
		adjacentSector.mSectorList.Add( baseSector );
	}

	/// <summary>
	/// Links sectors across a region's top (face 0) or bottom (face 5). It first moves their shared
	/// bound to where a horizontal ray, cast at that face's height, hits a collider.
	/// </summary>
	private static void NEW_VERTICAL_INTERREGION_PORTAL( PathSectorV01 baseSector, PathSectorV01 adjacentSector, short faceId )
	{
		Vector3 edgeMin = Vector3.zero;
		Vector3 edgeMax = Vector3.zero;
		PUTIL.PORTAL_CHARACTERISTICS( baseSector, adjacentSector, ref edgeMin, ref edgeMax );

		float baseSectorPlane = faceId == 0 ? baseSector.mRegion.mMax.y : baseSector.mRegion.mMin.y;

		// Sectors aligned on an x side are trimmed along z, and sectors aligned on a z side along
		// x; any other pair returns without a link.
		if( Mathf.Abs(baseSector.mMin.x - adjacentSector.mMin.x) < float.Epsilon || Mathf.Abs(baseSector.mMax.x - adjacentSector.mMax.x) < float.Epsilon )
		{
			RaycastHit rayHit;
			float rayStartCoordinate;
			float direction = 1.0f;
			// Example: base z 0..10, adjacent z 5..15, face 0. The ray starts at z 0 heading +z; a
			// hit at z 7 sets base max.z and adjacent min.z to 7.
			if( baseSector.mMin.z < adjacentSector.mMin.z )
			{
				if( faceId == 0 )
				{
					rayStartCoordinate = baseSector.mMin.z;
					direction = 1.0f;
				}
				else
				{
					rayStartCoordinate = adjacentSector.mMax.z;
					direction = -1.0f;
				}
				if( !Physics.Raycast( new Vector3( edgeMin.x,
					baseSectorPlane,
					rayStartCoordinate), Vector3.forward * direction, out rayHit) )
				{
					// A miss returns before any bound changes and without a link.
					Debug.Log(" !!! NEW_VERTICAL_INTERREGION_PORTAL( ) :: Raycast failed - Could not get baseSector Height");
					return;
				}
				// The bounds are rewritten before the duplicate check below, so they change even
				// when the two sectors are already linked.
				baseSector.mMax.z = rayHit.point.z;
				adjacentSector.mMin.z = rayHit.point.z;
			}
			else
			{
				if( faceId == 0 )
				{
					rayStartCoordinate = baseSector.mMax.z;
					direction = -1.0f;
				}
				else
				{
					rayStartCoordinate = adjacentSector.mMin.z;
					direction = 1.0f;
				}
				if( !Physics.Raycast( new Vector3( edgeMin.x,
					baseSectorPlane,
					rayStartCoordinate), Vector3.forward * direction, out rayHit) )
				{
					Debug.Log(" !!! NEW_VERTICAL_INTERREGION_PORTAL( ) :: Raycast failed - Could not get baseSector Height");
					return;
				}
				baseSector.mMin.z = rayHit.point.z;
				adjacentSector.mMax.z = rayHit.point.z;
			}
		}
		else if( Mathf.Abs(baseSector.mMin.z - adjacentSector.mMin.z) < float.Epsilon || Mathf.Abs(baseSector.mMax.z - adjacentSector.mMax.z) < float.Epsilon )
		{
			RaycastHit rayHit;
			float rayStartCoordinate;
			float direction = 1.0f;
			if( baseSector.mMin.x < adjacentSector.mMin.x )
			{
				if( faceId == 0 )
				{
					rayStartCoordinate = baseSector.mMin.x;
					direction = 1.0f;
				}
				else
				{
					rayStartCoordinate = adjacentSector.mMax.x;
					direction = -1.0f;
				}
				if( !Physics.Raycast( new Vector3( rayStartCoordinate,
					baseSectorPlane,
					edgeMin.z), Vector3.right * direction, out rayHit) )
				{
					Debug.Log(" !!! NEW_VERTICAL_INTERREGION_PORTAL( ) :: Raycast failed - Could not get baseSector Height");
					return;
				}
				baseSector.mMax.x = rayHit.point.x;
				adjacentSector.mMin.x = rayHit.point.x;
			}
			else
			{
				if( faceId == 0 )
				{
					rayStartCoordinate = baseSector.mMax.x;
					direction = -1.0f;
				}
				else
				{
					rayStartCoordinate = adjacentSector.mMin.x;
					direction = 1.0f;
				}
				if( !Physics.Raycast( new Vector3( rayStartCoordinate,
					baseSectorPlane,
					edgeMin.z), Vector3.right * direction, out rayHit) )
				{
					Debug.Log(" !!! NEW_VERTICAL_INTERREGION_PORTAL( ) :: Raycast failed - Could not get baseSector Height");
					return;
				}
				baseSector.mMin.x = rayHit.point.x;
				adjacentSector.mMax.x = rayHit.point.x;
			}
		}
		else
		{
			// No shared side, so no trim and no link.
			return;
		}

		foreach( PathSectorV01 sector in baseSector.mSectorList )
		{
			if( sector.mRegion == adjacentSector.mRegion && sector.mIndex == adjacentSector.mIndex )
			{
				return;
			}
		}
		baseSector.mSectorList.Add( adjacentSector );
		adjacentSector.mSectorList.Add( baseSector );
	}


}
