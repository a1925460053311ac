/*
 * Runs two repeating loops started 1 s after Start. UpdateScore redraws the score, kills and one
 * icon per pancake every 0.5 s from fields that PancakeManager fills. Scoreboard ranks all
 * Player-tagged objects by stack size every 2 s, fills the top-three rows and a fourth row for the
 * local player when they are outside the top three, and moves the crown to the leader. localPlayer
 * is the first Player-tagged object that has a PlayerMovement.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class PlayerStatUI : MonoBehaviour {

	public GameObject pancakeUI;
	public GameObject localPlayer;

	/// <summary>
	/// Zero-based rank of the local player, used only when they are fourth or lower.
	/// </summary>
	private int localPlayerPos;
	
	public GameObject pancakesListUI;
	public Text score_t;
	public Text kills_t;
	public int score;
	public int kills;

	private GameObject[] players;

	public GameObject scoreboardHandler;

	public ReviveAdd ra;

	private bool reloading;
	
	/// <summary>
	/// t1 to t3 hold the top three; ty holds the local player only when ranked below them,
	/// otherwise null.
	/// </summary>
	public GameObject t1, t2, t3, ty;

	void Start () {
		StartCoroutine(Init());
		players = GameObject.FindGameObjectsWithTag("Player");

		foreach (var player in players)
		{
			if (player.GetComponent<PlayerMovement>())
			{
				localPlayer = player;
				break;
			}
		}
	}

	public System.Collections.IEnumerator Init()
	{
		yield return new WaitForSeconds(1f);
		players = GameObject.FindGameObjectsWithTag("Player");
		StartCoroutine(Scoreboard());
		StartCoroutine(UpdateScore());
	}

	public System.Collections.IEnumerator UpdateScore()
	{
		yield return new WaitForSeconds(0.5f);
		score_t.text = score.ToString();
		kills_t.text = "x"+kills.ToString();
		
		// All icons are destroyed and rebuilt each pass, so the icon count always matches score.
		foreach (Transform pancake in pancakesListUI.transform){
			Destroy(pancake.gameObject);
		}

		// Parses back the text just written from score, so this loops score times.
		for (int i = 0; i < int.Parse(score_t.text); i++){
			AddPancake();
		}

		// Restarts itself, so it runs every 0.5 s for the life of this object.
		StartCoroutine(UpdateScore());
	}

	public void AddPancake(){
		Instantiate(pancakeUI, pancakesListUI.transform);
	}
	public void DeletePancake(){
		if(pancakesListUI.transform.childCount > 0){
		}
	}


	System.Collections.IEnumerator Scoreboard() {
		// Queried again each pass, so objects tagged Player later are included.
		players = GameObject.FindGameObjectsWithTag("Player");

		int i = 0;
		// Sorted by stack size, largest first; ties keep the order FindGameObjectsWithTag
		// returned.
		foreach (var player in players.OrderByDescending(x => x.GetComponent<PancakeManager>().pancakesList.Count))
		{
			if(player == null) continue;
			
			if(i == 0){
				// Local player in the top three, so the separate fourth row is hidden.
				if(player == localPlayer) ty = null;
				t1 = player;
				player.GetComponent<PancakeManager>().SwitchCrown(true);
			} else if(i == 1) { 
				if(player == localPlayer) ty = null;
				t2 = player;
			
			} else if(i == 2) { 
				if(player == localPlayer) ty = null;
				t3 = player;
			
			} else if(player == localPlayer){ 
				ty = player;
				localPlayerPos = i;
			}

			//REMOVE CROWN
			if(player != t1 && player.GetComponent<PancakeManager>().IsCrowned()) player.GetComponent<PancakeManager>().SwitchCrown(false);

			i++;
		}

		//T1
		if (t1 != null){
			// Scoreboard rows are children 0 to 3 of scoreboardHandler, each with Score and Name
			// text children.
			scoreboardHandler.transform.GetChild(0).Find("Score").GetComponent<Text>().text = "#1 - " + t1.GetComponent<PancakeManager>().pancakesList.Count;
			scoreboardHandler.transform.GetChild(0).Find("Name").GetComponent<Text>().text = t1.GetComponent<PancakeManager>().id;
			scoreboardHandler.transform.GetChild(0).gameObject.SetActive(true);
		} else {
			scoreboardHandler.transform.GetChild(0).gameObject.SetActive(false);
		}

		//T2
		if (t2 != null){
			scoreboardHandler.transform.GetChild(1).Find("Score").GetComponent<Text>().text = "#2 - " + t2.GetComponent<PancakeManager>().pancakesList.Count;
			scoreboardHandler.transform.GetChild(1).Find("Name").GetComponent<Text>().text = t2.GetComponent<PancakeManager>().id;
			scoreboardHandler.transform.GetChild(1).gameObject.SetActive(true);
		} else {
			scoreboardHandler.transform.GetChild(1).gameObject.SetActive(false);
		}
		//T3
		if (t3 != null){
			scoreboardHandler.transform.GetChild(2).Find("Score").GetComponent<Text>().text = "#3 - " +  t3.GetComponent<PancakeManager>().pancakesList.Count;
			scoreboardHandler.transform.GetChild(2).Find("Name").GetComponent<Text>().text = t3.GetComponent<PancakeManager>().id;
			scoreboardHandler.transform.GetChild(2).gameObject.SetActive(true);
		} else {
			scoreboardHandler.transform.GetChild(2).gameObject.SetActive(false);
		}
		//TY
		if (ty != null){
			// The rank is shown one-based: localPlayerPos 5 with 12 pancakes shows "#6 - 12".
			scoreboardHandler.transform.GetChild(3).Find("Score").GetComponent<Text>().text = "#"+(localPlayerPos + 1)+" - " + ty.GetComponent<PancakeManager>().pancakesList.Count;
			scoreboardHandler.transform.GetChild(3).Find("Name").GetComponent<Text>().text = ty.GetComponent<PancakeManager>().id;
			scoreboardHandler.transform.GetChild(3).gameObject.SetActive(true);
		} else {
			scoreboardHandler.transform.GetChild(3).gameObject.SetActive(false);
		}

		yield return new WaitForSeconds(2f);

		// Restarts itself every 2 s.
		StartCoroutine(Scoreboard());
	}
}
