/*
 * Tests of the pan-selection menu, each opening it with Session.Start in a fresh save folder. They
 * cover browsing the pans, the nickname, quality, which pans Play accepts, unlocks from saved
 * stats, and the menu's language. Calling Host.Start again reloads the menu from the same folder,
 * which is how a setting is shown to survive a save.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Advertisements;
using Xunit;

public class MenuTests {
	[Fact]
	public void ArrowsBrowseThePansAndStopAtTheEnds() {
		Session.Start();
		PoeleSelector selector = Object.FindObjectOfType<PoeleSelector>();
		Transform pan0 = selector.instanciatedPoeles[0].transform, pan1 = selector.instanciatedPoeles[1].transform;
		Assert.Equal(12, selector.instanciatedPoeles.Count);
		Assert.Equal(36f, selector.instanciatedPoeles[3].transform.localPosition.x);
		Quaternion turned = pan0.rotation;
		// Left on the first pan keeps the choice at 0, and pan 0 has turned since its rotation was
		// read.
		string screen = Host.Do("left");
		Assert.NotEqual(turned, pan0.rotation);
		Assert.Equal(0, Session.Controller.poele_choice);
		Assert.Contains("PoeleDescription: Placeholder pan number 0.", screen);
		screen = Host.Do("right");
		Assert.Contains("PoeleName: Pan 1", screen);
		Assert.Contains("PoeleDescription: Revive 5 times", screen);
		// Pan 1 is drawn black with its steam off and a goal as its description, while pan 0 keeps
		// its own material.
		Assert.Same(selector.black, pan1.Find("Mesh").GetComponent<Renderer>().material);
		Assert.False(pan1.Find("Steam").gameObject.activeInHierarchy);
		Assert.NotSame(selector.black, pan0.Find("Mesh").GetComponent<Renderer>().material);
		// Browsing alone already writes the chosen pan to the save.
		Assert.Contains("\"lastPan\":1", Session.SaveFile);
		for (int i = 0; i < 12; i++) Host.Do("right");
		Assert.Equal(11, Session.Controller.poele_choice);
		Host.Wait(1);
		// Pan 3 at local x 36 gives 12 units a step, so pan 11 stands at 132 and after a second
		// the selector has slid to about -132.
		Assert.InRange(selector.transform.position.x, -133f, -131f);
	}

	[Fact]
	public void NicknameIsShownUsedInTheGameAndSaved() {
		Session.Start();
		Assert.Contains("NicknameField: Player", Host.Screen());
		Host.Do("nick Ana");
		string screen = Host.Do("play");
		Assert.Contains("NameTag: Ana", screen);
		Assert.Contains("Name: Ana", screen);
		Host.Do("quit");
		Assert.Contains("\"lastNick\":\"Ana\"", Session.SaveFile);
		Host.Start();
		Assert.Contains("NicknameField: Ana", Host.Screen());
	}

	[Fact]
	public void QualityIsAppliedSavedAndRestored() {
		Session.Start();
		Host.Do("quality 3");
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Assert.Contains("\"quality\":3", Session.SaveFile);
		Host.Start();
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Assert.Contains("Quality: 3", Host.Screen());
	}

	[Theory]
	[InlineData(0, false, true)]
	[InlineData(11, false, true)]
	[InlineData(11, true, true)]
	[InlineData(3, false, false)]
	public void PlayStartsTheGameOnlyWithAPanItMayUse(int pan, bool video, bool plays) {
		Session.Start();
		for (int i = 0; i < pan; i++) Host.Do("right");
		if (video) Advertisement.MakeVideoReadyForTest(ShowResult.Finished);
		// Pan 3 without a video stays in the menu, while pans 0 and 11 start the game.
		// unlockedVideos gains the pan only when a video was ready.
		Host.Do("play");
		Assert.Equal(plays, Object.FindObjectOfType<PlayerMovement>() != null);
		if (plays) Assert.NotNull(Session.Player.transform.Find($"Pan {pan}(Clone)"));
		Assert.Equal(video, Session.Controller.unlockedVideos.Contains(pan));
	}

	[Fact]
	public void AchievementsUnlockTheirPansAcrossASave() {
		Session.Start();
		GameController game = Session.Controller;
		game.reviveTime = 10;
		game.gamesPlayed = 5;
		game.highKills = 8;
		game.highScore = 64;
		game.unlockedVideos.Add(11);
		Host.Do("quit");
		Host.Start();
		// These unlocks come back from the saved stats after a quit and restart, with pan 11
		// coming from unlockedVideos.
		Assert.Equal(new[] { 0, 1, 2, 3, 5, 7, 8, 11 }, Object.FindObjectOfType<PoeleSelector>().unlockedPoeles.OrderBy(i => i));
		Assert.Contains("Stats: Best stack 64, most kills 8", Host.Screen());
	}

	[Theory]
	[InlineData(SystemLanguage.French, "Jouer", "Poêle 0")]
	[InlineData(SystemLanguage.German, "Play", "Pan 0")]
	[InlineData(SystemLanguage.English, "Play", "Pan 0")]
	public void TextsFollowTheSystemLanguage(SystemLanguage language, string play, string pan) {
		Session.Start(language);
		string screen = Host.Screen();
		// German has no translation of its own and shows the English texts.
		Assert.Contains("PlayButton: " + play, screen);
		Assert.Contains("PoeleName: " + pan, screen);
	}
}
