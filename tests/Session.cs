using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Starts the game through the host, as the README's start command does, in a save folder of its own.</summary>
static class Session {
	public static void Start(SystemLanguage language = SystemLanguage.English) {
		Application.streamingAssetsPath = Directory.CreateTempSubdirectory().FullName;
		Application.systemLanguage = language;
		Host.Start();
	}

	/// <summary>From the menu into the game with pan 0.</summary>
	public static void Play() {
		Start();
		Host.Do("play");
	}

	public static GameController Controller => GameObject.FindGameObjectWithTag("GAME").GetComponent<GameController>();
	public static PancakeManager Player => Object.FindObjectOfType<PlayerMovement>().GetComponent<PancakeManager>();
	public static PancakeManager[] Bots => GameObject.Find("BotSpawner").transform.Cast<Transform>().Select(t => t.GetComponent<PancakeManager>()).ToArray();
	public static string SaveFile => File.ReadAllText(Directory.GetFiles(Application.streamingAssetsPath).Single());

	/// <summary>A quiet table: no pancakes on it or falling, and bots that stay where they are put, far apart and away
	/// from the player, so that none wanders in; their decisions go on.</summary>
	public static PancakeManager[] Arena() {
		GameObject.Find("PancakeSpawner").SetActive(false);
		PancakeManager[] bots = Bots;
		for (int i = 0; i < bots.Length; i++) {
			bots[i].GetComponent<BotMovement>().enabled = false;
			bots[i].transform.position = new Vector3(100 * i - 350, 0, 100);
		}
		return bots;
	}

	/// <summary>Puts the target in the shooter's line of fire and lets the shot land.</summary>
	public static void Hit(PancakeManager target, PancakeManager shooter) {
		target.transform.position = shooter.transform.position + shooter.transform.forward * 5.25f;
		shooter.ShootPancake();
		Host.Wait(Host.Frame);
	}
}
