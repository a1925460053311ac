using UnityEngine;

public class RotateOnItself : MonoBehaviour {
	public float speed = 1;
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		// Rotates by speed degrees per frame, so the spin rate depends on frame rate.
		transform.Rotate(Vector3.up, speed);
	}
}
