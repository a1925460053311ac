/*
 * Spawns bots as children until this object holds amount of them, naming each from nicknames in
 * order and then with a random Player number.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BotSpawner : MonoBehaviour
{
	public GameObject bot;
	public int amount = 128;

	public List<string> nicknames;

	void Start() {
		StartCoroutine(spawn());
	}

	public IEnumerator spawn() {
		int _amount = this.amount - transform.childCount;

		for (int i = 0; i < _amount; i++) {
			// The offsets are scaled by forward's x and z, so a forward of (0, 0, 1) puts every
			// bot at x = 0.
			GameObject go = Instantiate(bot, new Vector3(Random.Range(-250f, 250f) * transform.forward.x, 0, Random.Range(-250f, 250f) * transform.forward.z), Quaternion.identity);
			go.transform.parent = this.transform;

			if (i < nicknames.Count) {
				go.GetComponent<PancakeManager>().id = nicknames[i];
			} else {
				go.GetComponent<PancakeManager>().id = "Player" + Random.Range(1000, 9999).ToString();
			}
		}

		yield return new WaitForSeconds(5f);
	}
}
