/*
 * Runs one level from start to finish and stores progress. Awake sets the static instance, then
 * loads UserData and per-vehicle tuning from JSON files in persistentDataPath. UIcontroller calls
 * buildEnvironment to create the level and car prefabs, then calls startGame, or resetCarPosition
 * for the tutorial. Update then drives the HUD, the time-out or damage failure, and the arrival
 * check, and disables the component when the run ends. FixedUpdate advances the countdown only
 * while UIcontroller reports the game as not paused.
 */
using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;


/// <summary>
/// The player's progress, written as JSON to usergamedata.dat by saveUserData.
/// </summary>
[Serializable]
public class UserData
{
	public int levelsUnlocked;

	public int vehiclesUnlocked;

	public int activeVehicle;

	public int userCoins;

	public bool isTutorialCompleted;

	public bool isStoryBoardCompleted;
}

/// <summary>
/// Per-vehicle tuning ranges; startGame picks speed and torque within each range from the matching
/// index and step count.
/// </summary>
[Serializable]
public class UserVehicle
{
	public int minTorque;

	public int maxTorque;

	public int torqueSteps;

	public int minSpeed;

	public int maxSpeed;

	public int speedSteps;

	public int speedIndex;

	public int torqueIndex;
}

public class GameManager : MonoBehaviour
{
	public bool IsMobile = true;

	public IngameHud _ingameHud;

	public int timeToReach = 120;

	private float countDownTimer;

	private Vector3 targetPosition;

	public GameObject carObject;

	public GameObject targetObject;

	public GameOver gameOverPanel;

	public CarController m_Car;

	public int totalLevels = 2;

	/// <summary>
	/// Set in Awake, so getInstance returns null until then; if several instances exist, the last
	/// one to run Awake is kept.
	/// </summary>
	private static GameManager _mInstance;

	private bool isKeyDown;

	private bool activateReverseGear;

	private bool isLevelCompleted;

	private GameObject environmentObj;

	[HideInInspector]
	public UserData userGameData;

	private int previousSecond;

	private int timeLeft;

	public GameObject bombIcon;

	public Image damageControlFill;

	public GameObject cameraPivot;

	private int currentLevel;

	public List<UserVehicle> userVehicles;

	private void Awake()
	{
		// -1 is Unity's SleepTimeout.NeverSleep, which keeps the screen on during play.
		Screen.sleepTimeout = -1;
		_mInstance = this;
		// Loading in Awake makes userGameData ready before UIcontroller.Update reads
		// isStoryBoardCompleted on its first splash frames.
		loadUserData();
		loadUserVehicles();
	}

	private void Start()
	{
	}

	private void Update()
	{
		// The countdown timer is truncated to whole seconds. For example, 45.7 s elapsed of 120
		// leaves 74, shown as 1:14.
		timeLeft = timeToReach - (int)countDownTimer;
		int seconds = timeLeft % 60;
		int minutes = timeLeft / 60;
		_ingameHud.setTime(minutes, seconds);
		_ingameHud.setSpeed(m_Car.currentSpeed);
		previousSecond = seconds;
		// Failure disables this component and returns, so success cannot follow in this frame or
		// later.
		if (timeLeft < 1 || m_Car.getDamageControl() == 0L)
		{
			_ingameHud.showMissionFailed();
			enabled = false;
			m_Car.forceStop();
			return;
		}
		// Failure is checked first and returns, so success is tested only while time and damage
		// both remain. Arrival means being within 7 units of endPosition in local coordinates.
		float distanceToTarget = Vector3.Distance(carObject.transform.localPosition, targetPosition);
		if (distanceToTarget < 7f)
		{
			_ingameHud.showMissionCompleted();
			isLevelCompleted = true;
			m_Car.forceStop();
			// Progress unlocks only when the level played is the highest one unlocked, and it is
			// clamped to totalLevels.
			if (currentLevel == userGameData.levelsUnlocked)
			{
				userGameData.levelsUnlocked++;
			}
			if (userGameData.levelsUnlocked >= totalLevels)
			{
				userGameData.levelsUnlocked = totalLevels;
			}
			saveUserData();
			enabled = false;
		}
		// Escape reaches UIcontroller.onBackPressed only while this component is enabled, which
		// means during a run.
		if (Input.GetKeyDown(KeyCode.Escape))
		{
			Debug.Log(" from gagme manager");
			GetComponent<UIcontroller>().onBackPressed();
		}
	}

	private void FixedUpdate()
	{
		// The countdown advances by fixed steps while the UI pause flag is clear. Time.timeScale
		// of 0 during a pause also stops FixedUpdate.
		if (!GetComponent<UIcontroller>().getIsGamePaused())
		{
			countDownTimer += Time.fixedDeltaTime;
		}
	}

	/// <summary>
	/// Places the car at the track start and shows it, without setting the target, timer or vehicle
	/// stats.
	/// </summary>
	public void resetCarPosition()
	{
		RoadTrackParams trackParams = environmentObj.GetComponent<RoadTrackParams>();
		carObject.transform.localPosition = trackParams.startPosition;
		carObject.transform.localRotation = Quaternion.Euler(trackParams.startRotation);
		carObject.SetActive(true);
	}

	/// <summary>
	/// buildEnvironment must run first, because this reads environmentObj and configures the new
	/// m_Car.
	/// </summary>
	public void startGame()
	{
		Time.timeScale = 1f;
		RoadTrackParams trackParams = environmentObj.GetComponent<RoadTrackParams>();
		carObject.transform.localPosition = trackParams.startPosition;
		carObject.transform.localRotation = Quaternion.Euler(trackParams.startRotation);
		targetPosition = trackParams.endPosition;
		timeToReach = trackParams.timeToReach;
		countDownTimer = 0f;
		timeLeft = timeToReach;
		isLevelCompleted = false;
		_ingameHud.missionCompletedText.gameObject.SetActive(false);
		_ingameHud.missionFailedText.gameObject.SetActive(false);
		_ingameHud.pauseButton.gameObject.SetActive(true);
		carObject.SetActive(true);
		// Integer interpolation that multiplies before it divides. For example, minSpeed 100,
		// maxSpeed 200, speedIndex 2 and speedSteps 4 give 100 + 100 × 2 / 4 = 150. A step count
		// of 0 throws DivideByZeroException.
		UserVehicle userVehicle = userVehicles[userGameData.activeVehicle];
		m_Car.topSpeed = userVehicle.minSpeed + (userVehicle.maxSpeed - userVehicle.minSpeed) * userVehicle.speedIndex / userVehicle.speedSteps;
		m_Car.maxTourque = userVehicle.minTorque + (userVehicle.maxTorque - userVehicle.minTorque) * userVehicle.torqueIndex / userVehicle.torqueSteps;
		m_Car.startCar();
		_ingameHud.gameObject.SetActive(true);
		// Re-enabling the component restarts the per-frame checks in Update, which a previous
		// run's end had switched off.
		enabled = true;
		GetComponent<MinimapManger>().buildMiniMap(trackParams.trackSize, currentLevel);
		GetComponent<MinimapManger>().enabled = true;
		Vector3 localPosition = targetPosition;
		localPosition.y = 2f;
		bombIcon.transform.localPosition = localPosition;
		GetComponent<UIcontroller>().setIsGamePaused(false);
	}

	public static GameManager getInstance()
	{
		return _mInstance;
	}

	public void showGameOver()
	{
		gameOverPanel.showGameOver(isLevelCompleted);
		GetComponent<AudioSource>().volume = 1f;
	}

	public void quitApplication()
	{
		Application.Quit();
	}

	public void onReverseGear(bool activate)
	{
		m_Car.onReverseGear(activate);
	}

	public void onBrake(bool apply)
	{
		m_Car.onApplyBrake(apply);
	}

	/// <summary>
	/// Replaces any previous level and car. Levels and vehicles are loaded from Resources with
	/// 1-based numbers, so level 0 loads road_environment_1. currentLevel is clamped to the last
	/// level first.
	/// </summary>
	public void buildEnvironment()
	{
		if (environmentObj != null)
		{
			DestroyObject(environmentObj);
		}
		if (currentLevel > totalLevels - 1)
		{
			currentLevel = totalLevels - 1;
		}
		environmentObj = Instantiate(Resources.Load("prefs/levels/road_environment_" + (currentLevel + 1), typeof(GameObject))) as GameObject;
		if (carObject != null)
		{
			DestroyObject(carObject);
		}
		int vehicleNumber = userGameData.activeVehicle + 1;
		Debug.Log("activeVehicle = " + vehicleNumber);
		carObject = Instantiate(Resources.Load("prefs/vehicles/vehicle_" + vehicleNumber, typeof(GameObject))) as GameObject;
		m_Car = carObject.GetComponent<CarController>();
		// The car stays hidden until startGame or resetCarPosition. The first minimap item is
		// pointed at it, and it becomes the camera's target.
		carObject.SetActive(false);
		GetComponent<MinimapManger>().minimapItems[0].target = carObject;
		cameraPivot.GetComponent<CameraController>().cameraTarget = carObject.transform;
		cameraPivot.GetComponent<CameraController>().enabled = true;
	}

	/// <summary>
	/// Saves the flag before starting, so the tutorial is skipped on the next launch.
	/// </summary>
	public void onTutorialCompleted()
	{
		userGameData.isTutorialCompleted = true;
		saveUserData();
		startGame();
	}

	public void onStoryBoardCompleted()
	{
		userGameData.isStoryBoardCompleted = true;
		saveUserData();
	}

	public void setCurrentLevel(int level)
	{
		currentLevel = level;
	}

	public void incrementCurrentLevel()
	{
		currentLevel++;
	}

	private bool getIsLevelCompleted()
	{
		return isLevelCompleted;
	}

	public int getTimeLeft()
	{
		return timeLeft;
	}

	public void saveUserData()
	{
		File.WriteAllText(Application.persistentDataPath + "/usergamedata.dat", JsonUtility.ToJson(userGameData));
	}

	/// <summary>
	/// Destroys the level but only hides the car; the next buildEnvironment destroys the car.
	/// </summary>
	public void goToHome()
	{
		GetComponent<UIcontroller>().showHome();
		carObject.SetActive(false);
		DestroyObject(environmentObj);
		environmentObj = null;
		_ingameHud.pauseButton.gameObject.SetActive(false);
		GetComponent<UIcontroller>().pauseGame.SetActive(true);
		GetComponent<UIcontroller>().pauseGamePanel.SetActive(false);
		enabled = false;
	}

	/// <summary>
	/// Only ArgumentException, which JsonUtility throws for malformed JSON, is turned into null;
	/// file read errors still propagate.
	/// </summary>
	private static T readJson<T>(string path) where T : class
	{
		try
		{
			return JsonUtility.FromJson<T>(File.ReadAllText(path));
		}
		catch (ArgumentException)
		{
			return null;
		}
	}

	/// <summary>
	/// A missing or unparsable file leaves a fresh profile with level 0 and only the first vehicle
	/// unlocked.
	/// </summary>
	private void loadUserData()
	{
		UserData loadedData = null;
		if (File.Exists(Application.persistentDataPath + "/usergamedata.dat"))
		{
			loadedData = readJson<UserData>(Application.persistentDataPath + "/usergamedata.dat");
		}
		if (loadedData != null)
		{
			userGameData = loadedData;
		}
		else
		{
			userGameData = new UserData();
			userGameData.levelsUnlocked = 0;
			userGameData.activeVehicle = 0;
			userGameData.vehiclesUnlocked = 1;
		}
		Debug.Log("user data = " + userGameData.activeVehicle + " path = " + Application.persistentDataPath);
	}

	/// <summary>
	/// Checks slots 0 to 9. A slot's file replaces the inspector default at that index, so
	/// userVehicles must already hold an entry for every file found.
	/// </summary>
	private void loadUserVehicles()
	{
		for (int i = 0; i < 10; i++)
		{
			string path = Application.persistentDataPath + "/user_vehicle_" + i + ".dat";
			if (File.Exists(path))
			{
				UserVehicle loadedVehicle = readJson<UserVehicle>(path);
				if (loadedVehicle != null)
				{
					userVehicles[i] = loadedVehicle;
				}
			}
		}
	}

	public void saveVehicle(int vehicleId)
	{
		string path = Application.persistentDataPath + "/user_vehicle_" + vehicleId + ".dat";
		File.WriteAllText(path, JsonUtility.ToJson(userVehicles[vehicleId]));
	}

	public void saveActiveVehicle()
	{
		string path = Application.persistentDataPath + "/user_vehicle_" + userGameData.activeVehicle + ".dat";
		File.WriteAllText(path, JsonUtility.ToJson(userVehicles[userGameData.activeVehicle]));
	}

	/// <summary>
	/// Writes at most ten slots, matching the range loadUserVehicles reads.
	/// </summary>
	public void saveAllVehicles()
	{
		for (int i = 0; i < 10 && i < userVehicles.Count; i++)
		{
			string path = Application.persistentDataPath + "/user_vehicle_" + i + ".dat";
			File.WriteAllText(path, JsonUtility.ToJson(userVehicles[i]));
		}
	}
}
