/*
 * Loads audio clips and prefabs from Resources into static fields on Awake, so other scripts can
 * reach them through the class without holding a reference to this component. Each loader covers
 * one group of assets. Most loaders report a missing asset through DU.MSGLOG with alignment -20,
 * but the particle prefabs and the first two sound clips are not checked and simply stay null.
 * SND.Start plays the ambience clip, which relies on this Awake having run before it.
 */
using UnityEngine;

public class RES : MonoBehaviour {

	public static AudioClip mAmbience_wind_chimes_1;
	public static AudioClip mWaypointAchieved_1;
	public static AudioClip mGeneralPickup_1_AUDIO;
	
	/// <summary>
	/// These fields hold the loaded prefab assets themselves, not scene instances.
	/// </summary>
	public static GameObject mLandingImpactDust;
	public static GameObject mSlidingDustTrail;
	public static GameObject mGeomImpactPuff_PFB;
	
	public static GameObject mPlayer_male1;
	public static GameObject mMovementTrail1_PFB;
	
	public static GameObject mCloudPlane1_PFB;
	
	public static GameObject mHintMessageBox_PFB;
	
	public static GameObject mInkPickup_Black_PFB;
	
	
	void Awake () {
		LOAD_SOUND_RESOURCES();
		LOAD_PARTICLE_RESOURCES();
		LOAD_PLAYERMODEL_RESOURCES();
		LOAD_SKY_RESOURCES();
		LOAD_GUI_RESOURCES();
		LOAD_PICKUP_RESOURCES();
	}
	
	void LOAD_SOUND_RESOURCES () {
		// Resources.Load followed by as gives null both when the path is missing and when the
		// asset there is not an AudioClip.
		mAmbience_wind_chimes_1 = Resources.Load("Audio/Ambience/ambience_dev_1", typeof(AudioClip)) as AudioClip;
		mWaypointAchieved_1 = Resources.Load("Audio/Waypoint/waypoint_achieved_1", typeof(AudioClip)) as AudioClip;
		mGeneralPickup_1_AUDIO = Resources.Load("Audio/Pickups/ink_pickup_1", typeof(AudioClip)) as AudioClip;
		if (mGeneralPickup_1_AUDIO == null) {
			DU.MSGLOG(" !! RESOURCE LOAD ERROR : Could not Load General Pickup Audio : Audio/Pickups/ink_pickup_1", -20f);
		}
	}

	void LOAD_PARTICLE_RESOURCES () {
		// Paths are relative to a Resources folder and leave out the file extension.
		mLandingImpactDust = Resources.Load("Particles/Player/LandingImpactDust", typeof(GameObject)) as GameObject;
		mSlidingDustTrail = Resources.Load("Particles/Player/SlidingDustTrail", typeof(GameObject)) as GameObject;
		mGeomImpactPuff_PFB = Resources.Load("Particles/Geometry/GeomImpactPuff1", typeof(GameObject)) as GameObject;
	}

	void LOAD_PLAYERMODEL_RESOURCES () {
		mPlayer_male1 = Resources.Load("Player/Player_male1", typeof(GameObject)) as GameObject;
		if (mPlayer_male1 == null) {
			DU.MSGLOG(" !! RESOURCE LOAD ERROR : Could not Load Player Model : Player/Player_male1", -20f);
		}
		mMovementTrail1_PFB = Resources.Load("Player/Movement_Trail_1", typeof(GameObject)) as GameObject;
		if (mMovementTrail1_PFB == null) {
			DU.MSGLOG(" !! RESOURCE LOAD ERROR : Could not Load Player Movment Trail 1 : Player/Movement_Trail_1", -20f);
		}
	}
	
	void LOAD_SKY_RESOURCES () {
		mCloudPlane1_PFB = Resources.Load("Sky/Cloud_Plane_1", typeof(GameObject)) as GameObject;
		if (mCloudPlane1_PFB == null) {
			DU.MSGLOG(" !! RESOURCE LOAD ERROR : Could not Load 'Cloud Plane 1' : Sky/Cloud_Plane_1", -20f);
		}
	}
	
	void LOAD_GUI_RESOURCES () {
		// A null here is reported once and not retried, so anything reading the field later must
		// handle null.
		mHintMessageBox_PFB = Resources.Load("Hints/HintMessageBox", typeof(GameObject)) as GameObject;
		if (mHintMessageBox_PFB == null) {
			DU.MSGLOG(" !! RESOURCE LOAD ERROR : Could not Load 'Hint Message Box' : Hints/HintMessageBox", -20f);
		}
	}
	
	void LOAD_PICKUP_RESOURCES () {
		mInkPickup_Black_PFB = Resources.Load("Level/InkPickup_Black", typeof(GameObject)) as GameObject;
		if (mInkPickup_Black_PFB == null) {
			DU.MSGLOG(" !! RESOURCE LOAD ERROR : Could not Load 'Ink Pickup Black' : Level/InkPickup_Black", -20f);
		}
	}
}
