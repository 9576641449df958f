/*
 * Draws nav mesh debug gizmos: region bounds, sampled surface normals coloured by slope, sector
 * outlines coloured by connected group, portal rectangles between connected sectors, and a path
 * polyline. Sector, portal and path points get their heights from downward raycasts onto scene
 * colliders, so outlines follow the ground. Until SETUP fills the 16-entry colour table, group
 * colours are the default transparent black.
 */
using UnityEngine; 
using System.Collections.Generic;  

public static class  path_DEVUTIL {

	/// <summary>
	/// Indexed by group ID modulo 16; entries 2 and 10 are both pure green.
	/// </summary>
	public static Color[] mDEV_colorList = new Color[16];

	public static void drawRegionBoundingBox ( pathRegionV01 region ) {
		 
		if ( region == null ) {
			Debug.Log ( "drawRegionBoundingBox(): ERROR: No Path Region available." );
			return;
		}

		Gizmos.color = Color.red;
		// A red 2000-unit vertical line marks the min corner; the wire cube is centred at min plus
		// half the size.
		Gizmos.DrawLine ( new Vector3 ( region.mMin.x, region.mMin.y + 2000f, region.mMin.z ), new Vector3 ( region.mMin.x, region.mMin.y, region.mMin.z ) );
		
		Gizmos.color = Color.white;
		
		Gizmos.DrawWireCube ( new Vector3 ( region.mMin.x + ( region.mWidth/2), region.mMin.y + ( region.mHeight/2 ), region.mMin.z + ( region.mLength/2 ) ), new Vector3 ( region.mWidth, region.mHeight, region.mLength ) );
	}

	public static void drawRegionNormals ( pathRegionV01 region ) {

		if ( region == null ) {
			Debug.Log ( "drawRegionNormals(): ERROR: No Path Region available." );
			return;
		}
		
		float normalVecDistance = BLAZECNST.METER;

		Gizmos.color = Color.yellow;

		ulong dbIndex;
		ulong radius = 1;

		// The sampling stride is count / 30000 + 1 with integer division: 5001 to 29999 cells
		// still give 1, 30000 gives 2, and 60000 gives 3.
		if ( NavMeshBuilder.mPathCells.Count > 5000 ) {
			radius = (ulong)( NavMeshBuilder.mPathCells.Count / 30000 ) + 1;
		}

		for ( ulong heightIndex = 0; heightIndex < region.mNormalMapLength; heightIndex += radius ) {
			for ( ulong widthIndex = 0; widthIndex < region.mNormalMapWidth; widthIndex += radius ) {

				// Row-major key into the global cell table using this region's map width, e.g.
				// width 500, row 3, column 7 gives 1507.
				dbIndex = heightIndex * region.mNormalMapWidth + widthIndex;

				if ( NavMeshBuilder.mPathCells. ContainsKey( dbIndex ) == true ) {

					foreach ( KeyValuePair<int, PathCellV01> cellPair in NavMeshBuilder.mPathCells[dbIndex] ) {
						// A larger dot with up means a flatter surface, so green marks normals
						// above the climbing tolerance and red marks all others.
						if ( region.mClimbingTolerance < Vector3.Dot ( cellPair.Value.mNormal, Vector3.up ) ) {
							Gizmos.color = Color.green; 
							
						}
						else {
							Gizmos.color = Color.red;
						}
					
						Gizmos.DrawLine ( cellPair.Value.mPosition, cellPair.Value.mPosition + cellPair.Value.mNormal * normalVecDistance );
					
					}
				}
			}
		}
	}
	

	public static void drawRegionSectors ( pathRegionV01 region ) {
		
		if ( region == null ) {
			Debug.Log ( "drawRegionSectors(): ERROR: No Path Region available." );
			return;
		}
		
		if ( region.mRegionSectorList2 == null ) {
			return;
		}

		float insetDistance = 0.1f;
		Color color = Color.blue;

		foreach ( KeyValuePair<short,PathSectorV01> sectorPair in region.mRegionSectorList2 ) {
			PathSectorV01 sector = sectorPair.Value;
			
			color = Color.blue;
			
			// Group colours apply only when the region reports a positive group count; otherwise
			// the outline stays blue. Example: group 21 maps to index 5, yellow.
			if ( sector.mRegion.mConnectedSectorGroupIDs > 0 ) {
				int index = sector.mConnectedGroupID % mDEV_colorList.Length;
				color = mDEV_colorList[ index ];
			}
			
			drawSingleSector ( sector, color, insetDistance, region );  

		}

	}

	public static void drawSingleSector ( PathSectorV01 sector, Color color, float inset, pathRegionV01 region ) {

		if ( sector == null ) {
			return;
		}
		// Above 2000 sectors, even-indexed sectors are skipped to halve the drawing work.
		if ( region.mRegionSectorList2.Count > 2000 && sector.mIndex % 2 == 0 ) {
			return;
		}

		// The inset shrinks the outline in x and z so that the edges of adjacent sectors stay
		// distinct.
		Vector3 insetVec = new Vector3 ( inset, 0f, inset );

		Gizmos.color = color;


		RaycastHit dHit;
		Vector3 sectorPathPoint0;
		Vector3 sectorPathPoint1;
		Vector3 sectorPathPoint2;
		Vector3 sectorPathPoint3;
		float rayHitDistance = 0.1f;	// distance up from point to raycast from
		
		// Each corner starts just above the sector top, and its height becomes the first hit
		// straight down, or 0 when nothing is hit. Corner 1 is min moved to max x less the inset,
		// and corner 3 is max moved back to min x plus the inset.
		sectorPathPoint0 = sector.mMin + insetVec;
		sectorPathPoint0.y = sector.mMax.y + rayHitDistance;
		sectorPathPoint0.y = Physics.Raycast ( sectorPathPoint0, -Vector3.up, out dHit ) ? dHit.point.y : 0f;

		sectorPathPoint1 = sector.mMin + insetVec;
		sectorPathPoint1.x += sector.mMax.x - sector.mMin.x - 2f * inset;
		sectorPathPoint1.y = sector.mMax.y + rayHitDistance;
		sectorPathPoint1.y = Physics.Raycast ( sectorPathPoint1, -Vector3.up, out dHit ) ? dHit.point.y : 0f;

		sectorPathPoint3 = sector.mMax - insetVec;
		sectorPathPoint3.x -= sector.mMax.x - sector.mMin.x - 2f * inset;
		sectorPathPoint3.y = sector.mMax.y + rayHitDistance;
		sectorPathPoint3.y = Physics.Raycast ( sectorPathPoint3, -Vector3.up, out dHit ) ? dHit.point.y : 0f;
		
		sectorPathPoint2 = sector.mMax - insetVec;
		sectorPathPoint2.y = sector.mMax.y + rayHitDistance;
		sectorPathPoint2.y = Physics.Raycast ( sectorPathPoint2, -Vector3.up, out dHit ) ? dHit.point.y : 0f;
		
		Gizmos.DrawLine ( sectorPathPoint0, sectorPathPoint1 ); 
		
		Gizmos.DrawLine ( sectorPathPoint1, sectorPathPoint2 );
		
		Gizmos.DrawLine ( sectorPathPoint2, sectorPathPoint3 );
		
		Gizmos.DrawLine ( sectorPathPoint3, sectorPathPoint0 );
		
		
	}

	public static void drawRegionPortals ( pathRegionV01 region ) {
		
		if ( region == null ) {
			Debug.Log ( "drawRegionPortals(): ERROR: No Path Region available." );
			return;
		}


		// Looks sectors up by short key from 0 to Count - 1, so the keys must run contiguously
		// from zero.
		for ( short index = 0; index < region.mRegionSectorList2.Count; index ++ ) {
			foreach ( PathSectorV01 connectedSector in region.mRegionSectorList2[ index ] . mSectorList ) {
				
				// Each pair is drawn once: only toward a sector in a higher-indexed region, or a
				// higher sector index in the same region.
				if ( connectedSector.mRegion.mIndex > region.mIndex || connectedSector.mRegion.mIndex == region.mIndex && connectedSector.mIndex > index ) {	// prevent 2x portal draw		
					drawSinglePortal ( region.mRegionSectorList2[ index ], connectedSector );		
				}
				
			}
		}
	}

	public static void drawSinglePortal ( PathSectorV01 sector, PathSectorV01 connectedSector ) {
		
		float inset = BLAZECNST.METER * 0.5f;
		Gizmos.color = Color.red;
		
		RaycastHit dHit;
		Vector3 portalPoint0 = Vector3.zero;
		Vector3 portalPoint1 = Vector3.zero;
		Vector3 portalPoint2 = Vector3.zero;
		Vector3 portalPoint3 = Vector3.zero;
		
		// Fills two opposite corners, with point 0 taken as the low x/z corner and point 2 as the
		// high one; the other two corners are built from their x and z, each pulled in by half a
		// meter.
		PUTIL.PORTAL_CHARACTERISTICS ( sector, connectedSector, ref portalPoint0, ref portalPoint2 );
		float rayHitDistance = 0.5f;
		
		
		portalPoint0.x += inset;
		portalPoint0.z += inset;
		// All four heights are cast from half a meter above point 2's height, so the portal
		// follows the ground under each corner.
		portalPoint0.y = portalPoint2.y + rayHitDistance;
		portalPoint0.y = Physics.Raycast ( portalPoint0, -Vector3.up, out dHit ) ? dHit.point.y : 0f;
		
		portalPoint1.x = portalPoint2.x - inset;
		portalPoint1.z = portalPoint0.z;
		portalPoint1.y = portalPoint2.y + rayHitDistance;
		portalPoint1.y = Physics.Raycast ( portalPoint1, -Vector3.up, out dHit ) ? dHit.point.y : 0f;
		
		portalPoint3.x = portalPoint0.x;
		portalPoint3.z = portalPoint2.z - inset;
		portalPoint3.y = portalPoint2.y + rayHitDistance;
		portalPoint3.y = Physics.Raycast ( portalPoint3, -Vector3.up, out dHit ) ? dHit.point.y : 0f;
		
		// Point 2 is moved last because points 0, 1 and 3 read its unmodified coordinates.
		portalPoint2.x -= inset;
		portalPoint2.z -= inset;
		portalPoint2.y = portalPoint2.y + rayHitDistance;
		portalPoint2.y = Physics.Raycast ( portalPoint2, -Vector3.up, out dHit ) ? dHit.point.y : 0f;
		
		Gizmos.DrawLine ( portalPoint0, portalPoint1 ); 
		
		Gizmos.DrawLine ( portalPoint1, portalPoint2 );
		
		Gizmos.DrawLine ( portalPoint2, portalPoint3 );
		
		Gizmos.DrawLine ( portalPoint3, portalPoint0 );
		
	}

	
	public static void drawPath ( List<Vector3> pathPointList, Color color ) {
		
		if ( pathPointList.Count == 0 ) {
			return;
		}
		
		Gizmos.color = color;
		
		//	+++	Draw the final path, etc
		
		RaycastHit dHit;
		
		Vector3 sectorPathPoint0 = Vector3.zero;
		Vector3 sectorPathPoint1;
		
		// A point with no ground below keeps its own height; every other point is lifted 0.5 above
		// the hit, marked with a 10-unit vertical tick and joined to the previous point. The
		// previous point starts at zero, so the first point gets no joining line, and neither does
		// any point after one lying exactly at the origin.
		foreach ( Vector3 point in pathPointList ) {
			
			sectorPathPoint1 = point;
			if ( Physics.Raycast ( sectorPathPoint1, -Vector3.up, out dHit ) ) {
				sectorPathPoint1.y = dHit.point.y + 0.5f;
			}
			
			
			Gizmos.DrawLine ( sectorPathPoint1, sectorPathPoint1 + Vector3.up * ( BLAZECNST.METER * 10f ) );
			
			if ( sectorPathPoint0 != Vector3.zero ) {
				Gizmos.DrawLine ( sectorPathPoint0, sectorPathPoint1 );
			}
			sectorPathPoint0 = sectorPathPoint1;
		} 
		
		return;

    }
   
	
	
	/// <summary>
	/// Must run before drawRegionSectors picks group colours; calling it again only rewrites the
	/// same values.
	/// </summary>
	public static void SETUP () {
		
		mDEV_colorList[0] = new Color ( 0f, 0f, 0f );
		mDEV_colorList[1] = new Color ( 0f, 0f, 1f );
		mDEV_colorList[2] = new Color ( 0f, 1f, 0f );
		mDEV_colorList[3] = new Color ( 1f, 0f, 0f );
		mDEV_colorList[4] = new Color ( 1f, 0f, 1f );
		mDEV_colorList[5] = new Color ( 1f, 1f, 0f );
		mDEV_colorList[6] = new Color ( 0.5f, 0.5f, 0.5f );
		mDEV_colorList[7] = new Color ( 0f, 0.5f, 1f );
		mDEV_colorList[8] = new Color ( 0.5f, 0f, 1f );
		mDEV_colorList[9] = new Color ( 0.5f, 0.5f, 1f );
		mDEV_colorList[10] = new Color ( 0f, 1f, 0f );
		mDEV_colorList[11] = new Color ( 0f, 1f, 0.5f );
		mDEV_colorList[12] = new Color ( 0.5f, 1f, 0.5f );
		mDEV_colorList[13] = new Color ( 1f, 0f, 0.5f );
		mDEV_colorList[14] = new Color ( 1f, 0.5f, 0f );
		mDEV_colorList[15] = new Color ( 1f, 0.5f, 0.5f );

	}


}
