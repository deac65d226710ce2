/*
 * A state machine over UIStates that drives the splash screen, story board, main menu, game start,
 * pause menu and exit confirmations. Update polls the current state each frame, using updateTime
 * both for the splash delay and to put off building the level until the loading screen has shown.
 * Back-button presses from GameManager come in through onBackPressed, and the UI buttons call the
 * public handlers. Pausing sets Time.timeScale, disables the car and sets a flag that
 * GameManager.FixedUpdate reads. Banner and interstitial ads are shown and hidden at these
 * transitions.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIcontroller : MonoBehaviour
{
	public enum UIStates
	{
		UI_SPLASH = 0,
		UI_MAIN_MENU = 1,
		UI_INGAME = 2,
		UI_INGAME_PAUSE = 3,
		UI_INGAME_GAMEOVER = 4,
		UI_INGAME_EXIT_CONFIRMATION = 5,
		UI_MAIN_MENU_EXIT_CONFIRMATION = 6,
	}

    public MainMenu mainMenuObject;

    public GameObject splashObject;

    public GameTutorial gameTutorial;

    public GameObject pauseGamePanel;

    public GameObject pauseGame;

    public GameObject ingameConfirmation;

    public StoryBoard storyBoard;

    private float updateTime;

    private bool isGamePausedUI;

    public bool isOpenedMainMenu;

    private bool isStoryBoardStarted;

    private UIStates currentState;

    private bool canStartGame;

    /// <summary>
    /// updateTime starts at 0 here, so the splash stays for the first frames that add up to more
    /// than 0.1 s.
    /// </summary>
    private void Awake()
	{
		isGamePausedUI = false;
		isOpenedMainMenu = false;
		isStoryBoardStarted = false;
		setUIState(UIStates.UI_SPLASH);
		splashObject.SetActive(true);
	}

	private void Update()
	{
		switch (currentState)
		{
		case UIStates.UI_SPLASH:
			if (updateTime > 0.1f)
			{
				splashObject.SetActive(false);
				// The state stays UI_SPLASH while the story board runs, so this check repeats
				// every frame. The story board is started once. The main menu opens on the first
				// frame after GameManager.onStoryBoardCompleted sets the flag.
				if (!GameManager.getInstance().userGameData.isStoryBoardCompleted)
				{
					if (!isStoryBoardStarted)
					{
						storyBoard.startStoryBoard();
						isStoryBoardStarted = true;
					}
				}
				else
				{
					storyBoard.gameObject.SetActive(false);
					mainMenuObject.createMainMenu();
					mainMenuObject.gameObject.SetActive(true);
					setUIState(UIStates.UI_MAIN_MENU);
					isOpenedMainMenu = true;
					GetComponent<AdmobIntegration>().hideBannerAd();
				}
			}
			break;
		case UIStates.UI_MAIN_MENU:
			if (isOpenedMainMenu)
			{
				if (Input.GetKeyDown(KeyCode.Escape))
				{
					Debug.Log("show confirmation");
					showMainMenuConfirmation();
				}
				// onStartGame reset updateTime to 0, and this waits until the time since then
				// exceeds the current frame's delta. That means at least one frame draws the
				// loading background before the level is built.
				if (canStartGame && updateTime > Time.deltaTime)
				{
					canStartGame = false;
					mainMenuObject.loadingBg.SetActive(false);
					isOpenedMainMenu = false;
					setUIState(UIStates.UI_INGAME);
					mainMenuObject.gameObject.SetActive(false);
					GameManager.getInstance().buildEnvironment();
					// Without a completed tutorial the car is only placed, and the countdown is
					// not started.
					if (GameManager.getInstance().userGameData.isTutorialCompleted)
					{
						GameManager.getInstance().startGame();
						gameTutorial.gameObject.SetActive(false);
					}
					else
					{
						GameManager.getInstance().resetCarPosition();
						gameTutorial.startTutorial();
					}
					// This is the AudioSource on the same object as GameManager, which
					// GameManager.showGameOver sets back to full volume.
					GetComponent<AudioSource>().volume = 0.25f;
				}
			}
			break;
		// Escape here closes the confirmation and returns to the menu.
		case UIStates.UI_MAIN_MENU_EXIT_CONFIRMATION:
			if (isOpenedMainMenu && Input.GetKeyDown(KeyCode.Escape))
			{
				Debug.Log("hide confirmation");
				hideMainMenuConfirmation();
				setUIState(UIStates.UI_MAIN_MENU);
			}
			break;
		case UIStates.UI_INGAME:
			break;
		}
		updateTime += Time.deltaTime;
	}

	public void onStartGame()
	{
		updateTime = 0f;
		mainMenuObject.loadingBg.SetActive(true);
		canStartGame = true;
		SoundManager.getInstance().playButtonClick();
	}

	public void showHome()
	{
		GameManager.getInstance().gameOverPanel.gameObject.SetActive(false);
		mainMenuObject.showMainMenu();
		isOpenedMainMenu = true;
		Time.timeScale = 1f;
		setUIState(UIStates.UI_MAIN_MENU);
		Debug.Log("isOpenedMainMenu = " + isOpenedMainMenu);
	}

	public void setUIState(UIStates state)
	{
		currentState = state;
	}

	public UIStates getUIState()
	{
		return currentState;
	}

	/// <summary>
	/// GameManager calls this only while it is enabled. In-game it toggles between play and pause,
	/// and from the exit confirmation it goes back to the pause menu.
	/// </summary>
	public void onBackPressed()
	{
		switch (currentState)
		{
		case UIStates.UI_MAIN_MENU:
			showMainMenuConfirmation();
			break;
		case UIStates.UI_MAIN_MENU_EXIT_CONFIRMATION:
			hideMainMenuConfirmation();
			setUIState(UIStates.UI_MAIN_MENU);
			break;
		case UIStates.UI_INGAME:
			onPause();
			setUIState(UIStates.UI_INGAME_PAUSE);
			break;
		case UIStates.UI_INGAME_PAUSE:
			onResume();
			setUIState(UIStates.UI_INGAME);
			break;
		case UIStates.UI_INGAME_EXIT_CONFIRMATION:
			ingameConfirmation.SetActive(false);
			pauseGame.SetActive(true);
			setUIState(UIStates.UI_INGAME_PAUSE);
			break;
		}
	}

	/// <summary>
	/// The main-menu exit confirmation reuses the in-game pause panel and confirmation objects, so
	/// closing it resets them to their pause-menu layout.
	/// </summary>
	private void hideMainMenuConfirmation()
	{
		setUIState(UIStates.UI_MAIN_MENU);
		pauseGame.SetActive(true);
		pauseGamePanel.SetActive(false);
		ingameConfirmation.SetActive(false);
		GetComponent<AdmobIntegration>().hideBannerAd();
	}

	private void showMainMenuConfirmation()
	{
		// While a main-menu notification is showing, back acknowledges that notification instead
		// of asking to quit.
		if (!mainMenuObject.isNotificationActive)
		{
			setUIState(UIStates.UI_MAIN_MENU_EXIT_CONFIRMATION);
			pauseGame.SetActive(false);
			pauseGamePanel.SetActive(true);
			ingameConfirmation.SetActive(true);
			GetComponent<AdmobIntegration>().showBanner();
			GetComponent<AdmobIntegration>().showInterstitialAd();
		}
		else
		{
			mainMenuObject.onNotificationOk();
		}
	}

	public void onPause()
	{
		// Disabling the car stops its input and physics control. timeScale 0 halts physics, and
		// the pause flag keeps GameManager's countdown from advancing.
		GameManager.getInstance().m_Car.enabled = false;
		setUIState(UIStates.UI_INGAME_PAUSE);
		setIsGamePaused(true);
		GameManager.getInstance()._ingameHud.pauseButton.gameObject.SetActive(false);
		pauseGamePanel.SetActive(true);
		ingameConfirmation.SetActive(false);
		Time.timeScale = 0f;
		GetComponent<AdmobIntegration>().showBanner();
	}

	public void onResume()
	{
		GameManager.getInstance().m_Car.enabled = true;
		setUIState(UIStates.UI_INGAME);
		setIsGamePaused(false);
		pauseGamePanel.SetActive(false);
		GameManager.getInstance()._ingameHud.pauseButton.gameObject.SetActive(true);
		Time.timeScale = 1f;
		GetComponent<AdmobIntegration>().hideBannerAd();
	}

	/// <summary>
	/// Restarts the current level without rebuilding it. currentSpeed is cleared so the HUD and
	/// engine pitch do not keep the last run's speed; startGame also restores timeScale to 1.
	/// </summary>
	public void onRestart()
	{
		GameManager.getInstance().m_Car.currentSpeed = 0f;
		GameManager.getInstance().m_Car.enabled = true;
		GameManager.getInstance().startGame();
		pauseGamePanel.SetActive(false);
		setUIState(UIStates.UI_INGAME);
		GameManager.getInstance()._ingameHud.pauseButton.gameObject.SetActive(true);
		GetComponent<AdmobIntegration>().hideBannerAd();
	}

	/// <summary>
	/// Opens the in-game exit confirmation from the pause menu; onIngameYes and onIngameNo then act
	/// on it.
	/// </summary>
	public void onHome()
	{
		ingameConfirmation.SetActive(true);
		pauseGame.SetActive(false);
		setUIState(UIStates.UI_INGAME_EXIT_CONFIRMATION);
		GetComponent<AdmobIntegration>().showInterstitialAd();
	}

	/// <summary>
	/// The confirmation buttons are shared: the current state decides which dialog they answer, and
	/// in any other state they do nothing.
	/// </summary>
	public void onIngameNo()
	{
		if (getUIState() == UIStates.UI_INGAME_EXIT_CONFIRMATION)
		{
			ingameConfirmation.SetActive(false);
			pauseGame.SetActive(true);
			setUIState(UIStates.UI_INGAME_PAUSE);
		}
		else if (getUIState() == UIStates.UI_MAIN_MENU_EXIT_CONFIRMATION)
		{
			hideMainMenuConfirmation();
		}
	}

	public void onIngameYes()
	{
		if (getUIState() == UIStates.UI_INGAME_EXIT_CONFIRMATION)
		{
			GameManager.getInstance().goToHome();
			GetComponent<AdmobIntegration>().hideBannerAd();
		}
		else if (getUIState() == UIStates.UI_MAIN_MENU_EXIT_CONFIRMATION)
		{
			Application.Quit();
		}
	}

	/// <summary>
	/// Read by GameManager.FixedUpdate to hold the countdown.
	/// </summary>
	public void setIsGamePaused(bool val)
	{
		isGamePausedUI = val;
	}

	public bool getIsGamePaused()
	{
		return isGamePausedUI;
	}
}
