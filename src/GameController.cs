/*
 * Holds player progress across scene loads and persists it as JSON. Save builds a SaveFile,
 * merging the stored unlock list with pans earned in VerifyAchivements, and writes it only in the
 * editor or on Android. Load copies a stored save into fields and into menu objects found by name,
 * or calls Save when none is read. Play opens the Main scene for an unlocked pan, or for a
 * video-rewarded one also requests an ad whose Finished result unlocks the pan and saves.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System;
using UnityEngine.Advertisements;

public class GameController : MonoBehaviour
{
	public int poele_choice;
	public int highScore;
	public int highKills;
	public int reviveTime;
	public int gamesPlayed;

	/// <summary>
	/// Pans earned by finished ads; they reach the save file only through the VerifyAchivements
	/// merge.
	/// </summary>
	public List<int> unlockedVideos;

	public string nickname = "Player";

    // Start is called before the first frame update
    void Start()
    {
        // When another GAME-tagged object already exists, this newer one destroys itself. Destroy
        // takes effect at the end of the frame, so the Load call still runs and refreshes the
        // scene's UI from the save file.
        if (GameObject.FindGameObjectsWithTag("GAME").Length > 1) {
			foreach (GameObject gc in GameObject.FindGameObjectsWithTag("GAME")) {
				if (gc != this.gameObject) {
					Destroy(gameObject);
					Load();
				}
			}
		}

		DontDestroyOnLoad(this.gameObject);
    }

    // Update is called once per frame
    void Update()
    {
    }

	void OnApplicationQuit() {
		Save();
	}

	public void SetNickname(string nick) {
		nickname = nick;
	}

    public void Play() {
    	if (GameObject.Find("Selector").GetComponent<PoeleSelector>().unlockedPoeles.Contains(this.poele_choice)) {
    		SceneManager.LoadScene("Main");
    	} else {
    		// A pan that is neither unlocked nor video-rewarded does nothing. A rewarded one
    		// starts the ad and loads Main at once, without waiting for the ad result.
    		if (GameObject.Find("Selector").GetComponent<PoeleSelector>().poeles[this.poele_choice].GetComponent<PoeleInfos>().isVideoRewarded) {
    			UnlockPoele();
    			SceneManager.LoadScene("Main");
    		}
    	}
    }

    public void Die() {
    	Save();
    	SceneManager.LoadScene("MainMenu");
    }

    /// <summary>
    /// Changes and returns the given list: it adds pan 0, then each pan whose threshold is met
    /// (once), then unlockedVideos, and removes nothing. For example, an empty list with reviveTime
    /// 12, highScore 70, other counters 0 and no unlockedVideos becomes 0, 1, 2, 7, 8.
    /// </summary>
    List<int> VerifyAchivements(List<int> check) {
    	if (!check.Contains(0)) {
			check.Add(0);
		}

		if (reviveTime >= 5 && !check.Contains(1)) {
			check.Add(1);
		}

		if (reviveTime >= 10 && !check.Contains(2)) {
			check.Add(2);
		}

		if (gamesPlayed >= 5 && !check.Contains(3)) {
			check.Add(3);
		}

		if (gamesPlayed >= 10 && !check.Contains(4)) {
			check.Add(4);
		}

		if (highKills >= 8 && !check.Contains(5)) {
			check.Add(5);
		}

		if (highKills >= 16 && !check.Contains(6)) {
			check.Add(6);
		}

		if (highScore >= 32 && !check.Contains(7)) {
			check.Add(7);
		}

		if (highScore >= 64 && !check.Contains(8)) {
			check.Add(8);
		}

		if (highScore >= 128 && !check.Contains(9)) {
			check.Add(9);
		}

		if (reviveTime >= 20 && !check.Contains(10)) {
			check.Add(10);
		}

		if (highScore >= 256 && highKills >= 32 && !check.Contains(11)) {
			check.Add(11);
		}

		foreach (int i in unlockedVideos) {
			if (!check.Contains(i)) {
				check.Add(i);
			}
		}

		return check;
    }

    public void Save() {
    	SaveFile savef = new SaveFile();
    	savef.lastNick = nickname;
    	savef.lastPan = this.poele_choice;
    	// Unlocks build up over time: the stored list, or a new list holding pan 0, is merged
    	// rather than replaced.
    	savef.unlockedPans = VerifyAchivements(LoadFileOnly().unlockedPans);

        // Without a Settings object in the scene, the stored quality is kept rather than reset to
        // the default 2.
        if (FindObjectOfType<Settings>()) {
    		savef.quality = FindObjectOfType<Settings>().qualityList.value;
    	} else {
    		savef.quality = LoadFileOnly().quality;
    	}
    	
    	savef.highKills = this.highKills;
    	savef.highScore = this.highScore;
    	savef.reviveTime = this.reviveTime;
    	savef.gamesPlayed = this.gamesPlayed;

    	// Other platforms write nothing; the editor uses streamingAssetsPath and Android uses
    	// persistentDataPath, with the same file name.
    	if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
    		File.WriteAllText(Application.streamingAssetsPath + "/z55826d6156bigevfyrgetg8vtre58gv9e.poele", JsonUtility.ToJson(savef));
    	} else if (Application.platform == RuntimePlatform.Android) {
    		File.WriteAllText(Application.persistentDataPath + "/z55826d6156bigevfyrgetg8vtre58gv9e.poele", JsonUtility.ToJson(savef));
    	}
    }

    /// <summary>
    /// Reads the save without touching fields or UI, and returns a default SaveFile when no file
    /// exists or the platform is neither editor nor Android.
    /// </summary>
    SaveFile LoadFileOnly() {
    	if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
    		if (File.Exists(Application.streamingAssetsPath + "/z55826d6156bigevfyrgetg8vtre58gv9e.poele")) {
	    		return (SaveFile)JsonUtility.FromJson(File.ReadAllText(Application.streamingAssetsPath + "/z55826d6156bigevfyrgetg8vtre58gv9e.poele"), typeof(SaveFile));
	    	}
    	}

    	if (Application.platform == RuntimePlatform.Android && File.Exists(Application.persistentDataPath + "/z55826d6156bigevfyrgetg8vtre58gv9e.poele")) {
    		return (SaveFile)JsonUtility.FromJson(File.ReadAllText(Application.persistentDataPath + "/z55826d6156bigevfyrgetg8vtre58gv9e.poele"), typeof(SaveFile));
    	}

    	return new SaveFile();
    }

    public void Load() {
    	if (Application.platform == RuntimePlatform.OSXEditor || Application.platform == RuntimePlatform.WindowsEditor) {
    		if (File.Exists(Application.streamingAssetsPath + "/z55826d6156bigevfyrgetg8vtre58gv9e.poele")) {
	    		SaveFile saveFile = (SaveFile)JsonUtility.FromJson(File.ReadAllText(Application.streamingAssetsPath + "/z55826d6156bigevfyrgetg8vtre58gv9e.poele"), typeof(SaveFile));

	    		this.nickname = saveFile.lastNick;
				// Needs objects named NicknameField and Selector in the scene, since Find returns
				// null when they are absent and the chained GetComponent then throws.
				GameObject.Find("NicknameField").GetComponent<InputField>().text = this.nickname;
				this.poele_choice = saveFile.lastPan;
				// The editor branch merges achievements into the unlock list; the Android branch
				// below assigns the stored list as it is.
				GameObject.Find("Selector").GetComponent<PoeleSelector>().unlockedPoeles = VerifyAchivements(saveFile.unlockedPans);
				this.highKills = saveFile.highKills;
				this.highScore = saveFile.highScore;
				this.reviveTime = saveFile.reviveTime;
				this.gamesPlayed = saveFile.gamesPlayed;

				if (GameObject.Find("Canvas").GetComponent<GameControllerCom>()) {
					GameObject.Find("Canvas").GetComponent<GameControllerCom>().sets.GetComponent<Settings>().qualityList.value = saveFile.quality;
					GameObject.Find("Canvas").GetComponent<GameControllerCom>().sets.GetComponent<Settings>().Refresh();
				}

				// Returning here keeps the editor from reaching the Save call below.
				return;
	    	}
    	}

    	if (Application.platform == RuntimePlatform.Android && File.Exists(Application.persistentDataPath + "/z55826d6156bigevfyrgetg8vtre58gv9e.poele")) {
    		SaveFile saveFile = (SaveFile)JsonUtility.FromJson(File.ReadAllText(Application.persistentDataPath + "/z55826d6156bigevfyrgetg8vtre58gv9e.poele"), typeof(SaveFile));
    		
    		this.nickname = saveFile.lastNick;
			GameObject.Find("NicknameField").GetComponent<InputField>().text = this.nickname;
			this.poele_choice = saveFile.lastPan;
			GameObject.Find("Selector").GetComponent<PoeleSelector>().unlockedPoeles = saveFile.unlockedPans;
			this.highKills = saveFile.highKills;
			this.highScore = saveFile.highScore;
			this.reviveTime = saveFile.reviveTime;
			this.gamesPlayed = saveFile.gamesPlayed;

			if (FindObjectOfType<Settings>()) {
				FindObjectOfType<Settings>().qualityList.value = saveFile.quality;
				FindObjectOfType<Settings>().Refresh();
			}
    	} else {
			// No file was read, for example on first launch, so Save writes the current fields and
			// creates one.
			Save();
		}
    }

    public void UnlockPoele() {
		// When no ad is ready, only a log line results and the pan stays locked.
		if (Advertisement.IsReady("rewardedVideo"))
        {
            var options = new ShowOptions { resultCallback = HandleShowResult };
            Advertisement.Show("rewardedVideo", options);
        }
        else
        {
            Debug.Log("No Ads Video available.");
        }
    }

    private void HandleShowResult(ShowResult result)
    {
        if (result == ShowResult.Finished)
        {
            // Only a finished ad records the pan; Save then merges unlockedVideos into
            // unlockedPans on disk.
            unlockedVideos.Add(poele_choice);
            Save();
        }
        else if (result == ShowResult.Skipped)
        {
            return;
        }
        else if (result == ShowResult.Failed)
        {
            return;
        }
    }
}

/// <summary>
/// The JSON shape of the save: the public field names are the keys JsonUtility writes and reads.
/// </summary>
class SaveFile {
    public int lastPan;
    public List<int> unlockedPans;
    public int highScore;
    public int highKills;
    public int reviveTime;
    public int gamesPlayed;
    public string lastNick = "Player";
    public int quality = 2;

    public SaveFile() {
    	// By default, the player will have the 1st pan.
    	this.unlockedPans = new List<int>();
    	this.unlockedPans.Add(0);
    }
}
