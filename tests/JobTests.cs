/*
 * xUnit tests drive the game through Program.Run commands and Engine.Frame, then read the results
 * from the scene list, object textures and texts, and the console log where the stub reports
 * sounds, levels, opened pages, quits and volumes. Before each test, the constructor resets the
 * shared static state and loads Splash, because xUnit builds a new instance for every test.
 * Helpers place cars straight from the template into a lane, mark lanes busy so that nothing else
 * spawns, and turn an object's world position into screen pixels for taps and swipes. Waits are in
 * seconds of 0.02 s frames.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;
using static System.FormattableString;
using State = CarController.carStates;

// The engine's state is static: the tests run one at a time, each from a clean start in Splash.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests {
	/// <summary>
	/// Count reads this log, counting the lines that start with a given prefix.
	/// </summary>
	readonly StringWriter log = new StringWriter();

	public JobTests() {
		File.Delete("PlayerPrefs.txt");
		// Everything is destroyed, including the kept Sound object, so each test starts with a
		// fresh one from Splash.
		foreach (var g in GameObject.all.ToList()) UnityEngine.Object.Destroy(g);
		Input.held.Clear();
		UnityEngine.Random.seed = 1;
		// The console is redirected before loading, so Splash's reports land in this test's log.
		Console.SetOut(log);
		Program.Register();
		Load("Splash");
	}

	/// <summary>
	/// The load only happens at the end of a frame, so one frame is run.
	/// </summary>
	static void Load(string level) { Application.LoadLevel(level); Engine.Frame(); }
	static void Do(params string[] commands) { foreach (var c in commands) Program.Run(c); }
	static GameObject Find(string name) => GameObject.all.First(g => g.name == name);
	static float X(string name) => Find(name).transform.position.x;
	static string Texture(string name) => Find(name).GetComponent<Renderer>().material.mainTexture.name;
	static string Text(string name) => Find(name).GetComponent<TextMesh>().text;
	static GameController Game => Find("GameController").GetComponent<GameController>();
	static State StateOf(GameObject car) => car.GetComponent<CarController>().currentState;
	int Count(string prefix) => log.ToString().Split('\n').Count(l => l.StartsWith(prefix));

	/// <summary>
	/// With dx 0 this taps the object's centre. Otherwise it presses `from` pixels to the right of
	/// the centre and releases dx pixels further on; for example, Swipe(a, 20, 25) presses at +25
	/// and releases at +45.
	/// </summary>
	static void Swipe(GameObject g, float dx = 0, float from = 0) {
		var p = Camera.main.WorldToScreenPoint(g.transform.position);
		Do(dx == 0 ? Invariant($"tap {p.x} {p.y}") : Invariant($"swipe {p.x + from} {p.y} {p.x + from + dx} {p.y}"));
	}

	// GamePlay with every lane marked busy, so that only the cars a test places drive.
	static void Quiet() {
		Load("GamePlay");
		foreach (var b in Game.busyTriggers) b.isBusy = true;
	}

	static GameObject Place(int lane, float along) {
		var turn = Game.reSpawnPositions[lane].rotation;
		// The car is placed the same way GamePlay places its triggers: `along` on the lane's axis,
		// 0.5 to the side, rotated like the lane, and always using the first template.
		return UnityEngine.Object.Instantiate(Game.newCar[0], turn * new Vector3(0.5f, along, 0), turn);
	}

	// A car older than 2 s, stopped in lane 0, is hit by a new one.
	static (GameObject, GameObject) Crash(int score) {
		// The old car is stopped and aged past 2 s, the score is set directly, and a new car
		// placed on the same spot runs into it.
		Quiet();
		var old = Place(0, -3);
		Do("wait 0.1");
		Swipe(old);
		Do("wait 2");
		UIController.staticInstance.ingameScoreCount = score;
		var young = Place(0, -3);
		Do("wait 0.1");
		return (old, young);
	}

	[Fact]
	public void SplashFadesTheLogoLoadsTheMenuAtThreeSecondsOrOnATapAndQuitsOnEscape() {
		var logo = Find("Logo").GetComponent<Renderer>().material;
		Do("wait 1.1");
		// At 1.1 s the logo is still opaque; by 2.5 s it is about half faded.
		Assert.Equal(1, logo.color.a);
		Do("wait 1.4");
		Assert.InRange(logo.color.a, 0.4f, 0.6f);
		Assert.Equal(SleepTimeout.NeverSleep, Screen.sleepTimeout);
		Do("wait 0.4");
		Assert.Equal("Splash", Application.loadedLevelName);
		Do("wait 0.2");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Load("Splash");
		Do("key Escape", "tap 100 100");
		// Escape quits and the tap jumps to the menu. MainMenu is loaded twice in all: once at
		// three seconds in the first half of the test and once from the tap.
		Assert.Equal((1, 2), (Count("[quit]"), Count("[level] MainMenu")));
	}

	[Fact]
	public void AMenuButtonShowsItsPressedTextureAndClicksAndAnyReleaseRestoresIt() {
		Load("MainMenu");
		// One world unit is 5.68·2/1136 = 0.01 unit per pixel, so MoreBtn at y 0.3 sits at pixel
		// 0.3/0.01 + 568 = 598. The press is not released, so the pressed texture stays visible.
		Program.Press(320, 598);
		Assert.Equal(("MoreBtnPressed", 1), (Texture("MoreBtn"), Count("[sound] Click")));
		// Releasing elsewhere restores the texture and opens no page.
		Do("tap 0 0");
		Assert.Equal(("MoreBtn", 0), (Texture("MoreBtn"), Count("[open]")));
	}

	[Fact]
	public void PlaySlidesInTheLoadingPanelCyclesTheDotsAndLoadsGamePlayThreeSecondsLater() {
		Load("MainMenu");
		// Pixel 718 is PlayBtn, at world y 1.5.
		Do("tap 320 718", "wait 0.6");
		Assert.Equal((0f, 20f), (X("LoadingMenu"), X("MainMenuUi")));
		var seen = new HashSet<string>();
		for (int i = 0; i < 40; i++) { Engine.Frame(); seen.Add(Texture("LoadingDots")); }
		Assert.Equal(3, seen.Count);
		Do("wait 1.4");
		Assert.Equal("MainMenu", Application.loadedLevelName);
		Do("wait 0.4");
		Assert.Equal("GamePlay", Application.loadedLevelName);
	}

	[Fact]
	public void CreditsAndBackSwapTheCreditsAndTheMenu() {
		Load("MainMenu");
		// Pixel 358 is CreditsBtn, at −2.1. Pixel 238 is BackBtn, at −3.3, once the credits panel
		// sits at x 0.
		Do("tap 320 358", "wait 0.6");
		Assert.Equal((0f, 20f), (X("CreditsMenu"), X("MainMenuUi")));
		Do("tap 320 238", "wait 0.6");
		Assert.Equal((20f, 0f), (X("CreditsMenu"), X("MainMenuUi")));
	}

	[Fact]
	public void MoreAndReviewOpenTheirPagesExitQuitsAndEscapeReloadsTheMenu() {
		Load("MainMenu");
		Do("tap 320 598", "tap 320 478", "tap 320 238");
		Input.held.Add(KeyCode.Escape);
		Do("wait 0.1");
		Assert.Equal(2, log.ToString().Split('\n').Where(l => l.StartsWith("[open] https://")).Distinct().Count());
		Assert.Equal((1, 2), (Count("[quit]"), Count("[level] MainMenu")));
	}

	[Fact]
	public void TheTitleGrowsToOnePointTwoTimesItsScaleAndBackForEver() {
		Load("MainMenu");
		var scales = new List<float>();
		for (int i = 0; i < 300; i++) { Engine.Frame(); scales.Add(Find("Title").transform.localScale.x); }
		// Exact 1.2 and 1 values must each show up at least four times, the 1s counted only after
		// the first 40 frames.
		Assert.True(scales.Count(s => s == 1.2f) >= 4 && scales.Skip(40).Count(s => s == 1) >= 4);
	}

	[Fact]
	public void ACarSpawnsIntoALaneWithARandomSpeedDrivesAlongItAndIsRemovedOutOfView() {
		Load("GamePlay");
		Do("wait 0.1");
		var car = Find("Car(Clone)");
		var turn = car.transform.rotation;
		// The car must stand near a spawn point with the same turn, and that lane must be marked
		// busy.
		Assert.Contains(Game.reSpawnPositions, t => t.rotation.angle == turn.angle && Vector3.Distance(t.position, car.transform.position) < 1 && t.GetComponent<RepawnBusy>().isBusy);
		var speed = car.GetComponent<CarController>().carSpeed;
		Assert.InRange(speed, 1.5f, 6);
		var from = car.transform.position;
		Do("wait 0.5");
		Assert.True(Vector3.Distance(from + turn * Vector3.up * (speed * 0.5f), car.transform.position) < 0.01f);
		// The car is moved to the far end of its lane; the test expects it to be gone 0.2 s later.
		car.transform.position = turn * new Vector3(0.5f, 5.6f, 0);
		Do("wait 0.2");
		Assert.DoesNotContain(car, GameObject.all);
	}

	[Fact]
	public void ATapStopsACarAnotherStartsItAndATappedBoostedCarStops() {
		Quiet();
		var car = Place(0, -3);
		Do("wait 0.1");
		Swipe(car);
		var at = car.transform.position;
		Do("wait 0.2");
		Assert.Equal((State.stop, at), (StateOf(car), car.transform.position));
		Swipe(car);
		Assert.Equal(State.normalSpeed, StateOf(car));
		// The 100-pixel swipe boosts the car, and the tap that follows must still stop it.
		Swipe(car, 100);
		Swipe(car);
		Assert.Equal(State.stop, StateOf(car));
	}

	[Fact]
	public void ASwipeOfMoreThanTwentyPixelsOffACarBoostsItAndAShorterOneDoesNot() {
		Quiet();
		GameObject a = Place(0, -3), b = Place(2, -3);
		Do("wait 0.1");
		var speed = b.GetComponent<CarController>().carSpeed;
		// A 20-pixel swipe must not boost, while 21 pixels must boost and play exactly one Boost
		// sound.
		Swipe(a, 20, 25);
		Swipe(b, 21, 25);
		Assert.Equal((State.normalSpeed, State.DoubleSpeed, 1), (StateOf(a), StateOf(b), Count("[sound] Boost")));
		Assert.True(b.GetComponent<CarController>().carSpeed > speed);
	}

	[Fact]
	public void ACarPassingAScoreTriggerScoresTenWithAPopupThatRisesFadesShrinksAndGoes() {
		Quiet();
		Place(0, 1.2f);
		Do("wait 0.5");
		Assert.Equal("Score : 10", Text("ScoreText"));
		var popup = Find("+10(Clone)");
		Do("wait 1");
		// After one more second the popup must be at y 5, fully faded and shrunk to zero.
		Assert.Equal((5f, 0f, 0f), (popup.transform.position.y, popup.GetComponent<Renderer>().material.color.a, popup.transform.localScale.x));
		Do("wait 2");
		Assert.DoesNotContain(popup, GameObject.all);
	}

	[Fact]
	public void ACrashEndsTheRoundShowsTheScoreboardAndCountsUpTheScore() {
		var (old, young) = Crash(30);
		Assert.Equal((1, 1), (Count("[sound] Crash"), Count("[volume] Music 0")));
		Assert.DoesNotContain(young, GameObject.all);
		Assert.False(Find("ScoreText").activeInHierarchy);
		Assert.True(old.transform.GetChild(0).renderer.enabled);
		var at = old.transform.position;
		Do("wait 0.7");
		Assert.Equal(Vector3.zero, Find("ScoreBoard").transform.localPosition);
		Do("wait 0.8");
		// Halfway through the count-up, the shown score must be strictly between 0 and 30.
		Assert.InRange(int.Parse(Text("FinalScore")), 1, 29);
		Assert.Equal(1, Count("[volume] Counting 1"));
		Do("wait 1");
		Assert.Equal(("30", "30", 30, 2), (Text("FinalScore"), Text("BestScore"), PlayerPrefs.GetInt("bestScore", 0), Count("[volume] Counting 0")));
		Assert.True(Find("NewBest").activeSelf);
		Assert.Equal(at, old.transform.position);
		Do("wait 1.5");
		Assert.Equal(new Vector3(0.7f, -1, 0), Find("ScoreBoardMenu").transform.localPosition);
	}

	[Fact]
	public void PlayAgainStartsANewRoundAtZeroAndMainMenuLoadsTheMenu() {
		Crash(30);
		Do("wait 4");
		// PlayAgainBtn sits at world (−1.7 + 0.7, 0 − 1) = (−1, −1), which is pixel (220, 468).
		// MainMenuBtn at x 1.7 is pixel 490.
		Program.Press(220, 468);
		Assert.Equal(("PlayAgainBtnPressed", 1), (Texture("PlayAgainBtn"), Count("[sound] Click")));
		// Clearing the held keys releases the press, which is read during the wait.
		Input.held.Clear();
		Do("wait 0.1");
		Assert.Equal((2, "Score : 0"), (Count("[level] GamePlay"), Text("ScoreText")));
		Crash(10);
		Do("wait 4", "tap 490 468");
		Assert.Equal("MainMenu", Application.loadedLevelName);
	}

	[Fact]
	public void DDeletesThePreferencesAndGSavesNumberedScreenshots() {
		Quiet();
		PlayerPrefs.SetInt("bestScore", 50);
		Do("key D");
		Assert.Equal(0, PlayerPrefs.GetInt("bestScore", 0));
		Do("key G", "key G");
		// The screenshot names carry the resolution and a counter that is kept in the preferences.
		Assert.True(File.Exists("ScreenShot-640X1136-0.png") && File.Exists("ScreenShot-640X1136-1.png"));
		Assert.Equal(2, PlayerPrefs.GetInt("number", 0));
	}

	[Fact]
	public void TheSoundObjectMadeInSplashServesTheMenuAndGamePlay() {
		Load("MainMenu");
		var sound = SoundController.Static;
		Load("GamePlay");
		Do("wait 0.1");
		Assert.Contains(sound.gameObject, GameObject.all);
		Assert.Same(sound, SoundController.Static);
	}

	[Fact]
	public void ACarScoresOnceAndABoostedCarScoresTwenty() {
		Quiet();
		var car = Place(0, 1.2f);
		Do("wait 0.5");
		// Putting the car back before the score trigger checks that it does not score a second
		// time.
		car.transform.position = new Vector3(0.5f, 1.2f, 0);
		Do("wait 0.5");
		Assert.Equal("Score : 10", Text("ScoreText"));
		var boosted = Place(2, 0.2f);
		Do("wait 0.02");
		// The boosted car scores 20, bringing the total to 30.
		Swipe(boosted, -100);
		Do("wait 0.5");
		Assert.Equal("Score : 30", Text("ScoreText"));
		Find("+20(Clone)");
	}

	[Fact]
	public void TwoYoungCarsThatTouchAreRemovedQuietly() {
		Quiet();
		// Two cars on the same spot, both younger than 2 s, touch at once.
		GameObject a = Place(0, -3), b = Place(0, -3);
		Do("wait 0.1");
		Assert.DoesNotContain(GameObject.all, g => g == a || g == b);
		Assert.Equal((false, 0), (CarController.stopGame, Count("[sound] Crash")));
	}

	[Fact]
	public void TyingTheBestScoreShowsNoBadge() {
		PlayerPrefs.SetInt("bestScore", 30);
		Crash(30);
		Assert.False(Find("NewBest").activeSelf);
	}

	[Fact]
	public void ABusyLaneGetsNoCar() {
		Load("GamePlay");
		// Only lane 0, with angle 0, is left free.
		foreach (var b in Game.busyTriggers.Skip(1)) b.isBusy = true;
		var cars = new HashSet<GameObject>();
		for (int i = 0; i < 300; i++) { Engine.Frame(); cars.UnionWith(GameObject.all.Where(g => g.name == "Car(Clone)")); }
		Assert.True(cars.Count > 1);
		Assert.All(cars, c => Assert.Equal(0, c.transform.rotation.angle));
		Quiet();
		// The parked car spans −8.1 to −7.1, which overlaps lane 0's trigger (−7.25 to −5.75). The
		// lane must therefore stay busy after the second car drives out of the trigger.
		Place(0, -7.6f).GetComponent<CarController>().carSpeed = 0;
		Place(0, -6.5f);
		Do("wait 0.7");
		Assert.True(Game.busyTriggers[0].isBusy);
	}
}
