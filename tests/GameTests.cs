/*
 * Plays the game through the Game helper's commands, presses, touches and frames, then checks
 * scene objects, the PlayerPrefs keys and the ad controller. Static state such as Move.x,
 * Move.die, FollowNinja.status and Game.gameOver is shared by every test, which is why the tests
 * run one at a time. PlayTo and GameOver build on Answer, which turns the current gate's status
 * into the command that passes it. Board seeds the five high-score slots before a game ends.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// The jobs of ../shared/JOBS.md and the rules they rest on, played through the example's scenes with
// its touches, buttons and typed names. Each test starts on the start screen with PlayerPrefs of its own.
public class GameTests {
	/// <summary>
	/// Read on every use, since the constructor puts a new controller in place for each test.
	/// </summary>
	static AndroidAdMobController Ads { get { return AndroidAdMobController.instance; } }

	/// <summary>
	/// Loads an empty scene and steps once to leave whatever scene the previous test ended in,
	/// before Game.Begin builds the start screen.
	/// </summary>
	public GameTests() {
		Engine.scenes["blank"] = delegate { };
		Application.LoadLevel("blank");
		Engine.Step();
		// Each test works in a new empty temporary directory, so files written by relative path
		// don't carry over between tests.
		Directory.SetCurrentDirectory(Directory.CreateTempSubdirectory().FullName);
		// The run raises the time scale with the score, and sPed is static, so both are set back
		// here.
		Time.timeScale = 1;
		FollowNinja.sPed = false;
		AndroidAdMobController.instance = new AndroidAdMobController();
		Game.Begin();
	}

	/// <summary>
	/// Inactive objects are skipped, so hidden UI is never matched. Returns null when no active
	/// object has a T.
	/// </summary>
	static T Find<T>() where T : Component {
		return Engine.objects.Where(o => o.activeInHierarchy).Select(o => o.GetComponent<T>()).FirstOrDefault(c => c != null);
	}

	/// <summary>
	/// Matches direct children only, by exact name. Returns null once the child has been destroyed.
	/// </summary>
	static GameObject Child(GameObject parent, string name) {
		return Engine.objects.FirstOrDefault(o => o.transform.parent == parent.transform && o.name == name);
	}

	/// <summary>
	/// The gate the ninja is waiting at is the one whose x equals Move.x. Null entries are skipped
	/// because passed gates get removed. First throws if no gate is there.
	/// </summary>
	static GameObject Gate() {
		return Camera.main.GetComponent<FollowNinja>().current.First(g => g != null && g.transform.position.x == Move.x);
	}

	/// <summary>
	/// Status 1 is answered with "right", 2 with "two" and 3 with "left". These are the same moves
	/// the touch tests make with a tap at 700, taps at 100 and 700, and a tap at 300.
	/// </summary>
	static string Answer() {
		return new[] { "", "right", "two", "left" }[FollowNinja.status];
	}

	// A normal game, answered right up to the first gate of that status (0: the first gate).
	static void PlayTo(int status) {
		// The "sp" key makes play start the normal game. Without it, play starts the tutorial,
		// which clears the key.
		PlayerPrefs.SetInt("sp", 1);
		Game.Command("play");
		// With status 0 no gate is answered and the game stays at its first gate. Otherwise at
		// most 40 gates are passed, and the assert fails if the wanted status never turned up.
		for (int i = 0; i < 40 && status != 0 && FollowNinja.status != status; i++) Game.Command(Answer());
		Assert.True(status == 0 || FollowNinja.status == status);
	}

	/// <summary>
	/// When a game over screen is already up, back and then replay start the next game. After score
	/// gates are answered, Run lets the ninja die at the next one. For example, GameOver(2) ends
	/// with a score of 2.
	/// </summary>
	static void GameOver(int score) {
		PlayerPrefs.SetInt("sp", 1);
		if (Game.gameOver != null) Game.Command("back");
		Game.Command(Game.gameOver == null ? "play" : "replay");
		for (int i = 0; i < score; i++) Game.Command(Answer());
		Game.Run();
		Assert.True(Game.gameOver.activeSelf);
	}

	/// <summary>
	/// Fills slots 0 to rows.Length-1 of the user/highscore keys. Later slots keep what they had.
	/// </summary>
	static void Board(params (string name, int score)[] rows) {
		for (int i = 0; i < rows.Length; i++) {
			PlayerPrefs.SetString("user" + i, rows[i].name);
			PlayerPrefs.SetInt("highscore" + i, rows[i].score);
		}
	}

	static string Text(GameObject o) {
		return o.GetComponent<tk2dTextMesh>().text;
	}

	[Fact]
	public void StartScreenPutsUpOneBanner() {
		Assert.NotNull(Ads.bannerUnitId);
		Assert.NotNull(Ads.interstitialUnitId);
		Assert.Equal(PlayerPrefs.GetInt("bannerid"), Ads.banners.Keys.Single());
	}

	[Fact]
	public void PlayJumpsShrinksTheTrianglesAndLoadsTheGame() {
		PlayButton button = Find<PlayButton>();
		int banner = PlayerPrefs.GetInt("bannerid");
		Game.Press("play");
		Game.Command("wait 0.5");
		Assert.Equal("animJump", button.ninjaAnim.GetComponent<Animator>().stateName);
		// Halfway through the jump, child 11 of the triangles is at about half its height.
		Assert.InRange(button.triangle.transform.GetChild(11).localScale.y, 0.4f, 0.6f);
		Assert.False(Camera.main.GetComponent<AudioSource>().enabled);
		Assert.Contains(banner, Ads.banners.Keys);
		Game.Command("wait 0.6");
		// After 1.1 seconds the game level is loaded and the start screen's banner has been
		// removed.
		Assert.Equal("test", Application.loadedLevelName);
		Assert.DoesNotContain(banner, Ads.banners.Keys);
	}

	[Fact]
	public void TutClearsTheFlagAndStartsTheTutorial() {
		PlayerPrefs.SetInt("sp", 1);
		Game.Command("tut");
		Assert.False(PlayerPrefs.HasKey("sp"));
		Assert.Equal(0, Game.ninja.GetComponent<Move>().speed);
	}

	[Fact]
	public void TheRunSpawnsGatesEvery30UnitsAndRemovesThoseBehind() {
		PlayTo(0);
		Game.Command(Answer());
		Game.Command(Answer());
		Game.Command(Answer());
		float[] gates = Engine.objects.Where(o => o.activeInHierarchy && o.GetComponent<GoBehaviour>() != null).Select(o => o.transform.position.x).ToArray();
		// Gates stand 30 apart, and only three are left active once earlier ones fall behind.
		Assert.Equal(new float[] { 90, 120, 150 }, gates);
		// The time scale is 1 + score/45, so three points give 1 + 3/45.
		Assert.Equal(1 + 3f / 45, Time.timeScale);
		Assert.Contains(Math.Round(Camera.main.backgroundColor.r * 255), new double[] { 59, 255, 112 });
	}

	[Fact]
	public void RightTapTurnsTheNinjaElectricThroughAStatus1Gate() {
		PlayTo(1);
		Move move = Game.ninja.GetComponent<Move>();
		float gate = Move.x;
		Game.Finger(700);
		Game.Command("wait 0.2");
		Assert.True(move.electric.activeSelf);
		// Going electric also fades the ninja sprite to alpha 0.1.
		Assert.Equal(0.1f, move.ninjaSp.GetComponent<SpriteRenderer>().color.a);
		Game.Run();
		Assert.False(Move.die);
		// Run carries the ninja through the gate to the next one, 30 further on.
		Assert.Equal(gate + 30, Move.x);
	}

	[Fact]
	public void LeftTapDartsBreakAStatus3GateWithItsLine() {
		PlayTo(3);
		GameObject gate = Gate();
		Game.Finger(300);
		Game.Run();
		// Both boxes are destroyed, and the gate's line and jump objects are hidden.
		Assert.True(Child(gate, "Box1") == null && Child(gate, "Box2") == null);
		Assert.False(Child(gate, "line").activeSelf);
		Assert.False(Child(gate, "Jump").activeSelf);
		Assert.False(Move.die);
	}

	[Fact]
	public void TwoFingersJumpAndBreakAStatus2Line() {
		PlayTo(2);
		GameObject line = Child(Gate(), "line");
		Game.Finger(100, 700);
		Game.Command("wait 0.1");
		// Thunder shows within 0.1 s. At 0.5 s the line is still tagged Line, and it only shrinks
		// to zero height later in the run.
		Assert.Contains(Engine.objects, o => o.name == "thunder" && o.activeInHierarchy);
		Game.Command("wait 0.4");
		Assert.Equal("Line", line.tag);
		Game.Run();
		Assert.True(line.GetComponent<Line>().line00.GetComponent<tk2dTiledSprite>().dimensions.y <= 0);
		Assert.False(Move.die);
	}

	[Fact]
	public void EachGatePassedScoresAPoint() {
		PlayTo(0);
		Game.Command(Answer());
		Game.Command(Answer());
		GameObject score = Camera.main.GetComponent<FollowNinja>().score;
		Assert.Equal("2", Text(score));
		// Each point also sets the score animator's add parameter to 1.
		Assert.Equal(1, score.GetComponent<Animator>().GetInteger("add"));
		Assert.Equal(90, Move.x);
		Assert.Equal(Gate().GetComponent<GoBehaviour>().status, FollowNinja.status);
	}

	[Fact]
	public void AMissingAnswerKillsTheNinjaAndShowsTheGameOver() {
		PlayTo(0);
		GameObject electric = Gate().GetComponent<GoBehaviour>().electric;
		// With no input, up to 200 frames are stepped until the gate kills the ninja.
		for (int i = 0; i < 200 && !Move.die; i++) Game.Frame();
		Assert.False(Camera.main.GetComponent<FollowNinja>().bgclip.enabled);
		Assert.True(electric.activeSelf);
		Game.Command("wait 0.2");
		Assert.False(electric.activeSelf);
		Game.Run();
		Assert.True(Game.ninja == null);
		Assert.DoesNotContain(Engine.objects, o => o.activeInHierarchy && o.GetComponent<GoBehaviour>() != null);
		// After death the ninja is destroyed, every gate is gone and the camera's first child is
		// hidden.
		Assert.False(Camera.main.transform.GetChild(0).gameObject.activeSelf);
		Assert.True(Game.gameOver.activeSelf);
		Assert.Equal("0", Text(Game.gameOver.GetComponent<Gameover>().score));
	}

	[Fact]
	public void TheTutorialStopsAtEachGateWithItsHint() {
		Game.Command("play");
		var statuses = new List<int>();
		// Stops at the tutorial's closing message, or after 12 gates.
		while (Game.Message() == null && statuses.Count < 12) {
			int status = FollowNinja.status;
			statuses.Add(status);
			// Hint 4 hides only at status 1 gates, and hint 5 only at status 3 gates.
			Assert.Equal(status != 1, Game.Hint(4));
			Assert.Equal(status != 3, Game.Hint(5));
			Assert.True(Camera.main.transform.GetChild(6).gameObject.activeSelf);
			float x = Game.ninja.transform.position.x;
			// A tap that doesn't answer the gate leaves the ninja where it stands.
			Game.Finger(status == 1 ? 300 : 700);
			Game.Command("wait 0.5");
			Assert.Equal(x, Game.ninja.transform.position.x);
			Game.Command(Answer());
		}
		// The tutorial runs 3, 3, 3, 1, 1, 2, 2 and then one more gate. It scores nothing, keeps
		// speed 0 and sets "sp" at the end.
		Assert.Equal(new[] { 3, 3, 3, 1, 1, 2, 2 }, statuses.Take(7));
		Assert.Equal(8, statuses.Count);
		Assert.Equal("0", Text(Camera.main.GetComponent<FollowNinja>().score));
		Assert.Equal(0, Game.ninja.GetComponent<Move>().speed);
		Assert.True(PlayerPrefs.HasKey("sp"));
	}

	[Fact]
	public void AHighScoreIsNamedAndShiftsTheLowerOnesDown() {
		// A score of 2 ranks second, so cy goes in slot 1, bob, c and d move down one, and e drops
		// off.
		Board(("ann", 5), ("bob", 1), ("c", 1), ("d", 1), ("e", 1));
		GameOver(2);
		Gameover over = Game.gameOver.GetComponent<Gameover>();
		Assert.True(over.textInput.activeSelf);
		Game.Command("wait 0.1");
		Assert.True(over.enter.GetComponent<Animator>().enabled);
		Assert.NotEqual(Quaternion.identity, over.eye1.transform.rotation);
		Game.Command("type cy");
		Game.Command("inputText");
		Assert.Equal(new[] { "ann", "cy", "bob", "c", "d" }, Enumerable.Range(0, 5).Select(i => PlayerPrefs.GetString("user" + i)));
		Assert.Equal(new[] { 5, 2, 1, 1, 1 }, Enumerable.Range(0, 5).Select(i => PlayerPrefs.GetInt("highscore" + i)));
		Assert.True(over.highScoreBoard.activeSelf);
	}

	[Fact]
	public void AnEqualScoreDoesNotEnterAndAnEmptyNameIsSavedAsNoName() {
		// A score of 1 only ties slot 3's 1, so no name is asked for. Each 2 beats the 1s and goes
		// below the 2 already entered, and an empty name is stored as NoName.
		Board(("a", 3), ("b", 3), ("c", 3), ("d", 1), ("e", 1));
		GameOver(1);
		Assert.False(Game.gameOver.GetComponent<Gameover>().textInput.activeSelf);
		GameOver(2);
		Game.Command("inputText");
		GameOver(2);
		Game.Command("inputText");
		Assert.Equal(new[] { "a", "b", "c", "NoName", "NoName" }, Enumerable.Range(0, 5).Select(i => PlayerPrefs.GetString("user" + i)));
		Assert.Equal(new[] { 3, 3, 3, 2, 2 }, Enumerable.Range(0, 5).Select(i => PlayerPrefs.GetInt("highscore" + i)));
	}

	[Fact]
	public void TheBoardListsTheScoresUpToTheFirstEmptySlot() {
		// The empty name in slot 2 ends the list, so slot 3 shows blank text even though cy 2 is
		// stored there.
		Board(("ann", 4), ("bob", 3), ("", 0), ("cy", 2));
		GameOver(0);
		Gameover over = Game.gameOver.GetComponent<Gameover>();
		Game.Command("disPlayBoard");
		HighScoreBoard board = over.highScoreBoard.GetComponent<HighScoreBoard>();
		Assert.Equal(new[] { "ann 4", "bob 3", " " }, new[] { 0, 1, 3 }.Select(i => Text(board.player[i]) + " " + Text(board.Splayer[i])));
		Assert.False(over.highscorebtn.activeSelf);
		Game.Command("back");
		Assert.False(over.highScoreBoard.activeSelf);
		Assert.True(over.go.activeSelf && over.highscorebtn.activeSelf);
	}

	[Fact]
	public void TheGameOverShowsTheInterstitialAndLeavesForTheStartOrANewGame() {
		GameOver(0);
		// The game over screen keeps its own banner, and the interstitial has loaded by then.
		int banner = PlayerPrefs.GetInt("bannerid");
		Assert.Contains(banner, Ads.banners.Keys);
		Assert.True(Ads.interstitialLoaded);
		Game.Command("show");
		Assert.True(Ads.interstitialShown);
		GameOver(0);
		// Leaving by back and replay removes that banner, and leaving by home removes the next
		// one.
		Assert.DoesNotContain(banner, Ads.banners.Keys);
		banner = PlayerPrefs.GetInt("bannerid");
		Game.Command("home");
		Assert.Equal("start", Application.loadedLevelName);
		Assert.DoesNotContain(banner, Ads.banners.Keys);
	}

	[Fact]
	public void TheTutorialsMessageBlinks() {
		Game.Command("play");
		for (int i = 0; i < 12 && Game.Message() == null; i++) Game.Command(Answer());
		tk2dTextMesh message = Game.Message();
		var texts = new HashSet<string>();
		var alphas = new List<float>();
		for (int i = 0; i < 60; i++) {
			Game.Frame();
			texts.Add(message.text);
			// Alphas are taken only after 20 frames, once the blink has settled into its range.
			if (i >= 20) alphas.Add(message.color.a);
		}
		// The message flips between having a trailing underscore and not having one.
		Assert.Equal(new[] { "You know every gate now", "You know every gate now_" }, texts.OrderBy(t => t));
		Assert.InRange(alphas.Min(), 0.05f, 0.1f);
		Assert.InRange(alphas.Max(), 0.9f, 0.95f);
	}

	[Fact]
	public void TheBoardCameraSpansItsAnchors() {
		// The board camera's viewport starts at 0.26, 0.2 and is 0.48 by 0.6, with orthographic
		// size 3.
		Camera board = Find<UIViewport>().GetComponent<Camera>();
		Assert.Equal(0.26f, board.rect.x, 4);
		Assert.Equal(0.2f, board.rect.y, 4);
		Assert.Equal(0.48f, board.rect.width, 4);
		Assert.Equal(0.6f, board.rect.height, 4);
		Assert.Equal(3f, board.orthographicSize, 4);
	}

	[Fact]
	public void EachStatusGetsASymbolPairThatFitsIt() {
		PlayTo(0);
		GameObject prefab = Camera.main.GetComponent<FollowNinja>().go;
		// 300 extra gates are placed far ahead at x 1000 so that every status turns up. One frame
		// lets them choose their sprites.
		var gates = Enumerable.Range(0, 300).Select(i => (GameObject)UnityEngine.Object.Instantiate(prefab, new Vector3(1000, 0, 0), Quaternion.identity)).ToList();
		Game.Frame();
		foreach (GoBehaviour gate in gates.Select(g => g.GetComponent<GoBehaviour>())) {
			int a = gate.go1.GetComponent<tk2dSprite>().spriteId;
			int b = gate.go2.GetComponent<tk2dSprite>().spriteId;
			bool sameHalf = a / 5 == b / 5;
			// Ids count as the same half when a/5 equals b/5. For example, 2 and 4 are in the same
			// half, while 2 and 7 are 5 apart. Status 1 needs equal ids, status 2 needs different
			// ids that are in the same half or 5 apart, and status 3 needs neither.
			bool fits = gate.status == 1 ? a == b : gate.status == 2 ? a != b && (sameHalf || Math.Abs(a - b) == 5) : !sameHalf && Math.Abs(a - b) != 5;
			Assert.True(fits, gate.status + ": " + a + " " + b);
		}
		Assert.Equal(new[] { 1, 2, 3 }, gates.Select(g => g.GetComponent<GoBehaviour>().status).Distinct().OrderBy(s => s));
	}

	[Fact]
	public void DartsTurnBackFromAGateThatIsNotStatus3() {
		PlayTo(1);
		GameObject gate = Gate();
		// The dart is waited for for up to 40 frames and then tracked for up to 40 more. Its last
		// x falling below its greatest x shows it came back.
		Game.Finger(100);
		Darts dart = null;
		for (int i = 0; i < 40 && dart == null; i++) {
			Game.Frame();
			dart = Find<Darts>();
		}
		var xs = new List<float>();
		for (int i = 0; i < 40 && dart != null; i++) {
			xs.Add(dart.transform.position.x);
			Game.Frame();
		}
		Assert.True(xs.Last() < xs.Max());
		Game.Command("wait 0.5");
		Assert.Null(Find<Darts>());
		Assert.NotNull(Child(gate, "Box1"));
		Assert.True(Child(gate, "line").activeSelf);
	}

	[Fact]
	public void TheSpeedUpGrowsWithTheScoreUpTo2() {
		PlayTo(0);
		FollowNinja follow = Camera.main.GetComponent<FollowNinja>();
		// Score 9 gives 1 + 9/45 = 1.2. Score 46 would give more than 2, and the scale stops at 2.
		follow.setScore(9);
		Game.Frame();
		Assert.Equal(1.2f, Time.timeScale, 4);
		follow.setScore(46);
		Game.Frame();
		Assert.Equal(2f, Time.timeScale);
	}
}
