/*
 * Static logging helpers that write to the Unity console and format vectors as text.
 */
using UnityEngine;

public static class DU {

	public static void MSG (string message) {
		Debug.Log(message + "\n");
	}
	
	public static void MSG (string message, string functionName, string prefix, float priority) {
		// Only messages at or above CNST.DBG_MSG_MEDIUM are logged; lower priorities are dropped.
		if (priority >= CNST.DBG_MSG_MEDIUM) {
			Debug.Log(prefix + message + " :: " + functionName + "()\n");
		}
	}
	
	public static void MSGLOG (string message, float alignment = 0f) {
		Debug.Log(message + " -- " + alignment + "\n");
	}
	
	public static string V3STR (Vector3 vectorValue, int precision) {
		// Each component is rounded through decimal, away from zero, so 1.25 at precision 1 prints
		// 1.3.
		return
			System.Decimal.Round((System.Decimal)vectorValue.x, precision, System.MidpointRounding.AwayFromZero) + ", " +
			System.Decimal.Round((System.Decimal)vectorValue.y, precision, System.MidpointRounding.AwayFromZero) + ", " +
			System.Decimal.Round((System.Decimal)vectorValue.z, precision, System.MidpointRounding.AwayFromZero);
	}
    
}
