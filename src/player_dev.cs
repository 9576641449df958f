using UnityEngine;

public class player_dev : MonoBehaviour {
	
	public GameObject projectorShadow_OBJ; 	// blob shadow project plane
	public Projector projectorShadow; 		// projector plane
	public Vector3 projectorPosition = Vector3.zero;	// position of the blob shadow
	
	
	// Use this for initialization
	void Start () {
		
		// Find returns null when nothing matches this path, so the shadow object must exist under
		// PLAYER/Player.
		projectorShadow_OBJ = GameObject.Find("PLAYER/Player/blob_shadow");
		projectorShadow = projectorShadow_OBJ.GetComponent<Projector>();
	}
	
	// Update is called once per frame
	void Update () {
		
		// The ray starts one unit in front of the player and 0.1 above it, and points straight
		// down. Only the hit height is used, while x and z follow the player. When nothing is hit,
		// the shadow stays where it last was.
		RaycastHit L_Hit;	// this hit will allow us to project the blobShadow on the floor regardless of the orientation of the floor
		
		// if we hit something, then generate the blobShadow and position it
		if (Physics.Raycast(transform.position+transform.forward+(Vector3.up*1.0f)*0.1f,-Vector3.up,out L_Hit)){
			
			projectorPosition= transform.position;
			projectorPosition.y = L_Hit.point.y + 0.5f;	// be careful here, the blobShadow must not collides with anything or mayhem will ensue
			
			projectorShadow_OBJ.transform.position = projectorPosition;
			
		}
		
	}
	
}
