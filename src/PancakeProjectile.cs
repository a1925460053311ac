/*
 * Projectile pancake that fades from red to white over lifetime seconds. It then retags itself
 * FreePancake, turns grey and removes only this component, so the object stays as a pickup.
 */
using UnityEngine;

public class PancakeProjectile : MonoBehaviour {
	public GameObject pancake;
	public float lifetime = 3f;
	public float curr_lifetime;
	
	public GameObject launcher;
	private Material mat;

	// Use this for initialization
	void Start () {
		curr_lifetime = 0f;
		mat = GetComponentInChildren<Renderer>().material;
	}

	// Update is called once per frame
	void Update () {
		if (curr_lifetime >= lifetime)
		{
			gameObject.tag = "FreePancake";
			mat.color = new Color(0.8627451f,0.8627451f,0.8627451f);
			Destroy(this);
		}
		else
		{
			curr_lifetime += Time.deltaTime;
			// Green and blue rise from 0 to 1: halfway through the lifetime, the color is (1, 0.5,
			// 0.5).
			mat.color = new Color(1,curr_lifetime/lifetime,curr_lifetime/lifetime);
		}
	}
}
