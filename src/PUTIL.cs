/*
 * Supports a sector-based path finder in a Unity scene. It finds the axis-aligned sector or region
 * that holds a point, works out the shared edge ("portal") between two neighbouring sectors, and
 * threads straight lines through chains of portals to produce waypoints. PORTAL_CHARACTERISTICS
 * underlies most routines here; its result collapses to a segment along x or along z, and the
 * callers branch on which. A separate routine fits a vertical parabola from a launch point into a
 * target sector and probes it with physics raycasts before accepting a jump. Sector lists are
 * walked with a +1 or -1 step, and several methods report progress through ref indexes and points.
 * Debug output is gated by static flags, and some results are also written to static fields of
 * pathFindV01_DEV.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PUTIL
{
// DECLARATIONS: =========================================
	private static bool DBG_VJFP1 = false;

// VERIFY_JUMP_FLIGHT_PATH ================================
	// A :: parabola Coefficient
	// B :: parabola Coefficient
	// C :: parabola Coefficient

	public static bool VERIFY_JUMP_FLIGHT_PATH( 
		Vector3 launchPoint, 
		PathSectorV01 targetSector, 
		Vector3 targetPosition, 
		Transform transform,
		out Vector3 landingPoint,
		out float A, out float B, out float C ) {

		// The coefficients describe y = A(x - B)^2 + C in a vertical plane. Its x axis is lateral
		// distance from launchPoint and its y is height above launchPoint, so B is the apex's
		// lateral offset and C is the apex height. All three stay zero on every early false
		// return.
		A = B = C = 0;
		// The landing spot is launchPoint pushed inside targetSector on x and z and lifted to just
		// under the sector's top. Only coordinates outside the sector move, and they land 10.1 in
		// from the edge they crossed. The downward ray below starts from this point.
		landingPoint = PUTIL.MAP_POINT_TO_SECTOR( launchPoint , targetSector , 10.1f );
		
		RaycastHit hit;	
   		// With no collider beneath the mapped point there is nothing to land on, so the jump is
   		// rejected; otherwise the landing height snaps to the surface that was hit.
   		if( ! Physics.Raycast( landingPoint , -Vector3.up , out hit ) ) {
 			return false;
		}
		else {
			landingPoint.y = hit.point.y;
		}

		// USE V3 TO 2D PLANE CONVERSION x-z to x-y :: maximaOfShapeCoefs = c , xIntersectShiftRadialB = b , scaleCoefA = a 
		Vector3 lateralLaunchPoint;

		// cache the lateral distance :: This is our 'x' axis
		Vector3 lateralLaunchLanding_V3 = landingPoint - launchPoint;
		// Flattening the offset keeps the distance and direction purely horizontal; the height
		// change is handled separately as the parabola's y.
		lateralLaunchLanding_V3.y = 0;
		float lateralXDistance = lateralLaunchLanding_V3.magnitude;
		Vector3 lateralLaunchLanding_Norm = lateralLaunchLanding_V3.normalized;

		// CACHE 2D INPUTS
		// Check for vertical 2-D value of 0 :: this is our 'y' axis
		float verticalLaunchLanding_1D = Mathf.Abs( landingPoint.y - launchPoint.y );

		// Holds a second point (x1, y1) that the parabola must pass through, besides the origin
		// (the launch) and the landing point; preludeLength and standoffVert, both 1, place it.
		Vector2 CoEfficientsAndMaxima = Vector2.zero;
		Vector3 higherPoint;
		float preludeLength = 1;	
		float standoffVert = 1f;	
		
		// For an upward jump, the extra point sits 1 unit short of the landing laterally and 1
		// unit above the landing height, so the arc clears the raised end. For a level or downward
		// jump, it sits 1 unit out from the launch and 1 unit up, so the arc first rises.
		if ( landingPoint.y > launchPoint.y ) {
			higherPoint = landingPoint;
	
			CoEfficientsAndMaxima.x = lateralXDistance - preludeLength;
			CoEfficientsAndMaxima.y = verticalLaunchLanding_1D + standoffVert;

			lateralLaunchPoint = launchPoint + lateralLaunchLanding_Norm * ( lateralXDistance - preludeLength ) + Vector3.up * ( verticalLaunchLanding_1D + standoffVert );
			
		}
		else {
			higherPoint = launchPoint;

			CoEfficientsAndMaxima.x = preludeLength;
			CoEfficientsAndMaxima.y = standoffVert;

			lateralLaunchPoint = launchPoint + lateralLaunchLanding_Norm * preludeLength + Vector3.up * standoffVert;

		}

		
		// (x2, y2) is the landing point in the same plane. Unlike verticalLaunchLanding_1D, y2
		// keeps its sign, so a drop gives a negative value.
		Vector2 CACHE_VECTOR_2DATA = Vector2.zero;			
		CACHE_VECTOR_2DATA.x = lateralXDistance;
		CACHE_VECTOR_2DATA.y = landingPoint.y - launchPoint.y;
		
		// Putting the origin, (x1, y1) and (x2, y2) into y = A x^2 - 2ABx gives this denominator.
		// It is zero when the three points are collinear, which leaves no unique parabola, so the
		// path is rejected.
		if ( Mathf.Abs( ( 2 * CACHE_VECTOR_2DATA.x * CoEfficientsAndMaxima.y - 2 * CoEfficientsAndMaxima.x * CACHE_VECTOR_2DATA.y ) ) <= float.Epsilon ) {
			if(DBG_VJFP1)
				BLAZEDU.MSG("<Invalid Parabolic Path Property Denominator: X-Shift: denom:"+(2 * CACHE_VECTOR_2DATA.x * CoEfficientsAndMaxima.y - 2 * CoEfficientsAndMaxima.x * CACHE_VECTOR_2DATA.y)+">" , "VERIFY_JUMP_FLIGHT_PATH" );
			return false;
		}
		// Worked example: a level jump of 4 units gives x1 = 1, y1 = 1, x2 = 4, y2 = 0, so B =
		// (16·1 - 1·0) / (2·4·1 - 0) = 2, which puts the apex midway.
		B = ( CACHE_VECTOR_2DATA.x * CACHE_VECTOR_2DATA.x * CoEfficientsAndMaxima.y - CoEfficientsAndMaxima.x * CoEfficientsAndMaxima.x * CACHE_VECTOR_2DATA.y )
			/ ( 2 * CACHE_VECTOR_2DATA.x * CoEfficientsAndMaxima.y - 2 * CoEfficientsAndMaxima.x * CACHE_VECTOR_2DATA.y );
		
		// This second denominator vanishes when x1 is 0 or equals 2B. An example is an upward jump
		// with exactly 1 unit of lateral distance, where x1 = 1 - 1 = 0.
		if ( Mathf.Abs( CoEfficientsAndMaxima.x * CoEfficientsAndMaxima.x - 2 * CoEfficientsAndMaxima.x * B ) <= float.Epsilon ) {
			if(DBG_VJFP1)
				BLAZEDU.MSG("<Invalid Parabolic Path Property Denominator: X-Axis Scale: denom:"+(CoEfficientsAndMaxima.x * CoEfficientsAndMaxima.x - 2 * CoEfficientsAndMaxima.x * B)+">" , "VERIFY_JUMP_FLIGHT_PATH" );
			return false;
		}		
		// In the level example, A = 1 / (1 - 4) = -1/3, and a negative A opens the curve downward.
		// The next line sets C = -A·B^2 = 4/3, the apex height above the launch, because a curve
		// through the origin has the form A x^2 - 2ABx.
		A = CoEfficientsAndMaxima.y / ( CoEfficientsAndMaxima.x * CoEfficientsAndMaxima.x - 2 * CoEfficientsAndMaxima.x * B );
//		switch in C computation sign from PRIOR unity coordinates
		C = ( A * ( B * B ) ) * -1;

		// World-space apex: the launch point moved up by C and along the flattened direction by B.
		// In the level example that is about 1.33 units up and 2 units out.
		Vector3 maximaOfShapeCoefs = launchPoint + C * Vector3.up + lateralLaunchLanding_Norm * B;

		if(DBG_VJFP1)
			BLAZEDU.MSG( "# <LaunchPoint: " + launchPoint + "> <Point2: " + lateralLaunchPoint
			         + "> <LandingPoint: " + landingPoint + "> <Maxima: " + maximaOfShapeCoefs  + ">" , "VERIFY_JUMP_FLIGHT_PATH" );

		// Assist in Debugging
		if(DBG_VJFP1)
			__VJFP1_DISPLAY_ARC_POINTS( launchPoint , lateralLaunchPoint , landingPoint , maximaOfShapeCoefs );
			
		// These writes happen before any obstruction check, so the shared fields hold the latest
		// computed arc even when the method later returns false.
		pathFindV01_DEV.jumpLaunchPoint = launchPoint;
		pathFindV01_DEV.jumpLandingPoint = landingPoint;
		pathFindV01_DEV.jumpHighPoint = maximaOfShapeCoefs;

		// produces a lower bound RAD ( R / L ) - where lower R --> more curvature ( C ) for a given L : verticalLaunchLanding_1D
		float jumpFocusRadius = Mathf.Abs( ( ( 4 * A * A ) * ( B * B ) + 4 * ( A * A ) * B - 1 ) 
			/ ( 4 * A ) );

		// cache some aux vars		
		float lowerHorizontalCheckHeight = C * 0.75f;

		// INITIALIZATION RAYCAST-FOR-LOWER HORIZONTAL OBSTRUCTION DETECTION - This will require additional TWEAKING - BASED opon more realistic complex Player model
		Vector3 rayOrigin, rayEnd;

		// The probe height starts at three quarters of the apex height. It is raised to 1 unit
		// above the higher of launch and landing whenever it would fall below that, so the probe
		// never runs beneath the raised end of the jump.
		if ( launchPoint.y + lowerHorizontalCheckHeight < higherPoint.y + standoffVert )
			lowerHorizontalCheckHeight = higherPoint.y - launchPoint.y + standoffVert;

		// Solving A(x - B)^2 + C = h gives x = B ± sqrt((h - C) / A), and this is the near,
		// rising-side crossing. With h = 0.75C the root is 0.5|B|, so in the level example the
		// crossings are at 1 and 3. Mathf.Abs keeps the root real when h was raised above the
		// apex.
		float obstructionCheckXInset = B - Mathf.Sqrt( Mathf.Abs( ( lowerHorizontalCheckHeight - C ) / A ) );

		if(DBG_VJFP1)
			BLAZEDU.MSG( ".> trajectoryY: " + standoffVert 
				      + " C: " + C + " A: " + A + " B: " + B + " focusRadius: " + jumpFocusRadius , "VERIFY_JUMP_FLIGHT_PATH" );

		if(DBG_VJFP1)
			BLAZEDU.MSG( ".> lowerHorizontalCheckHeight: " + lowerHorizontalCheckHeight + " higherPoint.y: " + higherPoint.y
			          + " obstructionCheckXInset: " + obstructionCheckXInset + " horizontalJumpDistance: " + lateralXDistance , "VERIFY_JUMP_FLIGHT_PATH" );

		// =============================
		// #1 : CHECK AT LOWER HORIZONTAL PATH ( top of unit playermodel ) UNLESS ABOUT TO OBSTRUCT

		rayOrigin = launchPoint + ( B - Mathf.Sqrt( Mathf.Abs( ( lowerHorizontalCheckHeight - C ) / A ) ) ) * lateralLaunchLanding_Norm 
		          * 1;

		// Check 1 is a horizontal ray at the probe height, spanning the arc's two crossings of
		// that height; anything hit between them blocks the jump.
		rayOrigin.y = launchPoint.y + lowerHorizontalCheckHeight;
		
		if ( launchPoint.y + lowerHorizontalCheckHeight < higherPoint.y + standoffVert ) {
			rayOrigin.y = higherPoint.y + standoffVert;
		}

		// This is the far crossing, B + sqrt(...), on the descending side. Only its lateral
		// position matters, because its height is copied from the ray origin.
		rayEnd = launchPoint + ( B + Mathf.Sqrt( Mathf.Abs( ( lowerHorizontalCheckHeight - C ) / A ) ) )
		       * lateralLaunchLanding_Norm * 1;
				
		rayEnd.y = rayOrigin.y;
				 
		// The ray length is the gap between the two crossings, 2 units in the level example. It is
		// cast from the near crossing along the flattened launch-to-landing direction.
		float hRayCheckRange = ( rayEnd - rayOrigin ).magnitude;
 
   		if ( Physics.Raycast( rayOrigin , lateralLaunchLanding_Norm , out hit , hRayCheckRange ) ) {
			if(DBG_VJFP1)
				BLAZEDU.MSG( "Lower HORIZONTAL Raycast FAILED" , "VERIFY_JUMP_FLIGHT_PATH" , " xx" );
			// The raycast markers are moved on every failed probe, independent of DBG_VJFP1.
			__VJFP1_DISPLAY_RAYCAST_POINTS( rayOrigin , rayEnd );
			return false;
		}
		
		// Check 2 repeats the horizontal probe at the apex height plus the collider's full height,
		// over 85% of the same span, testing the space one collider height above the apex.
		rayOrigin.y = launchPoint.y + C + transform.collider.bounds.size.y;
		rayEnd.y = launchPoint.y + C + transform.collider.bounds.size.y;
		
		if ( Physics.Raycast( rayOrigin , lateralLaunchLanding_Norm , out hit , hRayCheckRange * 0.85f ) ) {
			if(DBG_VJFP1)
				BLAZEDU.MSG( "Lower HORIZONTAL Raycast FAILED" , "VERIFY_JUMP_FLIGHT_PATH" , " xx" );
			__VJFP1_DISPLAY_RAYCAST_POINTS( rayOrigin , rayEnd );
			return false;
		}
		
		
		// ============================================== 		
		// #3 :: LOWER VERTICAL LAUNCH CLEARANCE
		rayOrigin = launchPoint + transform.collider.bounds.size.z * lateralLaunchLanding_Norm + Vector3.up * standoffVert;
		// Check 3 runs diagonally from just ahead of the launch (one collider depth out, 1 unit
		// up) to the arc's near crossing of the probe height, covering the rising part of the
		// jump.
		rayEnd = launchPoint + obstructionCheckXInset * lateralLaunchLanding_Norm * 1;
		rayEnd.y = launchPoint.y + lowerHorizontalCheckHeight;		

		if(DBG_VJFP1)
			BLAZEDU.MSG( "Launch VERTICAL Raycast - rayStart: " + rayOrigin + " rayEnd: " + rayEnd , "VERIFY_JUMP_FLIGHT_PATH" , " oo " );

		// The diagonal is probed only when it climbs more than 1.5 collider heights; shallower
		// rises are covered only by the horizontal probes.
		if ( ( ( rayEnd.y - rayOrigin.y ) > transform.collider.bounds.size.y * 1.5f ) ) {
			if ( Physics.Raycast( rayOrigin , rayEnd - rayOrigin , out hit , ( rayEnd - rayOrigin ).magnitude ) ) {
				if(DBG_VJFP1)
					BLAZEDU.MSG( "Launch VERTICAL Raycast FAILED: rayStart: " + rayOrigin + " rayEnd: " + rayEnd , "VERIFY_JUMP_FLIGHT_PATH" , " xx " );
				__VJFP1_DISPLAY_RAYCAST_POINTS( rayOrigin , rayEnd );
				return false;
			}
		}
		// ============================================== 		
		 		
		// ============================================== 		
		// #4 :: LOWER VERTICAL LANDING CLEARANCE: forcing our player to raise up a bit above lateral-clearance        		
		rayOrigin = landingPoint - obstructionCheckXInset * lateralLaunchLanding_Norm * 1;
		// Check 4 mirrors check 3 at the landing end. It starts the same lateral inset before the
		// landing point at probe height and ends half that inset past the landing point, at
		// landing height.
		rayOrigin.y = launchPoint.y + lowerHorizontalCheckHeight;
		rayEnd = landingPoint + obstructionCheckXInset * 0.5f * lateralLaunchLanding_Norm * 1;

		if(DBG_VJFP1)
			BLAZEDU.MSG( "Landing VERTICAL Raycast - rayStart: " + rayOrigin + " rayEnd: " + rayEnd , "VERIFY_JUMP_FLIGHT_PATH" , " oo " );

		// Only a drop of more than 1.5 collider heights from the probe height to the landing
		// surface is probed. The ray's end lies on the landing surface itself, so stopping at 95%
		// keeps that surface from counting as an obstruction.
		if ( ( ( rayOrigin.y - rayEnd.y ) > transform.collider.bounds.size.y * 1.5f ) ) {
			if ( Physics.Raycast( rayOrigin , rayEnd - rayOrigin , out hit , ( rayEnd - rayOrigin ).magnitude * 0.95f ) ) {
				if(DBG_VJFP1)
					BLAZEDU.MSG( "Landing VERTICAL Raycast FAILED: rayStart: " + rayOrigin + " rayEnd: " + rayEnd , "VERIFY_JUMP_FLIGHT_PATH" , " xx " );
				__VJFP1_DISPLAY_RAYCAST_POINTS( rayOrigin , rayEnd );
				return false;
			}
		}
		// ============================================== 		
				
		return true; 
	} // END VERIFY_JUMP_FLIGHT_PATH


// __VJFP1_DISPLAY_ARC_POINTS ================================================	
	public static void __VJFP1_DISPLAY_ARC_POINTS( 
		Vector3 p1 , 
		Vector3 p2 ,
		Vector3 p3 , 
		Vector3 p4 ) {
		// Moves scene objects found by name to the launch and landing points when they exist; a
		// missing object is skipped silently. GameObject.Find performs a name search on every
		// call.
		GameObject marker;
		marker = GameObject.Find( "path_start_marker" );
		if ( marker != null ) {
			marker.transform.position = p1;
		}
		marker = null;

		marker = GameObject.Find( "path_finish_marker" );
		if ( marker != null ) {
			marker.transform.position = p3;
		}
		marker = null;			
	}
// =======================================================

// __VJFP1_DISPLAY_RAYCAST_POINTS ========================================
	public static void __VJFP1_DISPLAY_RAYCAST_POINTS( 
		Vector3 p1 , 
		Vector3 p2 ) {

		GameObject marker;
		// Same marker pattern for a probe's start and end. It also records each position in
		// pathFindV01_DEV, but only when the matching marker object exists.
		marker = GameObject.Find( "testMarker1" );
		if ( marker != null ) {
			marker.transform.position = p1;
			pathFindV01_DEV.testMarker1Pos = p1;
		}
		marker = null;

		marker = GameObject.Find( "testMarker2" );
		if ( marker != null ) {
			marker.transform.position = p2;
			pathFindV01_DEV.testMarker2Pos = p2;
		}
		marker = null;
		// ========================	
	}

// PATH_SHORTCUT_SECTORS ================================================	
	private static bool DBG_CPS1;
	                   
	/// <summary>
	/// Flags sectors further along the path that lie much closer to currentPoint in a straight line
	/// than along the chain of portal points. Their list indexes are gathered in
	/// jumpSectorIndexList, and the method returns true when at least one qualifies.
	/// </summary>
	public static bool PATH_SHORTCUT_SECTORS( 
		List<PathSectorV01> sectorList , 
		int nextSectorListIndex , 
		int sectorListStartIndex , 
		int sectorListEndIndex , 
		int sectorListDirection , 
		Vector3 currentPoint , 
		List<Vector3> portalPointList , 
		List<int> jumpSectorIndexList ) {

		if(DBG_CPS1)
			BLAZEDU.MSG( "sectorList.Count: " + sectorList.Count + " portalPointList.Count: " + portalPointList.Count , "PATH_SHORTCUT_SECTORS" , "=====>" );

		// The output list is emptied first, so every early false return also leaves it empty.
		jumpSectorIndexList.Clear();

		if ( portalPointList == null ) {
			BLAZEDU.MSG( "portalPointList == null" , "CLOSER_PATH_SECTOR" , " !! XX " );
			return false;
		}		
		if ( portalPointList.Count == 0 ) {
			BLAZEDU.MSG( "portalPointList.Count == 0" , "CLOSER_PATH_SECTOR" , " ! x " );
			return false;
		}

		// check the second sector in the list -- no shortcut neccesary - already on the sector
		if ( nextSectorListIndex == sectorListEndIndex || nextSectorListIndex == ( sectorListEndIndex - sectorListDirection )) {	
			// sectorListEndIndex is an exclusive end, like the one PATH_SECTOR_LIST_INDEXES
			// produces. This therefore rejects a next index that is already the last sector in the
			// walking direction or past it, since there is nothing beyond it to shortcut to.
			return false;
		}	
		// ==============================	
		// start loop local variable initialization
		float SHORTCUT_DIST_RATIO = 0.66666f;
		// running sum of previous point distances in our graph path
		float prevPortalPointDistSum = 0;
		// establish startPoint
		Vector3 segmentStartPoint = currentPoint;
		
		// cache a starting portalPointList index
		int portalPointListIndex = System.Math.Abs( nextSectorListIndex - sectorListStartIndex );
		
		// The portal-point index starts at the number of steps already taken from
		// sectorListStartIndex, so portal points and sectors advance together as the loop walks
		// toward the exclusive end.
		for(int sectorListIndex = nextSectorListIndex; sectorListIndex != sectorListEndIndex ; sectorListIndex += sectorListDirection ) {	
			
			if(DBG_CPS1)
				BLAZEDU.MSG( "LOOP: sli[" + sectorListIndex + "] <segmentStartPoint: " + segmentStartPoint + "> <portalPointList[" + portalPointListIndex + "]: " + portalPointList[portalPointListIndex] 
					+ "> <sector[" + sectorList[sectorListIndex].mIndex + "]" + sectorList[sectorListIndex].mMin + "-" + sectorList[sectorListIndex].mMax + ">" , "PATH_SHORTCUT_SECTORS" );
			
			// Running out of portal points ends the scan early instead of indexing past the list.
			if ( portalPointListIndex < 0 || portalPointListIndex > portalPointList.Count - 1 ) {
				break;			
			}
			
			// add to the running sum		
			prevPortalPointDistSum += Mathf.Sqrt( ( portalPointList[ portalPointListIndex ] - segmentStartPoint ).sqrMagnitude );
			
			// The running sum is the polyline length from currentPoint through each portal point
			// so far, while directDistance is always measured from the original currentPoint.
			segmentStartPoint = portalPointList[ portalPointListIndex ];
			
			// The direct distance targets the sector itself, clamped with no inset at the sector's
			// mid height. A sector qualifies when this is under two thirds of the polyline length:
			// with a sum of 9, a direct distance of 5 qualifies (5 < 6) but 6.5 does not.
			float directDistance = Mathf.Sqrt( PUTIL.SQUARED_DISTANCE_TO_SECTOR( currentPoint , sectorList[sectorListIndex] , 0 ) );
			if(DBG_CPS1)
				BLAZEDU.MSG( " oo Direct Dist.: " + directDistance + " -- Dist. Sum: " + prevPortalPointDistSum , "PATH_SHORTCUT_SECTORS" );
			
			// check for any shortcut conditions
			if ( directDistance < prevPortalPointDistSum * SHORTCUT_DIST_RATIO ) {
				// add to shortcutSectorList
				jumpSectorIndexList.Add( sectorListIndex );
				if(DBG_CPS1)
					BLAZEDU.MSG( " -- SHORTCUT sector[" + sectorList[sectorListIndex].mIndex + "]" , "CLOSER_PATH_SECTOR" );
			}
			portalPointListIndex++;
		}
		
		// True only if at least one sector was added during this call.
		if ( jumpSectorIndexList.Count > 0 )
			return true;	
		
		// default return
		return false;
	} // PATH_SHORTCUT_SECTORS
// =======================================================

// CACHED_PATH_KEY
	public static string CACHED_PATH_KEY( 
		int startRegionIndex ,
		int startSectorIndex , 
		int finishRegionIndex , 
		int finishSectorIndex ) {
		
		// Builds a key that does not depend on which end is the start: the lower region is written
		// first, or, within one region, the lower sector. For example, (2, 5, 1, 3) and (1, 3, 2,
		// 5) both give "1_3_2_5", so swapping start and finish yields the same key.
		if ( startRegionIndex == finishRegionIndex ) {
			if ( startSectorIndex < finishSectorIndex )
				return startRegionIndex + "_" + startSectorIndex + "_" + finishRegionIndex + "_" + finishSectorIndex;
			else
				return finishRegionIndex + "_" + finishSectorIndex + "_" + startRegionIndex + "_" + startSectorIndex;		
		}
		else {
			if ( startRegionIndex < finishRegionIndex )
				return startRegionIndex + "_" + startSectorIndex + "_" + finishRegionIndex + "_" + finishSectorIndex;
			else		
				return finishRegionIndex + "_" + finishSectorIndex + "_" + startRegionIndex + "_" + startSectorIndex;		
		}
			 	
	} // END CACHED_PATH_KEY
// =======================================================	

// PATH_SECTOR_LIST_INDEXES
	public static int PATH_SECTOR_LIST_INDEXES( 
		List<PathSectorV01> sectorList , 
		PathSectorV01 targetSector ,
		ref int direction ,
		ref int startIndex , 
		ref int EndIndex ) {
			
		// When the first listed sector is the target, the list runs from the target back to the
		// start. It is then walked from its last element down to index 0, and EndIndex -1 is
		// exclusive. Otherwise it is walked forward from 0 to the exclusive Count. Element 0 is
		// read, so the list must not be empty.
		if ( sectorList[0].mRegion.mIndex == targetSector.mRegion.mIndex
		     && sectorList[0].mIndex == targetSector.mIndex ) {
			// The return value is the same start index that is written to startIndex.
			startIndex = sectorList.Count - 1;
			EndIndex = -1;
			direction = -1;		
		}
		else {
			startIndex = 0;
			EndIndex = sectorList.Count;		
			direction = 1;
		}
		
		return startIndex;
	} // PATH_SECTOR_LIST_INDEXES
// ======================================================================

// LATERAL_VECTOR_SQUARED_DISTANCE
	public static float LATERAL_VECTOR_SQUARED_DISTANCE( Vector3 vector1 , Vector3 vector2 ) {
		// Squared distance in the horizontal x-z plane only. For example, (0,5,0) and (3,-2,4)
		// give 9 + 16 = 25, with the height difference ignored.
		return ( vector2.x - vector1.x ) * ( vector2.x - vector1.x ) + ( vector2.z - vector1.z ) * ( vector2.z - vector1.z );
	} // END LATERAL_VECTOR_SQUARED_DISTANCE
// ======================================================================

// PORTAL_CHARACTERISTICS :: shared edge of two neighbouring sectors, {lower, upper}
	public static bool PORTAL_CHARACTERISTICS( 
		PathSectorV01 sector1 , 
		PathSectorV01 sector2 , 
		ref Vector3 min , 
		ref Vector3 max ) {

		// X-axis
		if ( sector2.mMax.x <= sector1.mMin.x + float.Epsilon ) {
			// Here sector2 lies wholly at or below sector1's lower x face, within float.Epsilon,
			// so the portal's x extent collapses to that face. y is not written in either touching
			// branch and keeps the caller's value.
			min.x = sector1.mMin.x;
			max.x = sector1.mMin.x;
		}
		else if ( sector2.mMin.x >= sector1.mMax.x - float.Epsilon ) {
			min.x = sector1.mMax.x;
			max.x = sector1.mMax.x;
		}
		else {
			// When the sectors overlap on x, the portal spans from the larger min x to the smaller
			// max x, and each end takes its y from the sector that supplied it. For example,
			// sector1 x 0..10, z 0..10 and sector2 x 4..20, z 10..15 give x 4..10 here, while z
			// collapses to 10, giving a portal along x at z = 10.
			if ( sector1.mMin.x >= sector2.mMin.x ) {
				min.x = sector1.mMin.x;
				min.y = sector1.mMin.y;
			}
			else {
				min.x = sector2.mMin.x;
				min.y = sector2.mMin.y;
			}
			if ( sector1.mMax.x <= sector2.mMax.x ) {
				max.x = sector1.mMax.x;
				max.y = sector1.mMax.y;
			}
			else {
				max.x = sector2.mMax.x;
				max.y = sector2.mMax.y;
			}
		}

		// Z-axis
		if ( sector2.mMax.z <= sector1.mMin.z + float.Epsilon ) {
			min.z = sector1.mMin.z;
			max.z = sector1.mMin.z;
		}
		else if ( sector2.mMin.z >= sector1.mMax.z - float.Epsilon ) {
			min.z = sector1.mMax.z;
			max.z = sector1.mMax.z;
		}
		else {
			// When z also overlaps, these y values overwrite the ones chosen on the x axis.
			if ( sector1.mMin.z >= sector2.mMin.z ) {
				min.z = sector1.mMin.z;
				min.y = sector1.mMin.y;
			}
			else {
				min.z = sector2.mMin.z;
				min.y = sector2.mMin.y;
			}
			if ( sector1.mMax.z <= sector2.mMax.z ) {
				max.z = sector1.mMax.z;
				max.y = sector1.mMax.y;
			}
			else {
				max.z = sector2.mMax.z;
				max.y = sector2.mMax.y;
			}
		}

		// Always returns true. Callers decide orientation by testing whether max.x - min.x exceeds
		// float.Epsilon (portal along x, constant z) or not (portal along z, constant x).
		return true;
	} // END PORTAL_CHARACTERISTICS
// ======================================================================

// ADJUST_POINT_ON_PORTAL :: slide along the portal toward direction
	public static Vector3 ADJUST_POINT_ON_PORTAL( 
		float adjustment , 
		Vector3 direction , 
		Vector3 portalPoint , 
		PathSectorV01 sector1 , 
		PathSectorV01 sector2 , 
		float insetDistance ) {

		// First snaps the fixed coordinate onto the portal line. Then it moves the point along the
		// portal by adjustment in the sign of direction on the running axis, and finally keeps it
		// insetDistance inside both ends. Only the sign of that direction component is used, so it
		// must be nonzero. Example: portal x 4..10, inset 1, point x 5, adjustment 2, direction.x
		// -3 gives 3, clamped to 5.
		Vector3 portalMin = Vector3.zero;
		Vector3 portalMax = Vector3.zero;
		PORTAL_CHARACTERISTICS( sector1, sector2, ref portalMin, ref portalMax );

		if ( portalMax.x - portalMin.x > float.Epsilon ) {
			portalPoint.z = portalMin.z;
			portalPoint.x += direction.x / Mathf.Abs( direction.x ) * adjustment;
			// If insetDistance exceeds half the portal length, the two bounds cross; the lower
			// bound is tested first and wins.
			if ( portalPoint.x < portalMin.x + insetDistance ) {
				portalPoint.x = portalMin.x + insetDistance;
			}
			else if ( portalPoint.x > portalMax.x - insetDistance ) {
				portalPoint.x = portalMax.x - insetDistance;
			}
		}
		else {
			portalPoint.x = portalMin.x;
			portalPoint.z += direction.z / Mathf.Abs( direction.z ) * adjustment;
			if ( portalPoint.z < portalMin.z + insetDistance ) {
				portalPoint.z = portalMin.z + insetDistance;
			}
			else if ( portalPoint.z > portalMax.z - insetDistance ) {
				portalPoint.z = portalMax.z - insetDistance;
			}
		}
		return portalPoint;
	} // END ADJUST_POINT_ON_PORTAL

// ADJUST_POINT_ON_PORTAL :: slide along the portal toward its lower end
	public static Vector3 ADJUST_POINT_ON_PORTAL( 
		float adjustment , 
		Vector3 portalPoint , 
		PathSectorV01 sector1 , 
		PathSectorV01 sector2 , 
		float insetDistance ) {

		// Same as the overload above, except the point always moves by -adjustment along the
		// running axis, toward the portal's lower end for a positive adjustment.
		Vector3 portalMin = Vector3.zero;
		Vector3 portalMax = Vector3.zero;
		PORTAL_CHARACTERISTICS( sector1, sector2, ref portalMin, ref portalMax );

		if ( portalMax.x - portalMin.x > float.Epsilon ) {
			portalPoint.z = portalMin.z;
			portalPoint.x -= adjustment;
			if ( portalPoint.x < portalMin.x + insetDistance ) {
				portalPoint.x = portalMin.x + insetDistance;
			}
			else if ( portalPoint.x > portalMax.x - insetDistance ) {
				portalPoint.x = portalMax.x - insetDistance;
			}
		}
		else {
			portalPoint.x = portalMin.x;
			portalPoint.z -= adjustment;
			if ( portalPoint.z < portalMin.z + insetDistance ) {
				portalPoint.z = portalMin.z + insetDistance;
			}
			else if ( portalPoint.z > portalMax.z - insetDistance ) {
				portalPoint.z = portalMax.z - insetDistance;
			}
		}
		return portalPoint;
	} // END ADJUST_POINT_ON_PORTAL
// ======================================================================

// MAP_POINT_TO_PORTAL
	public static Vector3 MAP_POINT_TO_PORTAL( 
		Vector3 portalPoint , 
		PathSectorV01 sector1 , 
		PathSectorV01 sector2 , 
		float insetDistance ) {

		Vector3 portalMin = Vector3.zero;
		Vector3 portalMax = Vector3.zero;
		PORTAL_CHARACTERISTICS( sector1, sector2, ref portalMin, ref portalMax );

		// Projects onto the portal without moving along it. The fixed coordinate is set to the
		// portal line and the running coordinate is kept insetDistance inside each end; y is left
		// unchanged.
		if ( portalMax.x - portalMin.x > float.Epsilon ) {
			portalPoint.z = portalMin.z;
			if ( portalPoint.x < portalMin.x + insetDistance ) {
				portalPoint.x = portalMin.x + insetDistance;
			}
			else if ( portalPoint.x > portalMax.x - insetDistance ) {
				portalPoint.x = portalMax.x - insetDistance;
			}
		}
		else {
			portalPoint.x = portalMin.x;
			if ( portalPoint.z < portalMin.z + insetDistance ) {
				portalPoint.z = portalMin.z + insetDistance;
			}
			else if ( portalPoint.z > portalMax.z - insetDistance ) {
				portalPoint.z = portalMax.z - insetDistance;
			}
		}
		return portalPoint;
	} // END MAP_POINT_TO_PORTAL
// ======================================================================

// POINT_ON_PORTAL
	public static bool POINT_ON_PORTAL( 
		Vector3 point , 
		PathSectorV01 sector1 , 
		PathSectorV01 sector2 , 
		float insetDistance ) {

		Vector3 portalMin = Vector3.zero;
		Vector3 portalMax = Vector3.zero;
		PORTAL_CHARACTERISTICS( sector1, sector2, ref portalMin, ref portalMax );

		// Accepts points shaped like the result of MAP_POINT_TO_PORTAL: within 0.1 of the portal
		// line on the fixed coordinate and inside the inset range on the running coordinate.
		// Height is not checked, and a point exactly at min + inset counts as on the portal.
		if ( portalMax.x - portalMin.x > float.Epsilon ) {
			if ( Mathf.Abs( point.z - portalMin.z ) > 0.1f )
				return false;
			if ( point.x < portalMin.x + insetDistance )
				return false;
			if ( point.x > portalMax.x - insetDistance )
				return false;
		}
		else {
			if ( Mathf.Abs( point.x - portalMin.x ) > 0.1f )
				return false;
			if ( point.z < portalMin.z + insetDistance )
				return false;
			if ( point.z > portalMax.z - insetDistance )
				return false;
		}
		return true;
	} // END POINT_ON_PORTAL
// ======================================================================

// PATH_SECTOR_LIST_POINT
	public static bool PATH_SECTOR_LIST_POINT( 
		List<PathSectorV01> sectorList , 
		int direction , 
		ref int sectorListIndex , 
		Vector3 currentPoint , 
		Vector3 goalPoint , 
		ref Vector3 pathPoint ) {

		// Produces the next waypoint along sectorList from currentPoint and advances the ref
		// sectorListIndex past the sectors that waypoint covers.
		if ( sectorList == null ) {
			BLAZEDU.MSG( "      ! o SECTOR_LIST_POINT() : Null Sector List ( ie: Point probably within same sector ) " );
			return false;
		}
		if ( sectorList.Count == 0 ) {
			BLAZEDU.MSG( " !! ## SECTOR_LIST_POINT() : Sector List Empty" );
			return false;
		}

		// final/first sector
		if ( direction > 0 && sectorListIndex >= ( sectorList.Count - 1 ) || direction < 0 && sectorListIndex <= 0 ) {
			// At the last sector in the walking direction, the goal itself is the waypoint and the
			// index moves one past the end.
			pathPoint = goalPoint;
			sectorListIndex = sectorListIndex + direction;
			return true;
		}

		Vector3 leadingPathPoint = goalPoint;
		int leadingSectorListIndex = sectorListIndex;

		// The straight line is aimed at the leading point. That point stays goalPoint unless the
		// portals ahead turn or shift sideways enough for GET_LEADING_SECTOR_POINT_BIDIR to stop
		// earlier; only its ref outputs are used here.
		GET_LEADING_SECTOR_POINT_BIDIR( sectorList , direction , sectorListIndex , ref leadingSectorListIndex , ref leadingPathPoint , currentPoint );

		// Each portal up to the leading sector is tested for a clean crossing by the line from
		// currentPoint to leadingPathPoint. At the first failure, pathPoint holds the point
		// clamped onto that portal and the index stops just past it. If every portal crosses,
		// pathPoint is the crossing on the last one tested.
		while ( sectorListIndex != leadingSectorListIndex ) {
			if ( ! PATHSEGMENT_INTERSECTS_PORTAL( sectorList[sectorListIndex] , sectorList[sectorListIndex+direction] , currentPoint , leadingPathPoint , ref pathPoint ) ) {
				sectorListIndex = sectorListIndex + direction;
				break;
			}
			sectorListIndex = sectorListIndex + direction;
		}

		return true;
	} // END PATH_SECTOR_LIST_POINT
// ======================================================================

// GET_LEADING_SECTOR_POINT_BIDIR
	public static Vector3 GET_LEADING_SECTOR_POINT_BIDIR( 
		List<PathSectorV01> sectorList , 
		int direction , 
		int sectorListIndex , 
		ref int leadingSectorListIndex , 
		ref Vector3 leadingPathPoint , 
		Vector3 referencePoint ) {

		if ( direction < 0 && sectorListIndex <= 0 || direction > 0 && sectorListIndex >= sectorList.Count - 1 ) {
			BLAZEDU.MSG( "sectorListIndex OUT OF RANGE ##############!!!!!!!!!!: " + sectorListIndex + " sectorList.Count: " + sectorList.Count );
		}

		//determine fixed axis, {lower, upper}
		Vector3 sector1CharPosMin = Vector3.zero;
		Vector3 sector1CharPosMax = Vector3.zero;
		// fixedAxis records the orientation of the portal just ahead of the current sector: 0 when
		// it runs along x, 1 when it runs along z. The scan below stops at the first later portal
		// with the other orientation, i.e. the first turn.
		PORTAL_CHARACTERISTICS( sectorList[sectorListIndex], sectorList[sectorListIndex+direction], ref sector1CharPosMin, ref sector1CharPosMax);

		// 0 for Z fixed :: 1 for X-fixed
		int fixedAxis = sector1CharPosMax.x - sector1CharPosMin.x > float.Epsilon ? 0 : 1;

		int currentAxis = -1;

		Vector3 sector2CharPosMin = Vector3.zero;
		Vector3 sector2CharPosMax = Vector3.zero;

		float sector2_XSize = 0;
		float sector2_ZSize = 0;

		bool stopFlag = false;

		leadingSectorListIndex = sectorListIndex + direction;

		// Each pass examines the portal between the leading sector and the one after it, and
		// continues while such a following sector exists.
		while ( direction > 0 && leadingSectorListIndex < ( sectorList.Count - 1 ) || direction < 0 && leadingSectorListIndex > 0 ) {

			PORTAL_CHARACTERISTICS( sectorList[leadingSectorListIndex], sectorList[leadingSectorListIndex+direction], ref sector2CharPosMin, ref sector2CharPosMax);

			sector2_XSize = 0;
			sector2_ZSize = 0;
			if ( sector2CharPosMax.x - sector2CharPosMin.x > float.Epsilon ) {
				currentAxis = 0;
				sector2_XSize = ( sector2CharPosMax.x - sector2CharPosMin.x >= 4f ) ? 4f : ( sector2CharPosMax.x - sector2CharPosMin.x )/2f;
			}
			else {
				currentAxis = 1;
				sector2_ZSize = ( sector2CharPosMax.z - sector2CharPosMin.z >= 4f ) ? 4f : ( sector2CharPosMax.z - sector2CharPosMin.z )/2f;
			}

			// CHECK FOR AXIS CHANGE ON PORTAL WITH SECTOR AND BAIL
			if ( currentAxis != fixedAxis ) {
				// On a turn, the leading point becomes the midpoint of the turning portal.
				leadingPathPoint = ( sector2CharPosMin + sector2CharPosMax ) / 2;
				stopFlag = true;
				break;
			}

			if ( currentAxis == 1 ) {
				// On a portal with the same orientation, the scan stops when referencePoint lies
				// beyond either end by more than a third of the first portal's length, and the
				// leading point becomes that end. Example: first portal 9 long (a third is 3),
				// this portal z 20..30; referencePoint.z 34 stops at the max end, 32 does not.
				if ( referencePoint.z > sector2CharPosMax.z + ( sector1CharPosMax.z - sector1CharPosMin.z ) / 3 ) {
					stopFlag = true;
					leadingPathPoint = sector2CharPosMax;
					break;
				}
				if ( referencePoint.z < sector2CharPosMin.z - ( sector1CharPosMax.z - sector1CharPosMin.z ) / 3 ) {
					stopFlag = true;
					leadingPathPoint = sector2CharPosMin;
					break;
				}
			}
			else if ( currentAxis == 0 ) {
				if ( referencePoint.x > sector2CharPosMax.x + ( sector1CharPosMax.x - sector1CharPosMin.x ) / 3 ) {
					stopFlag = true;
					leadingPathPoint = sector2CharPosMax;
					break;
				}
				if ( referencePoint.x < sector2CharPosMin.x - ( sector1CharPosMax.x - sector1CharPosMin.x ) / 3 ) {
					stopFlag = true;
					leadingPathPoint = sector2CharPosMin;
					break;
				}
			}

			leadingSectorListIndex = leadingSectorListIndex + direction;
		}
		// Without a stop, the ref point keeps the caller's value (goalPoint at every call in this
		// class), and leadingSectorListIndex ends at the last sector in the walking direction.
		if ( ! stopFlag )
			return leadingPathPoint;

		// map the leading point onto the portal behind the leading sector
		PORTAL_CHARACTERISTICS( sectorList[leadingSectorListIndex+direction*-1], sectorList[leadingSectorListIndex], ref sector2CharPosMin, ref sector2CharPosMax);

		// A stopped point is moved onto the portal the path crosses to enter the leading sector.
		// It keeps a margin of 4 units from each end on portals at least 4 long, so a 10-unit
		// portal leaves its middle 2 units; on shorter portals the margin is half the length,
		// which pins the point to the midpoint.
		sector2_XSize = 0;
		sector2_ZSize = 0;
		if ( sector2CharPosMax.x - sector2CharPosMin.x > float.Epsilon ) {
			leadingPathPoint.z = sector2CharPosMin.z;
			sector2_XSize = ( sector2CharPosMax.x - sector2CharPosMin.x >= 4f ) ? 4f : ( sector2CharPosMax.x - sector2CharPosMin.x )/2f;
			if ( leadingPathPoint.x < sector2CharPosMin.x + sector2_XSize ) {
				leadingPathPoint.x = sector2CharPosMin.x + sector2_XSize;
			}
			else if ( leadingPathPoint.x > sector2CharPosMax.x - sector2_XSize ) {
				leadingPathPoint.x = sector2CharPosMax.x - sector2_XSize;
			}
		}
		else {
			leadingPathPoint.x = sector2CharPosMin.x;
			sector2_ZSize = ( sector2CharPosMax.z - sector2CharPosMin.z >= 4f ) ? 4f : ( sector2CharPosMax.z - sector2CharPosMin.z )/2f;
			if ( leadingPathPoint.z < sector2CharPosMin.z + sector2_ZSize ) {
				leadingPathPoint.z = sector2CharPosMin.z + sector2_ZSize;
			}
			else if ( leadingPathPoint.z > sector2CharPosMax.z - sector2_ZSize ) {
				leadingPathPoint.z = sector2CharPosMax.z - sector2_ZSize;
			}
		}

		return leadingPathPoint;
	} // END GET_LEADING_SECTOR_POINT_BIDIR
// ======================================================================

// GET_LEADING_SECTOR_POINT :: forward only
	public static Vector3 GET_LEADING_SECTOR_POINT( 
		List<PathSectorV01> sectorList , 
		int sectorListIndex , 
		ref int leadingSectorListIndex , 
		ref Vector3 leadingPathPoint , 
		Vector3 goalPoint ) {

		// Forward-only variant that needs sectorListIndex + 1 inside the list. Instead of a
		// reference point, it compares each later portal's extent with the first portal's. It
		// stops at a turn, or when a later portal's end pulls in by more than a third of the first
		// portal's length on either side.
		Vector3 sector1CharPosMin = Vector3.zero;
		Vector3 sector1CharPosMax = Vector3.zero;
		PORTAL_CHARACTERISTICS( sectorList[sectorListIndex], sectorList[sectorListIndex+1], ref sector1CharPosMin, ref sector1CharPosMax);

		int fixedAxis = sector1CharPosMax.x - sector1CharPosMin.x > float.Epsilon ? 0 : 1;
		int currentAxis = -1;

		// The ref point starts as goalPoint and stays there when no stop occurs, while the return
		// value is then Vector3.zero, so the return alone does not carry the goal.
		leadingPathPoint = goalPoint;

		Vector3 sector2CharPosMin = Vector3.zero;
		Vector3 sector2CharPosMax = Vector3.zero;

		float sector2_XSize = 0;
		float sector2_ZSize = 0;

		bool stopFlag = false;

		leadingSectorListIndex = sectorListIndex + 1;

		while ( leadingSectorListIndex < sectorList.Count - 1 ) {

			PORTAL_CHARACTERISTICS( sectorList[leadingSectorListIndex], sectorList[leadingSectorListIndex+1], ref sector2CharPosMin, ref sector2CharPosMax);

			sector2_XSize = 0;
			sector2_ZSize = 0;
			if ( sector2CharPosMax.x - sector2CharPosMin.x > float.Epsilon ) {
				currentAxis = 0;
				sector2_XSize = ( sector2CharPosMax.x - sector2CharPosMin.x >= 4f ) ? 4f : ( sector2CharPosMax.x - sector2CharPosMin.x )/2f;
			}
			else {
				currentAxis = 1;
				sector2_ZSize = ( sector2CharPosMax.z - sector2CharPosMin.z >= 4f ) ? 4f : ( sector2CharPosMax.z - sector2CharPosMin.z )/2f;
			}

			// CHECK FOR AXIS CHANGE ON PORTAL WITH SECTOR AND BAIL
			if ( currentAxis != fixedAxis ) {
				stopFlag = true;
				break;
			}

			if ( currentAxis == 1 ) {
				// Example: first portal z 0..9 (a third is 3). A later portal z 0..5 pulls in by 4
				// and stops the scan; z 2..9 pulls in by only 2 and the scan continues.
				if ( sector1CharPosMax.z - sector2CharPosMax.z > ( sector1CharPosMax.z - sector1CharPosMin.z ) / 3
				|| sector2CharPosMin.z - sector1CharPosMin.z > ( sector1CharPosMax.z - sector1CharPosMin.z ) / 3 ) {
					stopFlag = true;
					break;
				}
			}
			if ( currentAxis == 0 ) {
				if ( sector1CharPosMax.x - sector2CharPosMax.x > ( sector1CharPosMax.x - sector1CharPosMin.x ) / 3
				|| sector2CharPosMin.x - sector1CharPosMin.x > ( sector1CharPosMax.x - sector1CharPosMin.x ) / 3 ) {
					stopFlag = true;
					break;
				}
			}

			leadingSectorListIndex = leadingSectorListIndex + 1;
		}

		if ( stopFlag ) {
			leadingPathPoint = goalPoint;
			// On a stop, goalPoint is clamped into the stopping portal, the one beyond the leading
			// sector. On the fixed axis the margin is 0 and min equals max, so that coordinate
			// always ends on the portal line.
			if ( leadingPathPoint.x < sector2CharPosMin.x + sector2_XSize ) {
				leadingPathPoint.x = sector2CharPosMin.x + sector2_XSize;
			}
			else if ( leadingPathPoint.x > sector2CharPosMax.x - sector2_XSize ) {
				leadingPathPoint.x = sector2CharPosMax.x - sector2_XSize;
			}
			if ( leadingPathPoint.z < sector2CharPosMin.z + sector2_ZSize ) {
				leadingPathPoint.z = sector2CharPosMin.z + sector2_ZSize;
			}
			else if ( leadingPathPoint.z > sector2CharPosMax.z - sector2_ZSize ) {
				leadingPathPoint.z = sector2CharPosMax.z - sector2_ZSize;
			}
			return leadingPathPoint;
		}

		return Vector3.zero;
	} // END GET_LEADING_SECTOR_POINT
// ======================================================================

	public static void ADD_INTERMEDIARY_PORTAL_POINTS( 
		List<PathSectorV01> sectorList , 
		int beginSectorIndex , 
		int endSectorIndex , 
		int direction , 
		Vector3 beginPoint , 
		Vector3 endPoint , 
		List<Vector3> portalPointList ) {
				
		// EQUATIONS ================================
		// BREAK :x=c
		// BREAK :Y =mx+b
		float m = 0;
		float b = 0;
		float XBreakFiller = 0;
		float ZBreakFiller = 0;

		// The line z = m·x + b through beginPoint and endPoint in the x-z plane is fitted once.
		// beginEqualsX means the two points share an x (no finite slope), and beginEqualsZ means
		// they share a z (m = 0).
		bool beginEqualsX = Mathf.Abs( endPoint.x - beginPoint.x ) <= float.Epsilon;
		bool beginEqualsZ = Mathf.Abs( endPoint.z - beginPoint.z ) <= float.Epsilon;
		if ( ! beginEqualsX ) {
			m = ( endPoint.z - beginPoint.z ) / ( endPoint.x - beginPoint.x );
			b = endPoint.z - ( m * endPoint.x );		
		}
		
		// ===================================
		for(int sectorListIndex = beginSectorIndex; sectorListIndex != endSectorIndex ; sectorListIndex += direction ) {			
			Vector3 sector1CharPosMin = Vector3.zero;
			Vector3 sector1CharPosMax = Vector3.zero;			
			// One point is appended for each portal from beginSectorIndex up to, but not
			// including, endSectorIndex; nothing is appended when the two indexes are equal.
			PORTAL_CHARACTERISTICS( sectorList[sectorListIndex], sectorList[sectorListIndex+direction], ref sector1CharPosMin, ref sector1CharPosMax);
			
			// areEqualsX is true when the portal runs along x, with constant z.
			bool areEqualsX = Mathf.Abs( sector1CharPosMax.x - sector1CharPosMin.x ) > float.Epsilon;
			
			Vector3 checkedPortalPoint = endPoint;
			
			if ( areEqualsX ) {
				// The edge margin is BLAZECNST.BASE_PORTAL_EDGE_OFFSET, or half the portal length
				// when the portal is not longer than that offset.
				ZBreakFiller = sector1CharPosMax.x - sector1CharPosMin.x > BLAZECNST.BASE_PORTAL_EDGE_OFFSET ? BLAZECNST.BASE_PORTAL_EDGE_OFFSET : ( sector1CharPosMax.x - sector1CharPosMin.x )/2f;
				checkedPortalPoint.z = sector1CharPosMin.z;	
				// Solving for x needs a nonzero slope, so a line of constant z or constant x keeps
				// endPoint.x and relies on the clamp. Example: begin (0,_,0) and end (10,_,10)
				// give m = 1 and b = 0, so a portal at z = 4 is crossed at x = 4.
				if ( ! beginEqualsX && ! beginEqualsZ ) {
					// Y = mx + b 
					// x = ( y - b ) / m					
					checkedPortalPoint.x = ( sector1CharPosMin.z - b ) / m ;
				}		
				checkedPortalPoint.x = Mathf.Clamp( checkedPortalPoint.x ,sector1CharPosMin.x + ZBreakFiller , sector1CharPosMax.x - ZBreakFiller );
			}
			else {
				XBreakFiller = sector1CharPosMax.z - sector1CharPosMin.z > BLAZECNST.BASE_PORTAL_EDGE_OFFSET ? BLAZECNST.BASE_PORTAL_EDGE_OFFSET : ( sector1CharPosMax.z - sector1CharPosMin.z )/2f;
				checkedPortalPoint.x = sector1CharPosMin.x;
				// For a portal along z, the crossing z is m·x + b at the portal's x, except for a
				// constant-x line, which keeps endPoint.z.
				if ( ! beginEqualsX ) {
					// Y = mx + b 					
					checkedPortalPoint.z = sector1CharPosMin.x * m + b;
				}
				checkedPortalPoint.z = Mathf.Clamp( checkedPortalPoint.z , ( sector1CharPosMin.z + XBreakFiller ) , ( sector1CharPosMax.z - XBreakFiller ) );
			}
			// Every emitted point is raised 4 units above the portal's max y.
			checkedPortalPoint.y = ( sector1CharPosMax.y + 4f );
			
			portalPointList.Add( checkedPortalPoint );
		}
	} // END ADD_INTERMEDIARY_PORTAL_POINTS
	
	// =======================================================
	
	public static bool PATHSEGMENT_INTERSECTS_PORTAL( 
		PathSectorV01 sector1 , PathSectorV01 sector2 ,
		Vector3 beginPoint , 
		Vector3 endPoint ,
		ref Vector3 portalPoint ) {
		// EQUATIONS ================================
		// BREAK :x=c
		// BREAK :Y =mx+b
		float m = 0;
		float b = 0;
		float XBreakFiller = 0;
		float ZBreakFiller = 0;
		
		// Computes where the segment from beginPoint to endPoint crosses the sector1/sector2
		// portal, and reports whether that crossing is real and inside the edge margins.
		// portalPoint is always written, either as the clamped crossing or as a fallback point on
		// the portal.
		bool intersects = true;
		
		Vector3 sector1CharPosMin = Vector3.zero;
		Vector3 sector1CharPosMax = Vector3.zero;
		
		PORTAL_CHARACTERISTICS( sector1, sector2, ref sector1CharPosMin, ref sector1CharPosMax);
		
		bool areEqualsX = Mathf.Abs( sector1CharPosMax.x - sector1CharPosMin.x ) > float.Epsilon;
		bool beginEqualsX = Mathf.Abs( endPoint.x - beginPoint.x ) <= float.Epsilon;
		bool beginEqualsZ = Mathf.Abs( endPoint.z - beginPoint.z ) <= float.Epsilon;
		if ( ! beginEqualsX ) {
			m = ( endPoint.z - beginPoint.z ) / ( endPoint.x - beginPoint.x );
			b = endPoint.z - ( m * endPoint.x );		
		}
		
		portalPoint = endPoint;
                 
		// A segment of constant z, or one whose ends both lie on one side of the portal line, does
		// not cross. An end exactly on the line also counts as not crossing, because both side
		// tests include equality. In those cases portalPoint keeps endPoint.x and is only clamped.
		if ( areEqualsX ) {
			portalPoint.z = sector1CharPosMin.z;
			ZBreakFiller = sector1CharPosMax.x - sector1CharPosMin.x > BLAZECNST.BASE_PORTAL_EDGE_OFFSET ? BLAZECNST.BASE_PORTAL_EDGE_OFFSET : ( sector1CharPosMax.x - sector1CharPosMin.x )/2f;
			if ( beginEqualsZ ) {
				intersects = false;
			}
			else if ( ( beginPoint.z <= sector1CharPosMin.z && endPoint.z <= sector1CharPosMin.z )
				|| ( beginPoint.z >= sector1CharPosMin.z && endPoint.z >= sector1CharPosMin.z ) ) {
				intersects = false;
			}
			else if ( beginEqualsZ && Mathf.Abs( sector1CharPosMin.z - endPoint.z ) > float.Epsilon ) {
				intersects = false;
			}
			else if ( ! beginEqualsX ) {
				// Y = mx + b 
				// x = ( y - b ) / m					
				portalPoint.x = ( sector1CharPosMin.z - b ) / m ;
			}
			
			// A crossing inside the margin is pulled in to the margin and reported as not
			// intersecting, so a true result means the line passes at least the margin away from
			// both ends. Example: portal x 4..10 with margin 1, crossing at 9.5, gives 9 and
			// false.
			if ( portalPoint.x < sector1CharPosMin.x + ZBreakFiller ) {
				portalPoint.x = sector1CharPosMin.x + ZBreakFiller;
				intersects = false;
			}			
			else if ( portalPoint.x > ( sector1CharPosMax.x - ZBreakFiller ) ) {
				portalPoint.x = sector1CharPosMax.x - ZBreakFiller;
				intersects = false;
			}
		}
		else {
			portalPoint.x = sector1CharPosMin.x;
			XBreakFiller = sector1CharPosMax.z - sector1CharPosMin.z > BLAZECNST.BASE_PORTAL_EDGE_OFFSET ? BLAZECNST.BASE_PORTAL_EDGE_OFFSET : ( sector1CharPosMax.z - sector1CharPosMin.z )/2f;
			if ( beginEqualsX ) {
				intersects = false;
			}		
			else if ( ( beginPoint.x <= sector1CharPosMin.x && endPoint.x <= sector1CharPosMin.x )
				|| ( beginPoint.x >= sector1CharPosMin.x && endPoint.x >= sector1CharPosMin.x ) ) {
				intersects = false;
			}		
			else if ( beginEqualsX && Mathf.Abs( sector1CharPosMin.x - endPoint.x ) > float.Epsilon ) {
				intersects = false;
			}		
			else if ( ! beginEqualsZ ) {
				// Y = mx + b 					
				portalPoint.z = sector1CharPosMin.x * m + b;
			}
			
			if ( portalPoint.z < sector1CharPosMin.z + XBreakFiller ) {
				portalPoint.z = sector1CharPosMin.z + XBreakFiller;
				intersects = false;
			}			
			else if ( portalPoint.z > ( sector1CharPosMax.z - XBreakFiller ) ) {
				portalPoint.z = sector1CharPosMax.z - XBreakFiller;
				intersects = false;
			}
		}
		// Same 4-unit lift as ADD_INTERMEDIARY_PORTAL_POINTS.
		portalPoint.y = ( sector1CharPosMax.y + 4f );
		
		return intersects;
	} // PATHSEGMENT_INTERSECTS_PORTAL
	
	// =======================================================

	public static bool PATHSEGMENT_INTERSECTS_PORTAL( 
		PathSectorV01 sector1 , PathSectorV01 sector2 ,
		Vector3 beginPoint , 
		Vector3 endPoint ,
		List<Vector3> portalPointList ) {
		// EQUATIONS ================================
		// BREAK :x=c
		// BREAK :Y =mx+b
		float m = 0;
		float b = 0;
		float XBreakFiller = 0;
		float ZBreakFiller = 0;
		
		// List overload: runs the same test, but instead of writing a ref point it appends the
		// computed point to portalPointList.
		bool intersects = true;
		
		Vector3 sector1CharPosMin = Vector3.zero;
		Vector3 sector1CharPosMax = Vector3.zero;
		
		PORTAL_CHARACTERISTICS( sector1, sector2, ref sector1CharPosMin, ref sector1CharPosMax);
		
		bool areEqualsX = Mathf.Abs( sector1CharPosMax.x - sector1CharPosMin.x ) > float.Epsilon;
		bool beginEqualsX = Mathf.Abs( endPoint.x - beginPoint.x ) <= float.Epsilon;
		bool beginEqualsZ = Mathf.Abs( endPoint.z - beginPoint.z ) <= float.Epsilon;
		if ( ! beginEqualsX ) {
			m = ( endPoint.z - beginPoint.z ) / ( endPoint.x - beginPoint.x );
			b = endPoint.z - ( m * endPoint.x );		
		}
		
		Vector3 checkedPortalPoint = endPoint;
                 
		if ( areEqualsX ) {
			checkedPortalPoint.z = sector1CharPosMin.z;
			ZBreakFiller = sector1CharPosMax.x - sector1CharPosMin.x > BLAZECNST.BASE_PORTAL_EDGE_OFFSET ? BLAZECNST.BASE_PORTAL_EDGE_OFFSET : ( sector1CharPosMax.x - sector1CharPosMin.x )/2f;
			if ( beginEqualsZ ) {
				intersects = false;
			}
			else if ( ( beginPoint.z <= sector1CharPosMin.z && endPoint.z <= sector1CharPosMin.z )
				|| ( beginPoint.z >= sector1CharPosMin.z && endPoint.z >= sector1CharPosMin.z ) ) {
				intersects = false;
			}
			else if ( beginEqualsZ && Mathf.Abs( sector1CharPosMin.z - endPoint.z ) > float.Epsilon ) {
				intersects = false;
			}
			else if ( ! beginEqualsX ) {
				// x = ( y - b ) / m					
				checkedPortalPoint.x = ( sector1CharPosMin.z - b ) / m ;
			}
			
			if ( checkedPortalPoint.x < sector1CharPosMin.x + ZBreakFiller ) {
				checkedPortalPoint.x = sector1CharPosMin.x + ZBreakFiller;
				intersects = false;
			}			
			else if ( checkedPortalPoint.x > ( sector1CharPosMax.x - ZBreakFiller ) ) {
				checkedPortalPoint.x = sector1CharPosMax.x - ZBreakFiller;
				intersects = false;
			}
		}
		else {
			checkedPortalPoint.x = sector1CharPosMin.x;
			XBreakFiller = sector1CharPosMax.z - sector1CharPosMin.z > BLAZECNST.BASE_PORTAL_EDGE_OFFSET ? BLAZECNST.BASE_PORTAL_EDGE_OFFSET : ( sector1CharPosMax.z - sector1CharPosMin.z )/2f;
			if ( beginEqualsX ) {
				intersects = false;
			}		
			else if ( ( beginPoint.x <= sector1CharPosMin.x && endPoint.x <= sector1CharPosMin.x )
				|| ( beginPoint.x >= sector1CharPosMin.x && endPoint.x >= sector1CharPosMin.x ) ) {
				intersects = false;
			}		
			else if ( beginEqualsX && Mathf.Abs( sector1CharPosMin.x - endPoint.x ) > float.Epsilon ) {
				intersects = false;
			}		
			else if ( ! beginEqualsZ ) {
				// Y = mx + b 					
				checkedPortalPoint.z = sector1CharPosMin.x * m + b;
			}
			
			if ( checkedPortalPoint.z < sector1CharPosMin.z + XBreakFiller ) {
				checkedPortalPoint.z = sector1CharPosMin.z + XBreakFiller;
				intersects = false;
			}			
			else if ( checkedPortalPoint.z > ( sector1CharPosMax.z - XBreakFiller ) ) {
				checkedPortalPoint.z = sector1CharPosMax.z - XBreakFiller;
				intersects = false;
			}
		}
		checkedPortalPoint.y = ( sector1CharPosMax.y + 4f );
		
		// The point is appended even when the result is false.
		portalPointList.Add( checkedPortalPoint );
		
		return intersects;
	} // PATHSEGMENT_INTERSECTS_PORTAL
	
	// =======================================================

	// function gathers all the portal-points between twoPathSectors
  	public static bool SECTOR_PATH_SEGMENT_POINTS( List<PathSectorV01> sectorList , 
	                                               int direction , 
	                                               int sectorListIndex , 
	                                               Vector3 currentPoint , // startingPoint / UnVisitedPoint / unchecked / "UVP"
	                                               Vector3 goalPoint , 
	                                               List<Vector3> portalPointList ) {
	                                                       
		// Rebuilds portalPointList as a polyline from currentPoint through the sector chain.
		// Straight runs are followed while they cross each portal cleanly, and a corner is placed
		// wherever a run would miss a portal.
		if ( portalPointList == null ) {
			BLAZEDU.MSG( "portalPointList == null" , "SECTOR_PATH_SEGMENT_POINTS" , "      !! XX " , 10000f );
			return false;
		}
		// Cleared before the sector checks, so every later false return leaves the list empty.
		portalPointList.Clear();

		// A null sector list with index 0 yields a list holding only goalPoint.
		if ( sectorList == null ) {
			if ( sectorListIndex == 0 ) {
				portalPointList.Add( goalPoint );
				sectorListIndex = sectorListIndex + direction;					
				return true;
			}
			BLAZEDU.MSG( "Null Sector List ( ie: Point probably within same sector ) :: sectorListIndex(" + sectorListIndex + ")<dir:" + direction + "> != 0 " , "SECTOR_PATH_SEGMENT_POINTS" , "      !! XX " , 10000f );
			return false;
		}
		if ( sectorList.Count == 0 ) {
			BLAZEDU.MSG( "Sector List Empty" , "SECTOR_PATH_SEGMENT_POINTS" , "      !! ## " , 10000f );
			return false;
		}				
		// START : 
		
		// ============================
		// checks
		if ( direction > 0 && sectorListIndex > ( sectorList.Count - 1 ) || direction < 0 && sectorListIndex < 0 ) {
			return false;
		}
		// final/first sector or-sector is the same
		if ( direction > 0 && sectorListIndex == ( sectorList.Count - 1 ) || direction < 0 && sectorListIndex == 0 ) {
			// At the last sector in the walking direction the list is just the goal; currentPoint
			// is not added on this path.
			portalPointList.Add( goalPoint );
			sectorListIndex = sectorListIndex + direction;					
			return true;
		}		

		// ==============================
		// START : Run the Gauntlet, pt.I : Find the shortest path-end point
		
		//		~UVP = UnVisitedPoint / startingPoint / unchecked
		//		~LPP = LongestPathPoint                                      
		//		~CPP = CheckedPathPoint                                      
		// ==============================                                  

		// cache our finalPoint, the const endPoint of the path -- goalPoint	
		Vector3 finalPoint = goalPoint;
		int finalSectorListIndex = sectorListIndex;
		
		// shortestSectorListIndex is one past the end in the walking direction, so the outer loop
		// runs until sectorListIndex reaches the last sector.
		int shortestSectorListIndex = direction > 0 ? sectorList.Count : -1;
		Vector3 shortestPathPoint = goalPoint;
		
		int beginConvergeIndex = sectorListIndex;

		// currentPoint is the first entry; every later point comes from
		// ADD_INTERMEDIARY_PORTAL_POINTS.
		portalPointList.Add( currentPoint );

		while ( sectorListIndex != ( shortestSectorListIndex - direction ) ) {

			// Each outer pass re-aims at the goal from the latest corner, and
			// GET_LEADING_SECTOR_POINT_BIDIR may pull the aim in to a nearer leading point. When
			// every portal up to that leading sector crosses cleanly, the next pass starts there
			// with the same corner.
			finalPoint = goalPoint;
			
			GET_LEADING_SECTOR_POINT_BIDIR( sectorList , direction , sectorListIndex , ref finalSectorListIndex , ref finalPoint , currentPoint );
						
			// start a loop here for assessing bridging jump sectors
			for ( ; sectorListIndex != finalSectorListIndex ; sectorListIndex += direction ) {

				// SECTOR_PORTAL_POINT tests each portal against the line from the current corner
				// to the aim point; the first failure ends the run.
				if ( ! SECTOR_PORTAL_POINT( sectorList[sectorListIndex] , sectorList[sectorListIndex+direction] , currentPoint , finalPoint , ref shortestPathPoint ) ) {
					// Portals passed since the last corner get points along the line from that
					// corner to the clamped point on the failing portal. That point becomes the
					// new corner, the next batch starts at its portal, and the scan resumes one
					// sector further on.
					ADD_INTERMEDIARY_PORTAL_POINTS( sectorList , beginConvergeIndex , sectorListIndex , direction , currentPoint , shortestPathPoint , portalPointList );
					beginConvergeIndex = sectorListIndex;
					
					currentPoint = shortestPathPoint;
					sectorListIndex += direction;
					
					break;
				}		
			}
				
		}

		// Portals after the last corner are filled in along the line to the last point
		// SECTOR_PORTAL_POINT wrote, unless the last corner already sits at the final sector.
		if ( beginConvergeIndex != shortestSectorListIndex - direction ) {	
			ADD_INTERMEDIARY_PORTAL_POINTS( sectorList , beginConvergeIndex , sectorListIndex , direction , currentPoint , shortestPathPoint , portalPointList );
		}
		
		// =======================
		// END : Run the Gauntlet, pt.I : 	
		
		return true;
	} // END SECTOR_PATH_SEGMENT_POINTS	
	
	// ===============================================================

	public static bool SECTOR_PATH_SEGMENT_POINT( 
		List<PathSectorV01> sectorList , 
		int direction , 
		int sectorListIndex , 
		Vector3 currentPoint , 
		Vector3 goalPoint , 
		ref Vector3 portalPoint ) {

		// Single-waypoint form. It writes into portalPoint the first corner the polyline from
		// currentPoint would need, or the goal when currentPoint's sector is the last in the
		// walking direction. Portal tests use SECTOR_PORTAL_POINT.
		if ( sectorList == null ) {
			BLAZEDU.MSG( "Null Sector List ( ie: Point probably within same sector ) :: sectorListIndex(" + sectorListIndex + ")<dir:" + direction + "> != 0 " , "SECTOR_LIST_POINT" , "      !! XX " , 10000f );
			return false;
		}
		if ( sectorList.Count == 0 ) {
			BLAZEDU.MSG( "Sector List Empty" , "SECTOR_LIST_POINT" , "      !! ## " , 10000f );
			return false;
		}

		// ============================
		// checks
		if ( direction > 0 && sectorListIndex > ( sectorList.Count - 1 ) || direction < 0 && sectorListIndex < 0 ) {
			return false;
		}
		// final/first sector or sector is the same
		if ( direction > 0 && sectorListIndex == ( sectorList.Count - 1 ) || direction < 0 && sectorListIndex == 0 ) {
			portalPoint = goalPoint;
			sectorListIndex += direction;
			return true;
		}

		Vector3 leadingPathPoint = goalPoint;
		int leadingSectorListIndex = sectorListIndex;

		GET_LEADING_SECTOR_POINT_BIDIR( sectorList , direction , sectorListIndex , ref leadingSectorListIndex , ref leadingPathPoint , currentPoint );

		// If every portal up to the leading sector crosses cleanly, portalPoint is the crossing on
		// the last one.
		for ( ; sectorListIndex != leadingSectorListIndex ; sectorListIndex += direction ) {
			if ( ! SECTOR_PORTAL_POINT( sectorList[sectorListIndex] , sectorList[sectorListIndex+direction] , currentPoint , leadingPathPoint , ref portalPoint ) ) {
				sectorListIndex += direction;
				break;
			}
		}

		return true;
	} // END SECTOR_PATH_SEGMENT_POINT

	// ===============================================================
	public static bool SECTOR_PORTAL_POINT( 
		PathSectorV01 sector1 , 
		PathSectorV01 sector2 , 
		Vector3 beginPoint , 
		Vector3 endPoint , 
		ref Vector3 portalPoint ) {
		// EQUATIONS ================================
		// BREAK :x=c
		// BREAK :Y =mx+b
		float m = 0;
		float b = 0;
		float XBreakFiller = 0;
		float ZBreakFiller = 0;
		
		// Same crossing computation as the ref PATHSEGMENT_INTERSECTS_PORTAL, but without its
		// separate constant-coordinate test. A segment of constant z against a portal along x
		// still fails, because both its ends lie on the same side of the line.
		bool intersects = true;
		
		Vector3 sector1CharPosMin = Vector3.zero;
		Vector3 sector1CharPosMax = Vector3.zero;
		
		PORTAL_CHARACTERISTICS( sector1, sector2, ref sector1CharPosMin, ref sector1CharPosMax);
		
		bool areEqualsX = Mathf.Abs( sector1CharPosMax.x - sector1CharPosMin.x ) > float.Epsilon;
		bool beginEqualsX = Mathf.Abs( endPoint.x - beginPoint.x ) <= float.Epsilon;
		bool beginEqualsZ = Mathf.Abs( endPoint.z - beginPoint.z ) <= float.Epsilon;
		if ( ! beginEqualsX ) {
			m = ( endPoint.z - beginPoint.z ) / ( endPoint.x - beginPoint.x );
			b = endPoint.z - ( m * endPoint.x );		
		}
		
		portalPoint = endPoint;
			
		// ============================
		// changes only when on same plane even if we travel to sector behind us  	
		if ( areEqualsX ) {
			portalPoint.z = sector1CharPosMin.z;
			ZBreakFiller = sector1CharPosMax.x - sector1CharPosMin.x > BLAZECNST.BASE_PORTAL_EDGE_OFFSET ? BLAZECNST.BASE_PORTAL_EDGE_OFFSET : ( sector1CharPosMax.x - sector1CharPosMin.x )/2f;
			if ( ( beginPoint.z <= sector1CharPosMin.z && endPoint.z <= sector1CharPosMin.z )
				|| ( beginPoint.z >= sector1CharPosMin.z && endPoint.z >= sector1CharPosMin.z ) ) {
				intersects = false;
			}
			else if ( beginEqualsZ && Mathf.Abs( sector1CharPosMin.z - endPoint.z ) > float.Epsilon ) {
				intersects = false;
			}
			else if ( ! beginEqualsX ) {
				// Y = mx + b 
				// x = ( y - b ) / m					
				portalPoint.x = ( sector1CharPosMin.z - b ) / m ;
			}
			
			if ( portalPoint.x < sector1CharPosMin.x + ZBreakFiller ) {
				portalPoint.x = sector1CharPosMin.x + ZBreakFiller;
				intersects = false;
			}			
			else if ( portalPoint.x > ( sector1CharPosMax.x - ZBreakFiller ) ) {
				portalPoint.x = sector1CharPosMax.x - ZBreakFiller;
				intersects = false;
			}
		}
		else {
			portalPoint.x = sector1CharPosMin.x;
			XBreakFiller = sector1CharPosMax.z - sector1CharPosMin.z > BLAZECNST.BASE_PORTAL_EDGE_OFFSET ? BLAZECNST.BASE_PORTAL_EDGE_OFFSET : ( sector1CharPosMax.z - sector1CharPosMin.z )/2f;
			if ( ( beginPoint.x <= sector1CharPosMin.x && endPoint.x <= sector1CharPosMin.x )
				|| ( beginPoint.x >= sector1CharPosMin.x && endPoint.x >= sector1CharPosMin.x ) ) {
				intersects = false;
			}		
			else if ( beginEqualsX && Mathf.Abs( sector1CharPosMin.x - endPoint.x ) > float.Epsilon ) {
				intersects = false;
			}		
			else if ( ! beginEqualsZ ) {
				// Y = mx + b 					
				portalPoint.z = sector1CharPosMin.x * m + b;
			}
			
			if ( portalPoint.z < sector1CharPosMin.z + XBreakFiller ) {
				portalPoint.z = sector1CharPosMin.z + XBreakFiller;
				intersects = false;
			}			
			else if ( portalPoint.z > ( sector1CharPosMax.z - XBreakFiller ) ) {
				portalPoint.z = sector1CharPosMax.z - XBreakFiller;
				intersects = false;
			}
		}
		portalPoint.y = ( sector1CharPosMax.y + 4f );
		
		return intersects;
	} // END SECTOR_PORTAL_POINT
	
	// ==============================================		
	// Build the next segment ahead
	public static bool LEADING_PATH_POINT( 
		List<PathSectorV01> sectorList , 
		int direction , 
		int sectorListIndex , 
		ref int leadingSectorListIndex , 
		Vector3 referencePoint , 
		Vector3 goalPoint , 
		ref Vector3 leadingPathPoint ) {
		// =======================================
		// START : 

		// init leadingpoint
		leadingPathPoint = goalPoint;
		
		// Like GET_LEADING_SECTOR_POINT_BIDIR, with two differences. It returns false, with
		// leadingPathPoint already set to goalPoint, when no sector lies ahead. It also places a
		// stopped point one unit inside the leading sector rather than on its entry portal.
		if ( direction < 0 && sectorListIndex <= 0 || direction > 0 && sectorListIndex >= sectorList.Count - 1 ) {
			BLAZEDU.MSG( "sectorListIndex OUT OF RANGE ##############!!!!!!!!!!: " + sectorListIndex + " sectorList.Count: " + sectorList.Count , "LEADING_PATH_POINT" , "      ! X" , 10000 );
			return false;
		}
			
		bool stopFlag = false;
				
		//determine fixed axis, {lower, upper}
		Vector3 sector1CharPosMin = Vector3.zero;
		Vector3 sector1CharPosMax = Vector3.zero;
		PORTAL_CHARACTERISTICS( sectorList[sectorListIndex], sectorList[sectorListIndex+direction], ref sector1CharPosMin, ref sector1CharPosMax);
			
		// 0 for Z fixed :: 1 for X-fixed
		int fixedAxis = sector1CharPosMax.x - sector1CharPosMin.x > float.Epsilon ? 0 : 1;
		
		int currentAxis = -1;
		
		Vector3 sector2CharPosMin = Vector3.zero;
		Vector3 sector2CharPosMax = Vector3.zero;
					
		float sector1_XSize = 0;
		float sector1_ZSize = 0;
		
		// get next PathPoint - taking advantage of "Assume" sections with the same "fixed" axis as the leading
		// :: update referencePoint of leading sector - also if fixed axis already changed :: our job is simple - STOP
		
		leadingSectorListIndex = sectorListIndex + direction;
				
		while ( direction > 0 && leadingSectorListIndex < ( sectorList.Count - 1 ) || direction < 0 && leadingSectorListIndex > 0 ) {

			//determine fixed axis, {lower, upper}
			PORTAL_CHARACTERISTICS( sectorList[leadingSectorListIndex], sectorList[leadingSectorListIndex+direction], ref sector2CharPosMin, ref sector2CharPosMax);
			
			sector1_XSize = 0;
			sector1_ZSize = 0;
			if ( sector2CharPosMax.x - sector2CharPosMin.x > float.Epsilon ) {
				currentAxis = 0;
				sector1_XSize = ( sector2CharPosMax.x - sector2CharPosMin.x >= 4f ) ? 4f : ( sector2CharPosMax.x - sector2CharPosMin.x )/2f;
			}
			else {
				currentAxis = 1;
				sector1_ZSize = ( sector2CharPosMax.z - sector2CharPosMin.z >= 4f ) ? 4f : ( sector2CharPosMax.z - sector2CharPosMin.z )/2f;			
			}	
			
			// CHECK FOR AXIS CHANGE ON PORTAL WITH SECTOR AND BAIL
			if ( currentAxis != fixedAxis ) {
				// Same stop rules as GET_LEADING_SECTOR_POINT_BIDIR: a turn yields the portal
				// midpoint, and a referencePoint beyond an end by more than a third of the first
				// portal's length yields that end.
				leadingPathPoint = ( sector2CharPosMin + sector2CharPosMax ) / 2;
				stopFlag = true;
				break;
			}
			
			// calculate :: Z-axis fixed - messaging in x-axis
			// range check sectors lower portal lateral limit and leading portals nextSector limit
			else if ( currentAxis == 1 && (
					( referencePoint.z > sector2CharPosMax.z + ( sector1CharPosMax.z - sector1CharPosMin.z ) / 3 )
					) ) {
				stopFlag = true;			
				leadingPathPoint = sector2CharPosMax;
				break;							
			}
			else if ( currentAxis == 1 && (
					( referencePoint.z < sector2CharPosMin.z - ( sector1CharPosMax.z - sector1CharPosMin.z ) / 3 )
					) ) {
				stopFlag = true;			
				leadingPathPoint = sector2CharPosMin;
				break;				
			}
			// ==============================	
			// calculate :: X-axis portal orientation :: X-axis messaging
			// range check sectors lower portal lateral limit and leading portals  nextSector limit
			else if ( currentAxis == 0 && (
					( referencePoint.x > sector2CharPosMax.x + ( sector1CharPosMax.x - sector1CharPosMin.x ) / 3 )
					) ) {
				stopFlag = true;			
				leadingPathPoint = sector2CharPosMax;
				break;							
			}
			else if ( currentAxis == 0 && (
					( referencePoint.x < sector2CharPosMin.x - ( sector1CharPosMax.x - sector1CharPosMin.x ) / 3 )
					) ) {
				stopFlag = true;			
				leadingPathPoint = sector2CharPosMin;
				break;				
			}
			// ==============================	
			
			leadingSectorListIndex = leadingSectorListIndex + direction;
		}
		// non-stop-break-iteration - AXIS non-event or null-event - so basically we're all set -> leadingPathPoint stays goalPoint
		if ( ! stopFlag )
			return true;

		// ===============================================================
		// ===============================================================		
		PathSectorV01 sector1 = sectorList[leadingSectorListIndex];
		// sector1 is the leading sector and sector2 is the one before it, so the portal computed
		// below is the leading sector's entry.
		PathSectorV01 sector2 = sectorList[leadingSectorListIndex+direction*-1];
		// sector center
		Vector3 tailPortalPoint = ( sector1.mMin + sector1.mMax ) / 2;
		
		// cache portal characteristics
		PORTAL_CHARACTERISTICS( sector2, sector1, ref sector1CharPosMin, ref sector1CharPosMax);
		
		// The height is set to the leading sector's vertical middle.
		leadingPathPoint.y = ( sector1.mMin.y + sector1.mMax.y ) / 2;
		
		sector1_XSize = 0;
		sector1_ZSize = 0;
		if ( sector1CharPosMax.x - sector1CharPosMin.x > float.Epsilon ) {	
			// The fixed coordinate is placed 1 unit (2 × 0.5) off the entry portal, on the side
			// where the leading sector's centre lies. For example, a portal along x at z = 10 with
			// the sector centred at z = 15 gives z = 11.
			leadingPathPoint.z = sector1CharPosMin.z 
				+ ( tailPortalPoint.z < sector1CharPosMin.z ? -1 : 1 ) 
				* 2f * 0.5f;
			// The running coordinate gets the same 4-unit or half-length margin as
			// GET_LEADING_SECTOR_POINT_BIDIR.
			sector1_XSize = ( sector1CharPosMax.x - sector1CharPosMin.x >= 4f ) ? 4f : ( sector1CharPosMax.x - sector1CharPosMin.x )/2f;
			if ( leadingPathPoint.x < sector1CharPosMin.x + sector1_XSize ) {
				leadingPathPoint.x = sector1CharPosMin.x + sector1_XSize;			
			}
			else if ( leadingPathPoint.x > sector1CharPosMax.x - sector1_XSize ) {
				leadingPathPoint.x = sector1CharPosMax.x - sector1_XSize;			
			}

		}
		else {
			leadingPathPoint.x = sector1CharPosMin.x 
				+ ( tailPortalPoint.x < sector1CharPosMin.x ? -1 : 1 ) 
				* 2f * 0.5f;				
			sector1_ZSize = ( sector1CharPosMax.z - sector1CharPosMin.z >= 4f ) ? 4f : ( sector1CharPosMax.z - sector1CharPosMin.z )/2f;			
			if ( leadingPathPoint.z < sector1CharPosMin.z + sector1_ZSize ) {
				leadingPathPoint.z = sector1CharPosMin.z + sector1_ZSize;			
			}
			else if ( leadingPathPoint.z > sector1CharPosMax.z - sector1_ZSize ) {
				leadingPathPoint.z = sector1CharPosMax.z - sector1_ZSize;			
			}						
		}
		
		// ===============================================================
		// ===============================================================						
	
		return true;
	} // END LEADING_PATH_POINT

	/// <summary>
	/// Two-stage lookup: first the region that contains location exactly, then the sector holding
	/// location in that region's octree. Returns false when either stage finds nothing.
	/// </summary>
	public static bool GET_OCTREE_SECTOR( Vector3 location , ref PathSectorV01 sector ) {
		pathRegionV01 currentRegion = GET_REGION( location );
		if(currentRegion == null){
			sector = null;
			if ( path_ManagerV01._mDBG_GEN1 ) {
				BLAZEDU.MSG( "            ! oo GET_OCTREE_SECTOR( ) : >> Could Not Get REGION - location: " + location );
			}
			return false;
		}
		                                
		sector = currentRegion.mSectorOctree.FindSector( location );
		if ( sector == null ) {
			if ( path_ManagerV01._mDBG_GEN1 ) {
				BLAZEDU.MSG( "            ! oo GET_OCTREE_SECTOR( ) : >> Could not Get SECTOR - location: " + location );
			}
			return false;			
		}

		return true;
	} // GET_OCTREE_SECTOR
	
	/// <summary>
	/// Like GET_OCTREE_SECTOR, but falls back to the nearest sector in the region when none
	/// contains location. sector may then be set while the return is false, so false covers both a
	/// nearest-only match and no match at all.
	/// </summary>
	public static bool GET_OCTREE_SECTOR_OR_NEAREST( Vector3 location , ref PathSectorV01 sector ) {
		pathRegionV01 currentRegion = GET_REGION( location );
		if(currentRegion == null){
			sector = null;
			if ( path_ManagerV01._mDBG_GEN1 ) {
				BLAZEDU.MSG( "            ! oo GET_OCTREE_SECTOR_OR_NEAREST( ) : >> Could Not Get REGION - location: " + location );
			}
			return false;
		}
		
		bool returnSector = true;		
		sector = currentRegion.mSectorOctree.FindSector( location );
		if ( sector == null ) {
			returnSector = false;
			sector = currentRegion.mSectorOctree.FindNearestSector( location );
			if ( path_ManagerV01._mDBG_GEN1 ) {
				BLAZEDU.MSG( "      ! oo GET_OCTREE_SECTOR_OR_NEAREST( ) : >> Location NOT within any sectors - location: " + location );
			}
		}
		if ( sector == null ) {
			if ( path_ManagerV01._mDBG_GEN1 ) {
				BLAZEDU.MSG( "            ! oo GET_OCTREE_SECTOR_OR_NEAREST( ) : >> Could not Get SECTOR - location: " + location );
			}
			return false;			
		}
		
		return returnSector;
		
	} // END GET_OCTREE_SECTOR_OR_NEAREST
	
	/// <summary>
	/// Asks the octree only for the nearest sector, even when one contains location. There is no
	/// nearest fallback for the region, which must contain location.
	/// </summary>
	public static bool GET_NEAREST_OCTREE_SECTOR( Vector3 location , ref PathSectorV01 sector ) {
		pathRegionV01 currentRegion = GET_REGION( location );
		if(currentRegion == null){
			sector = null;
			if ( path_ManagerV01._mDBG_GEN1 ) {
				BLAZEDU.MSG( "            ! oo GET_NEAREST_OCTREE_SECTOR( ) : >> Could Not Get REGION - location: " + location );
			}
			return false;
		}
		                                
		sector = currentRegion.mSectorOctree.FindNearestSector( location );
		if ( sector == null ) {
			if ( path_ManagerV01._mDBG_GEN1 ) {
				BLAZEDU.MSG( "            ! oo GET_NEAREST_OCTREE_SECTOR( ) : >> Could not Get SECTOR - location: " + location );
			}
			return false;			
		}
		
		return true;
		
	} // END GET_NEAREST_OCTREE_SECTOR
	
	// ABSOLUTE ( ie: NON-NEAREST )
	public static pathRegionV01 GET_REGION( Vector3 location ) {
	
		// Returns the first region, in the enumeration order of path_ManagerV01.mPathRegions,
		// whose Contains accepts location, or null if none does.
		foreach ( KeyValuePair<System.Int16,pathRegionV01> kvPair in path_ManagerV01.mPathRegions ) {
			if ( kvPair.Value.Contains( location ) ) {					
				return kvPair.Value;
			}
		}	
		return null;				
	} // END GET_REGION

	// ==========================================================

	public static bool POINT_INSIDE_SECTOR( PathSectorV01 sector , Vector3 point ) {
		// Half-open bounds on every axis: min is inclusive and max exclusive. A point on the face
		// between two touching sectors therefore tests inside only the sector whose min face it
		// lies on.
		return ( point.x >= sector.mMin.x && point.x < sector.mMax.x && point.z >= sector.mMin.z && point.z < sector.mMax.z
					&& point.y >= sector.mMin.y && point.y < sector.mMax.y );
	}
	
	/// <summary>
	/// Grows the box by sizeAdjustment on every side, and a negative value shrinks it; with 0 it
	/// matches the other overload. Example: with max x 10, x = 10 is outside at 0 and inside at
	/// 0.5.
	/// </summary>
	public static bool POINT_INSIDE_SECTOR( Vector3 point , PathSectorV01 sector , float sizeAdjustment = 0f ) {
		return ( point.x >= sector.mMin.x - sizeAdjustment && point.x < sector.mMax.x + sizeAdjustment 
			&& point.z >= sector.mMin.z - sizeAdjustment && point.z < sector.mMax.z + sizeAdjustment
					&& point.y >= sector.mMin.y - sizeAdjustment && point.y < sector.mMax.y + sizeAdjustment );
	}

	// ==========================================================		

	public static Vector3 MAP_POINT_TO_SECTOR( Vector3 point , PathSectorV01 sector , float insetDistance ) {
		// Only coordinates outside the sector's x or z range move, and they land insetDistance
		// inside the edge they crossed; coordinates already inside stay put, even right at an
		// edge. Example: x range 0..20 with inset 10.1 maps x -3 to 10.1, x 25 to about 9.9, and
		// leaves x 19 unchanged.
		if( point.x < sector.mMin.x )
		{
			point.x = sector.mMin.x + insetDistance;
		}
		else if( point.x > sector.mMax.x )
		{
			// The extra 1e-05 keeps the result strictly below max, so it passes the exclusive
			// upper bound of POINT_INSIDE_SECTOR even with an inset of 0.
			point.x = sector.mMax.x - insetDistance - 1e-05f;
		}

		if( point.z < sector.mMin.z )
		{
			point.z = sector.mMin.z + insetDistance;
		}
		else if( point.z > sector.mMax.z )
		{
			point.z = sector.mMax.z - insetDistance - 1e-05f;
		}
		// The height is always replaced with a value just under the sector's top, whatever the
		// input y.
		point.y = sector.mMax.y - 1e-05f;
		
		return point;
	}


	/// <summary>
	/// Clamps a copy of point the same way as MAP_POINT_TO_SECTOR, places it at the sector's mid
	/// height, and returns the squared distance to it. A point inside the x-z range is measured
	/// only vertically, to mid height. With an inset above 0, the value exceeds the distance to the
	/// nearest face.
	/// </summary>
	public static float SQUARED_DISTANCE_TO_SECTOR( Vector3 point , PathSectorV01 sector , float insetDistance ) {
		Vector3 targetPoint = point;
		
		if( targetPoint.x < sector.mMin.x )
		{
			targetPoint.x = sector.mMin.x + insetDistance;
		}
		else if( targetPoint.x > sector.mMax.x )
		{
			targetPoint.x = sector.mMax.x - insetDistance - 1e-05f;
		}
		
		if( targetPoint.z < sector.mMin.z )
		{
			targetPoint.z = sector.mMin.z + insetDistance;
		}
		else if( targetPoint.z > sector.mMax.z )
		{
			targetPoint.z = sector.mMax.z - insetDistance - 1e-05f;
		}
		// Example: sector x 0..10, y 0..4, z 0..10 with point (13, 2, 5) and inset 0 gives a
		// target of about (9.99999, 2, 5) and a squared distance of about 9.
		targetPoint.y = ( sector.mMax.y + sector.mMin.y ) / 2;
	
		return ( targetPoint-point ).sqrMagnitude;
	}

} // PATH_UTILS
