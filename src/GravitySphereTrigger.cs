/*
 * Sets the sphere trigger's radius at start, then on any trigger entry adds a GravitySphereActive
 * to this object unless one is already attached.
 */
using UnityEngine;

public class GravitySphereTrigger : MonoBehaviour // - Attracts player within its sphere
{
	private GameObject mGameObject = null;
	
	public float mColliderTriggerRadius = 10.0f;
	
	private void Start()
	{
		mGameObject = gameObject; // - Sanity reference
		GetComponent<SphereCollider>().radius = mColliderTriggerRadius;
	}
	
	private void OnTriggerEnter( Collider triggeringCollider )
	{
		if( mGameObject.GetComponent<GravitySphereActive>() == null ) {
		mGameObject.AddComponent<GravitySphereActive>();
		}
	}
	
}
