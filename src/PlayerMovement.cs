/*
 * Moves and turns the player from the cross-platform axes, scaled by speed, which PancakeManager
 * and ReviveAdd change.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class PlayerMovement : MonoBehaviour
{
	
	private float y;
	private float x;
	private Vector3 movement;
	private Vector3 velocity = Vector3.zero;
	public float speed = 5f;

	// Use this for initialization
	void Start ()
	{
		// Needs a GAME-tagged GameController in the scene and copies its nickname into the
		// player's id.
		GetComponent<PancakeManager>().id = GameObject.FindGameObjectWithTag("GAME").GetComponent<GameController>().nickname;
	}
	
	// Update is called once per frame
	void LateUpdate ()
	{
		x = CrossPlatformInputManager.GetAxis ("Horizontal");
		y = CrossPlatformInputManager.GetAxis ("Vertical");

		movement = new Vector3 (x, 0, y) * speed;

		// The target moves ahead by input times speed each frame, so velocity tracks that and
		// eases over 0.5 s; a speed of 0 stops the player.
		transform.position = Vector3.SmoothDamp(transform.position, transform.position + movement, ref velocity, 0.5f);

		// Turns only while there is input, so LookRotation never gets a zero vector.
		if (x != 0 || y != 0) transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation(movement), Time.deltaTime * speed);
	}
}
