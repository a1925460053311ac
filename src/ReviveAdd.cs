/*
 * Offers one revive per instance with a five-second countdown that ends in GameController.Die.
 * Watching a rewarded ad stretches the countdown. A finished ad counts the revive and restores the
 * player; any other result ends the game.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Advertisements;

public class ReviveAdd : MonoBehaviour {
	int time;
	public Text counter;
	public Text pancakesCounter;
	public PlayerStatUI ui;

	/// <summary>
	/// Only the first death gets the prompt; later deaths go straight to Die.
	/// </summary>
	bool can_revive = true;

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

	public void OnInit()
	{
		if(can_revive){
			gameObject.SetActive(true);
			StartCoroutine(Init());
			can_revive = false;
		} else {
			GameObject.FindGameObjectWithTag("GAME").GetComponent<GameController>().Die();
		}
	}

	public IEnumerator Init()
	{
		// Delay decrements before showing, so the display reads 4, 3, 2, 1, 0, and Die comes one
		// second after 0, about 5 s in all.
		time = 5;
		// Shows highScore, which is the number of pancakes Revive restores.
		pancakesCounter.text = "with " + ui.localPlayer.GetComponent<PancakeManager>().highScore;
		StartCoroutine(Delay());
		yield return new WaitForSeconds(0);
		
	}
	public IEnumerator Delay(){
		time--;
		counter.text = time.ToString();
		yield return new WaitForSeconds(1);
		if(time == 0){
			GameObject.FindGameObjectWithTag("GAME").GetComponent<GameController>().Die();
		} else {
			StartCoroutine(Delay());
		}
	}
 
	public void ShowRewardedAd()
    {
        if (Advertisement.IsReady ("rewardedVideo")) {
			//Get Reward btime extension and publicity for the game
			time = 120;

			ShowOptions options = new ShowOptions {  
				resultCallback = HandleShowResult
			};
			Advertisement.Show("rewardedVideo", options);
        } else {
            Debug.Log("No Ads Video available.");
        }
    }

	/// <summary>
	/// dead is cleared before the AddPancake loop, because AddPancake ignores calls while dead.
	/// </summary>
	void Revive(){
		ui.localPlayer.GetComponent<PancakeManager>().dead = false;
		ui.localPlayer.GetComponent<PancakeManager>().invincible = false;
		ui.localPlayer.GetComponent<PlayerMovement>().speed = 7.5f;
		
		for (int i = 0; i < ui.localPlayer.GetComponent<PancakeManager>().highScore; i++)
			ui.localPlayer.GetComponent<PancakeManager>().AddPancake();
		
		gameObject.SetActive(false);
	}

	
	void HandleShowResult(ShowResult result){
		// Only a finished ad revives; skipped or failed ads end the game.
		if(result == ShowResult.Finished) {
			if(GameObject.FindGameObjectWithTag("GAME") != null) {
				GameObject.FindGameObjectWithTag("GAME").GetComponent<GameController>().reviveTime++;
				GameObject.FindGameObjectWithTag("GAME").GetComponent<GameController>().Save();
			}
			Revive();
		} else {
			GameObject.FindGameObjectWithTag("GAME").GetComponent<GameController>().Die();
			gameObject.SetActive(false);
		}
	}
}
