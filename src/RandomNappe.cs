using UnityEngine;

public class RandomNappe : MonoBehaviour {

	Texture2D[] nappes;

	// Use this for initialization
	void Start () {
		nappes = Resources.LoadAll<Texture2D>("Nappes");
		Change();
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetKeyDown(KeyCode.F10)) {
			Change();
		}
	}

	public void Change(){
		// Picks a random table texture, and F10 rerolls it.
		int r = Random.Range(0, nappes.Length);
		GetComponent<Renderer>().material.mainTexture = nappes[r];
	}
}
