// The start, doing the engine's part: it builds the levels from objects wired as the scripts expect,
// loads Splash and runs frames while it reads commands. Art and sound are named blank placeholders.
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;

public static class Program {
	public static void Main(string[] args) {
		// The seed is the first argument, or 1 when there is none, so a run with the same argument
		// and the same commands replays the same random choices. A first argument that is not an
		// integer makes int.Parse throw before anything is built.
		UnityEngine.Random.seed = args.Length > 0 ? int.Parse(args[0]) : 1;
		Register();
		// LoadLevel only records the name. The Frame call that follows performs the load and
		// builds Splash, so the scene exists before the first command is read.
		Application.LoadLevel("Splash");
		Engine.Frame();
		// The loop ends when the game calls Application.Quit or the input ends.
		string line;
		while (!Application.quit && (line = Console.ReadLine()) != null) Run(line);
	}

	/// <summary>
	/// This has to run before any level is loaded, because Engine.Frame looks the name up in this
	/// dictionary, and a name that was never registered throws KeyNotFoundException.
	/// </summary>
	public static void Register() {
		Engine.levels["Splash"] = Splash;
		Engine.levels["MainMenu"] = MainMenu;
		Engine.levels["GamePlay"] = GamePlay;
	}

	// One command: tap X Y, swipe X1 Y1 X2 Y2, key NAME, wait S or show.
	public static void Run(string line) {
		// RemoveEmptyEntries lets words be separated by several spaces. A blank line leaves no
		// words, which selects the empty case and prints the help.
		var w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// Numbers are parsed with the invariant culture, so "1.5" works whatever the locale. A
		// command missing an argument throws IndexOutOfRangeException.
		float N(int i) => float.Parse(w[i], CultureInfo.InvariantCulture);
		switch (w.Length > 0 ? w[0] : "") {
		// A tap takes two frames, one with Mouse0 held and one without, so scripts see the key go
		// down and then come up.
		case "tap": Press(N(1), N(2)); Release(); break;
		// The pointer moves to the end point between the press frame and the release frame, so the
		// release is read at the end of the swipe.
		case "swipe": Press(N(1), N(2)); Input.mousePosition = new Vector3(N(3), N(4), 0); Engine.Frame(); Release(); break;
		// The key name is matched ignoring case, and an unknown name throws. The key is held for
		// exactly one frame.
		case "key": var key = Enum.Parse<KeyCode>(w[1], true); Input.held.Add(key); Engine.Frame(); Input.held.Remove(key); Engine.Frame(); break;
		// The number of frames is S divided by the frame time, rounded. For example, wait 0.5 with
		// 0.02 s frames runs 25 frames, and zero or a negative S runs none.
		case "wait": for (int i = Mathf.RoundToInt(N(1) / Time.deltaTime); i > 0; i--) Engine.Frame(); break;
		case "show": Show(); break;
		default: Console.WriteLine("commands: tap X Y, swipe X1 Y1 X2 Y2, key NAME, wait S, show"); break;
		}
	}

	/// <summary>
	/// This is public so that tests can hold a press without releasing it.
	/// </summary>
	public static void Press(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); Input.held.Add(KeyCode.Mouse0); Engine.Frame(); }
	static void Release() { Input.held.Remove(KeyCode.Mouse0); Engine.Frame(); }

	static void Show() {
		// Positions are printed in screen pixels, as Camera.main sees them.
		foreach (var g in GameObject.all.Where(g => g.activeInHierarchy)) {
			Renderer r = g.GetComponent<Renderer>();
			TextMesh t = g.GetComponent<TextMesh>();
			var p = Camera.main.WorldToScreenPoint(g.transform.position);
			// && binds tighter than ||, so an object with a TextMesh prints even if its renderer
			// is missing or disabled.
			if (r != null && r.enabled || t != null)
				Console.WriteLine(FormattableString.Invariant($"{g.name} at ({p.x:0},{p.y:0}) texture {r?.material.mainTexture?.name} alpha {r?.material.color.a:0.##} scale {g.transform.localScale.x:0.##} text {t?.text}"));
		}
	}

	static GameObject Make(string name, float x, float y, float z = 0, Transform parent = null) {
		var g = new GameObject(name);
		// The parent is set before the position, so the coordinates below are relative to the
		// parent.
		if (parent != null) g.transform.SetParent(parent);
		g.transform.localPosition = new Vector3(x, y, z);
		return g;
	}

	static Renderer Picture(GameObject g, string texture) {
		var r = g.AddComponent<Renderer>();
		r.material.mainTexture = new Texture(texture);
		return r;
	}

	// A button: a box to tap and a renderer that shows the first of its normal and pressed textures.
	static Renderer Button(string name, float x, float y, Transform parent, out Texture[] textures) {
		var g = Make(name, x, y, 0, parent);
		// The tap box is 2.2 units wide and 1 high, centred on the button.
		g.AddComponent<Collider>().size = new Vector3(2.2f, 1, 1);
		var r = Picture(g, name);
		// Slot 0 holds the normal texture and slot 1 holds the pressed one, named after the button
		// plus "Pressed".
		textures = new[] { r.material.mainTexture, new Texture(name + "Pressed") };
		return r;
	}

	static TextMesh Text(string name, float x, float y, Transform parent) => Make(name, x, y, 0, parent).AddComponent<TextMesh>();

	static Camera MakeCamera() {
		var g = Make("Main Camera", 0, 0, -10);
		// This tag is what makes the camera Camera.main, which the stub uses for taps and
		// visibility.
		g.tag = "MainCamera";
		return g.AddComponent<Camera>();
	}

	static AudioSource Source(string name, GameObject owner) => Make(name, 0, 0, 0, owner.transform).AddComponent<AudioSource>();

	static void Splash() {
		MakeCamera();
		var logo = Make("Logo", 0, 0);
		// The logo starts fully transparent.
		Picture(logo, "Logo").material.color.a = 0;
		Make("SpalshScreen", 0, 0).AddComponent<SpalshScreen>().logo = logo;
		var sound = Make("Sound", 0, 0);
		sound.AddComponent<AudioSource>();
		// The tests expect this Sound object and its SoundController to outlive later level loads.
		sound.AddComponent<DonotDistroy>();
		var s = sound.AddComponent<SoundController>();
		s.clickSound = new AudioClip("Click", 0.2f);
		s.carCollision = new AudioClip("Crash", 1);
		s.carBoost = new AudioClip("Boost", 0.5f);
		s.audioSources = new[] { Source("Sound A", sound), Source("Sound B", sound) };
		s.backgroundAudio = Source("Music", sound);
		s.ScoreCountingAudio = Source("Counting", sound);
		// The counting source starts silent.
		s.ScoreCountingAudio.volume = 0;
	}

	static void MainMenu() {
		var m = Make("MainMenuUiControler", 0, 0).AddComponent<MainMenuUiControler>();
		m.MainCam = MakeCamera();
		var menu = Make("MainMenuUi", 0, 0).transform;
		m.mainMenuUi = menu.gameObject;
		m.title = Make("Title", 0, 3.5f, 0, menu);
		Picture(m.title, "Title");
		m.title.AddComponent<TittleScaleLoop>();
		m.playBtnRender = Button("PlayBtn", 0, 1.5f, menu, out m.playBtnTexture);
		m.moreBtnRender = Button("MoreBtn", 0, 0.3f, menu, out m.moreBtnTexture);
		m.reviewBtnRender = Button("ReviewBtn", 0, -0.9f, menu, out m.reviewBtnTexture);
		m.creditsBtnRender = Button("CreditsBtn", 0, -2.1f, menu, out m.creditsBtnTexture);
		m.exitBtnRender = Button("ExitBtn", 0, -3.3f, menu, out m.exitBtnTexture);
		m.exitBtn = m.exitBtnRender.gameObject;
		// The credits and loading panels start 20 units to the right, off screen. The tests expect
		// them to slide to x 0 when opened.
		var credits = Make("CreditsMenu", 20, 0).transform;
		m.creditsMenu = credits.gameObject;
		m.backBtnRender = Button("BackBtn", 0, -3.3f, credits, out m.backBtnTexture);
		m.loadingMenu = Make("LoadingMenu", 20, 0);
		var dots = Make("LoadingDots", 0, 0, 0, m.loadingMenu.transform).AddComponent<ForLoadingAnimation>();
		dots.loadingTextures = new[] { new Texture("Dots1"), new Texture("Dots2"), new Texture("Dots3") };
		dots.loadingMaterial = Picture(dots.gameObject, "Dots1").material;
		dots.loadingAnimationSpeed = 4;
	}

	static GameObject Car(string texture, float speed, GameObject popup10, GameObject popup20) {
		var car = Make("Car", 0, 0);
		car.tag = "Cars";
		car.AddComponent<Collider>().size = new Vector3(0.6f, 1, 1);
		car.AddComponent<Rigidbody>();
		Picture(car, texture);
		var c = car.AddComponent<CarController>();
		c.carSpeed = speed;
		c.scoreDisplayInCollision = popup10;
		c.scoreDisplayInCollision2 = popup20;
		car.AddComponent<DestroyGameObject>();
		// The crash mark is a hidden child drawn slightly in front of the car, at z −0.1.
		Picture(Make("CrashMark", 0, 0, -0.1f, car.transform), "CrashMark").enabled = false;
		// Prefab takes the template out of the scene list, so it neither updates nor collides
		// until it is instantiated.
		return car.Prefab();
	}

	static GameObject Popup(string text) {
		var g = Make(text, 0, 0);
		g.AddComponent<TextMesh>().text = text;
		g.AddComponent<Renderer>();
		g.AddComponent<ScoreMover>();
		// Like the car, the popup is only a template kept out of the scene.
		return g.Prefab();
	}

	// Four lanes, a quarter turn apart, meet at the centre. Each starts off screen in its RepawnBusy
	// trigger and has a "Score" trigger past the crossing; triggers are thinner than cars along z.
	static void GamePlay() {
		var cam = MakeCamera();
		var game = Make("GameController", 0, 0).AddComponent<GameController>();
		// Both car templates share the same two popup templates.
		GameObject popup10 = Popup("+10"), popup20 = Popup("+20");
		game.newCar = new[] { Car("RedCar", 2, popup10, popup20), Car("BlueCar", 1.5f, popup10, popup20) };
		game.reSpawnPositions = new Transform[4];
		game.busyTriggers = new RepawnBusy[4];
		for (int i = 0; i < 4; i++) {
			var turn = Quaternion.Euler(0, 0, 90 * i);
			// Even lanes spawn at −6.5 and odd lanes at −4, with a busy trigger 1.5 long; the
			// score trigger sits at 2 and is 0.2 long. For lane 1, turned 90°, the point (0.5, −4)
			// becomes (4, 0.5).
			foreach (var (name, at, size) in new[] { ("RepawnBusy", i % 2 == 0 ? -6.5f : -4, 1.5f), ("Score", 2f, 0.2f) }) {
				var p = turn * new Vector3(0.5f, at, 0);
				var g = Make(name + i, p.x, p.y);
				g.transform.rotation = turn;
				var box = g.AddComponent<Collider>();
				box.size = new Vector3(1, size, 0.5f);
				box.isTrigger = true;
				// Score triggers get only their box.
				if (name == "Score") continue;
				// Index i pairs busy trigger i with spawn point i.
				game.busyTriggers[i] = g.AddComponent<RepawnBusy>();
				game.reSpawnPositions[i] = g.transform;
			}
		}
		var ui = Make("UIController", 0, 0, -5).AddComponent<UIController>();
		ui.uiCam = cam;
		ui.ingameScoreText = Text("ScoreText", 0, 5, ui.transform);
		ui.disableIngameScore = ui.ingameScoreText.gameObject;
		// The scoreboard starts 12 units up, above the screen.
		var board = Make("ScoreBoard", 0, 12, 0, ui.transform);
		ui.scoreBoard = board;
		ui.finalScoreText = Text("FinalScore", 0, 2, board.transform);
		ui.bestScoreText = Text("BestScore", 0, 0.8f, board.transform);
		ui.bestScore = ui.bestScoreText.gameObject;
		ui.newBestScore = Make("NewBest", 1.5f, 2, 0, board.transform);
		Picture(ui.newBestScore, "NewBest");
		// The scoreboard's menu starts 20 units below the board. The tests expect it at −1 once it
		// has come in.
		ui.scoreBoardMenu = Make("ScoreBoardMenu", 0.7f, -20, 0, board.transform);
		ui.playAgainBtnRender = Button("PlayAgainBtn", -1.7f, 0, ui.scoreBoardMenu.transform, out ui.playAgainBtnTexture);
		ui.MainMenuBtnRender = Button("MainMenuBtn", 1, 0, ui.scoreBoardMenu.transform, out ui.MainMenuBtnTexture);
		ui.gameObject.AddComponent<takeScreenShot>();
	}
}
