/*
 * Forwards trigger enters and exits of objects tagged Player or FreePancake to the BotMovement on
 * this object or a parent, which keeps them as targets.
 */
using UnityEngine;

public class BotCaptor : MonoBehaviour
{
	void OnTriggerEnter(Collider other) {
		if (other.gameObject.tag == "Player" || other.gameObject.tag == "FreePancake") {
			GetComponentInParent<BotMovement>().ProcessTriggerEnter(other.gameObject);
		}
	}

	void OnTriggerExit(Collider other) {
		if (other.gameObject.tag == "Player" || other.gameObject.tag == "FreePancake") {
			GetComponentInParent<BotMovement>().ProcessTriggerExit(other.gameObject);
		}
	}
}
