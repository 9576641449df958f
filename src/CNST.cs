using UnityEngine;
using AnimationOrTween;

//<summary>
//This script contains all the constants used by our system
//</summary>

public static class CNST
{
    public const float METER = 1.0f;

    //CAMERA
    public const int CAMERA_CULL_LAYER_1_INDEX = 16; //decorational objects like clouds, fireflys
    public const int CAMERA_CULL_LAYER_2_INDEX = 9;  //terrain
    public const int CAMERA_CULL_LAYER_3_INDEX = 13; //player grab-able stuff
    public const int CAMERA_CULL_LAYER_4_INDEX = 15; //collectibles
    public const int CAMERA_CULL_LAYER_5_INDEX = 20; //enemy and all aggro creatures
    public const int CAMERA_CULL_LAYER_6_INDEX = 18; //common terrain

    //DEBUG HELPERS
    public const float DBG_MSG_DISABLED = -1000f;
    public const float DBG_MSG_VLOW = 10f;          // very low priority debug msgs
    public const float DBG_MSG_LOW = 100f;          // low priority msgs
    public const float DBG_MSG_NORMAL = 1000f;      // standard priority msgs
    public const float DBG_MSG_MEDIUM = 5000f;      // priority msgs
    public const float DBG_MSG_HIGH = 10000f;       // high priority msgs
    public const float DBG_MSG_EXTREME = 999999f;   // high priority msgs
    /// <summary>
    /// MaxValue ranks above every other level.
    /// </summary>
    public const float DBG_MSG_CRITICAL = float.MaxValue;    // critical debug msgs

    //WAYPOINTS
    public const int WAYPOINT_UNACHIEVED = 0;
    public const int WAYPOINT_ACHIEVED = 1;
    public const int WAYPOINT_CURRENTACTIVE = 2;
}
