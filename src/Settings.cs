using UnityEngine;
using UnityEngine.UI;

public class Settings : MonoBehaviour {

	public Dropdown qualityList;

	// Use this for initialization
	void Start () {
		qualityList.value = QualitySettings.GetQualityLevel();
	}
	
	// Update is called once per frame
	void Update () {
		
	}

	public void Refresh() {
		SetQualitySettings(qualityList.value);
	}

	/// <summary>
	/// Applies the chosen quality level and saves through GameController, which must exist with the
	/// GAME tag.
	/// </summary>
	public void SetQualitySettings(int index) {
		QualitySettings.SetQualityLevel(index);
		GameObject.FindGameObjectWithTag("GAME").GetComponent<GameController>().Save();
	}
}
