/*
 * Runs the pan selection carousel. Init loads all pan prefabs, places them 12 units apart as
 * spinning children, blacks out any whose index is not in unlockedPoeles, and fills the stats text
 * from GameController's saved records. ChangePoele moves gc.poele_choice and shows the name, plus
 * the description or the unlock hint. It also sets nextPos so Update slides the row to the choice,
 * and saves each change.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class PoeleSelector : MonoBehaviour {

	Vector3 velo = Vector3.zero;
	Vector3 nextPos;
	GameController gc;

	public Text poeleDescription;
	public Text poeleName;
	public Text stats;
	public List<int> unlockedPoeles;

	public Material black;

	public GameObject[] poeles;
	public List<GameObject> instanciatedPoeles;
	// Use this for initialization
	void Start () {
		StartCoroutine(Init());
	}
	IEnumerator Init() {
		nextPos = transform.position;
		gc = GameObject.FindGameObjectWithTag("GAME").GetComponent<GameController>();

		int i = 0;

		poeles = Resources.LoadAll<GameObject>("Poeles");

		// Load runs before reading highScore, highKills and poele_choice.
		gc.Load();
		// The stats text must contain #score# and #kills#; they are replaced only once, since the
		// placeholders are gone afterwards.
		stats.text = stats.text.Replace("#score#",gc.highScore.ToString());
		stats.text = stats.text.Replace("#kills#",gc.highKills.ToString());

		foreach (var poele in poeles)
		{
			GameObject poeleInst = Instantiate(poele, transform);

			poeleInst.transform.localPosition = new Vector3(12*i, 0, 0);
			poeleInst.name = "#" + i;
			poeleInst.AddComponent<RotateOnItself>();
			poeleInst.transform.localScale = new Vector3 (0.75f,0.75f,0.75f);
			instanciatedPoeles.Add(poeleInst);



			// Locked pans are identified by their index in the loaded array.
			if(!unlockedPoeles.Contains(i)) {
				SetMaterial(poeleInst.transform, black);
			}

			i++;
		}

		yield return new WaitForSeconds(0.25f);
		// -1 matches neither direction, so this only shows the current saved choice without moving
		// it.
		ChangePoele(-1);

	}

	/// <summary>
	/// Recursively gives every descendant the material and deactivates children that have particle
	/// systems or trails.
	/// </summary>
	void SetMaterial(Transform tr, Material mat){
     foreach(Transform child in tr){
         if(child.GetComponent<Renderer>()){
             child.GetComponent<Renderer>().material = mat;
         }

         if(child.GetComponent<ParticleSystem>() || child.GetComponent<TrailRenderer>()){
             child.gameObject.SetActive(false);
         }
         SetMaterial(child, mat);
     }
 }

	// Update is called once per frame
	void Update () {
		transform.position = Vector3.SmoothDamp(transform.position, nextPos, ref velo, 0.25f);
	}


	public void ChangePoele(int way){
		// 0 moves left and 1 moves right, clamped to 0..childCount-1.
		if (way == 0 && gc.poele_choice > 0) gc.poele_choice--;
		else if(way == 1 && gc.poele_choice < transform.childCount - 1) gc.poele_choice++;

		poeleName.text = instanciatedPoeles[gc.poele_choice].GetComponent<PoeleInfos>().poeleName;
		if(unlockedPoeles.Contains(gc.poele_choice)) poeleDescription.text = instanciatedPoeles[gc.poele_choice].GetComponent<PoeleInfos>().poeleDesc;
		else poeleDescription.text = instanciatedPoeles[gc.poele_choice].GetComponent<PoeleInfos>().poeleAchievementDesc;

		// Pan i sits at local x 12*i, so moving the parent to -12*choice centres it: choice 3
		// moves the parent to -36 and puts that pan at world x 0 when the parent has no rotation
		// or scale.
		nextPos = new Vector3(-12*gc.poele_choice, transform.position.y, transform.position.z);
		gc.Save();
	}

}
