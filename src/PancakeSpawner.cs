/*
 * Tops up pickup pancakes under this object to amount, spawning one every 0.5 s at height 50 with
 * random x and z in ±250 scaled by the forward axes, then recounts 5 s later.
 */
using UnityEngine;
using System.Collections;

public class PancakeSpawner : MonoBehaviour {
	public GameObject pancake;
	public int amount = 50;

	// Use this for initialization
	void Start () {
		StartCoroutine(spawn());
	}

	public IEnumerator spawn()
	{
		// Counted once per pass; if there are already amount or more children, nothing spawns.
		int _amount = amount - transform.childCount;
		for (int i = 0; i < _amount; i++)
		{
			GameObject _pancake = Instantiate(pancake, new Vector3(Random.Range(-250f,250f) * transform.forward.x,50,Random.Range(-250f,250f) * transform.forward.z), Quaternion.identity);
			_pancake.transform.parent = transform;
			yield return new WaitForSeconds(0.5f);
		}
		yield return new WaitForSeconds(5f);
		StartCoroutine(spawn());
	}
}
