using UnityEngine;

public class GameControllerCom : MonoBehaviour
{
	public Settings sets;

	/// <summary>
	/// Routes the UI button to the persistent controller, which UI in a newly loaded scene cannot
	/// reference directly.
	/// </summary>
	public void Play()
	{
		GameObject temp = GameObject.FindGameObjectWithTag("GAME");
		GameController gc = temp.GetComponent<GameController>();

		gc.Play();
	}

	public void SetNickname(string str) {
		GameObject temp = GameObject.FindGameObjectWithTag("GAME");
		GameController gc = temp.GetComponent<GameController>();

		gc.SetNickname(str);
	}
}
