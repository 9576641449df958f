/*
 * Holds the live player settings as static fields, with STGS_DEFAULT repeating the same starting
 * values. SND writes the volume fields and LZN reads language.
 */
using UnityEngine;

public static class STGS {
	
	public static string language 		= "en";
	public static bool GameplayHints 	= true;
	
	public static bool ReticleDisplay 	= true;
	public static float MovementTrail 	= 0.25f;
	
	public static bool CRFDirectionAssist = true;
	
	public static float VolumeMaster 	= 1.0f;
	public static float VolumeAmbience 	= 1.0f;
	public static float VolumeSFX 		= 1.0f;
	public static float VolumeMusic 	= 1.0f;

}

/// <summary>
/// Has the same fields and values as STGS. Changing a default here does not change STGS.
/// </summary>
public static class STGS_DEFAULT {
	
	public static string language 		= "en";
	public static bool GameplayHints 	= true;
	
	public static bool ReticleDisplay 	= true;
	public static float MovementTrail 	= 0.25f;
	
	public static bool CRFDirectionAssist = true;
	
	public static float VolumeMaster 	= 1.0f;
	public static float VolumeAmbience 	= 1.0f;
	public static float VolumeSFX 		= 1.0f;
	public static float VolumeMusic 	= 1.0f;

}
