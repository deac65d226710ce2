/*
 * Builds a playable scene with no scene file and drives it from typed commands. The constructor
 * clears the engine, registers level and vehicle prefabs and their art as Resources, builds every
 * UI panel and wires its fields into the game scripts, then runs one frame so the scripts wake and
 * start. run turns a command into input, clicks, waits or a collision, then advances a few frames.
 * screen reads the registered widgets back as text, in the order they were built.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The engine's part of the game: lays out the scene that the scene file would hold and wires
/// the scripts' fields, registers the prefabs and blank art that the scripts load from Resources,
/// runs frames, and turns typed lines into the keys, touches and clicks of a player.
/// </summary>
public class GameScene
{
	/// <summary>
	/// Levels and vehicles are numbered from 1 in object names and asset paths, so these counts are
	/// also the last numbers used, such as road_environment_2 and vehicle_2.
	/// </summary>
	public const int levelCount = 2;

	public const int vehicleCount = 2;

	/// <summary>
	/// Five frames at the fixed step of 0.02 seconds let each command's effect appear before the
	/// screen is read, about 0.1 seconds of game time.
	/// </summary>
	private const int framesAfterCommand = 5;

	/// <summary>
	/// What the screen shows, in scene order: texts, buttons, fill bars and minimap indicators.
	/// </summary>
	private readonly List<Component> widgets = new List<Component>();

	/// <summary>
	/// The controls that act while pressed and again when released.
	/// </summary>
	private readonly Dictionary<string, Action<bool>> holdControls = new Dictionary<string, Action<bool>>();

	/// <summary>
	/// Loads the scene with its saved files in saveFolder (a new folder is a first run) and runs
	/// its first frame.
	/// </summary>
	public GameScene(string saveFolder)
	{
		// Clearing first lets a second GameScene in the same process start from an empty scene,
		// with no assets, input or quit request left over.
		Engine.reset();
		// The folder must exist before scripts save into persistentDataPath.
		Directory.CreateDirectory(saveFolder);
		Application.persistentDataPath = saveFolder;
		// Assets are registered before the scene is built and run, so scripts that load them in
		// Awake or Start find them.
		for (int i = 1; i <= levelCount; i++)
		{
			addLevel(i);
		}
		for (int i = 1; i <= vehicleCount; i++)
		{
			addVehicle(i);
		}
		buildScene();
		// This frame wakes and starts the enabled scripts, so the first screen() already shows
		// what they set up.
		Engine.frame();
	}

	/// <summary>
	/// Plays one typed line, then a few frames; false when the line isn't understood.
	/// </summary>
	public bool run(string line)
	{
		// Splitting into at most two parts keeps any spaces inside the argument.
		string[] words = line.Trim().Split(' ', 2);
		string argument = words.Length > 1 ? words[1].Trim() : string.Empty;
		// The invariant culture makes "0.5" parse the same whatever the machine's locale.
		bool isNumber = float.TryParse(argument, NumberStyles.Float, CultureInfo.InvariantCulture, out float number);
		switch (words[0])
		{
		case "press":
			// The key is down for exactly one frame, so GetKeyDown sees it once; the key-up is
			// then seen in the first of the frames that follow.
			if (!key(argument, true))
			{
				return false;
			}
			frames(1);
			key(argument, false);
			break;
		case "hold":
		case "release":
			// A key name is tried before a hold control, and "touch" always counts as a key.
			if (!key(argument, words[0] == "hold") && !control(argument, words[0] == "hold"))
			{
				return false;
			}
			break;
		case "tilt":
			if (!isNumber)
			{
				return false;
			}
			// The tilt stays in place until the next tilt command.
			Input.acceleration = new Vector3(number, 0f, 0f);
			break;
		case "click":
			Button button = GameObject.Find(argument)?.GetComponent<Button>();
			if (button == null || !button.interactable)
			{
				return false;
			}
			button.onClick.Invoke();
			break;
		case "wait":
			if (!isNumber)
			{
				return false;
			}
			// Seconds become fixed steps, so "wait 1" runs 50 frames and "wait 0.5" runs 25, with
			// the usual five added after.
			frames((int)Math.Round(number / Time.fixedDeltaTime));
			break;
		case "hit":
			GameObject car = GameManager.getInstance().carObject;
			// The manager's car can be missing or inactive outside a level, and then there is
			// nothing to hit.
			if (!isNumber || car == null || !car.activeInHierarchy)
			{
				return false;
			}
			// The number becomes the collision impulse along z.
			Engine.collide(car, new Collision(new Vector3(0f, 0f, number)));
			break;
		default:
			return false;
		}
		frames(framesAfterCommand);
		return true;
	}

	/// <summary>
	/// A line for each active text (name: text), button ([name], its active marks, and disabled
	/// when it can't be pressed), fill bar (name: amount) and minimap indicator (name: x and z).
	/// </summary>
	public string screen()
	{
		StringBuilder lines = new StringBuilder();
		foreach (Component widget in widgets)
		{
			string name = widget.gameObject.name;
			// Hidden panels and everything under them are left out entirely.
			if (!widget.gameObject.activeInHierarchy)
			{
				continue;
			}
			if (widget is Text label)
			{
				lines.AppendLine(name + ": " + label.text);
			}
			else if (widget is Image image)
			{
				// At most two decimals: a fill of 0.333 prints as 0.33 and a fill of 1 prints as
				// 1.
				lines.AppendLine(FormattableString.Invariant($"{name}: {image.fillAmount:0.##}"));
			}
			else if (widget is Button button)
			{
				lines.Append("[" + name + "]");
				// Only active children are listed, so a list entry shows its locked or selected
				// marks only while they are turned on.
				for (int i = 0; i < button.transform.childCount; i++)
				{
					if (button.transform.GetChild(i).gameObject.activeSelf)
					{
						lines.Append(" " + button.transform.GetChild(i).gameObject.name);
					}
				}
				// An interactable button just ends its line; otherwise " disabled" is appended
				// first.
				lines.AppendLine(button.interactable ? string.Empty : " disabled");
			}
			else
			{
				// Anything else registered is an indicator's Transform, printed with one decimal:
				// "carIcon: x 6 z 20.5".
				lines.AppendLine(FormattableString.Invariant($"{name}: x {widget.transform.localPosition.x:0.#} z {widget.transform.localPosition.z:0.#}"));
			}
		}
		return lines.ToString();
	}

	private static bool key(string name, bool isDown)
	{
		if (name == "touch")
		{
			Input.setTouch(isDown);
			return true;
		}
		// Names are case-sensitive; a number also parses, but IsDefined rejects one that is
		// outside the enum.
		if (!Enum.TryParse(name, out KeyCode key) || !Enum.IsDefined(key))
		{
			return false;
		}
		Input.setKey(key, isDown);
		return true;
	}

	private bool control(string name, bool isDown)
	{
		// A hold control acts only while its object can be found by name.
		if (!holdControls.TryGetValue(name, out Action<bool> handler) || GameObject.Find(name) == null)
		{
			return false;
		}
		handler(isDown);
		return true;
	}

	private static void frames(int count)
	{
		// Stopping once the game quits keeps any script from running after Quit.
		for (int i = 0; i < count && !Application.quitRequested; i++)
		{
			Engine.frame();
		}
	}

	/// <summary>
	/// A level: the track's start, target and time, and a traffic car. Level 1 is reached in
	/// about 13 seconds at full throttle.
	/// </summary>
	private static void addLevel(int number)
	{
		GameObject level = new GameObject("road_environment_" + number);
		RoadTrackParams track = level.AddComponent<RoadTrackParams>();
		// Level 1 ends at z 250 on a 100 by 400 track with 60 seconds; level 2 ends at z 350 on a
		// 100 by 500 track with 45.
		track.endPosition = new Vector3(0f, 0f, 150f + 100f * number);
		track.trackSize = new Vector2(100f, 300f + 100f * number);
		track.timeToReach = 75 - 15 * number;
		GameObject traffic = child("traffic", level.transform);
		traffic.transform.localPosition = new Vector3(6f, 0f, 20f);
		traffic.AddComponent<CarMovement>();
		// Registering the level removes it from the scene along with its traffic child, so its
		// scripts run only in the copies the game makes.
		Resources.add("prefs/levels/road_environment_" + number, level);
		Resources.add("ingame/maps/level_" + number, new Texture());
		Resources.add("ui/main_menu/level_" + number, new Sprite());
	}

	private static void addVehicle(int number)
	{
		GameObject car = new GameObject("vehicle_" + number);
		CarController controller = car.AddComponent<CarController>();
		Rigidbody body = car.AddComponent<Rigidbody>();
		// Vehicle 1 weighs 100 and vehicle 2 weighs 80.
		body.mass = 120f - 20f * number;
		body.drag = 0.01f;
		car.AddComponent<AudioSource>();
		controller.centerOfMass = child("centerOfMass", car.transform);
		controller.gearSpeeds = new int[] { 10, 20, 35, 50, 70 };
		controller.maxBreakTorque = 1000f;
		// Front wheels sit at z +1.3 and rear wheels at -1.3, so the physics finds the front axle
		// as the largest z and turns over a 2.6 wheelbase.
		controller.wheelFL = wheel(car, "wheelFL", -0.8f, 1.3f, out controller.wheelFLTrans);
		controller.wheelFR = wheel(car, "wheelFR", 0.8f, 1.3f, out controller.wheelFRTrans);
		controller.wheelRL = wheel(car, "wheelRL", -0.8f, -1.3f, out controller.wheelRLTrans);
		controller.wheelRR = wheel(car, "wheelRR", 0.8f, -1.3f, out controller.wheelRRTrans);
		Resources.add("prefs/vehicles/vehicle_" + number, car);
		Resources.add("ui/main_menu/vehicle_" + number, new Sprite());
	}

	private static WheelCollider wheel(GameObject car, string name, float x, float z, out Transform mesh)
	{
		GameObject wheel = child(name, car.transform);
		wheel.transform.localPosition = new Vector3(x, 0.3f, z);
		// The out parameter fills the controller's matching wheel Transform field.
		mesh = child("mesh", wheel.transform).transform;
		return wheel.AddComponent<WheelCollider>();
	}

	private void buildScene()
	{
		GameObject manager = new GameObject("GameManager");
		GameManager gameManager = manager.AddComponent<GameManager>();
		// Disabled, so the first frame wakes GameManager but neither starts nor updates it until
		// some script enables it; the minimap and camera controller below are held back the same
		// way.
		gameManager.enabled = false;
		gameManager.totalLevels = levelCount;
		gameManager.userVehicles = new List<UserVehicle>();
		for (int i = 0; i < vehicleCount; i++)
		{
			// Vehicle 1 spans speed 50 to 90 in 4 steps and torque 40 to 80 in 4; vehicle 2 spans
			// 70 to 120 in 5 and 60 to 120 in 5.
			gameManager.userVehicles.Add(new UserVehicle { minSpeed = 50 + 20 * i, maxSpeed = 90 + 30 * i, speedSteps = 4 + i, minTorque = 40 + 20 * i, maxTorque = 80 + 40 * i, torqueSteps = 4 + i });
		}
		UIcontroller ui = manager.AddComponent<UIcontroller>();
		MinimapManger minimap = manager.AddComponent<MinimapManger>();
		minimap.enabled = false;
		AdmobIntegration ads = manager.AddComponent<AdmobIntegration>();
		ads.bannerAdUnitId = "banner-unit";
		ads.interstitialAdUnitId = "interstitial-unit";
		manager.AddComponent<AudioSource>();
		GameObject sound = new GameObject("SoundManager");
		sound.AddComponent<AudioSource>();
		sound.AddComponent<SoundManager>();
		gameManager.cameraPivot = new GameObject("CameraPivot");
		gameManager.cameraPivot.AddComponent<CameraController>().enabled = false;

		// The splash text is the only top-level panel left active, so it is what the first screen
		// shows.
		ui.splashObject = text("splash", null, "Loading").gameObject;
		GameObject story = child("StoryBoard", null, false);
		ui.storyBoard = story.AddComponent<StoryBoard>();
		// Each page becomes a hidden text named story1 to story3, registered so it appears once a
		// script shows it.
		ui.storyBoard.storyBoardScreens = screens(story.transform, "story", "Story board 1 of 3", "Story board 2 of 3", "Story board 3 of 3");
		GameObject tutorial = child("GameTutorial", null, false);
		ui.gameTutorial = tutorial.AddComponent<GameTutorial>();
		ui.gameTutorial.tutorialScreens = screens(tutorial.transform, "tutorial", "Up and Down arrows or a touch drive", "Left and Right arrows or tilting steer", "Space or Brake brakes, Reverse drives back");

		GameObject menuObject = child("MainMenu", null, false);
		Transform menu = menuObject.transform;
		MainMenu mainMenu = menuObject.AddComponent<MainMenu>();
		ui.mainMenuObject = mainMenu;
		mainMenu.coinsEarnedLabel = text("coins", menu);
		// Each entry calls the selector with a zero-based index, so level_1 selects 0.
		mainMenu.levelsLayout = list(menu, "levels", "level_", levelCount, mainMenu.onLevelSelect);
		mainMenu.vehiclesLayout = list(menu, "vehicles", "vehicle_", vehicleCount, mainMenu.onVehicleSelect);
		mainMenu.speedUpdateFill = widget<Image>("speedFill", menu);
		mainMenu.coinsUpdateSpeedLabel = text("speedPrice", menu);
		mainMenu.speedUpdateBtn = button("UpgradeSpeed", menu, mainMenu.onUpdateSpeed);
		mainMenu.engineUpdateFill = widget<Image>("engineFill", menu);
		mainMenu.coinsUpdateEngineLabel = text("enginePrice", menu);
		mainMenu.engineUpdateBtn = button("UpgradeEngine", menu, mainMenu.onUpdateEngine);
		button("Start", menu, ui.onStartGame);
		button("Quit", menu, gameManager.quitApplication);
		// The notification and loading panels start hidden under the menu.
		mainMenu.notificationBg = child("notification", menu, false);
		mainMenu.confirmationLabel = text("message", mainMenu.notificationBg.transform);
		button("OK", mainMenu.notificationBg.transform, mainMenu.onNotificationOk);
		mainMenu.loadingBg = child("loading", menu, false);
		text("loadingText", mainMenu.loadingBg.transform, "Loading");

		GameObject hudObject = child("IngameHud", null, false);
		Transform hud = hudObject.transform;
		IngameHud ingameHud = hudObject.AddComponent<IngameHud>();
		gameManager._ingameHud = ingameHud;
		ingameHud.timerText = text("time", hud);
		ingameHud.speedText = text("speed", hud);
		gameManager.damageControlFill = widget<Image>("damageFill", hud);
		ingameHud.pauseButton = button("Pause", hud, ui.onPause);
		// Brake and Reverse are driven by hold and release through holdControls, not by click.
		holdControl(hud, "Brake", gameManager.onBrake);
		holdControl(hud, "Reverse", gameManager.onReverseGear);
		ingameHud.missionCompletedText = missionText(hud, "MissionCompleted", "Mission Completed");
		ingameHud.missionFailedText = missionText(hud, "MissionFailed", "Mission Failed");
		minimap.miniMap = child("minimap", hud);
		minimap.miniMap.AddComponent<Renderer>().sharedMaterial = new Material();
		minimap.minimapItems = new MinimapManger.MinimapItem[] { new MinimapManger.MinimapItem { indicator = indicator(hud, "carIcon") } };
		gameManager.bombIcon = indicator(hud, "bombIcon");

		ui.pauseGamePanel = child("PausePanel", null, false);
		ui.pauseGame = child("pauseMenu", ui.pauseGamePanel.transform);
		button("Resume", ui.pauseGame.transform, ui.onResume);
		button("Restart", ui.pauseGame.transform, ui.onRestart);
		button("Home", ui.pauseGame.transform, ui.onHome);
		ui.ingameConfirmation = child("confirmation", ui.pauseGamePanel.transform, false);
		text("question", ui.ingameConfirmation.transform, "Are you sure?");
		button("Yes", ui.ingameConfirmation.transform, ui.onIngameYes);
		button("No", ui.ingameConfirmation.transform, ui.onIngameNo);

		GameObject over = child("GameOver", null, false);
		GameOver gameOver = over.AddComponent<GameOver>();
		gameManager.gameOverPanel = gameOver;
		gameOver.gameOverStatusLabel = text("status", over.transform);
		gameOver.highSpeedTimeLabel = text("highSpeedTime", over.transform);
		gameOver.coinsFromHighSpeedTimeLabel = text("highSpeedCoins", over.transform);
		gameOver.timeLeftLabel = text("timeLeft", over.transform);
		gameOver.coinsFromTimeLeftLabel = text("timeLeftCoins", over.transform);
		gameOver.damageControlLabel = text("damageControl", over.transform);
		gameOver.coinsFromDamageControlLabel = text("damageControlCoins", over.transform);
		gameOver.nextLevelBtn = button("NextLevel", over.transform, gameOver.onNextLevelBtn).gameObject;
		button("Retry", over.transform, gameOver.onRetryBtn);
		button("Home", over.transform, gameOver.goToHome);
	}

	private static GameObject child(string name, Transform parent, bool active = true)
	{
		GameObject obj = new GameObject(name);
		obj.transform.parent = parent;
		// Inactive parents hide everything under them, which is how the panels start closed.
		obj.SetActive(active);
		return obj;
	}

	private T widget<T>(string name, Transform parent) where T : Component, new()
	{
		T component = child(name, parent).AddComponent<T>();
		// Registration order is the order in which screen() prints.
		widgets.Add(component);
		return component;
	}

	private Text text(string name, Transform parent, string value = "")
	{
		Text label = widget<Text>(name, parent);
		label.text = value;
		return label;
	}

	private GameObject indicator(Transform parent, string name)
	{
		GameObject obj = child(name, parent);
		// The Transform is registered, so screen() prints the indicator's position.
		widgets.Add(obj.transform);
		return obj;
	}

	private Button button(string name, Transform parent, Action onClick)
	{
		Button button = widget<Button>(name, parent);
		button.onClick.AddListener(onClick);
		return button;
	}

	private void holdControl(Transform parent, string name, Action<bool> onHold)
	{
		// No click listener is attached; the handler gets true on hold and false on release.
		widget<Button>(name, parent);
		holdControls[name] = onHold;
	}

	private GameObject[] screens(Transform parent, string name, params string[] texts)
	{
		GameObject[] result = new GameObject[texts.Length];
		for (int i = 0; i < texts.Length; i++)
		{
			result[i] = text(name + (i + 1), parent, texts[i]).gameObject;
			// Pages start hidden, one text object each.
			result[i].SetActive(false);
		}
		return result;
	}

	/// <summary>
	/// A mission text whose clip calls AnimationEvents.onTextEvent a second after it is shown.
	/// </summary>
	private Text missionText(Transform parent, string name, string value)
	{
		Text label = text(name, parent, value);
		label.gameObject.AddComponent<AnimationEvents>();
		label.gameObject.AddComponent<Animator>().eventFunction = "onTextEvent";
		// Hidden after the Animator is added, so the clip's timer starts from zero when a script
		// first shows the text.
		label.gameObject.SetActive(false);
		return label;
	}

	private Transform list(Transform parent, string name, string entry, int count, Action<int> select)
	{
		Transform layout = child(name, parent).transform;
		for (int i = 0; i < count; i++)
		{
			// A copy for each pass, so each lambda keeps its own index instead of sharing the loop
			// variable, which would end at count.
			int id = i;
			Button item = button(entry + (i + 1), layout, () => select(id));
			// The Image is not registered, so screen() lists the entry only once, as a button.
			item.gameObject.AddComponent<Image>();
			child("locked", item.transform);
			child("selected", item.transform);
		}
		return layout;
	}
}
