using UnityEngine;

public class SmoothFollow : MonoBehaviour {
	public Transform target;
	// Use this for initialization
	private Vector3 velocity = Vector3.zero;
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Follows the target with a 0.25 s smoothing lag; target must be set.
		transform.position = Vector3.SmoothDamp (transform.position, target.position, ref velocity, 0.25f);
	}
}
