/*
 * Tests play the game through text commands given to a GameScene, where each command must be
 * accepted, then check the rendered screen lines, the car's state and the JSON files the game
 * saves. Each test gets its own empty temp folder, which `Dispose` deletes afterwards. Saved state
 * is set up by writing JSON fragments into that folder before the scene starts. Starting a second
 * GameScene on the same folder shows what carries over between runs. The shared command lists
 * reach the main menu or a running level in the same way every time.
 */
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The engine stand-in is static, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test plays the example's scene on an empty save folder as a player would.
/// </summary>
public class GameTests : IDisposable
{
	/// <summary>
	/// Waits out the splash, then passes the three story board pages on a fresh save.
	/// </summary>
	private static readonly string[] toMenu = { "wait 0.2", "press Space", "press touch", "press Space" };

	/// <summary>
	/// Adds Start and three more presses, which pass the tutorial of the first level.
	/// </summary>
	private static readonly string[] toPlay = toMenu.Concat(new[] { "click Start", "press Space", "press touch", "press Space" }).ToArray();

	/// <summary>
	/// Saved flags that skip both the story board and the tutorial.
	/// </summary>
	private const string playedBefore = "\"isStoryBoardCompleted\":true,\"isTutorialCompleted\":true";

	/// <summary>
	/// xUnit makes a new instance for every test, so each test gets a fresh folder name.
	/// </summary>
	private readonly string folder = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid());

	public void Dispose()
	{
		Directory.Delete(folder, true);
	}

	private GameScene start(params string[] lines)
	{
		// Every start makes a new scene on the same folder, so files saved by an earlier start are
		// read again.
		GameScene game = new GameScene(folder);
		play(game, lines);
		return game;
	}

	private static void play(GameScene game, params string[] lines)
	{
		foreach (string line in lines)
		{
			// The command is also the failure message, so a refused step names itself.
			Assert.True(game.run(line), line);
		}
	}

	private static string[] screen(GameScene game)
	{
		// Gives the screen as separate lines with blank ones dropped, so the Contains checks must
		// match whole lines.
		return game.screen().Split('\n', StringSplitOptions.RemoveEmptyEntries);
	}

	private static int number(GameScene game, string name)
	{
		// Finds the one line "name: value" and parses what follows; "timeLeft: 12" gives 12. If
		// there is no such line, or more than one, Single throws.
		return int.Parse(screen(game).Single(line => line.StartsWith(name + ": ")).Substring(name.Length + 2));
	}

	private void save(string file, string json)
	{
		Directory.CreateDirectory(folder);
		// The callers pass only the members, so the braces are added here to make one JSON object.
		File.WriteAllText(Path.Combine(folder, file), "{" + json + "}");
	}

	private string saved(string file)
	{
		return File.ReadAllText(Path.Combine(folder, file));
	}

	/// <summary>
	/// Read through the singleton on each use, so after a restart or next level it gives the
	/// current car.
	/// </summary>
	private static CarController car => GameManager.getInstance().m_Car;

	[Fact]
	public void FirstStartShowsTheStoryBoardOnceThenTheMainMenu()
	{
		GameScene game = start();
		Assert.Contains("splash: Loading", screen(game));
		play(game, "wait 0.2");
		Assert.Contains("story1: Story board 1 of 3", screen(game));
		play(game, "press Space", "press touch", "press Space");
		Assert.Contains("[Start]", screen(game));
		Assert.Contains("\"isStoryBoardCompleted\":true", saved("usergamedata.dat"));
		// The new scene reads the saved flag and goes from the splash straight to the menu.
		game = start("wait 0.2");
		Assert.Contains("[Start]", screen(game));
	}

	[Fact]
	public void MainMenuSelectsOnlyUnlockedEntriesAndSavesTheVehicle()
	{
		// Only vehicles are unlocked here, so level_2 stays locked with the default level count.
		save("usergamedata.dat", playedBefore + ",\"vehiclesUnlocked\":2");
		GameScene game = start("wait 0.2", "click level_2", "click vehicle_2");
		string[] lines = screen(game);
		Assert.Contains("[level_1] selected", lines);
		Assert.Contains("[level_2] locked", lines);
		Assert.Contains("[vehicle_1]", lines);
		Assert.Contains("[vehicle_2] selected", lines);
		// The second vehicle is saved as index 1.
		Assert.Contains("\"activeVehicle\":1", saved("usergamedata.dat"));
	}

	[Fact]
	public void UpgradesCostTheShownPriceAndTooFewCoinsOpenTheNotification()
	{
		save("usergamedata.dat", playedBefore + ",\"userCoins\":40");
		// Forty coins and a first step priced at 10 leave 30; the next step shows a price of 30.
		GameScene game = start("wait 0.2", "click UpgradeSpeed");
		string[] lines = screen(game);
		Assert.Contains("coins: 30", lines);
		Assert.Contains("speedFill: 0.5", lines);
		Assert.Contains("speedPrice: 30", lines);
		Assert.Contains("\"speedIndex\":1", saved("user_vehicle_0.dat"));
		Assert.Contains("\"userCoins\":30", saved("usergamedata.dat"));
		// A balance equal to the price is refused.
		play(game, "click UpgradeSpeed");
		Assert.Contains("message: You Do Not Have Enough Coins", screen(game));
		play(game, "click OK");
		Assert.DoesNotContain("[OK]", screen(game));
		Assert.Contains("coins: 30", screen(game));
	}

	[Fact]
	public void StartingALevelRunsTheTutorialOnceThenPlaysWithTheUpgrades()
	{
		save("usergamedata.dat", "\"isStoryBoardCompleted\":true");
		// Speed step 2 of 4 between 50 and 90 should give 50 + 40·2/4 = 70, and torque step 1 of 4
		// between 40 and 80 should give 40 + 40·1/4 = 50.
		save("user_vehicle_0.dat", "\"minSpeed\":50,\"maxSpeed\":90,\"speedSteps\":4,\"speedIndex\":2,\"minTorque\":40,\"maxTorque\":80,\"torqueSteps\":4,\"torqueIndex\":1");
		GameScene game = start("wait 0.2", "click Start");
		Assert.Contains("tutorial1: Up and Down arrows or a touch drive", screen(game));
		play(game, "press Space", "press touch", "press Space");
		// The clock reads minutes then seconds, so a fresh level shows 1 minute 0 seconds.
		Assert.Contains("time: Time : 1 : 0", screen(game));
		Assert.Equal(70f, car.topSpeed);
		Assert.Equal(50f, car.maxTourque);
		// A level with no map texture still starts.
		game = start();
		// The map texture is replaced with null after the scene is built but before the level
		// loads.
		Resources.add("ingame/maps/level_1", null);
		play(game, "wait 0.2", "click Start");
		Assert.Contains("time: Time : 1 : 0", screen(game));
		Assert.Contains("bombIcon: x 0 z 250", screen(game));
	}

	[Fact]
	public void DrivingMovesTheCarAndTheHudCameraAndMinimapFollow()
	{
		GameScene game = start(toPlay);
		play(game, "hold UpArrow", "wait 3");
		// Three seconds of driving take the 60 second clock to 57.
		Assert.Contains("time: Time : 0 : 57", screen(game));
		Vector3 position = car.transform.position;
		Assert.True(position.z > 20f);
		// The shown speed is the current speed truncated to an int.
		Assert.Contains(FormattableString.Invariant($"speed: {(int)car.currentSpeed} Kmph"), screen(game));
		// The minimap shows the car's z with at most one decimal in the invariant culture.
		Assert.Contains(FormattableString.Invariant($"carIcon: x 0 z {position.z:0.#}"), screen(game));
		Assert.Contains("bombIcon: x 0 z 250", screen(game));
		Vector3 camera = GameManager.getInstance().cameraPivot.transform.position;
		// The camera trails the car by at most 2 units along z.
		Assert.InRange(camera.z, position.z - 2f, position.z);
	}

	[Fact]
	public void BrakeReverseSteeringAndTouchDriveTheCar()
	{
		GameScene game = start(toPlay);
		play(game, "hold touch", "wait 1", "hold RightArrow", "wait 1");
		// A touch gives throttle, and steering right moves the car toward positive x.
		Assert.True(car.transform.position.x > 0.5f);
		play(game, "release RightArrow", "tilt -1", "wait 1");
		// Tilting left turns the yaw below 0, which reads as above 180.
		Assert.True(car.transform.eulerAngles.y > 180f);
		// Across the 0/360 yaw the camera stays behind the car.
		Assert.True(Vector3.Dot(car.transform.position - GameManager.getInstance().cameraPivot.transform.position, car.transform.rotation * Vector3.forward) > 0f);
		play(game, "hold Brake", "wait 1");
		Assert.Equal(0f, car.currentSpeed);
		play(game, "release Brake", "hold Reverse", "wait 1");
		// Reverse gives a velocity against the car's facing.
		Assert.True(Vector3.Dot(car.GetComponent<Rigidbody>().velocity, car.transform.rotation * Vector3.forward) < 0f);
		play(game, "release touch", "hold Space", "wait 1");
		// With the touch released, Space alone brings the car to a stop.
		Assert.Equal(0f, car.currentSpeed);
	}

	[Fact]
	public void EnginePitchRisesAcrossAGearBandAndDropsWithoutThrottle()
	{
		GameScene game = start(toPlay);
		play(game, "hold UpArrow", "wait 1.5");
		int[] gears = car.gearSpeeds;
		Assert.Equal(2, car.currentGear);
		// In gear 2 the pitch runs linearly from 1 at gears[1] to 1.4 at gears[2], and the game
		// rounds it to two decimals.
		float expected = (car.currentSpeed - gears[1]) * 0.4f / (gears[2] - gears[1]) + 1f;
		Assert.Equal(Math.Round(expected, 2), car.GetComponent<AudioSource>().pitch, 3);
		play(game, "release UpArrow");
		// With the throttle released, the pitch falls to 0.5 whatever the speed.
		Assert.Equal(0.5f, car.GetComponent<AudioSource>().pitch);
	}

	[Fact]
	public void CollisionsTakeTheirZImpulseOffDamageControlUntilTheMissionFails()
	{
		GameScene game = start(toPlay);
		play(game, "hit 30000");
		// An impulse of 30000 takes 30 points off 100, so the bar shows 0.7.
		Assert.Contains("damageFill: 0.7", screen(game));
		// A negative impulse still lowers the bar, and 70 less 90 stops at 0 instead of going
		// below.
		play(game, "hit -90000");
		Assert.Contains("damageFill: 0", screen(game));
		Assert.Equal(0L, car.getDamageControl());
		Assert.Contains("MissionFailed: Mission Failed", screen(game));
	}

	[Fact]
	public void ReachingTheTargetCompletesThePaidMissionAndUnlocksTheNextLevel()
	{
		GameScene game = start(toPlay);
		// 20000 takes damage control to 80; 12.8 s at full throttle reach the target at z 250.
		play(game, "hit 20000", "hold UpArrow", "wait 12.8");
		Assert.Contains("MissionCompleted: Mission Completed", screen(game));
		// The result screen comes only after a delay, so the status is still hidden here.
		Assert.DoesNotContain("status: Completed", screen(game));
		play(game, "wait 1");
		Assert.Contains("status: Completed", screen(game));
		Assert.Equal(80, number(game, "damageControl"));
		// 80 points of damage control pay 400 coins, 5 coins a point.
		Assert.Equal(400, number(game, "damageControlCoins"));
		Assert.Equal(10 * number(game, "timeLeft"), number(game, "timeLeftCoins"));
		Assert.Equal(10 * number(game, "highSpeedTime"), number(game, "highSpeedCoins"));
		// The saved balance starts from zero here, so it must equal the sum of the three rewards.
		int coins = number(game, "damageControlCoins") + number(game, "timeLeftCoins") + number(game, "highSpeedCoins");
		Assert.Contains("\"levelsUnlocked\":1", saved("usergamedata.dat"));
		Assert.Contains("\"userCoins\":" + coins, saved("usergamedata.dat"));
	}

	[Fact]
	public void TimeOutFailsTheMissionWithoutANextLevel()
	{
		GameScene game = start(toPlay);
		// After 59 seconds the 60 second clock is still running.
		play(game, "wait 59");
		Assert.DoesNotContain("MissionFailed: Mission Failed", screen(game));
		// 2.5 more seconds pass the end of the clock and the delay before the result screen.
		play(game, "wait 2.5");
		Assert.Contains("status: Failed", screen(game));
		Assert.DoesNotContain("[NextLevel]", screen(game));
		Assert.Contains("\"levelsUnlocked\":0", saved("usergamedata.dat"));
	}

	[Fact]
	public void AfterTheGameOverRetryNextLevelAndHomeWork()
	{
		GameScene game = start(toPlay);
		// After completing level 1, NextLevel loads a level with its target at z 350 and a 45
		// second clock.
		play(game, "hold UpArrow", "wait 15", "release UpArrow", "click NextLevel");
		Assert.Contains("bombIcon: x 0 z 350", screen(game));
		Assert.Contains("time: Time : 0 : 45", screen(game));
		// The 100000 hit empties damage control; 1.5 s let the result screen appear before Retry.
		play(game, "hold UpArrow", "wait 2", "hit 100000", "wait 1.5", "release UpArrow", "click Retry");
		Assert.DoesNotContain("status: Failed", screen(game));
		Assert.Contains("time: Time : 0 : 45", screen(game));
		// Retry puts the car back at the start of the same level.
		Assert.Equal(0f, car.transform.position.z);
		play(game, "hit 100000", "wait 1.5", "click Home");
		Assert.Contains("[Start]", screen(game));
		Assert.Contains("[level_2] selected", screen(game));
	}

	[Fact]
	public void LevelsUnlockOnlyFromTheHighestOpenOneAndPastTheLastReplayIt()
	{
		save("usergamedata.dat", playedBefore + ",\"levelsUnlocked\":1");
		// Completing level_1 when level_2 is already open leaves the saved count at 1.
		GameScene game = start("wait 0.2", "click level_1", "click Start", "hold UpArrow", "wait 15");
		Assert.Contains("\"levelsUnlocked\":1", saved("usergamedata.dat"));
		play(game, "release UpArrow", "click NextLevel", "hold UpArrow", "wait 19");
		Assert.Contains("\"levelsUnlocked\":2", saved("usergamedata.dat"));
		play(game, "release UpArrow", "click NextLevel");
		// After the second level, NextLevel gives the z 350 target again.
		Assert.Contains("bombIcon: x 0 z 350", screen(game));
	}

	[Fact]
	public void PauseStopsPlayAndHomeAsksFirstWhileEscapeStepsBack()
	{
		GameScene game = start(toPlay);
		play(game, "hold UpArrow", "wait 1", "click Pause", "wait 2");
		Assert.Contains("[Resume]", screen(game));
		// Pausing after 1 s leaves the clock at 59 through the two paused seconds, and the car
		// script is disabled.
		Assert.Contains("time: Time : 0 : 59", screen(game));
		Assert.False(car.enabled);
		// Escape in the pause menu resumes play.
		play(game, "press Escape");
		Assert.DoesNotContain("[Resume]", screen(game));
		// Home asks first and hides the pause menu while the question is open.
		play(game, "press Escape", "click Home");
		Assert.Contains("question: Are you sure?", screen(game));
		Assert.DoesNotContain("[Resume]", screen(game));
		// Escape closes the question and No goes back to the pause menu.
		play(game, "press Escape", "click Resume", "click Pause", "click Home", "click No");
		Assert.Contains("[Resume]", screen(game));
		play(game, "click Restart");
		Assert.Contains("time: Time : 1 : 0", screen(game));
		play(game, "click Pause", "click Home", "click Yes");
		Assert.Contains("[Start]", screen(game));
		// Leaving from the pause restores normal time before the menu shows.
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void EscapeInTheMainMenuAsksToExitAfterClosingANotification()
	{
		GameScene game = start(toMenu);
		play(game, "press Escape");
		Assert.Contains("question: Are you sure?", screen(game));
		// No closes the question, then Escape opens it again and a second Escape closes it.
		play(game, "click No", "press Escape", "press Escape");
		Assert.DoesNotContain("question: Are you sure?", screen(game));
		// Without coins the upgrade opens the notification, and Escape closes only that, not
		// asking to exit.
		play(game, "click UpgradeSpeed", "press Escape");
		Assert.DoesNotContain("[OK]", screen(game));
		Assert.DoesNotContain("question: Are you sure?", screen(game));
		play(game, "press Escape", "click Yes");
		Assert.True(Application.quitRequested);
		start("wait 0.2", "click Quit");
		Assert.True(Application.quitRequested);
	}

	[Fact]
	public void SavedFilesAreReadAtStartAndAnUnreadableOneGivesTheDefaults()
	{
		// The unreadable file gives default data, so the story board shows again and one vehicle
		// is unlocked.
		save("usergamedata.dat", "not json");
		save("user_vehicle_1.dat", "\"minSpeed\":1,\"maxSpeed\":2,\"speedSteps\":3,\"speedIndex\":2");
		GameScene game = start("wait 0.2");
		Assert.Contains("story1: Story board 1 of 3", screen(game));
		Assert.Equal(1, GameManager.getInstance().userGameData.vehiclesUnlocked);
		// Each vehicle file is read on its own, so vehicle 1 still gets its saved step.
		Assert.Equal(2, GameManager.getInstance().userVehicles[1].speedIndex);
	}

	[Fact]
	public void UpgradePricesGrowWithTheStepAndTheVehicle()
	{
		save("usergamedata.dat", playedBefore + ",\"vehiclesUnlocked\":2,\"activeVehicle\":1");
		save("user_vehicle_1.dat", "\"speedSteps\":5,\"speedIndex\":2,\"torqueSteps\":5");
		GameScene game = start("wait 0.2");
		// Vehicle 1 at speed step 2 shows 120, and at engine step 0 shows 20.
		Assert.Contains("speedPrice: 120", screen(game));
		Assert.Contains("enginePrice: 20", screen(game));
	}

	[Fact]
	public void AMaxedStatIsDisabledAndBothMaxedUnlockTheNextVehicle()
	{
		save("usergamedata.dat", playedBefore + ",\"vehiclesUnlocked\":1,\"userCoins\":1000");
		// Vehicle 0 has one speed step left and its engine already at the top.
		save("user_vehicle_0.dat", "\"speedSteps\":4,\"speedIndex\":3,\"torqueSteps\":4,\"torqueIndex\":4");
		save("user_vehicle_1.dat", "\"speedSteps\":4,\"speedIndex\":3,\"torqueSteps\":4,\"torqueIndex\":4");
		GameScene game = start("wait 0.2");
		Assert.Contains("[UpgradeEngine] disabled", screen(game));
		Assert.Contains("[vehicle_2] locked", screen(game));
		play(game, "click UpgradeSpeed");
		Assert.Contains("[UpgradeSpeed] disabled", screen(game));
		Assert.Contains("[vehicle_2]", screen(game));
		Assert.Contains("\"vehiclesUnlocked\":2", saved("usergamedata.dat"));
		// Maxing the last vehicle is paid for and unlocks nothing.
		play(game, "click vehicle_2", "click UpgradeSpeed");
		Assert.Contains("coins: 700", screen(game));
		Assert.Contains("\"vehiclesUnlocked\":2", saved("usergamedata.dat"));
	}

	[Fact]
	public void AdsShowAtThePauseAndExitPrompts()
	{
		StringWriter output = new StringWriter();
		TextWriter console = Console.Out;
		// The ad calls print to the console, so the output is captured to check them in order.
		Console.SetOut(output);
		try
		{
			GameScene game = start(toPlay);
			play(game, "click Pause");
			Assert.EndsWith("ad: banner shown\n", output.ToString());
			play(game, "click Home");
			Assert.EndsWith("ad: interstitial shown\nad: interstitial (interstitial-unit) loaded\n", output.ToString());
			play(game, "click Yes");
			Assert.EndsWith("ad: banner hidden\n", output.ToString());
		}
		finally
		{
			// Restores the console even when an assertion fails.
			Console.SetOut(console);
		}
	}

	[Fact]
	public void TrafficCarsMoveForwardEachFrame()
	{
		GameScene game = start(toPlay);
		float z = GameObject.Find("traffic").transform.position.z;
		play(game, "wait 1");
		// Expects 0.5 units a frame over the 55 frames that one second runs, compared to one
		// decimal place.
		Assert.Equal(z + 0.5f * 55, GameObject.Find("traffic").transform.position.z, 1);
	}
}
