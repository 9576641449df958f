/*
 * Logs the object's name to the console once every frame.
 */
using UnityEngine;

public class test1 : MonoBehaviour {

	void Awake () {
	
	}
	
	void Start () {
	
	}
	
	void Update () {
		DU.MSG("name: " + name);
	}
	
}
