// The host's part, as Unity would play the game on a phone: builds the scenes "start" and "test" in
// code from src/'s components (blank art, no scene files), runs the frames, fires the ninja's clip
// events, and turns typed commands into touches, button presses and the keyboard's text.
using System;
using System.Linq;
using System.Text;
using UnityEngine;

/// <summary>
/// Static state that the scene builders set and that Command, Run and Show read: ninja and gameOver
/// belong to the test scene, and buttons is swapped for the list of whichever scene was built last.
/// </summary>
public static class Game {
	public static GameObject ninja;
	public static GameObject gameOver;
	public static bool tutorial;
	/// <summary>
	/// Counts scene builds, so Run can tell whether a frame ended by building a scene.
	/// </summary>
	static int loads;
	/// <summary>
	/// The Animator "status" that Frame last saw, so each clip event fires once per change;
	/// BuildTest resets it to 0.
	/// </summary>
	static int status;
	/// <summary>
	/// Each entry is a button name, the object whose activeInHierarchy decides whether the button
	/// is on screen, and the object that receives the message.
	/// </summary>
	static (string name, GameObject holder, GameObject target)[] buttons = { };

	public static void Main() {
		Begin();
		Console.WriteLine(Show());
		// Stops at the end of input or at "quit"; every other line is answered with the text that
		// Command returns.
		for (string line; (line = Console.ReadLine()) != null && line.Trim() != "quit";) Console.WriteLine(Command(line));
	}

	public static void Begin() {
		Engine.scenes["start"] = BuildStart;
		Engine.scenes["test"] = BuildTest;
		// LoadLevel only records the scene. The start scene is built at the end of Run's first
		// frame, and the second frame answers because "start" is loaded.
		Application.LoadLevel("start");
		Run();
	}

	public static string Command(string line) {
		// Splitting at the first space keeps the rest whole: "type Ann Lee" gives the command
		// "type" and the text "Ann Lee".
		string[] words = line.Trim().Split(' ', 2);
		string text = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
		case "left": Finger(100); break;
		case "right": Finger(700); break;
		case "two": Finger(100, 700); break;
		// When the game-over panel is hidden, the guard fails and "type" falls to default, where
		// it is looked up as a button name.
		case "type" when gameOver != null && gameOver.activeSelf:
			gameOver.GetComponent<Gameover>().textBox.GetComponent<tk2dTextMesh>().text = text;
			return Show();
		case "wait":
			float seconds;
			// If parsing fails, seconds stays 0 and no frame runs. "wait 1" runs about 50 frames
			// of 0.02 s at a time scale of 1.
			float.TryParse(text, out seconds);
			for (float end = Time.time + seconds; Time.time < end;) Frame();
			return Show();
		default:
			// An unknown word and a hidden button both answer with the list of shown buttons, and
			// no frame runs.
			if (!Press(words[0])) return "buttons: " + string.Join(" ", Shown());
			break;
		}
		Run();
		return Show();
	}

	// The fingers touch down for one frame and are lifted the next.
	public static void Finger(params float[] xs) {
		// The screen is 800 by 480, so y 240 is its middle height, and x 100 and 700 lie left and
		// right of the centre line at 400.
		Input.touches = xs.Select(x => new Touch { phase = TouchPhase.Began, position = new Vector2(x, 240) }).ToArray();
		Frame();
		// The touches are cleared after one frame, so scripts see each touch in its Began phase
		// only once.
		Input.touches = new Touch[0];
	}

	// A button on screen sends its message to the object that holds the script, as 2D Toolkit's do.
	public static bool Press(string button) {
		// With no match, FirstOrDefault gives the default tuple, whose null name the next line
		// checks. Several names can share one holder, as home, replay and show share over.go.
		var pressed = buttons.FirstOrDefault(b => b.name == button && b.holder.activeInHierarchy);
		if (pressed.name == null) return false;
		// Every component on the target whose type has a method with the button's name is called.
		pressed.target.SendMessage(button);
		return true;
	}

	static string[] Shown() {
		return buttons.Where(b => b.holder.activeInHierarchy).Select(b => b.name).ToArray();
	}

	// One frame, then the events of the ninja's animation clips: 2 jumps, 31 runs again, 4 shoots,
	// and 7 drops the ninja.
	public static void Frame() {
		Engine.Step();
		// A destroyed ninja compares equal to null, so after leaving the test scene this stops
		// here.
		if (ninja == null) return;
		int now = ninja.GetComponent<Animator>().GetInteger("status");
		// Status 7 moves the ninja down on every frame, even when the status has not changed: 40
		// units a second, 0.8 a frame at a time scale of 1.
		if (now == 7) ninja.transform.Translate(new Vector3(0, -40 * Time.deltaTime, 0));
		// The events below fire only on a change, however many frames the value lasts.
		if (now == status) return;
		status = now;
		if (now == 2) {
			ninja.SendMessage("setStatus", 2);
			ninja.SendMessage("CreateThunder");
		} else if (now == 31) {
			ninja.SendMessage("setStatus", 1);
		} else if (now == 4) {
			ninja.SendMessage("CreateDarts");
		}
	}

	// Runs frames until there is something to answer again, 10 s at most.
	public static void Run() {
		// moved records that at least one frame had nothing to answer. Run returns at the first
		// answering frame after that, so a state that already answers is passed over until the
		// game has moved on. 10 s is 500 frames at a time scale of 1.
		bool moved = false;
		for (float end = Time.time + 10; Time.time < end;) {
			int before = loads;
			Frame();
			// A frame that built a scene never answers, so the new scene gets another frame, in
			// which its scripts' Start runs, before it is read.
			bool answer = loads == before && Answer();
			if (answer && moved) return;
			moved |= !answer;
		}
	}

	// A scene up, the game-over panel or the message up, or the ninja at the gate ahead: stopped
	// there in the tutorial, just inside its cut zone otherwise.
	static bool Answer() {
		// The start scene answers first, so gameOver, which only BuildTest sets, is not read
		// there.
		if (Application.loadedLevelName == "start" || gameOver.activeSelf || Message() != null) return true;
		// While Move.die is set, frames run on until the game-over panel shows.
		if (ninja == null || Move.die) return false;
		Move move = ninja.GetComponent<Move>();
		float x = ninja.transform.position.x;
		// The cut zone matches the trigger overlap. The cancut box is 8 wide at gate x − 8 and the
		// ninja's box is 2 wide, so they overlap when |dx| · 2 < 10. With the gate at 30, that is
		// 17 < x < 27.
		return tutorial ? move.enabled && move.speed == 0 : x > Move.x - 13 && x < Move.x - 3;
	}

	public static tk2dTextMesh Message() {
		// This takes the first EmptyText, in the order the objects were made, that sits on an
		// object active in the hierarchy.
		EmptyText shown = Engine.objects.Select(o => o.GetComponent<EmptyText>()).FirstOrDefault(e => e != null && e.gameObject.activeInHierarchy);
		tk2dTextMesh text = shown == null ? null : shown.GetComponent<tk2dTextMesh>();
		// A text mesh with empty text counts as no message.
		return text == null || text.text == "" ? null : text;
	}

	public static string Show() {
		var screen = new StringBuilder("scene " + Application.loadedLevelName);
		if (Application.loadedLevelName == "test") {
			FollowNinja follow = Camera.main.GetComponent<FollowNinja>();
			if (ninja != null) screen.Append(", ninja x " + ninja.transform.position.x.ToString("0.0"));
			screen.Append(", score " + follow.score.GetComponent<tk2dTextMesh>().text);
			// Only a gate standing at exactly Move.x is described; the float comparison is exact.
			GameObject gate = follow.current.FirstOrDefault(g => g != null && g.activeSelf && g.transform.position.x == Move.x);
			if (gate != null) {
				GoBehaviour symbols = gate.GetComponent<GoBehaviour>();
				screen.Append(", gate at " + Move.x + ": symbols " + symbols.go1.GetComponent<tk2dSprite>().spriteId + " " + symbols.go2.GetComponent<tk2dSprite>().spriteId);
			}
			if (tutorial) screen.Append(", hints:" + (Hint(4) ? " left" : "") + (Hint(5) ? " right" : ""));
			Gameover over = gameOver.GetComponent<Gameover>();
			if (gameOver.activeSelf) {
				screen.Append("\ngame over: score " + over.score.GetComponent<tk2dTextMesh>().text);
				if (over.textInput.activeSelf) screen.Append(", name box \"" + over.textBox.GetComponent<tk2dTextMesh>().text + "\"");
			}
			// The board is a child of gameOver, so it counts as active only while the panel is
			// also active.
			if (over.highScoreBoard.activeInHierarchy) {
				HighScoreBoard board = over.highScoreBoard.GetComponent<HighScoreBoard>();
				// Five rows, as BuildTest makes; rows with an empty name are skipped.
				for (int i = 0; i < 5; i++) {
					string name = board.player[i].GetComponent<tk2dTextMesh>().text;
					if (name != "") screen.Append("\n  " + (i + 1) + ". " + name + " " + board.Splayer[i].GetComponent<tk2dTextMesh>().text);
				}
			}
			tk2dTextMesh message = Message();
			if (message != null) screen.Append("\nmessage: " + message.text);
		}
		AndroidAdMobController ads = AndroidAdMobController.instance;
		// "shown" takes precedence over "loaded", which takes precedence over "none".
		screen.Append("\nbanners: " + string.Join(" ", ads.banners.Keys) + ", interstitial: " + (ads.interstitialShown ? "shown" : ads.interstitialLoaded ? "loaded" : "none"));
		return screen.Append("\nbuttons: " + string.Join(" ", Shown())).ToString();
	}

	// The tutorial's hints are the camera's children after its four HUD parts: left, then right.
	public static bool Hint(int child) {
		// The camera's first four children are score and the three "hud" objects from BuildTest,
		// so indices 4 and 5 are the next two children parented to it.
		return Camera.main.transform.GetChild(child).gameObject.activeSelf;
	}

	/// <summary>
	/// localPosition is set after parenting, so x and y are relative to the parent.
	/// </summary>
	static GameObject Make(string name, GameObject parent = null, float x = 0, float y = 0, string tag = "Untagged") {
		var made = new GameObject(name);
		if (parent != null) made.transform.parent = parent.transform;
		made.transform.localPosition = new Vector3(x, y, 0);
		made.tag = tag;
		return made;
	}

	static GameObject With<T>(GameObject made) where T : Component, new() {
		made.AddComponent<T>();
		return made;
	}

	static GameObject Box(GameObject made, float width, float height) {
		made.AddComponent<BoxCollider2D>().size = new Vector2(width, height);
		return made;
	}

	static GameObject Text(string name, GameObject parent, string text) {
		GameObject made = Make(name, parent);
		made.AddComponent<tk2dTextMesh>().text = text;
		return made;
	}

	static GameObject Hidden(GameObject made) {
		made.SetActive(false);
		return made;
	}

	/// <summary>
	/// Both start-scene buttons are held by, and sent to, the PlayButton object.
	/// </summary>
	static void BuildStart() {
		loads++;
		GameObject main = With<AudioSource>(With<Camera>(Make("Main Camera", tag: "MainCamera")));
		Make("IntAd").AddComponent<IntAd>();
		GameObject holder = Make("PlayButton");
		PlayButton play = holder.AddComponent<PlayButton>();
		play.ninjaAnim = With<Animator>(Make("ninja"));
		play.triangle = Make("triangles");
		for (int i = 0; i < 12; i++) Make("triangle", play.triangle);
		play.tutGo = With<Animator>(Make("tutorial"));
		// The board camera copies from the main camera, using the corners (−4, 3) and (4, −3) and
		// fullSize 5.
		UIViewport viewport = With<Camera>(Make("board camera")).AddComponent<UIViewport>();
		viewport.sourceCamera = main.GetComponent<Camera>();
		viewport.topLeft = Make("top left", x: -4, y: 3).transform;
		viewport.bottomRight = Make("bottom right", x: 4, y: -3).transform;
		viewport.fullSize = 5;
		buttons = new[] { ("play", holder, holder), ("tut", holder, holder) };
	}

	static void BuildTest() {
		loads++;
		status = 0;
		// The tutorial runs whenever PlayerPrefs has no "sp" key.
		tutorial = !PlayerPrefs.HasKey("sp");
		// Everything under this hidden parent is inactive in the hierarchy. The templates
		// therefore get no frames and no triggers, while copies made by Instantiate have no parent
		// and run.
		GameObject prefabs = Hidden(Make("prefabs"));

		GameObject gate = Make("gate", prefabs);
		GoBehaviour go = gate.AddComponent<GoBehaviour>();
		go.go1 = With<tk2dSprite>(Make("symbol", gate, -2, 3));
		go.go2 = With<tk2dSprite>(Make("symbol", gate, 2, 3));
		go.sprite = With<tk2dSprite>(Make("frame", gate));
		go.electric = Hidden(Make("electric", gate));
		go.box = With<SpriteRenderer>(Make("cover", prefabs));
		// The cut zone is 8 wide at −8, so it spans x − 12 to x − 4 relative to the gate.
		Box(Make("cancut", gate, -8, 0, "cancut"), 8, 12);
		Line line = Box(Make("line", gate, 0, 0, "Go"), 1, 12).AddComponent<Line>();
		line.line00 = With<tk2dTiledSprite>(Make("line00", line.gameObject));
		line.line01 = With<tk2dTiledSprite>(Make("line01", line.gameObject));
		// A chained assignment gives both tiled sprites the same 32 by 600 size.
		line.line00.GetComponent<tk2dTiledSprite>().dimensions = line.line01.GetComponent<tk2dTiledSprite>().dimensions = new Vector2(32, 600);
		line.jump = Box(Make("Jump", gate, 1, 0, "Jump"), 1, 12);
		// The line and the gate share one electric object, and a copy of the gate relinks both
		// fields to the same copied object.
		line.electric = go.electric;
		Box(Make("Check", gate, 3, 0, "Check"), 1, 12);
		Box(Make("Box1", gate, 0, 9, "Box1"), 3, 3);
		Box(Make("Box2", gate, 0, -9, "Box2"), 3, 3);

		GameObject colliderGo = Box(Make("colliderGo", prefabs, tag: "Collider"), 1, 1);
		colliderGo.AddComponent<ColliderGo>().speed = 20;
		GameObject phitieu = Box(Make("phitieu", prefabs), 1, 1);
		Darts darts = phitieu.AddComponent<Darts>();
		darts.speed = 60;
		darts.angleRotate = 20;
		darts.darts = Make("darts", phitieu);
		darts.particle = With<ParticleSystem>(Make("particle", prefabs));
		darts.destroyLine = Box(Make("destroyLine", prefabs, tag: "DestroyLine"), 2, 2);
		GameObject message = Text("message", prefabs, "");
		// The text mesh starts empty, so Message reports nothing until some script fills it.
		message.AddComponent<EmptyText>().text = "You know every gate now";

		GameObject camera = Make("Main Camera", x: 8, tag: "MainCamera");
		camera.AddComponent<Camera>();
		FollowNinja follow = camera.AddComponent<FollowNinja>();
		follow.loadBanner = camera.AddComponent<LoadBanner>();
		follow.bgclip = camera.AddComponent<AudioSource>();
		// The score is the camera's first child; with the three "hud" objects, these are the four
		// HUD parts that Hint skips.
		follow.score = With<Animator>(Text("score", camera, "0"));
		for (int i = 0; i < 3; i++) Make("hud", camera);
		follow.go = gate;
		follow.sp = Hidden(Make("hint", prefabs));
		With<SpriteRenderer>(Make("arrow", follow.sp));
		follow.textMesh = message;
		follow.darkPrefab = Hidden(With<SpriteRenderer>(Make("dark", prefabs)));
		// The first gate is a parentless, active copy placed at x 30, 22 ahead of the camera.
		follow.current[0] = (GameObject)UnityEngine.Object.Instantiate(gate, new Vector3(30, 0, 0), Quaternion.identity);

		ninja = With<Animator>(Box(Make("Ninja", tag: "Ninja"), 2, 2));
		Move move = ninja.AddComponent<Move>();
		move.speed = 15;
		move.colliderGo = colliderGo;
		move.thunder = With<ParticleSystem>(Make("thunder", prefabs));
		move.phitieu = phitieu;
		move.smoke = With<ParticleSystem>(Make("smoke", ninja));
		move.electric = Hidden(Make("electric", ninja));
		move.ninjaSp = With<SpriteRenderer>(Make("ninjaSp", ninja));
		follow.Ninja = ninja;

		// Game.gameOver and follow.gameOver name the same hidden panel.
		gameOver = follow.gameOver = Hidden(Make("gameOver"));
		Gameover over = gameOver.AddComponent<Gameover>();
		over.score = Text("score", gameOver, "0");
		over.eye1 = Make("eye", gameOver);
		over.eye2 = Make("eye", gameOver);
		over.textInput = Hidden(Make("textInput", gameOver));
		over.textBox = Text("textBox", over.textInput, "");
		over.enter = With<Animator>(Make("enter", over.textInput));
		over.input = Make("input", over.textInput);
		over.cursor = Hidden(Make("cursor", over.textInput));
		over.highScoreBoard = Hidden(Make("highScoreBoard", gameOver));
		HighScoreBoard board = over.highScoreBoard.AddComponent<HighScoreBoard>();
		for (int i = 0; i < 5; i++) {
			board.player[i] = Text("name", over.highScoreBoard, "");
			board.Splayer[i] = Text("score", over.highScoreBoard, "");
		}
		over.bthighscore = Make("bthighscore", gameOver);
		over.go = Make("go", gameOver);
		over.highscorebtn = Make("highscorebtn", gameOver);
		// Each button is visible while its holder is active in the hierarchy, and every press goes
		// to gameOver's components.
		buttons = new[] { ("inputText", over.textInput, gameOver), ("disPlayBoard", over.highscorebtn, gameOver),
			("back", over.highScoreBoard, gameOver), ("home", over.go, gameOver), ("replay", over.go, gameOver), ("show", over.go, gameOver) };
	}
}
