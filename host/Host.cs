// The host: the engine's part of the game that the stand-in in stubs/ leaves out, and no more.
// It registers the Resources (blank placeholders), builds the MainMenu and Main scenes in code,
// loads MainMenu, then plays the commands read from standard input, one a line, and prints what
// the screen shows after each.
using System;
using System.Globalization;
using System.Linq;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using UnityStandardAssets.CrossPlatformInput;
using Object = UnityEngine.Object;

/// <summary>
/// Runs the game from text: Start builds the world, Do turns each command into calls on scene
/// objects or input, Wait advances game time frame by frame, and Screen prints the result. All
/// state lives in Engine and the scene objects, and running Start again wipes it through
/// Engine.Reset.
/// </summary>
public static class Host {
	/// <summary>The length of one frame, in seconds of game time.</summary>
	public const float Frame = 0.05f;

	// What GameController.VerifyAchivements asks for each pan, in English and in French.
	static readonly string[] achievements = { "", "Revive 5 times", "Revive 10 times", "Play 5 games", "Play 10 games", "Make 8 kills",
		"Make 16 kills", "Stack 32 pancakes", "Stack 64 pancakes", "Stack 128 pancakes", "Revive 20 times",
		"Stack 256 pancakes and make 32 kills, or watch a video" };
	/// <summary>
	/// Same order as achievements, one entry for each pan index from 0 to 11, because Pan reads
	/// both arrays with the same index. Pan 0 has no achievement text.
	/// </summary>
	static readonly string[] succes = { "", "Revivre 5 fois", "Revivre 10 fois", "Jouer 5 parties", "Jouer 10 parties", "Faire 8 victimes",
		"Faire 16 victimes", "Empiler 32 crêpes", "Empiler 64 crêpes", "Empiler 128 crêpes", "Revivre 20 fois",
		"Empiler 256 crêpes et faire 32 victimes, ou regarder une vidéo" };

	public static void Main() {
		// The first screen is printed before any command is read.
		Start();
		Console.WriteLine(Screen());
		string line;
		// End of input stops the loop without calling Engine.Quit. Only a quit line sends
		// OnApplicationQuit, and it is answered with bye before Main returns.
		while ((line = Console.ReadLine()) != null) {
			Console.WriteLine(Do(line));
			if (line.Trim() == "quit") return;
		}
	}

	/// <summary>What the engine does when the game starts: the assets, the scenes, then MainMenu.</summary>
	public static void Start() {
		// Reset comes first, so no registry or input state from an earlier run leaks into this
		// one.
		Engine.Reset();
		// Twelve pans, as many as the text arrays hold. Each is a GameObject, so Resource also
		// makes it a prefab that gets no messages and survives scene loads.
		for (int i = 0; i < 12; i++) Engine.Resource("Poeles", Pan(i));
		foreach (string cloth in new[] { "Checked", "Plain", "Flowers" }) Engine.Resource("Nappes", new Texture2D { name = cloth });
		Engine.Resource("Crowns", Shape("crown01"));
		Engine.Scene("MainMenu", Menu);
		Engine.Scene("Main", Game);
		// LoadScene only records the name. The MainMenu builder runs at the end of the frame that
		// Wait plays next.
		SceneManager.LoadScene("MainMenu");
		// Wait(Frame) plays one frame, and the load at its end adds two seconds. That makes 41
		// frames in all, so MainMenu's behaviours have started and run before the first screen.
		Wait(Frame);
	}

	/// <summary>Plays frames for that much game time; a scene that loads meanwhile is given two seconds to set itself up.</summary>
	public static void Wait(float seconds) {
		// Counting from half a frame makes the number of frames seconds / Frame rounded, and float
		// drift cannot add or drop one. For example, wait 1 plays 20 frames, wait 0.03 plays one
		// and wait 0.02 plays none.
		for (float t = Frame / 2; t < seconds; t += Frame) {
			int loads = Engine.loads;
			Engine.Step(Frame);
			// A load in this frame raises Engine.loads. Extending the deadline by 40 frames lets
			// the new scene start and run, however late in the wait the load came.
			if (Engine.loads > loads) seconds += 2;
		}
	}

	/// <summary>Does what one command line says, then prints the screen; a wrong command says so.</summary>
	public static string Do(string line) {
		// RemoveEmptyEntries makes extra spaces harmless, and rest rejoins the arguments with
		// single spaces. An empty line has no first word and falls to default.
		string[] word = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		string rest = string.Join(" ", word.Skip(1));
		try {
			switch (word.FirstOrDefault()) {
				// Each case looks up its object by name at the time of the command, because scene
				// loads replace the objects. A missing object or argument throws, and the catch
				// answers instead of a screen.
				case "left": GameObject.Find("Selector").GetComponent<PoeleSelector>().ChangePoele(0); break;
				case "right": GameObject.Find("Selector").GetComponent<PoeleSelector>().ChangePoele(1); break;
				case "nick":
					// Both the visible field and the controller get the name.
					GameObject.Find("NicknameField").GetComponent<InputField>().text = rest;
					GameObject.Find("Canvas").GetComponent<GameControllerCom>().SetNickname(rest);
					break;
				case "quality":
					// Parsed with the invariant culture; text that is no integer throws and is
					// caught below. The dropdown's value is set before Refresh is called.
					int level = int.Parse(word[1], CultureInfo.InvariantCulture);
					Settings settings = GameObject.Find("Canvas").GetComponent<GameControllerCom>().sets;
					settings.qualityList.value = level;
					settings.Refresh();
					break;
				case "play": GameObject.Find("Canvas").GetComponent<GameControllerCom>().Play(); break;
				case "revive": Object.FindObjectOfType<ReviveAdd>().ShowRewardedAd(); break;
				case "move":
					float x = Number(word[1]), y = Number(word[2]);
					CrossPlatformInputManager.SetAxis("Horizontal", x);
					CrossPlatformInputManager.SetAxis("Vertical", y);
					break;
				case "drag":
					StickZoneController zone = Object.FindObjectOfType<StickZoneController>();
					// A drag is one begin at the first point and one drag to the second; no end of
					// drag is sent.
					var from = new PointerEventData { position = new Vector2(Number(word[1]), Number(word[2])) };
					var to = new PointerEventData { position = new Vector2(Number(word[3]), Number(word[4])) };
					zone.OnBeginDrag(from);
					zone.OnDrag(to);
					break;
				// The name must match a KeyCode exactly, as Space or F10, or First throws. The key
				// counts as down only in the frame that follows, because the end of that frame
				// clears keysDown.
				case "key": Engine.keysDown.Add(Enum.GetValues<KeyCode>().First(k => k.ToString() == rest)); break;
				// Like keys, the button is cleared at the end of the next frame. The axes set by
				// move are not cleared there.
				case "fire": CrossPlatformInputManager.SetButtonDown("Fire"); break;
				// wait and look skip the extra frame below, so look changes nothing.
				case "wait": Wait(Number(word[1])); return Screen();
				case "look": return Screen();
				// OnApplicationQuit goes to the active objects, and no frame follows.
				case "quit": Engine.Quit(); return "bye";
				default: return "unknown command: " + line;
			}
		} catch (Exception) {
			return "can't do that here: " + line;
		}
		// One frame after each action lets Update and LateUpdate see the change and uses up
		// one-frame inputs.
		Wait(Frame);
		return Screen();
	}

	/// <summary>
	/// Invariant culture, so 0.5 reads the same on a machine that writes 0,5.
	/// </summary>
	static float Number(string text) => float.Parse(text, CultureInfo.InvariantCulture);

	/// <summary>The active texts, then the player's position and stack.</summary>
	public static string Screen() {
		var screen = new StringBuilder();
		// Walks the scene in creation order and skips objects that are inactive in the hierarchy,
		// such as the hidden RevivePanel. Prefabs are not in Engine.objects, so they never print.
		foreach (GameObject g in Engine.objects.Where(g => g.activeInHierarchy)) {
			// A Text wins over an InputField, which wins over a Dropdown; a Dropdown prints its
			// value, as Quality: 0.
			string text = g.GetComponent<Text>()?.text ?? g.GetComponent<InputField>()?.text ?? g.GetComponent<Dropdown>()?.value.ToString();
			// A TextMesh, as on a name tag, replaces that text only while its Renderer is enabled.
			if (g.GetComponent<TextMesh>() && g.GetComponent<Renderer>().enabled) text = g.GetComponent<TextMesh>().text;
			if (!string.IsNullOrEmpty(text)) screen.AppendLine(g.name + ": " + text);
		}
		PlayerMovement player = Object.FindObjectOfType<PlayerMovement>();
		// These lines appear only where a PlayerMovement exists, which is the Main scene.
		if (player) {
			PancakeManager pancakes = player.GetComponent<PancakeManager>();
			// Searches every Player-tagged object, bots included, and names the first one that is
			// crowned.
			PancakeManager crowned = GameObject.FindGameObjectsWithTag("Player").Select(p => p.GetComponent<PancakeManager>()).FirstOrDefault(p => p.IsCrowned());
			// Positions print with one decimal, as (1.0, 0.0, -2.5).
			screen.AppendLine($"player at {player.transform.position}, stack {pancakes.pancakesList.Count}, icons {GameObject.Find("PancakeIcons").transform.childCount}, crown on {(crowned ? crowned.id : "nobody")}");
			screen.AppendLine($"players {GameObject.FindGameObjectsWithTag("Player").Length}, pancakes on the table {GameObject.FindGameObjectsWithTag("FreePancake").Length}, "
				+ $"shots at {string.Join(" ", GameObject.FindGameObjectsWithTag("ProjoPancake").Select(p => p.transform.position))}");
		}
		return screen.ToString();
	}

	static GameObject Child(GameObject parent, string name) {
		var child = new GameObject(name);
		child.transform.parent = parent.transform;
		return child;
	}

	static Text Label(GameObject parent, string name, string text = "") {
		Text label = Child(parent, name).AddComponent<Text>();
		label.text = text;
		return label;
	}

	static GameObject Shape(string name) {
		var shape = new GameObject(name);
		shape.AddComponent<Renderer>();
		return shape;
	}

	/// <summary>
	/// Index must lie in 0 to 11, the range of both text arrays. Only pan 11 is marked as rewarded
	/// by a video, which matches its achievement text.
	/// </summary>
	static GameObject Pan(int index) {
		var pan = new GameObject("Pan " + index);
		PoeleInfos infos = pan.AddComponent<PoeleInfos>();
		infos.poeleName = "Pan " + index;
		infos.poeleDesc = "Placeholder pan number " + index + ".";
		infos.poeleAchievementDesc = achievements[index];
		infos.isVideoRewarded = index == 11;
		infos.translations.Add(new PoeleTranslation { lang = SystemLanguage.French, poeleName = "Poêle " + index,
			poeleDesc = "Poêle provisoire numéro " + index + ".", poeleAchievementDesc = succes[index] });
		Child(pan, "Mesh").AddComponent<Renderer>();
		Child(pan, "Steam").AddComponent<ParticleSystem>();
		Child(pan, "PancakePoint").transform.localPosition = new Vector3(0, 0.5f, 0);
		return pan;
	}

	static void Menu() {
		// Made first, so in each frame GameController gets Start and Update before the canvas and
		// selector behaviours.
		new GameObject("GAME") { tag = "GAME" }.AddComponent<GameController>();
		var canvas = new GameObject("Canvas");
		GameObject quality = Child(canvas, "Quality");
		// One object carries both Settings and the Dropdown it is given. The quality command sets
		// that dropdown.
		Settings settings = quality.AddComponent<Settings>();
		settings.qualityList = quality.AddComponent<Dropdown>();
		// Do finds this controller under the name Canvas.
		canvas.AddComponent<GameControllerCom>().sets = settings;
		GameObject field = Child(canvas, "NicknameField");
		field.AddComponent<InputField>();
		field.AddComponent<NicknameInputField>();
		Label(canvas, "PlayButton", "Play").gameObject.AddComponent<LocalizedText>().translations.Add(new TextTranslation { lang = SystemLanguage.French, text = "Jouer" });
		PoeleSelector selector = new GameObject("Selector").AddComponent<PoeleSelector>();
		selector.poeleName = Label(canvas, "PoeleName");
		selector.poeleDescription = Label(canvas, "PoeleDescription");
		selector.stats = Label(canvas, "Stats", "Best stack #score#, most kills #kills#");
		selector.black = new Material { name = "Black", color = new Color(0, 0, 0) };
		// Only pan 0 starts unlocked.
		selector.unlockedPoeles.Add(0);
	}

	/// <summary>
	/// Used for both the player and the bot template: a Player-tagged body with a collider of
	/// radius 1, a PancakeManager holding the three prefabs, and a name tag 4 units above.
	/// </summary>
	static GameObject Character(string name, GameObject pancake, GameObject free, GameObject shot) {
		var character = new GameObject(name) { tag = "Player" };
		character.AddComponent<Collider>().radius = 1;
		PancakeManager manager = character.AddComponent<PancakeManager>();
		manager.pancake = pancake;
		manager.freePancake = free;
		manager.pancakeProj = shot;
		Child(character, "PancakePoint");
		GameObject nameTag = Child(character, "NameTag");
		nameTag.transform.localPosition = new Vector3(0, 4, 0);
		nameTag.AddComponent<TextMesh>();
		nameTag.AddComponent<Renderer>();
		nameTag.AddComponent<LookAtCamera>();
		return character;
	}

	static void Game() {
		// Prefab takes each template out of the scene as soon as it is built. Clones keep
		// referring to these templates, because Engine.Clone remaps only references inside the
		// copied hierarchy.
		GameObject pancake = Engine.Prefab(Shape("Pancake"));
		GameObject free = Shape("FreePancake");
		free.tag = "FreePancake";
		free.AddComponent<FreePancake>();
		free.AddComponent<Rigidbody>();
		free.AddComponent<Collider>();
		Engine.Prefab(free);
		var shot = new GameObject("ProjoPancake") { tag = "ProjoPancake" };
		shot.AddComponent<PancakeProjectile>().pancake = free;
		shot.AddComponent<Rigidbody>();
		shot.AddComponent<Collider>();
		Child(shot, "Mesh").AddComponent<Renderer>();
		Engine.Prefab(shot);

		var hud = new GameObject("HUD");
		PlayerStatUI ui = hud.AddComponent<PlayerStatUI>();
		ui.score_t = Label(hud, "Pancakes");
		ui.kills_t = Label(hud, "Kills");
		ui.pancakesListUI = Child(hud, "PancakeIcons");
		ui.pancakeUI = Engine.Prefab(new GameObject("PancakeIcon"));
		ui.scoreboardHandler = Child(hud, "Scoreboard");
		for (int i = 1; i <= 4; i++) {
			GameObject row = Child(ui.scoreboardHandler, "Row" + i);
			Label(row, "Score");
			Label(row, "Name");
		}
		GameObject panel = Child(hud, "RevivePanel");
		ui.ra = panel.AddComponent<ReviveAdd>();
		ui.ra.counter = Label(panel, "Counter");
		ui.ra.pancakesCounter = Label(panel, "PancakesCounter");
		ui.ra.ui = ui;
		// Inactive until shown, so ReviveAdd gets no Start or Update and its labels stay off the
		// screen.
		panel.SetActive(false);

		GameObject player = Character("Player", pancake, free, shot);
		player.AddComponent<PlayerMovement>();
		player.GetComponent<PancakeManager>().ui = ui;

		// Tagged MainCamera so Camera.main finds it. LookRotation(0, -1, 1) gives yaw 0 and pitch
		// 45, so the camera looks along +z, tilted 45 degrees down.
		var camera = new GameObject("Main Camera") { tag = "MainCamera" };
		camera.AddComponent<Camera>();
		camera.AddComponent<SmoothFollow>().target = player.transform;
		camera.transform.rotation = Quaternion.LookRotation(new Vector3(0, -1, 1));

		var table = new GameObject("Table");
		table.AddComponent<Renderer>();
		table.AddComponent<RandomNappe>();

		GameObject bot = Character("Bot", pancake, free, shot);
		bot.AddComponent<BotMovement>();
		GameObject captor = Child(bot, "Captor");
		Collider zone = captor.AddComponent<Collider>();
		// Engine sends OnTriggerEnter when another collider's centre comes within 10 plus its
		// radius, which is 11 for a character. The bot's own body is skipped because the captor
		// sits under it.
		zone.radius = 10;
		zone.isTrigger = true;
		captor.AddComponent<BotCaptor>();
		// The bot becomes BotSpawner's template, out of the scene like the other prefabs.
		Engine.Prefab(bot);

		// Turned so that their forward has both an x and a z part, as the spawners' areas need.
		Quaternion diagonal = Quaternion.LookRotation(new Vector3(1, 0, 1));
		// The diagonal is a yaw of 45 degrees with no pitch, so forward is about (0.71, 0, 0.71).
		BotSpawner bots = new GameObject("BotSpawner").AddComponent<BotSpawner>();
		bots.transform.rotation = diagonal;
		bots.bot = bot;
		bots.amount = 8;
		bots.nicknames.AddRange(new[] { "Crepe", "Blini", "Galette", "Waffle" });
		PancakeSpawner spawner = new GameObject("PancakeSpawner").AddComponent<PancakeSpawner>();
		spawner.transform.rotation = diagonal;
		spawner.pancake = free;
		spawner.amount = 30;

		var stickZone = new GameObject("StickZone");
		// The joystick sits on the same object as the controller that the drag command finds.
		stickZone.AddComponent<StickZoneController>().joy = stickZone.AddComponent<Joystick>();
	}
}
