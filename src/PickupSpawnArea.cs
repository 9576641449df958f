using UnityEngine;
using System.Collections.Generic;

public class PickupSpawnArea : MonoBehaviour
{
	private GameObject mGameObject = null;
	private Transform mTransform = null;
	
	public GameObject mPickupPrefab = null;
	
	public bool mSpawnMaximumAmount = false;
	public int mSpawnAmount = 3;
	public float mSpawnDensity = 0.5f;
	public float mSpawnCellRandomOffset = 0.5f;
	
	private void Awake() {
		INITIALISE_REFERENCES();
	}
	
	private void Start() {
		// With no prefab set, the area stays active and nothing spawns.
		if(mPickupPrefab == null) {
			DU.MSGLOG(" ! Pickup Spawn Area: Prefab not set - Pos: " + transform.position, 10.0f);
			return;
		}
		
		SPAWN_PICKUPS();
		
		// The area only serves as a spawn marker, so it is hidden after spawning.
		mGameObject.SetActive(false);
	}
	
	// - Spawn Pickups ( and their position/spacing )
	private void SPAWN_PICKUPS()
	{
		MeshFilter lMeshFilter = GetComponent<MeshFilter>();
		
		if( lMeshFilter == null ) {
			return;
		}
		
		int lSpawnHardLimit = 500; // - Execution breaker limit
		
		Vector3 lMeshSize = lMeshFilter.sharedMesh.bounds.size;
		
		lMeshSize.x *= mTransform.lossyScale.x;
		lMeshSize.y *= mTransform.lossyScale.y;
		lMeshSize.z *= mTransform.lossyScale.z;
		
		int lColumns = 1;
		int lRows = 1;
		
		// Example: a 10-wide area at density 0.5 gives 5 columns, with a minimum of 1.
		lColumns = Mathf.Max( ( int ) ( lMeshSize.x * mSpawnDensity ), 1 ) ;
		lRows = Mathf.Max( ( int ) ( lMeshSize.z * mSpawnDensity ), 1 );
		
		// - Either spawn the specified amount, or the maximum amount possible - The limitor is supplied by the mSpawnDensity member
		if( mSpawnMaximumAmount == false )
		{
			// Columns and rows are each raised to at least the spawn amount, so there are always
			// at least as many cells as pickups requested.
			if( lColumns < mSpawnAmount ) {
			lColumns = mSpawnAmount;
			}
			if( lRows < mSpawnAmount ) {
			lRows = mSpawnAmount;
			}
		}
		
		// Dividing by lossyScale gives cell sizes in local units, because the points are placed
		// through TransformPoint.
		float lWidth = lMeshSize.x / lColumns / mTransform.lossyScale.x;
		float lDepth = lMeshSize.z / lRows / mTransform.lossyScale.z;
		
		float lXOffset = lWidth * mSpawnCellRandomOffset;
		float lZOffset = lDepth * mSpawnCellRandomOffset;
		
		// - Two dimensional array of available cell matrix values stored as a linear container class
		int lCellsSize = 0;
		List<List<int>> lCellCollection = new List <List<int>>(lColumns);
		
		// - Create the indexed two-dimensional structure corresponding to columns and rows - Column index being the inner, orthogonal stored list
		for(int lColumnCounter = 0; lColumnCounter < lColumns; lColumnCounter++)
		{
			lCellCollection.Add(new List<int>());
			for(int lRowCounter = 0; lRowCounter < lRows; lRowCounter++)
			{
				// Each cell id is column + row * columns, and lCellX and lCellZ below decode it back
				// into a centred column and row.
				lCellCollection[lColumnCounter].Add(lColumnCounter + lRowCounter * lColumns);
				lCellsSize++;
			}
		}
		
		// - When unspecified maximum amounts, overwrite the spawn amount
		if(mSpawnMaximumAmount == true)
		{
			// In maximum mode every cell gets a pickup, apart from points where the raycast
			// misses.
			mSpawnAmount = lCellsSize;
		}
		
		// - Iterate through all available cells to spawn pickups within - The random selection accounts for spawn amount requirements less than the computed available size ( lCells.Length )
		int lMultiBreakerIndex = 0;
		int lPickupSpawnIndex = 0;
		// A missed raycast still uses up its cell, so fewer pickups than requested can be spawned.
		while( lCellCollection.Count > 0 && lPickupSpawnIndex < mSpawnAmount )
		{
			// - Account for specified pickup amount less than the available cell size
			int lCandidateIndex = UnityEngine.Random.Range(0, lCellCollection.Count);
			int lCellIndex = UnityEngine.Random.Range(0, lCellCollection[lCandidateIndex].Count);
			
			// - Spawn the pickup
			int lCell = lCellCollection[lCandidateIndex][lCellIndex]; // - Preserve the cell reference before destroying the cell from the collection
			// Removing the cell ensures it is never picked twice.
			lCellCollection[lCandidateIndex].RemoveAt(lCellIndex); // - Remove the cell from the available collection
			
			if(lCellCollection[lCandidateIndex].Count == 0) {
				lCellCollection.RemoveAt(lCandidateIndex);
			}
			
			float lCellX = lCell % lColumns + 0.5f - lColumns / 2.0f;
			float lCellZ = lCell / lColumns + 0.5f - lRows / 2.0f;
			
			float lPosX = lCellX * lWidth + UnityEngine.Random.Range(-lXOffset, lXOffset);
			float lPosZ = lCellZ * lDepth + UnityEngine.Random.Range(-lZOffset, lZOffset);	
			
			// - Raycast pickup position down to the ground
			float lStartHeight = lMeshFilter.sharedMesh.bounds.center.y + lMeshFilter.sharedMesh.bounds.extents.y;
			Vector3 lSpawnPoint = mTransform.TransformPoint( new Vector3 ( lPosX, lStartHeight, lPosZ ) );
			
			Ray lSpawnAreaDownRay = new Ray( lSpawnPoint, -Vector3.up );
			RaycastHit lSpawnAreaDownRayHit;
			
			if ( Physics.Raycast( lSpawnAreaDownRay, out lSpawnAreaDownRayHit ) ) {
				
				GameObject lPickSphereInstance = Instantiate ( mPickupPrefab, lSpawnAreaDownRayHit.point + ( Vector3.up * 2.0f ), Quaternion.identity ) as GameObject;
				
				lPickSphereInstance.transform.eulerAngles = new Vector3(UnityEngine.Random.Range(0.0f, 360.0f), UnityEngine.Random.Range(0.0f, 360.0f), UnityEngine.Random.Range(0.0f, 360.0f));
					
				lPickSphereInstance.transform.parent = LEVEL.mSpawnedPickupsContainer.transform;
				
				// Every spawned pickup takes its prefab's name, which Pickup then uses as the item
				// name.
				lPickSphereInstance.name = mPickupPrefab.name;
				
				lPickupSpawnIndex++;
			}
			
			if(lPickupSpawnIndex >= lSpawnHardLimit) {
				DU.MSG(" !! Spawned Pickup amount Hard limit reached: 500 - breaking ( Try using multiple Spawn areas or lower density ).");
				break;
			}
			
			if(lMultiBreakerIndex++ > 1000000) {
				DU.MSG(" !! SPAWN PICKUP ERROR: Infinite Multiplace Loop - breaking.");
				break;
			}
		}
	}
	
	private void INITIALISE_REFERENCES()
	{
		mGameObject = gameObject;
		mTransform = transform;
		
		// The density is capped so very large areas do not produce a huge grid.
		mSpawnDensity = Mathf.Min(mSpawnDensity, 2.0f); // - Maximum spawn density is 2.0f
	}
	
}
