using UnityEngine;

public class CloudLayer : MonoBehaviour {
	public float mRotationSpeed = 1.0f;
	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
		// Turns about the local up axis at mRotationSpeed degrees per second, whatever the frame
		// rate.
		transform.Rotate(0.0f, Time.deltaTime * mRotationSpeed, 0.0f);
	}
}
