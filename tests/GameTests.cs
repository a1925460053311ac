/*
 * Tests of a round of play. Each one starts a new game in pan 0 through Session.Play and drives it
 * with Host.Do, whose returned screen text is searched, and with Host.Wait, which lets the given
 * seconds pass. Session.Arena clears the table and spreads the bots out, standing still, for tests
 * where stray pancakes or wandering bots would spoil a count. Session.Hit lands a shot on a chosen
 * target. Most checks read the fields of PancakeManager, PlayerMovement, BotMovement and
 * GameController directly.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Xunit;

public class GameTests {
	/// <summary>
	/// Single throws unless exactly one shot from this launcher is still in flight, so call it
	/// before that shot lands and is retagged.
	/// </summary>
	static GameObject Shot(PancakeManager launcher) => GameObject.FindGameObjectsWithTag("ProjoPancake").Single(p => p.GetComponent<PancakeProjectile>().launcher == launcher.gameObject);

	/// <summary>
	/// A missing row makes this throw rather than return null, which is why the Row4 check uses
	/// GameObject.Find directly.
	/// </summary>
	static string Row(int row, string text) => GameObject.Find("Row" + row).transform.Find(text).GetComponent<Text>().text;

	[Fact]
	public void PlayerMovesTurnsAndIsFollowed() {
		Session.Play();
		Transform player = Session.Player.transform, camera = Camera.main.transform;
		Host.Do("move 1 0");
		Host.Wait(1);
		Assert.True(player.position.x > 3 && System.Math.Abs(player.position.z) < 0.01f);
		Assert.True(player.forward.x > 0.9f);
		Assert.True(camera.position.x > 2);
		Assert.True(Vector3.Distance(camera.forward, player.Find("NameTag").forward) < 0.01f);
		Host.Do("move 0 0");
		// Read as a drag from (100, 100) to (150, -200) on the stub Joystick's default range of
		// 100: across, 50 / 100 gives 0.5; down, -300 is clamped to -100, giving -1.
		Host.Do("drag 100 100 150 -200");
		Assert.Equal(0.5f, CrossPlatformInputManager.GetAxis("Horizontal"));
		Assert.Equal(-1f, CrossPlatformInputManager.GetAxis("Vertical"));
		float z = player.position.z;
		Host.Wait(1);
		Assert.True(player.position.z < z - 3);
	}

	[Fact]
	public void StackStartsWithFiveOnThePanAndKeysChangeIt() {
		Session.Play();
		PancakeManager player = Session.Player;
		PlayerMovement movement = player.GetComponent<PlayerMovement>();
		Assert.Equal(5, player.pancakesList.Count);
		Assert.Equal("Pan 0(Clone)", player.pancakesRef.parent.gameObject.name);
		Assert.All(player.pancakesList, p => Assert.Same(player.pancakesRef, p.transform.parent));
		// The asserted speeds step 0.05 per pancake: 4.75 with five, 4.70 after F1 adds one, and
		// 4.80 after two F2 presses leave four.
		Assert.Equal(4.75f, movement.speed, 3);
		Host.Do("key F1");
		Assert.Equal(6, player.pancakesList.Count);
		Assert.Equal(4.70f, movement.speed, 3);
		Host.Do("key F2");
		Host.Do("key F2");
		Assert.Equal(4, player.pancakesList.Count);
		Assert.Equal(4.80f, movement.speed, 3);
	}

	[Fact]
	public void SpeedStopsAtItsFloorAndCap() {
		Session.Play();
		PancakeManager player = Session.Player;
		PlayerMovement movement = player.GetComponent<PlayerMovement>();
		// 200 adds make 205 pancakes and put speed near its floor of 1.5. Then 205 deletes empty
		// the stack, and one more delete must neither throw nor move speed off 7.5.
		for (int i = 0; i < 200; i++) player.AddPancake();
		Assert.InRange(movement.speed, 1.44f, 1.5f);
		for (int i = 0; i < 205; i++) player.DeletePancake();
		Assert.InRange(movement.speed, 7.5f, 7.55f);
		player.DeletePancake();
		Assert.Equal(7.5f, movement.speed);
	}

	[Fact]
	public void ShotFliesAheadFadesAndBecomesAFreePancake() {
		Session.Play();
		Session.Arena();
		// Firing takes a pancake off at once, so the screen shows 4 of the starting 5.
		string screen = Host.Do("key Space");
		Assert.Contains("stack 4", screen);
		GameObject shot = Shot(Session.Player);
		Assert.Equal("(0.0, 0.0, 4.0)", shot.transform.position.ToString());
		// At 1.5 s the shot is past z = 10 with its colour mid-fade. By 3.1 s it has landed, been
		// retagged FreePancake and lost its PancakeProjectile.
		Host.Wait(1.5f);
		Material paint = shot.GetComponentInChildren<Renderer>().material;
		Assert.Equal(1f, paint.color.r);
		Assert.InRange(paint.color.g, 0.45f, 0.55f);
		Assert.True(shot.transform.position.z > 10);
		Host.Wait(1.6f);
		Assert.Equal("FreePancake", shot.tag);
		Assert.Null(shot.GetComponent<PancakeProjectile>());
		Assert.Equal(0.8627451f, paint.color.r);
		Assert.Contains("stack 3", Host.Do("fire"));
	}

	[Fact]
	public void AHitDropsThreePancakesThenProtectsAndOwnShotsDoNoHarm() {
		Session.Play();
		// One hit drops three of the player's five pancakes, leaving two, and those three lie
		// loose with no parent.
		PancakeManager player = Session.Player, bot = Session.Arena()[0];
		Session.Hit(player, bot);
		Assert.Equal(2, player.pancakesList.Count);
		Assert.Equal(3, GameObject.FindGameObjectsWithTag("FreePancake").Count(p => p.transform.parent == null));
		Assert.Same(bot.gameObject, player.lastLauncher);
		Assert.True(player.invincible);
		Session.Hit(player, bot);
		Assert.Equal(2, player.pancakesList.Count);
		bot.transform.position = new Vector3(500, 0, 500);
		Host.Wait(1.5f);
		Assert.False(player.invincible);
		// Shooting leaves one pancake. The player is then placed 2.5 units ahead of its own shot,
		// in its path, and must still hold one after 0.5 s.
		player.ShootPancake();
		GameObject shot = Shot(player);
		player.transform.position = shot.transform.position + new Vector3(0, 0, 2.5f);
		Host.Wait(0.5f);
		Assert.Equal(1, player.pancakesList.Count);
		// This != goes through the Object operator, so it fails once the shot is destroyed.
		Assert.True(shot != null);
	}

	[Fact]
	public void FreePancakeJoinsTheStack() {
		Session.Play();
		Session.Arena();
		PancakeManager player = Session.Player;
		GameObject free = Object.Instantiate(player.freePancake, player.transform.position, Quaternion.identity);
		// A single frame must be enough for the free pancake on the player to join the stack,
		// taking it from five to six, and to be destroyed.
		Host.Wait(Host.Frame);
		Assert.Equal(6, player.pancakesList.Count);
		Assert.True(free == null);
	}

	[Fact]
	public void SpawnerFillsTheTableFromAboveAndRefills() {
		Session.Play();
		Session.Player.gameObject.SetActive(false);
		GameObject.Find("BotSpawner").SetActive(false);
		Transform spawner = GameObject.Find("PancakeSpawner").transform;
		int before = spawner.childCount;
		Host.Wait(1);
		Assert.Equal(before + 2, spawner.childCount);
		Assert.InRange(spawner.GetChild(spawner.childCount - 1).position.y, 45f, 50f);
		Host.Wait(15);
		Assert.Equal(30, spawner.childCount);
		Assert.All(spawner.Cast<Transform>(), p => Assert.Equal(0f, p.position.y));
		// Destroy only queues objects in Engine.doomed, so a frame must pass before the count
		// drops to 28.
		Object.Destroy(spawner.GetChild(0).gameObject);
		Object.Destroy(spawner.GetChild(1).gameObject);
		Host.Wait(Host.Frame);
		Assert.Equal(28, spawner.childCount);
		Host.Wait(7);
		Assert.Equal(30, spawner.childCount);
	}

	[Fact]
	public void BotsAreNamedArmedAndWander() {
		Session.Play();
		PancakeManager[] bots = Session.Bots;
		Assert.Equal(8, bots.Length);
		Assert.Equal(new[] { "Crepe", "Blini", "Galette", "Waffle" }, bots.Take(4).Select(b => b.id));
		Assert.All(bots.Skip(4), b => Assert.Matches("^Player[1-9][0-9]{3}$", b.id));
		Assert.All(bots, b => Assert.Equal(b.id, b.GetComponentInChildren<TextMesh>().text));
		Assert.All(bots, b => Assert.StartsWith("Pan ", b.pancakesRef.parent.gameObject.name));
		Vector3[] start = bots.Select(b => b.transform.position).ToArray();
		Host.Wait(3);
		// At least one bot must have moved more than one unit from its start within 3 s.
		Assert.Contains(bots, b => Vector3.Distance(b.transform.position, start[System.Array.IndexOf(bots, b)]) > 1);
	}

	[Fact]
	public void BotSensesAndFetchesAPancakeInItsZone() {
		Session.Play();
		// Arena stops the bot's movement but not its decisions. So it picks the pancake 6 units
		// away as mainTarget, and it fetches that pancake once movement is enabled again.
		PancakeManager bot = Session.Arena()[0];
		int carried = bot.pancakesList.Count;
		GameObject free = Object.Instantiate(bot.freePancake, bot.transform.position + new Vector3(6, 0, 0), Quaternion.identity);
		Host.Wait(5.5f);
		Assert.Same(free, bot.GetComponent<BotMovement>().mainTarget);
		bot.GetComponent<BotMovement>().enabled = true;
		Host.Wait(3);
		Assert.True(free == null);
		Assert.Equal(carried + 1, bot.pancakesList.Count);
	}

	[Fact]
	public void BotFleesThePlayerWithTwoPancakesAndAnAgressiveOneShoots() {
		Session.Play();
		PancakeManager player = Session.Player, coward = Session.Arena()[0], fighter = Session.Bots[1];
		// Three deletes leave the coward with two pancakes. With the player 5 units off, the
		// distance between them must then grow past 10.
		for (int i = 0; i < 3; i++) coward.DeletePancake();
		player.transform.position = coward.transform.position + new Vector3(5, 0, 0);
		Host.Wait(5.5f);
		coward.GetComponent<BotMovement>().enabled = true;
		float farthest = 0;
		for (int i = 0; i < 40; i++, Host.Wait(Host.Frame)) farthest = System.Math.Max(farthest, Vector3.Distance(player.transform.position, coward.transform.position));
		Assert.True(farthest > 10);
		// The fighter's movement is still off from Arena, so its temperament alone must make it
		// fire at the player. A stack below five shows that it fired.
		fighter.GetComponent<BotMovement>().temperament = BotMovement.Temperaments.VeryAgressive;
		player.transform.position = fighter.transform.position + new Vector3(4, 0, 0);
		Host.Wait(5.5f);
		Assert.True(fighter.pancakesList.Count < 5);
	}

	[Fact]
	public void EmptiedBotDiesCreditsItsHitterAndComesBack() {
		Session.Play();
		PancakeManager player = Session.Player, bot = Session.Arena()[0];
		// An emptied bot dies from a single hit, and the player is credited with one kill.
		for (int i = 0; i < 5; i++) bot.DeletePancake();
		Session.Hit(bot, player);
		Assert.True(bot.dead);
		Assert.Equal(1, player.kills);
		Assert.False(bot.GetComponent<BotMovement>().enabled);
		Assert.False(bot.pancakesRef.parent.Find("Mesh").GetComponent<Renderer>().enabled);
		Host.Wait(15);
		Assert.False(bot.dead);
		Assert.Equal(5, bot.pancakesList.Count);
		Assert.Equal(7.25f, bot.GetComponent<BotMovement>().speed, 3);
		Assert.True(bot.pancakesRef.parent.Find("Mesh").GetComponent<Renderer>().enabled);
	}

	[Fact]
	public void HudCountsAndScoreboardRanksWithTheCrownOnTheLeaderOnly() {
		Session.Play();
		Session.Arena();
		PancakeManager player = Session.Player;
		for (int i = 0; i < 3; i++) player.AddPancake();
		string screen = Host.Do("wait 2");
		Assert.Contains("Pancakes: 8", screen);
		Assert.Contains("Kills: x0", screen);
		Assert.Contains("icons 8", screen);
		Assert.Equal("#1 - 8", Row(1, "Score"));
		Assert.Equal("Player", Row(1, "Name"));
		// While the player leads there is no fourth row. Once seven deletes leave it one pancake,
		// it ranks between 4 and 9 and fills row 4.
		Assert.Null(GameObject.Find("Row4"));
		Assert.Equal(new[] { player }, GameObject.FindGameObjectsWithTag("Player").Select(p => p.GetComponent<PancakeManager>()).Where(p => p.IsCrowned()));
		for (int i = 0; i < 7; i++) player.DeletePancake();
		Host.Wait(2);
		Assert.Matches("^#[4-9] - 1$", Row(4, "Score"));
		Assert.Equal("Player", Row(4, "Name"));
		PancakeManager crowned = GameObject.FindGameObjectsWithTag("Player").Select(p => p.GetComponent<PancakeManager>()).Single(p => p.IsCrowned());
		Assert.Equal(crowned.id, Row(1, "Name"));
	}

	[Fact]
	public void DeathCountsDownToTheMenuWhenNoVideoIsReady() {
		Session.Play();
		PancakeManager player = Session.Player;
		GameController game = Session.Controller;
		// highScore is 5 although the stack was empty at death, so the largest stack held is what
		// counts.
		for (int i = 0; i < 5; i++) player.DeletePancake();
		Session.Hit(player, Session.Arena()[0]);
		Assert.True(player.dead);
		Assert.Equal(1, game.gamesPlayed);
		Assert.Equal(5, game.highScore);
		string screen = Host.Do("wait 1");
		Assert.Contains("Counter: 4", screen);
		Assert.Contains("PancakesCounter: with 5", screen);
		Assert.Contains("Counter: 4", Host.Do("revive"));
		screen = Host.Do("wait 5");
		Assert.Contains("Stats: Best stack 5, most kills 0", screen);
		// The same controller, and only one GAME object, remain after the menu loads, so the
		// controller outlives the switch without a copy.
		Assert.Same(game, Session.Controller);
		Assert.Single(GameObject.FindGameObjectsWithTag("GAME"));
		Assert.Contains("\"gamesPlayed\":1", Session.SaveFile);
	}

	[Theory]
	[InlineData(ShowResult.Finished)]
	[InlineData(ShowResult.Skipped)]
	public void OnlyAFinishedVideoRevivesAndOnlyOnce(ShowResult result) {
		Session.Play();
		PancakeManager player = Session.Player, bot = Session.Arena()[0];
		for (int i = 0; i < 5; i++) player.DeletePancake();
		Session.Hit(player, bot);
		Host.Wait(1);
		Advertisement.MakeVideoReadyForTest(result);
		Host.Do("revive");
		// A finished video revives the player with five pancakes, and the next death reaches the
		// menu within 1.1 s. A skipped video reaches the menu at once.
		if (result == ShowResult.Finished) {
			Assert.False(player.dead);
			Assert.Equal(5, player.pancakesList.Count);
			Assert.Equal(1, Session.Controller.reviveTime);
			Assert.Null(GameObject.Find("RevivePanel"));
			for (int i = 0; i < 5; i++) player.DeletePancake();
			Session.Hit(player, bot);
			Host.Wait(1.1f);
		}
		Assert.NotNull(GameObject.Find("Selector"));
	}

	[Fact]
	public void TableClothIsDrawnFromTheNappesAndF10PicksAgain() {
		Session.Play();
		Material cloth = GameObject.Find("Table").GetComponent<Renderer>().material;
		Texture2D[] nappes = Resources.LoadAll<Texture2D>("Nappes");
		Assert.Contains(cloth.mainTexture, nappes);
		var seen = new HashSet<Texture2D>();
		// Thirty F10 presses must turn up exactly three different cloths from the Nappes textures.
		for (int i = 0; i < 30; i++) {
			Host.Do("key F10");
			seen.Add(cloth.mainTexture);
		}
		Assert.Equal(3, seen.Count);
	}
}
