/*
 * Defines shared constants scaled from a one-meter grid unit, plus debug priorities that
 * BLAZEDU.MSG compares with DBG_MSG_MEDIUM, so messages below that priority are dropped.
 */
using System.IO.Compression;
using UnityEngine; 



public  static class  BLAZECNST {

	public const float METER = 1.0f; // built around grid size being 1x1x1 meters in world space
	
	public const float ACHIEVED_LOCATION_DIST = METER;
	/// <summary>
	/// Equals METER squared only while METER is 1.
	/// </summary>
	public const float ACHIEVED_LOCATION_SQUARED_DIST = METER;
	
	public const float GEN_SECTOR_POINT_INSET = METER;
	public const float MIN_PATHPOINT_VERTICAL_CLEARANCE = METER * 5f;
	
	public const float BASE_PORTAL_EDGE_OFFSET = METER * 4;
	public const float BASE_PORTAL_SIDE_INSET = METER * 2;


	/// <summary>
	/// Multiplying a vector component-wise by this keeps x and z and zeroes y.
	/// </summary>
	public static Vector3 VECTOR3_UNIT_LATERAL = new Vector3( 1.0f, 0.0f, 1.0f );


	public const float DBG_MSG_DISABLED = -1000f;
	public const float DBG_MSG_VLOW = 10f;
	public const float DBG_MSG_LOW = 100f;
	public const float DBG_MSG_NORMAL = 1000f;
	public const float DBG_MSG_MEDIUM = 5000f;
	public const float DBG_MSG_HIGH = 10000f;
	public const float DBG_MSG_EXTREME = 999999f;
	public const float DBG_MSG_CRITICAL = float.MaxValue;

}
