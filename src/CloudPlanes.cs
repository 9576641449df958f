using UnityEngine;
using System.Collections.Generic;


//-----------------------------------------------------------
// Cloud plane system
//
// Creates a system of cloud planes above and below the player.
// The cloud held in the _CLOUDPLANE are used to either compliment the
// skybox or take the place of the skybox as the background
//
//-----------------------------------------------------------

public class CloudPlane
{
	/// <summary>
	/// State for one plane: the spawned object plus its own wind drift, so each layer drifts on its
	/// own.
	/// </summary>
	public GameObject mCloudPlane; // the cloud plane object
	
	// Cloud texture drifting
	public float mWindChangeDuration; // how long the cloud drifting pattern will persist until a new pattern is determined
	public bool mEqualisingNewWindDirection; // flag that determines whether we have equalised the the target drifting pattern with the new one we want
	public Vector2 mTextureOffset = Vector2.zero; // the current offset of the texture, this gets changed each frame
	public Vector2 mWindDirection = Vector2.zero; // the current direction of the wind
	/// <summary>
	/// The speed is negative, so the texture offset moves opposite to mWindDirection.
	/// </summary>
	public float mWindSpeed = -0.01f; // how fast the clouds drift
	public Vector2 mNewWindDirection = Vector2.zero; // when calculating new wind pattern,  we first calculate this pattern and then we equalise this with the current one
	/// <summary>
	/// mWindChangeDuration starts at 0, so a wind is chosen soon after the plane appears. This
	/// bound of 20 limits only the first choice. Each choice then redraws the bound between 5 and
	/// 120.
	/// </summary>
	public float mWindChangeDuration_upperBound = 20.0f; // defines the maximum value mWindChangeDuration can reach. Mins value is 1, but the min upper bound has been hard coded as 5 seconds change time
	public float mWindChangeSpeed = 0.09f; // define how fast the current drifting pattern will change towards the new one
	
	
	public CloudPlane(){
		mWindDirection = LEVEL.mLevelWindVector;
	}
}



/// <summary>
/// Keeps at most 10 cloud planes alive. A plane's height relative to this object's parent is its
/// local y plus the field's local y. The whole field moves opposite to the player's vertical
/// movement.
/// </summary>
public class CloudPlanes : MonoBehaviour {

	
	
	private Transform mTransform;				// cloud planes transform reference
	/// <summary>
	/// The capacity is fixed at 10. mCloudPlaneCount counts the slots that are not null.
	/// </summary>
	private CloudPlane[] mCloudPlanes = new CloudPlane[10];// array of cloud planes
	/// <summary>
	/// A value of -1 means no free slot is known. The scan in UPDATE_CLOUD_PLANES sets it again.
	/// </summary>
	private int mFreeCloudPlaneIndex = -1;		// indicator of the current free array space for a new cloud plane. When most/all of the array is filled, mFreeCloudPlaneIndex == -1
	private int mCloudPlaneCount;				// counter of the current number of clouds
	/// <summary>
	/// Planes whose height gap is more than 600 are destroyed in UPDATE_CLOUD_PLANES.
	/// </summary>
	private float mCloudPlaneVisibleDistance = 600.0f; // if the cloud is at this distance away, destroy it
	private float mCloudPlaneFarFadeStart = 300.0f;	// cloud becomes transparent if further than this
	/// <summary>
	/// Far fade: alpha is 0.5 - (d - 300) / 250. That gives 0.5 at 300, 0.25 at 362.5, and 0 from
	/// 425 onwards.
	/// </summary>
	private float mCloudPlaneFarFadeRange = 250.0f;	// range to cloud completes the fading
	/// <summary>
	/// Near fade: alpha is d / 50 - 0.5. That gives 0 up to 25 units, 0.25 at 37.5, and 0.5 at 50.
	/// </summary>
	private float mCloudPlaneNearFadeStart = 50.0f;	// cloud + zero opacity at this distance from mCloudPlaneTransform
	
	
	private bool mCloudPlaneVerticalMovement = true;// set this we clouds move with the player or not
	private Vector3 mCloudPlanesLocalPosition;	// local position of the _CLOUDPLANE. Cloud planes will be drawn relative to this
	/// <summary>
	/// A player who climbs 100 units moves the field down 3 units.
	/// </summary>
	private float mCloudPlanesVerticalMovementSpeed = 0.03f; // cloud movement relative to the player
	private Vector3 mPlayerMovementDelta;		// finds the amount of movement the player has made
	/// <summary>
	/// The z scale is -altitude * 0.6. A plane 100 above gets -60, and a plane 100 below gets 60.
	/// </summary>
	private float mCloudPlanesVerticalScalingMagnitude = 0.6f; // defines how much cloud planes will scale when at greater distance
	[System.NonSerialized]public float mPlayerRespawn_cloudPlaneVerticalSpeedScale = 1.0f;
	/// <summary>
	/// This one colour is shared. Its alpha is rewritten for each plane before it is applied.
	/// </summary>
	private Color mCloudColorOpacity = new Color(0.5f, 0.5f, 0.5f, 0.5f);	// define the current cloud opacity ( not entirely accurate)
	
	
	private Vector3 mPlayerInitialPosition;  // reference point to player, used as a basis to gauge player height
	
	/// <summary>
	/// Setup walks Previous to find higher planes and Next to find lower ones, so this list is
	/// expected to run from highest to lowest.
	/// </summary>
	private LinkedList<float> mLevelCloudPlaneAltitudes = new LinkedList<float>(); // This linked list will contain the altitude values of the cloud planes
	/// <summary>
	/// Each pointer holds the next altitude on its side that has not been spawned yet. Null means
	/// that side of the list is used up.
	/// </summary>
	private LinkedListNode<float> mUpperCloudPlaneAltitudePointer; // This pointer will be used to keep track which cloud plane the player went to of the level above the player
	private LinkedListNode<float> mLowerCloudPlaneAltitudePointer; // This pointer will be used to keep track which cloud plane the player went to of the level below the player
	
	/// <summary>
	/// This starts at 0, so the first spawn check runs on the first update.
	/// </summary>
	private float mNewCloudPlaneInstantionCheckTime; // timers used to check/make the decision to instantiate a new cloud
	
	
	// Use this for initialization
	void Start () {
		// This must run first, because setup reads mTransform and mPlayerInitialPosition.
		INITIALISE_PROPERTIES();
		mCloudColorOpacity = LEVEL.mCloudPlanesColorOpacity;
		INSTANTIATE_INITIAL_CLOUD_PLANES();
	}
	
	// Update is called once per frame
	void Update () {
		
		// This movement drives both the field's vertical shift and the texture parallax.
		mPlayerMovementDelta = PLAYER.mTransform.position - PLAYER.mController.mPreviousPosition; // calculate player movement
		// When no planes are left, this whole update stops, including spawning. Planes come back
		// only after SETUP_VISIBLE_CLOUD_PLANES runs again.
		if (mCloudPlaneCount > 0){
			UPDATE_CLOUD_PLANES();	// update existing cloud planes, create new ones as needed, remove old unneeded clouds
		}
	}
	
	
	// simple function to get all the properties that we need
	void INITIALISE_PROPERTIES(){
		mTransform = transform;	// get a reference to the transform
		mCloudPlanesLocalPosition = mTransform.localPosition;	// local position should be initially zero
		mPlayerInitialPosition = PLAYER.mTransform.position; // initial position of the player
	}
	
	
	// this function finds which cloud planes are visible. this function is usually called from the player controller to
	// respawn at a different position, say when returning from a challenge
	public void SETUP_VISIBLE_CLOUD_PLANES(){
		SETUP_VISIBLE_CLOUD_PLANES(PLAYER.mTransform.position);
	}
	
	// if a target player position is passed, we will load cloud planes around this end target position
	public void SETUP_VISIBLE_CLOUD_PLANES(Vector3 playerTargetPosition){
		
		// nothing to do if the cloud planes list is empty
		if (mLevelCloudPlaneAltitudes == null || mLevelCloudPlaneAltitudes.Count == 0)
			return;
		
		// calculate how much, in altitude we need to move the cloud planes in order to reposition them for the target player position
		mCloudPlanesLocalPosition.y =  -(playerTargetPosition.y - mPlayerInitialPosition.y) * mCloudPlanesVerticalMovementSpeed;
		// A target 200 above the start gives a field y of -6. This matches what Update reaches by
		// adding up the player's movement at a respawn scale of 1.
		mTransform.localPosition = mCloudPlanesLocalPosition;
		
		// destroy any existing cloud planes
		if (mCloudPlanes != null && mCloudPlanes.Length > 0){
			
			foreach(CloudPlane _CloudPlane in mCloudPlanes){
				
				// check to see if the array element isn't null and if the cloud plane still exists
				if (_CloudPlane != null && _CloudPlane.mCloudPlane != null){
					// Destroy takes effect at the end of the frame. The array is replaced straight
					// after, so no slot still refers to these objects.
					Destroy(_CloudPlane.mCloudPlane);
				}
			}
			
		}
		
		// redefine the cloud plane array and counter
		mCloudPlanes = new CloudPlane[10];
		mCloudPlaneCount = 0;
		// The slots are refilled in order from index 0 below, which the two-argument add depends
		// on.
		mFreeCloudPlaneIndex = -1;
		
		
		// find the first cloud plane that would be visible to the player
		LinkedListNode<float> _CloudPlaneNode;
		
		// we start by requesting the first cloud plane in the list. We will then proceed to find the first cloud plane
		// that matches our requirement
		_CloudPlaneNode = mLevelCloudPlaneAltitudes.First;
		
		// loop through until we find the correct cloud plane
		for (;_CloudPlaneNode != null;_CloudPlaneNode = _CloudPlaneNode.Next){
			
			// stop at the first cloud plane that lies at or below the player. From there we walk up and down
			// the list at the same time, adding the cloud planes that lie within mCloudPlaneVisibleDistance
			if (_CloudPlaneNode.Value + mTransform.localPosition.y <= 0){
				// If no altitude lies at or below the player, the node is null and the downward
				// walk is empty.
				break;
			}
			
		}//end for
		
		LinkedListNode<float> _ABOVE_CloudPlane = (_CloudPlaneNode != null) ? _CloudPlaneNode.Previous : mLevelCloudPlaneAltitudes.Last;
		LinkedListNode<float> _BELOW_CloudPlane = _CloudPlaneNode;
		
		// Once we have the our sample cloud planes, we check to make sure that we have at least one cloud, we then proceed to render them.
		// Each side stops at its first cloud plane beyond the far clipping limit: it stays that side's pointer, for Update to spawn later
		while (((_ABOVE_CloudPlane != null && _ABOVE_CloudPlane.Value + mTransform.localPosition.y <= mCloudPlaneVisibleDistance) ||
		        (_BELOW_CloudPlane != null && _BELOW_CloudPlane.Value + mTransform.localPosition.y >= -mCloudPlaneVisibleDistance)) && mCloudPlaneCount < mCloudPlanes.Length){
			
			if (_ABOVE_CloudPlane != null && _ABOVE_CloudPlane.Value + mTransform.localPosition.y <= mCloudPlaneVisibleDistance){
				
				// if the cloud plane is below the far clipping limit, then fill it (we check this as we are not interested in the distant clouds)
				if ( !ADD_VISIBLE_CLOUDPLANE_INSTANCE(_ABOVE_CloudPlane.Value) ){
					// An add fails only when the array is full. The pointer then stays on this
					// node, so it remains the next candidate.
					break;
				}
				
				_ABOVE_CloudPlane = _ABOVE_CloudPlane.Previous;	
			}
			
			
			if (_BELOW_CloudPlane != null && _BELOW_CloudPlane.Value + mTransform.localPosition.y >= -mCloudPlaneVisibleDistance){
				
				// if the cloud plane is below the far clipping limit, then fill it (we check this as we are not interested in the distant clouds)
				if ( !ADD_VISIBLE_CLOUDPLANE_INSTANCE(_BELOW_CloudPlane.Value) ){
					break;
				}
				
				_BELOW_CloudPlane = _BELOW_CloudPlane.Next;
				
			}
			
		}//end while
		
		// we then confirm and stick to our original opinion about these cloud planes
		mUpperCloudPlaneAltitudePointer = _ABOVE_CloudPlane;
		// From here on, Update spawns new planes from these two pointers.
		mLowerCloudPlaneAltitudePointer = _BELOW_CloudPlane;
			
			
	}//-- end FUNCTION ----
	
	
	
	
	//------- Reaching farthest limit functions -----------------------------------------
	
	// this function adds an "active" CLOUD_PLANE element to be renderered by the graphic
	// circuit. The CLOUDPLANE element will be added after the last entry. If there is
	// no more free space for such an element then the function returns false. True
	// if the operation has been succesffulyl completed 
	private bool ADD_VISIBLE_CLOUDPLANE_INSTANCE(float cloudPlaneAltitude){
		
		
		// we don't necesarily want to check if mFreeCloudPlaneIndex is at the upper bounds of the array because, if we are returning
		// to the game from a mini-game say, then we would have filled the required space for the game and up to the clipping distance 
		// set. The index would lie around the upper limit, but the the cloud planes would still be visible. Now we are concerned only
		// when mCloudPlaneCount is at its upper limit
		if (mCloudPlaneCount >= mCloudPlanes.Length){
			mFreeCloudPlaneIndex = -1;
			// A full array clears the free index, so Update does not try to spawn again until a
			// slot is freed.
			return false;
		}
		
		
		
		// This writes at index mCloudPlaneCount, so it relies on slots 0 to count-1 already being
		// filled. That holds right after the reset in setup.
		mCloudPlanes[mCloudPlaneCount] = new CloudPlane(); 
		mCloudPlanes[mCloudPlaneCount].mCloudPlane = 
					Instantiate(RES.mCloudPlane1_PFB, Vector3.zero, Quaternion.Euler(-90.0f, 0.0f, 0.0f)) as GameObject;
		mCloudPlanes[mCloudPlaneCount].mCloudPlane.transform.parent = mTransform;
		mCloudPlanes[mCloudPlaneCount].mCloudPlane.transform.localPosition = new Vector3(0.0f, cloudPlaneAltitude, 0.0f);
		
		mCloudPlanes[mCloudPlaneCount].mCloudPlane.transform.localScale = new Vector3(38.4f, 38.4f, 
			-mCloudPlanes[mCloudPlaneCount].mCloudPlane.transform.localPosition.y * mCloudPlanesVerticalScalingMagnitude);
		
		++mCloudPlaneCount;
		// The free slot is the one just past the last filled entry.
		mFreeCloudPlaneIndex = mCloudPlaneCount; // the free cloud plane is the next entry after the last cloud plane. 
		return true;
		
	}//------ end ADD Function -----------------------------------
	
	
	// This function instantiates the planes that are initialy specified in the relevant level's LEVEL_SETUP_PARAMETERS
	private void INSTANTIATE_INITIAL_CLOUD_PLANES(){
		
		// check to see if any cloud plane is defined
		if (LEVEL.mInitCloudPlaneAltitudes == null || LEVEL.mInitCloudPlaneAltitudes.Length == 0)
			return;
		
		
		// we add all levels specified in the LEVEL so that it can be processed by the remaining functions
		foreach (float l_Altitude in LEVEL.mInitCloudPlaneAltitudes)
		{
			// Level data order is kept, so it must already run from highest to lowest.
			mLevelCloudPlaneAltitudes.AddLast(l_Altitude);
		}//-- end for ----
		
		// simple as that
		SETUP_VISIBLE_CLOUD_PLANES();

	}//---- end FUNCTION -------------------
	
	
	
	//This function allows us to set the current opacity of the cloud plane
	private bool ADD_VISIBLE_CLOUDPLANE_INSTANCE(int visibleCloudPlaneIndex, float cloudPlaneAltitude, float opacity){
		
		
		// we don't necesarily want to check if mFreeCloudPlaneIndex is at the upper bounds of the array because, if we are returning
		// to the game from a mini-game say, then we would have filled the required space for the game and up to the clipping distance 
		// set. The index would lie around the upper limit, but the the cloud planes would still be visible. Now we are concerned only
		// when mCloudPlaneCount is at its upper limit
		if (mCloudPlaneCount >= mCloudPlanes.Length || mCloudPlanes[visibleCloudPlaneIndex] != null){
			mFreeCloudPlaneIndex = -1;
			return false;
		}
		
		
		
		// This version is used by Update. It fills one given slot and fails when the array is full
		// or the slot is taken. Success leaves mFreeCloudPlaneIndex as it is, and the next scan
		// finds free slots again.
		mCloudPlanes[visibleCloudPlaneIndex] = new CloudPlane(); 
				mCloudPlanes[visibleCloudPlaneIndex].mCloudPlane = 
					Instantiate(RES.mCloudPlane1_PFB, Vector3.zero, Quaternion.Euler(-90.0f, 0.0f, 0.0f)) as GameObject;
		mCloudPlanes[visibleCloudPlaneIndex].mCloudPlane.transform.parent = mTransform;
		mCloudPlanes[visibleCloudPlaneIndex].mCloudPlane.transform.localPosition = new Vector3(0.0f, cloudPlaneAltitude, 0.0f);
		
		mCloudPlanes[visibleCloudPlaneIndex].mCloudPlane.transform.localScale = new Vector3(38.4f, 38.4f, 
			-mCloudPlanes[visibleCloudPlaneIndex].mCloudPlane.transform.localPosition.y * mCloudPlanesVerticalScalingMagnitude);
		
		
		// update the cloud's opacity
		mCloudColorOpacity.a = opacity;
		
		
		// Since the opacity will be fixed, we'll set it here and forget it
		mCloudPlanes[visibleCloudPlaneIndex].mCloudPlane.renderer.materials[0].SetColor("_Color", mCloudColorOpacity);
			
		if (mCloudPlanes[visibleCloudPlaneIndex].mCloudPlane.renderer.materials.Length > 1){
				mCloudPlanes[visibleCloudPlaneIndex].mCloudPlane.renderer.materials[1].SetColor("_Color", mCloudColorOpacity);
		}
		
		++mCloudPlaneCount;
		return true;
		
	}//-- end FUNCTION ---
	
	
	
	// This function updates the cloud planes. It is too heavy for Update() however most of the code in this function
	// has been put in improve readability
	private void UPDATE_CLOUD_PLANES(){
		
		// A value of -1 means no live plane has been seen yet in this scan.
		int HIGHEST_CloudPlane_INDEX = -1; // find the cloud plain with the greatest Y declination
		int LOWEST_CloudPlane_INDEX = -1; // find the cloud plane with the smallest Y declination
		
		for (int CloudPlaneIndex = 0; CloudPlaneIndex < mCloudPlanes.Length; CloudPlaneIndex++){
			
			
			// The last empty slot found in the scan becomes the free index.
			if (mCloudPlanes[CloudPlaneIndex] == null){ // if the cloud plane isn't available, make it the new cloud plane available
				mFreeCloudPlaneIndex = CloudPlaneIndex;
				continue;
			}
			
			// Example: a plane at local 400 in a field at -6 has a height gap of 394.
			float altitude = mCloudPlanes[CloudPlaneIndex].mCloudPlane.transform.localPosition.y + mTransform.localPosition.y;
			float altitude_ABS = Mathf.Abs(altitude);
			
			// first destroy the cloud plane if it is too far away
			if (altitude_ABS > mCloudPlaneVisibleDistance){
				
				DU.MSG(" -- Removing Distant:" + altitude);
				
				Destroy(mCloudPlanes[CloudPlaneIndex].mCloudPlane);
				mCloudPlanes[CloudPlaneIndex] = null;
				--mCloudPlaneCount;
				mFreeCloudPlaneIndex = CloudPlaneIndex;
				
				// The removed altitude becomes the next candidate on its side. The upper pointer
				// steps down the list (Next) and the lower one steps up (Previous). If a pointer
				// had run off the end, it starts again at the matching end of the list.
				if (altitude > 0){
					mUpperCloudPlaneAltitudePointer = (mUpperCloudPlaneAltitudePointer != null) ? 
															mUpperCloudPlaneAltitudePointer.Next : mLevelCloudPlaneAltitudes.First;
				}else{
					mLowerCloudPlaneAltitudePointer = (mLowerCloudPlaneAltitudePointer != null) ? 
														mLowerCloudPlaneAltitudePointer.Previous : mLevelCloudPlaneAltitudes.Last;
				}
				
				continue;
			}
			
			// The scale is recomputed every frame because the height gap changes as the field
			// moves.
			mCloudPlanes[CloudPlaneIndex].mCloudPlane.transform.localScale = new Vector3(38.4f, 38.4f, -altitude * mCloudPlanesVerticalScalingMagnitude);
			
			// adjust the cloud opacity depending on how far away it is
			if (altitude_ABS > mCloudPlaneNearFadeStart){
				
				// full opacity if we are between both limits
				if (altitude_ABS < mCloudPlaneFarFadeStart){
					mCloudColorOpacity.a =  0.5f;
				}
				else{ // far limit reached, fading is taking over
					mCloudColorOpacity.a = Mathf.Max(0.5f - (altitude_ABS-mCloudPlaneFarFadeStart)/mCloudPlaneFarFadeRange, 0.0f);
				}
			}else{
				mCloudColorOpacity.a = Mathf.Max(0.0f, (altitude_ABS/mCloudPlaneNearFadeStart)-0.5f);
			}
			
			// assign the new opacity
			mCloudPlanes[CloudPlaneIndex].mCloudPlane.renderer.materials[0].SetColor("_Color", mCloudColorOpacity);
			
			if (mCloudPlanes[CloudPlaneIndex].mCloudPlane.renderer.materials.Length > 1){
				mCloudPlanes[CloudPlaneIndex].mCloudPlane.renderer.materials[1].SetColor("_Color", mCloudColorOpacity);
			}
			
			// We want to define the top and bottom cloud in relation to the camera position, not in relation to the cloud _CLOUDPLANE
			// to do this we compare their absolute transform
			if (HIGHEST_CloudPlane_INDEX == -1){
				
				// The first live plane seeds both the highest and lowest index.
				HIGHEST_CloudPlane_INDEX = CloudPlaneIndex;
				
			}else {
				
				if (altitude > mCloudPlanes[HIGHEST_CloudPlane_INDEX].mCloudPlane.transform.position.y - LEVEL.mMainCamera.transform.position.y)
					HIGHEST_CloudPlane_INDEX = CloudPlaneIndex;
			}
			
			if (LOWEST_CloudPlane_INDEX == -1){
				
				LOWEST_CloudPlane_INDEX = CloudPlaneIndex;
				
			}else {
				
				if (altitude < mCloudPlanes[LOWEST_CloudPlane_INDEX].mCloudPlane.transform.position.y - LEVEL.mMainCamera.transform.position.y)
					LOWEST_CloudPlane_INDEX = CloudPlaneIndex;
			}
			
				// if it's time to nobble some wind
				
				// the probability tat we will change wind direction is 50%
				if (mCloudPlanes[CloudPlaneIndex].mWindChangeDuration <= 0 && Random.Range(0.0f, 1.0f) > 0.5f){
					
				
					// we calculate the new direction but combining our random value with the direction set in the level file
					mCloudPlanes[CloudPlaneIndex].mNewWindDirection.x = Random.Range(-1.0f, 1.0f);
					mCloudPlanes[CloudPlaneIndex].mNewWindDirection.y = Random.Range(-1.0f, 1.0f);
					
					// The level wind is added to a random vector in [-1,1]², which biases the new
					// direction toward the level wind.
					mCloudPlanes[CloudPlaneIndex].mNewWindDirection += LEVEL.mLevelWindVector;
					// If the sum is close to zero, Normalize sets the direction to zero and the
					// texture stops drifting.
					mCloudPlanes[CloudPlaneIndex].mNewWindDirection.Normalize();
					
					//set the time to change the pattern again, the starting value is a random value
					mCloudPlanes[CloudPlaneIndex].mWindChangeDuration = Random.Range(1.0f, mCloudPlanes[CloudPlaneIndex].mWindChangeDuration_upperBound);
					
					// chose a random upper bounds value from 5 seconds to 120 seconds
					mCloudPlanes[CloudPlaneIndex].mWindChangeDuration_upperBound = Random.Range(5.0f, 120.0f);
					
					// how fast the curre n wind will change relative to the new wind pattern
					mCloudPlanes[CloudPlaneIndex].mWindChangeSpeed = Random.Range(0.01f, 0.1f);
					
					// raise the flag to say we haven't equalised yet
					mCloudPlanes[CloudPlaneIndex].mEqualisingNewWindDirection =  true;
				}
				
				// if there is a counter to change drifting direction, countdown. When we approach
				// the end equalise the current value with the mNewWindDirection
				if (mCloudPlanes[CloudPlaneIndex].mWindChangeDuration > 0){
					
					// convert to 3D since we are lerping from 3d
					if (mCloudPlanes[CloudPlaneIndex].mEqualisingNewWindDirection){
						// The step is Time.deltaTime * mWindChangeSpeed. At 60 fps and a speed of
						// 0.1 that is about 0.0017 of the remaining gap per frame, so the
						// direction approaches the target gradually.
						mCloudPlanes[CloudPlaneIndex].mWindDirection =
							Vector3.Lerp(mCloudPlanes[CloudPlaneIndex].mWindDirection, mCloudPlanes[CloudPlaneIndex].mNewWindDirection,
						             	 Time.deltaTime * mCloudPlanes[CloudPlaneIndex].mWindChangeSpeed);
						
						// as soon as we reach our target, we stop equalising
						if (mCloudPlanes[CloudPlaneIndex].mWindDirection == mCloudPlanes[CloudPlaneIndex].mNewWindDirection){
							// Vector2 == is approximate, so this clears once the gap is tiny. If
							// the countdown ends first, the direction stays where it got to.
							mCloudPlanes[CloudPlaneIndex].mEqualisingNewWindDirection = false;
						}
					}
					
					// Once this reaches zero, each frame has a 50% chance of choosing a new wind.
					mCloudPlanes[CloudPlaneIndex].mWindChangeDuration -= Time.deltaTime;
				}
				
				mCloudPlanes[CloudPlaneIndex].mTextureOffset.x += mCloudPlanes[CloudPlaneIndex].mWindDirection.x * 
																	mCloudPlanes[CloudPlaneIndex].mWindSpeed * Time.deltaTime;
				
				mCloudPlanes[CloudPlaneIndex].mTextureOffset.y += mCloudPlanes[CloudPlaneIndex].mWindDirection.y * 
																	mCloudPlanes[CloudPlaneIndex].mWindSpeed * Time.deltaTime;
				
				
				// move the texture according to the player's movement. The further away the cloud plane is, the less it moves
				mCloudPlanes[CloudPlaneIndex].mTextureOffset.x += mPlayerMovementDelta.x * (mCloudPlaneVisibleDistance - altitude_ABS)* -0.0000001f;
				// The player's x and z movement shift the texture x and y. Example: moving 10
				// units with a plane 100 away gives 10 * 500 * -1e-7 = -0.0005.
				mCloudPlanes[CloudPlaneIndex].mTextureOffset.y += mPlayerMovementDelta.z * (mCloudPlaneVisibleDistance - altitude_ABS)* -0.0000001f;
							
							
				mCloudPlanes[CloudPlaneIndex].mCloudPlane.renderer.materials[0].SetTextureOffset("_DetailTex", 
						mCloudPlanes[CloudPlaneIndex].mTextureOffset);
				
				// The second material moves at twice the offset, so its detail drifts faster than
				// the first.
				if (mCloudPlanes[CloudPlaneIndex].mCloudPlane.renderer.materials.Length > 1){
					mCloudPlanes[CloudPlaneIndex].mCloudPlane.renderer.materials[1].SetTextureOffset("_DetailTex", 
							mCloudPlanes[CloudPlaneIndex].mTextureOffset * 2);
				}
			
			
		}//-- end for loop ------------------------------------
		
		
		
		
		
		// once we've finished with utilising it, we're free to move the field of cloud planes altogether
		if (mCloudPlaneVerticalMovement){
			
			// A climb of 10 units moves the field down 0.3 when the respawn scale is 1.
			mCloudPlanesLocalPosition.y -= mPlayerMovementDelta.y * mCloudPlanesVerticalMovementSpeed * mPlayerRespawn_cloudPlaneVerticalSpeedScale;
			mTransform.localPosition = mCloudPlanesLocalPosition;
			
			// We then check if we can fill any of the free entries, if we are above the camera limits.
			// We only do this if there are actually free entries awaiting.
			// Like before, the player velocity will dictate the cloud plane type that must be instantiated
			if (Time.time > mNewCloudPlaneInstantionCheckTime){
				 
				
				// This check runs at most twice per second.
				mNewCloudPlaneInstantionCheckTime = Time.time + 0.5f; // only update every half a second, nothings changes too fast
				
				// if we haven't hit the upper bounds of the array then instantiate the plane that is next in the array
				if (mFreeCloudPlaneIndex >= 0 && mFreeCloudPlaneIndex < mCloudPlanes.Length && mCloudPlanes[mFreeCloudPlaneIndex] == null){
					
					// In here we get which direction the player is travelling and then we
					// either add a cloud plane on top or below
				
					if (mPlayerMovementDelta.y > 0f){ // player is above and hence camera moves up
						
						
						if (mUpperCloudPlaneAltitudePointer != null){
						
							// A new plane is spawned only where its height gap is between 550 and
							// 600. That is past the point where the far fade reaches zero, so it
							// fades in as it comes closer. The opacity of 0 passed here is
							// replaced on the next update.
							if (mUpperCloudPlaneAltitudePointer.Value + mTransform.localPosition.y < mCloudPlaneVisibleDistance){
								if (
									
								    	( mUpperCloudPlaneAltitudePointer.Value + mTransform.localPosition.y > 
								    		mCloudPlaneFarFadeStart + mCloudPlaneFarFadeRange
								     	) &&
				
								    	  ADD_VISIBLE_CLOUDPLANE_INSTANCE(mFreeCloudPlaneIndex, mUpperCloudPlaneAltitudePointer.Value, 0)
					
								    ){
								
									DU.MSG(" -- Adding Upper: " + mUpperCloudPlaneAltitudePointer.Value);
									mUpperCloudPlaneAltitudePointer = mUpperCloudPlaneAltitudePointer.Previous;
								
								}else{
								
									// we are at the end of the level, we don't need the cloud plane anymore
									LinkedListNode<float> TEMP = mUpperCloudPlaneAltitudePointer;
									// When the altitude is closer than 550, or the slot could not
									// be filled, it is removed from the list and never spawns
									// again.
									mUpperCloudPlaneAltitudePointer = mUpperCloudPlaneAltitudePointer.Previous;
									mLevelCloudPlaneAltitudes.Remove(TEMP);
								}
							}
						
						// if we are at the end of the list, then check to see we require another cloud altitude
						}else{
							
							if (
								(HIGHEST_CloudPlane_INDEX == -1 || mCloudPlanes[HIGHEST_CloudPlane_INDEX].mCloudPlane.transform.localPosition.y + mTransform.localPosition.y < 20f)
								
								&&
								
								Random.Range(0.0f, 100.0f) <= LEVEL.mCloudPlaneAltitudeProbability
								
								){
								
								// New altitudes are added exactly 600 above the parent origin, and
								// are stored in field-local terms by subtracting the field's y.
								mLevelCloudPlaneAltitudes.AddFirst(mCloudPlaneVisibleDistance - mTransform.localPosition.y);
								ADD_VISIBLE_CLOUDPLANE_INSTANCE(mFreeCloudPlaneIndex, mCloudPlaneVisibleDistance - mTransform.localPosition.y, 0);
							
							}
							
						}
						
					}else if (mPlayerMovementDelta.y < 0f){ // player is below and hence camera will move down
						
						if (mLowerCloudPlaneAltitudePointer != null){
							
							if (mLowerCloudPlaneAltitudePointer.Value + mTransform.localPosition.y > -mCloudPlaneVisibleDistance){
								if (
									
									(mLowerCloudPlaneAltitudePointer.Value + mTransform.localPosition.y < 
										-mCloudPlaneFarFadeStart - mCloudPlaneFarFadeRange
									) &&
				
									ADD_VISIBLE_CLOUDPLANE_INSTANCE( mFreeCloudPlaneIndex, mLowerCloudPlaneAltitudePointer.Value, 0)
					
							    ){
									DU.MSG(" -- Adding Lower: " + mLowerCloudPlaneAltitudePointer.Value);
									mLowerCloudPlaneAltitudePointer = mLowerCloudPlaneAltitudePointer.Next;
								
								}else{
								
								LinkedListNode<float> TEMP = mLowerCloudPlaneAltitudePointer;
								mLowerCloudPlaneAltitudePointer = mLowerCloudPlaneAltitudePointer.Next;
								mLevelCloudPlaneAltitudes.Remove(TEMP);
								
								}
							}
						
						// if we are at the end of the list, then check to see we require another cloud altitude
						}else{
							
							if (
								(LOWEST_CloudPlane_INDEX == -1 || mCloudPlanes[LOWEST_CloudPlane_INDEX].mCloudPlane.transform.localPosition.y + mTransform.localPosition.y > -20f)
								
								&&
								
								Random.Range(0.0f, 100.0f) <= LEVEL.mCloudPlaneAltitudeProbability
								
								){
								mLevelCloudPlaneAltitudes.AddLast(-mTransform.localPosition.y - mCloudPlaneVisibleDistance);
								ADD_VISIBLE_CLOUDPLANE_INSTANCE(mFreeCloudPlaneIndex, -mTransform.localPosition.y - mCloudPlaneVisibleDistance, 0);
							
							}
						}
						
					}
						
							
				}else{ // unset free cloud plane index so that we can resume this process
					
					// Clearing the free index means the next scan has to find a free slot again.
					mFreeCloudPlaneIndex = -1;
				}
			}
			
		}//-- end if
	}
	
	
	
	// this function picks the cloud plane altitude at either end of the list, depending on where the player is headed:
	// the highest one when the altitude difference is positive, otherwise the lowest one
	LinkedListNode<float> SPAWN_CLOUD_PLANE_ALTITUDE(float altitudeDifference){
		
		// A positive difference picks the first node, and zero or negative picks the last. Both
		// are null when the list is empty.
		if (altitudeDifference > 0)
			return mLevelCloudPlaneAltitudes.First;
			
		return mLevelCloudPlaneAltitudes.Last;
		
	}
}
