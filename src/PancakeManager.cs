/*
 * Keeps a stack of pancake objects on a player or bot, and the stack size sets movement speed,
 * best score, UI counters and crown height. Start picks a pan model, from GameController's choice
 * for the player or at random for a bot. That pan sets pancakesRef, the parent of every stacked
 * pancake, and then five pancakes are added. Within this class, AddPancake and DeletePancake are
 * the only code that changes the list; shooting, pickups and hits all go through them. A hit drops
 * up to three pancakes as pickups and gives 1.5 s of invincibility. An empty stack kills: the
 * player goes to Die and the revive prompt, while a bot credits lastLauncher with a kill and comes
 * back after 15 s.
 */
using UnityEngine;
using UnityStandardAssets.CrossPlatformInput;

public class PancakeManager : MonoBehaviour
{
	
	//BASE
	public string id;
	
	//POINTS
	public GameObject freePancake;
	/// <summary>
	/// Prefab for stacked pancakes, instantiated under pancakesRef.
	/// </summary>
	public GameObject pancake;
	public Transform pancakesRef;
	public GameObject pancakeProj;
	/// <summary>
	/// Ordered from bottom to top; the last element is the top pancake and is always the one
	/// removed first.
	/// </summary>
	public System.Collections.Generic.List<GameObject> pancakesList;

	/// <summary>
	/// Largest stack count this object has reached; Die saves it and Revive rebuilds the stack to
	/// this size.
	/// </summary>
	public int highScore = 0;
	public bool invincible;
	public PlayerStatUI ui;

	//POELE
	public GameObject[] poeles;

	//WIN
	public int kills;

	//AGONY
	public bool dead = false;
	/// <summary>
	/// Owner of the last projectile that hit this object; credited with a kill when a bot dies.
	/// </summary>
	public GameObject lastLauncher;

	//CROWN
	public GameObject crown;

	private void Start()
	{
		
		// PoeleSelector loads the same Resources folder, so poele_choice indexes this same array
		// order.
		poeles = Resources.LoadAll<GameObject>("Poeles");

		// A PlayerMovement component marks the local player; any other object is treated as a bot
		// and shows its id.
		if (GetComponent<PlayerMovement>()) {
			if (GameObject.FindGameObjectWithTag("GAME") != null) {
				GameController gameInst = GameObject.FindGameObjectWithTag("GAME").GetComponent<GameController>();
				GetComponentInChildren<TextMesh>().text = gameInst.nickname;
				SetPoele(gameInst.poele_choice);
			} else {
				GetComponentInChildren<TextMesh>().text = "Player";
				SetPoele(0);
			}
		} else {
			GetComponentInChildren<TextMesh>().text = id;
			// The integer Random.Range excludes its maximum, so any index from 0 to Length-1 can
			// be picked.
			SetPoele(Random.Range(0,poeles.Length));
		}

		// SetPoele must run first, because AddPancake parents each pancake to pancakesRef.
		AddPancake();
		AddPancake();
        AddPancake();
        AddPancake();
        AddPancake();
	}

	private void Update()
	{
		// Debug keys that add or remove one pancake.
		if (Input.GetKeyDown(KeyCode.F1)) AddPancake();
		if (Input.GetKeyDown(KeyCode.F2)) DeletePancake();
		// Only the object with a ui (the player) fires from input.
		if((Input.GetKeyDown(KeyCode.Space) || CrossPlatformInputManager.GetButtonDown("Fire")) && ui != null) ShootPancake();
	}

	public void SetPoele(int id)
	{
		// The pan becomes a child placed at this object's origin.
		GameObject newPoele = Instantiate(poeles[id], transform);
		newPoele.transform.localPosition = Vector3.zero;
		
		// Uses the pan's own PancakePoint if it has one; otherwise falls back to a PancakePoint
		// child of this object.
		if(newPoele.transform.Find("PancakePoint")) pancakesRef = newPoele.transform.Find("PancakePoint");
		else pancakesRef = transform.Find("PancakePoint");
	}

	public void ShootPancake()
	{
		// Each shot costs the top pancake; an empty stack or a dead owner fires nothing.
		if(pancakesList.Count > 0 && !dead){
			DeletePancake();
			
			GameObject newPancake = Instantiate(pancakeProj, transform.position + transform.forward * 4f, Quaternion.identity);
			// Recording the launcher lets a hit target credit the shooter and lets the shooter
			// ignore its own shot.
			newPancake.GetComponent<PancakeProjectile>().launcher = gameObject;
			newPancake.GetComponent<Rigidbody>().AddForce(transform.forward * 50f, ForceMode.Impulse);
		}
	}

	public void SwitchCrown(bool active)
	{
		if(active){
			if(crown == null) crown = Instantiate(Resources.Load<GameObject>("Crowns/crown01"), transform);
			// The crown sits above the stack: with 10 pancakes it is at y = 3 + 10 * 0.25 = 5.5.
			// Each call repositions it, so repeated calls keep it on top.
			crown.transform.localPosition = new Vector3(0, 3f + pancakesList.Count * 0.25f, 0);
		} else {
			Destroy(crown);
		}
	}
	public bool IsCrowned()
	{
		if(crown == null) return false;
		return true;
	}

	public void LosePancake()
	{
		// While invincible, further hits do nothing.
		if(!invincible && !dead)
		{
			invincible = true;
			
			// Up to three pancakes drop per hit. If the stack runs out partway, the next pass
			// takes the death branch: a stack of 2 drops two, then dies on the third pass.
			for (int i = 0; i < 3; i++)
			{
				if(pancakesList.Count > 0)
				{
					DeletePancake();
				
					// Random horizontal spread with a fixed upward part; the pickup spawns 1 unit
					// up and 4 units along this direction, then is pushed along it.
					Vector3 direction = new Vector3(Random.Range(-1f,1f), 1, Random.Range(-1f,1f));
				
					GameObject newPancake = Instantiate(freePancake, new Vector3(transform.position.x, transform.position.y + 1f, transform.position.z) + direction * 4f, Quaternion.identity);
					newPancake.GetComponent<Rigidbody>().AddForce(direction * 25f, ForceMode.Impulse);
					newPancake.GetComponent<Rigidbody>().AddTorque(newPancake.transform.right * Random.Range(50f,100f));
				}
				else if (GetComponent<PlayerMovement>()) {
					if(!dead){
						dead = true;
						StartCoroutine(Die());
						// Returning skips WaitUntilVincible, so invincible stays true while dead
						// until Revive or RecoverBot clears it.
						return;
					}
				} else {
					if(!dead){
						dead = true;
						lastLauncher.GetComponent<PancakeManager>().kills++;
						StartCoroutine(RecoverBot());
						return;
					}}
			}
			StartCoroutine(WaitUntilVincible());
		}

		if(pancakesList.Count > highScore) highScore = pancakesList.Count;
	}

	 /// <summary>
	 /// Recursively turns off renderers on every descendant, but not on tr itself; UnHide reverses
	 /// it.
	 /// </summary>
	 void Hide(Transform tr){
     foreach(Transform child in tr){
         if(child.GetComponent<Renderer>()){
             child.GetComponent<Renderer>().enabled = false;
         }
         Hide(child);
     }
 }
	
	void UnHide(Transform tr){
     foreach(Transform child in tr){
         if(child.GetComponent<Renderer>()){
             child.GetComponent<Renderer>().enabled = true;
         }
         UnHide(child);
     }
 }

	/// <summary>
	/// dead is cleared before the AddPancake calls, because AddPancake ignores calls while dead.
	/// The bot is then invincible for 1.5 s from the WaitUntilVincible started here.
	/// </summary>
	System.Collections.IEnumerator RecoverBot() {
		GetComponent<BotMovement>().enabled = false;
		Hide(this.transform);
        yield return new WaitForSeconds(15f);
        GetComponent<BotMovement>().enabled = true;
        dead = false;
        StartCoroutine(WaitUntilVincible());
        GetComponent<BotMovement>().speed = 7.5f;
        AddPancake();
        AddPancake();
        AddPancake();
        AddPancake();
        AddPancake();
        UnHide(this.transform);
	}

	/// <summary>
	/// Saves the best stack and kills to GameController, when the scene has one, before the
	/// one-second pause and the revive prompt.
	/// </summary>
	System.Collections.IEnumerator Die() {
		if (GameObject.FindGameObjectWithTag("GAME") != null) {
			GameController gc = GameObject.FindGameObjectWithTag("GAME").GetComponent<GameController>();
			if(gc.highScore < highScore) gc.highScore = highScore;
			if(gc.highKills < kills) gc.highKills = kills;
			gc.gamesPlayed++;
		}
		// Movement is input times speed, so zero speed freezes the player; Revive puts it back to
		// 7.5.
		GetComponent<PlayerMovement>().speed = 0f;
		yield return new WaitForSeconds(1f);
		ui.ra.OnInit();
	}

	System.Collections.IEnumerator WaitUntilVincible(){
		yield return new WaitForSeconds(1.5f);
		invincible = false;
	}
	
	public void AddPancake()
	{
		if(!dead){
		// Each pancake slows its carrier by 0.05 while speed is above 1.5; starting from 7.5, 120
		// pancakes bring it down to 1.5.
		if(GetComponent<PlayerMovement>() && GetComponent<PlayerMovement>().speed > 1.5f) GetComponent<PlayerMovement>().speed -= 0.05f;
		else if(GetComponent<BotMovement>() && GetComponent<BotMovement>().speed > 1.5f) GetComponent<BotMovement>().speed -= 0.05f;
		
		GameObject newPancake = Instantiate(pancake, pancakesRef);
		pancakesList.Add(newPancake);
		// The new pancake sits at a height of count * 0.25 (the 4th at 1.0) with up to ±0.25 of
		// random sideways jitter.
		newPancake.transform.localPosition = new Vector3(Random.Range(-0.25f,0.25f), pancakesList.Count * 0.25f, Random.Range(-0.25f,0.25f));
		
		if(pancakesList.Count > highScore) highScore = pancakesList.Count;
		
		if(ui != null) {
			// Only the player has a ui; PlayerStatUI polls these fields to redraw its text and
			// icons.
			ui.score = pancakesList.Count;
			ui.kills = kills;
		}
		}
	}

	/// <summary>
	/// Removes the top pancake and gives back 0.05 speed, capped at 7.5; on an empty stack, speed
	/// is reset to 7.5.
	/// </summary>
	public void DeletePancake()
	{
		if(pancakesList.Count > 0) {
			Destroy(pancakesList[pancakesList.Count - 1]);
			pancakesList.RemoveAt(pancakesList.Count - 1);
			
			if(GetComponent<PlayerMovement>() && GetComponent<PlayerMovement>().speed < 7.5f) GetComponent<PlayerMovement>().speed += 0.05f;
			else if(GetComponent<BotMovement>() && GetComponent<BotMovement>().speed < 7.5f) GetComponent<BotMovement>().speed += 0.05f;
			
			if(ui != null) ui.score = pancakesList.Count;
		}
		else {
				if(GetComponent<PlayerMovement>()) GetComponent<PlayerMovement>().speed = 7.5f;
				else if (GetComponent<BotMovement>()) GetComponent<BotMovement>().speed = 7.5f;
		}

		if(pancakesList.Count > highScore) highScore = pancakesList.Count;
	}

	void OnCollisionEnter(Collision collision)
	{
		// FreePancake objects are pickups; ProjoPancake objects are live projectiles.
		if (collision.gameObject.tag == "FreePancake")
		{
			AddPancake();
			Destroy(collision.gameObject);
		}
		else if (collision.gameObject.tag == "ProjoPancake")
		{
			PancakeProjectile pancakeProj = collision.gameObject.GetComponent<PancakeProjectile>();
			// The shooter's own projectile is ignored. A projectile with a null launcher still
			// hits but leaves the previous lastLauncher in place.
			if(pancakeProj.launcher != gameObject)
			{
				if (pancakeProj.launcher != null)
				{
					lastLauncher = collision.gameObject.GetComponent<PancakeProjectile>().launcher;
				}
				Destroy(collision.gameObject);
				GetComponent<PancakeManager>().LosePancake();
			}
		}
	}
}
