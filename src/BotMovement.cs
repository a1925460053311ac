/*
 * Moves a bot by easing it each frame toward its position plus movement, a vector rewritten by the
 * Wander coroutine, which restarts itself after every pass. With no targets Wander picks a random
 * heading every 2 to 5 seconds; otherwise it acts on the newest target reported by BotCaptor,
 * fleeing, chasing or shooting players according to temperament, pancake counts and the fear,
 * maxTries and maxFollowTime values that ActionChoose rerolls.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BotMovement : MonoBehaviour
{
	/// <summary>
	/// Start casts Random.Range(0, 5) into this enum and ActionChoose uses the int value, 0 to 4,
	/// as a range bound, so the order of the members matters.
	/// </summary>
	public enum Temperaments {VeryDefensive, Defensive, Both, Agressive, VeryAgressive};

	private float y;
	private float x;

	private Vector3 velocity = Vector3.zero;
	public GameObject mainTarget;
	public float speed = 5f;
	public float shootDist = 5f;

	private Vector3 movement = Vector3.zero;
	/// <summary>
	/// Wander acts only on the last entry, which is the most recently entered object.
	/// </summary>
	private List<GameObject> targets = new List<GameObject>();

	/// <summary>
	/// Keeps ActionChoose, which Wander starts on every pass, from rerolling until its previous
	/// wait ends.
	/// </summary>
	private bool chosing = false;
	private bool fear = false;

	public Temperaments temperament;

	private int maxTries = 2;
	private float maxFollowTime = 2f;

	void Start() {
		StartCoroutine(Wander());
		temperament = (Temperaments)Random.Range(0, 5);
	}

	void Update () {
		// The target always stays movement ahead of the bot, so the bot keeps drifting along
		// movement instead of settling.
		transform.position = Vector3.SmoothDamp(this.transform.position, this.transform.position + movement, ref velocity, 0.5f);
		transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation(movement), Time.deltaTime * speed);
	}

	public void ProcessTriggerEnter(GameObject go) {
		if(!targets.Contains(go)) {
			targets.Add(go);
		}
	}

	public void ProcessTriggerExit(GameObject go) {
		if(targets.Contains(go)) {
			targets.Remove(go);
		}
	}

	public IEnumerator ActionChoose() {
		if (!chosing) {
			chosing = true;
			// Int Random.Range excludes its maximum: VeryAgressive (4) gets 1 to 4 shots, and
			// VeryDefensive (0) gets Range(0, 0) = 0, so 1.
			maxTries = Random.Range(0, (int)temperament) + 1;

			if (temperament == Temperaments.VeryDefensive) {
				fear = true;
			} else {
				if (Random.Range(0, 2) == 0) {
					fear = false;
				} else {
					fear = true;
				}
			}

			// This uses the float overload: for Both (2) the budget falls between 2 and 3, and the
			// same value sets how long chosing stays set.
			maxFollowTime = Random.Range(2, (int)temperament * 1.5f);
			yield return new WaitForSeconds(maxFollowTime);
			chosing = false;
		}
	}

	private IEnumerator Wander() {
		// The components are drawn from -1 to 1 and not normalized, so speed scales a vector whose
		// length varies.
		if (targets.Count == 0) {
			this.x = Random.Range(-1f, 1f);
			this.y = Random.Range(-1f, 1f);

			movement = new Vector3(x, 0, y) * speed;

			yield return new WaitForSeconds(Random.Range(2f, 5f));

			StartCoroutine(Wander());
		} else {
			// Only trailing nulls matter here, because only the last entry is read below.
			while (targets.Count > 0 && targets[targets.Count - 1] == null) {
				targets.RemoveAt(targets.Count - 1);
			}

			if (targets.Count == 0) {
				this.x = Random.Range(-1f, 1f);
				this.y = Random.Range(-1f, 1f);

				movement = new Vector3(x, 0, y) * speed;
				
				yield return new WaitForSeconds(Random.Range(2f, 5f));

				StartCoroutine(Wander());
			} else {
				StartCoroutine(ActionChoose());

				mainTarget = targets[targets.Count - 1];

				// With two or fewer of its own pancakes the bot flees any player; the flattened,
				// normalized vector from bot to target times -speed points away.
				if (mainTarget.tag == "Player" && GetComponent<PancakeManager>().pancakesList.Count <= 2) {
					movement = new Vector3(mainTarget.transform.position.x - transform.position.x, 0, mainTarget.transform.position.z - transform.position.z).normalized * -speed;
				} else {
					switch (temperament) {
						case Temperaments.VeryDefensive:
							if (mainTarget.tag == "Player") {
								if (mainTarget.tag == "Player") {
									movement = new Vector3(mainTarget.transform.position.x - transform.position.x, 0, mainTarget.transform.position.z - transform.position.z).normalized * -speed;

									if (mainTarget.tag == "Player" && (Vector3.Distance(this.transform.position, mainTarget.transform.position) <= shootDist)) {
										if (maxTries > 0) {
											maxTries--;
											yield return new WaitForSeconds(0.25f);
											GetComponent<PancakeManager>().ShootPancake();
											yield return new WaitForSeconds(0.35f);
										}
									}
								} else {
									targets.RemoveAt(targets.Count - 1);
								}
							} else { movement = new Vector3(mainTarget.transform.position.x - transform.position.x, 0, mainTarget.transform.position.z - transform.position.z).normalized * speed; }
							break;
						case Temperaments.Defensive:
						case Temperaments.Both:
						case Temperaments.Agressive:
							if (mainTarget.tag == "Player") {
								// Chasing spends 0.25 per pass: from 3 it reaches 0 after 12
								// chasing passes, and the next pass drops the player unless
								// ActionChoose rerolls first. Fleeing spends nothing.
								if (maxFollowTime > 0 && mainTarget.tag == "Player") {
									if (maxTries == 0) {
										fear = true;
									}

									if (!fear) {
										maxFollowTime -= 0.25f;
										movement = new Vector3(mainTarget.transform.position.x - transform.position.x, 0, mainTarget.transform.position.z - transform.position.z).normalized * speed;
									} else {
										movement = new Vector3(mainTarget.transform.position.x - transform.position.x, 0, mainTarget.transform.position.z - transform.position.z).normalized * -speed;
									}

									if (mainTarget.tag == "Player" && (Vector3.Distance(this.transform.position, mainTarget.transform.position) <= shootDist)) {
										if (maxTries > 0) {
											maxTries--;
											yield return new WaitForSeconds(0.25f);
											GetComponent<PancakeManager>().ShootPancake();
											yield return new WaitForSeconds(0.35f);
										}
									}
								} else {
									targets.RemoveAt(targets.Count - 1);
								}
							} else { movement = new Vector3(mainTarget.transform.position.x - transform.position.x, 0, mainTarget.transform.position.z - transform.position.z).normalized * speed; }
							break;
						case Temperaments.VeryAgressive:
							if (mainTarget.tag == "Player") {
								// VeryAgressive drops players that carry no pancakes, and it
								// shoots in range with no maxTries limit.
								if (mainTarget.GetComponent<PancakeManager>().pancakesList.Count == 0) {
									targets.Remove(mainTarget);
								} else {
									if (maxFollowTime > 0 && mainTarget.tag == "Player") {
										maxFollowTime -= 0.2f;
										movement = new Vector3(mainTarget.transform.position.x - transform.position.x, 0, mainTarget.transform.position.z - transform.position.z).normalized * speed;

										if (mainTarget.tag == "Player" && (Vector3.Distance(this.transform.position, mainTarget.transform.position) <= shootDist)) {
											yield return new WaitForSeconds(0.25f);
											GetComponent<PancakeManager>().ShootPancake();
											yield return new WaitForSeconds(0.35f);
										}
									} else {
										targets.RemoveAt(targets.Count - 1);
									}
								}
							} else { movement = new Vector3(mainTarget.transform.position.x - transform.position.x, 0, mainTarget.transform.position.z - transform.position.z).normalized * speed; }
							break;
					}
				}

				// Passes come about 0.2 s apart, and starting exactly one new Wander keeps a
				// single chain running.
				yield return new WaitForSeconds(.2f);
				StartCoroutine(Wander());
			}
		}
	}
}
