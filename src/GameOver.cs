/*
 * Shows the end-of-level panel. It reads the car's high-speed time, the time left and the damage
 * figure from GameManager, and turns each into a coin reward. The total is added to the saved
 * coins and the panel is labelled Completed or Failed. The three button handlers then hide the
 * panel and either restart the level, move to the next level, or go back home.
 */
using UnityEngine;
using UnityEngine.UI;

public class GameOver : MonoBehaviour {
	public GameObject nextLevelBtn;
	public Text highSpeedTimeLabel,timeLeftLabel,damageControlLabel,gameOverStatusLabel;
	public Text coinsFromHighSpeedTimeLabel,coinsFromTimeLeftLabel,coinsFromDamageControlLabel;

	public void showGameOver(bool isLevelCompleted){
		gameObject.SetActive (true);
		nextLevelBtn.SetActive (isLevelCompleted);
		int highSpeedTime=(int)GameManager.getInstance ().m_Car.getHighSpeedTime ();
		int timeLeft=GameManager.getInstance ().getTimeLeft ();
		// Converts damage control to a percent of maxDamageControl and truncates it, so 37 of 50
		// gives 74.
		int damageControlPer=(int)(GameManager.getInstance().m_Car.getDamageControl()*100L/GameManager.getInstance().m_Car.maxDamageControl);
		Debug.Log ("damageControl  = "+damageControlPer+" damaged = "+ GameManager.getInstance().m_Car.getDamageControl()+" max damage = "+GameManager.getInstance().m_Car.maxDamageControl);
		highSpeedTimeLabel.text = string.Empty + highSpeedTime;
		timeLeftLabel.text = string.Empty + timeLeft;
		damageControlLabel.text = string.Empty + damageControlPer;
		// Each unit of high-speed time and of time left is worth 10 coins, and each damage percent
		// is worth 5. For example, 12, 30 and 74 give 120 + 300 + 370 = 790.
		int coinsFromHighSpeedTime = highSpeedTime * 10;
		int coinsFromTimeLeft = timeLeft * 10;
		int coinsFromDamageControl = damageControlPer * 5;
		int totalCoins = coinsFromTimeLeft + coinsFromHighSpeedTime+coinsFromDamageControl;
		coinsFromHighSpeedTimeLabel.text = string.Empty+coinsFromHighSpeedTime;
		coinsFromTimeLeftLabel.text =  string.Empty+coinsFromTimeLeft;
		coinsFromDamageControlLabel.text =  string.Empty+coinsFromDamageControl;
		// Coins are credited and saved every time the panel is shown, whether the level was
		// completed or failed.
		GameManager.getInstance ().userGameData.userCoins += totalCoins;
		GameManager.getInstance ().saveUserData ();
		gameOverStatusLabel.text = string.Empty + (isLevelCompleted?"Completed":"Failed");
		gameOverStatusLabel.color = isLevelCompleted?Color.green:Color.red;
	}

	public void onRetryBtn(){
		gameObject.SetActive (false);
		GameManager.getInstance ().startGame ();
	}

	public void onNextLevelBtn(){
		gameObject.SetActive (false);
		GameManager.getInstance ().incrementCurrentLevel ();
		// The level index is advanced before the environment is rebuilt, so the build uses the new
		// level.
		GameManager.getInstance ().buildEnvironment ();
		GameManager.getInstance ().startGame ();
	}

	public void goToHome(){
        GameManager.getInstance ().goToHome ();
		GameManager.getInstance ().GetComponent<UIcontroller> ().isOpenedMainMenu = true;
	}
}
