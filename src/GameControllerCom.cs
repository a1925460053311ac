/*
 * Forwards Play and nickname calls to the GAME-tagged GameController, and holds the Settings
 * reference that Load reads.
 */
using UnityEngine;

public class GameControllerCom : MonoBehaviour
{
	public Settings sets;

	public void Play()
	{
		GameObject.FindGameObjectWithTag("GAME").GetComponent<GameController>().Play();
	}

	public void SetNickname(string str) {
		GameObject.FindGameObjectWithTag("GAME").GetComponent<GameController>().SetNickname(str);
	}
}
