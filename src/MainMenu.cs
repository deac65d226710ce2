/*
 * Builds the main menu from saved progress. Each level and vehicle button gets a sprite, a lock
 * overlay (child 0) and a selection marker (child 1), and the chosen level and vehicle are passed
 * to GameManager. Speed and engine upgrades for the active vehicle cost coins, advance its speed
 * or torque index, save through GameManager and then refresh the fill bars and buttons. Maxing
 * both upgrades on the newest unlocked vehicle unlocks the next one. A notification shows a
 * message together with a banner ad, and dismissing it hides the banner.
 */
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour {

	public Transform levelsLayout,vehiclesLayout;
    /// <summary>
    /// Index into both the vehiclesLayout children and GameManager.userVehicles.
    /// </summary>
    private int activeVehicle;
	public Image speedUpdateFill,engineUpdateFill;
	public Button speedUpdateBtn,engineUpdateBtn;
	public Text coinsEarnedLabel,coinsUpdateSpeedLabel,coinsUpdateEngineLabel,confirmationLabel;
	public GameObject notificationBg,loadingBg;
	private int activeLevelId;
	public bool isNotificationActive;
	/// <summary>
	/// Prices for the next speed and engine upgrade; only updateBtns sets them, and they stay zero
	/// until it first runs.
	/// </summary>
	int coinsForSpeedUpdate, coinsForEngineUpdate;

	public void createMainMenu(){
		updateUnlocks ();
		int levelsCount = levelsLayout.childCount;
		int levelsUnlocked =GameManager.getInstance ().userGameData.levelsUnlocked;
		for (int i = 0; i < levelsCount; i++) {
			Transform levelChild = levelsLayout.GetChild (i);
			// Sprite names are 1-based, so child 0 loads ui/main_menu/level_1; if the asset is
			// missing, the sprite becomes null.
			levelChild.GetComponent<Image> ().sprite = Resources.Load ("ui/main_menu/level_" + (i + 1), typeof(Sprite)) as Sprite;
			// levelsUnlocked acts as the highest open index. With a value of 2, the first three
			// levels show no lock and the third one carries the marker.
			if (i > levelsUnlocked) {
				levelChild.GetChild (0).gameObject.SetActive (true);
			} else {
				levelChild.GetChild (0).gameObject.SetActive (false);
			}
			if (i == levelsUnlocked) {
				levelChild.GetChild (1).gameObject.SetActive (true);
			} else {
				levelChild.GetChild (1).gameObject.SetActive (false);
			}
		}
		// Each rebuild preselects the highest open level.
		activeLevelId = levelsUnlocked;
		GameManager.getInstance ().setCurrentLevel (activeLevelId);
		int vehiclesCount = vehiclesLayout.childCount;
		int vehiclesUnlocked = GameManager.getInstance().userGameData.vehiclesUnlocked;
		activeVehicle = GameManager.getInstance().userGameData.activeVehicle;
		for (int i = 0; i < vehiclesCount; i++) {
			Transform vehicleChild = vehiclesLayout.GetChild (i);
			vehicleChild.GetComponent<Image> ().sprite = Resources.Load ("ui/main_menu/vehicle_" + (i + 1), typeof(Sprite)) as Sprite;
			// vehiclesUnlocked is a count, unlike levelsUnlocked. With a value of 2, vehicles 0
			// and 1 are open and the locks start at index 2.
			if (i >= vehiclesUnlocked) {
				vehicleChild.GetChild (0).gameObject.SetActive (true);
			} else {
				vehicleChild.GetChild (0).gameObject.SetActive (false);
			}
			if (i == activeVehicle) {				
				vehicleChild.GetChild (1).gameObject.SetActive (true);
			} else {
				vehicleChild.GetChild (1).gameObject.SetActive (false);
			}
		}
		updateFills ();
		updateBtns ();
		showNotification (false, string.Empty);
	}

	public void onUpdateSpeed(){
		// A purchase needs strictly more coins than the price, so holding exactly the price is
		// refused.
		if (coinsForSpeedUpdate < GameManager.getInstance ().userGameData.userCoins) {
			// The index is raised before the bound check, so the check sees the new value.
			// Reaching speedSteps exactly disables the button but still saves.
			GameManager.getInstance ().userVehicles [activeVehicle].speedIndex++;

			if (GameManager.getInstance ().userVehicles [activeVehicle].speedIndex <GameManager.getInstance ().userVehicles [activeVehicle].speedSteps) {
			
				GameManager.getInstance ().saveActiveVehicle ();
			} else if (GameManager.getInstance ().userVehicles [activeVehicle].speedIndex == (GameManager.getInstance ().userVehicles [activeVehicle].speedSteps)) {
			
				speedUpdateBtn.interactable = false;
				GameManager.getInstance ().saveActiveVehicle ();
			} else {
				speedUpdateBtn.interactable = false;
			}

			// The unlock check runs right after the index changes, so a newly maxed vehicle can
			// unlock the next one.
			updateUnlocks ();
            		Debug.Log ("coinsForSpeedUpdate = "+coinsForSpeedUpdate);
			// The amount deducted is the price computed before this upgrade; updateBtns below
			// recomputes it for the next step.
			GameManager.getInstance ().userGameData.userCoins -= coinsForSpeedUpdate;
			GameManager.getInstance ().saveUserData ();
			updateFills ();
			updateBtns ();
		} else {
		
			showNotification (true, "You Do Not Have Enough Coins");
		}
		SoundManager.getInstance ().playButtonClick ();
	}

	public void onUpdateEngine(){
		// Works like onUpdateSpeed but for torque, with the same strict coin comparison.
		if (coinsForEngineUpdate < GameManager.getInstance ().userGameData.userCoins) {
			GameManager.getInstance ().userVehicles [activeVehicle].torqueIndex++;

			if (GameManager.getInstance ().userVehicles [activeVehicle].torqueIndex <GameManager.getInstance ().userVehicles [activeVehicle].torqueSteps) {
			
				GameManager.getInstance ().saveActiveVehicle ();
			} else if (GameManager.getInstance ().userVehicles [activeVehicle].torqueIndex == (GameManager.getInstance ().userVehicles [activeVehicle].torqueSteps)) {

				engineUpdateBtn.interactable = false;
				GameManager.getInstance ().saveActiveVehicle ();
			} else {
				engineUpdateBtn.interactable = false;
			}
           
            
			GameManager.getInstance ().userGameData.userCoins -= coinsForEngineUpdate;
           
           
			GameManager.getInstance ().saveUserData ();
			updateFills ();


			// Here the unlock check runs after the coins are saved; updateUnlocks saves again only
			// if it unlocks something.
			updateUnlocks ();
			updateBtns ();

		} else {
			showNotification (true, "You Do Not Have Enough Coins");

		}
		SoundManager.getInstance ().playButtonClick ();
	}

	public void onUpdateGrip(){

	}

	private void updateFills(){
		// Each fill is (index + 1) / steps, computed in float so it does not truncate. Index 1 of
		// 5 steps shows 0.4, and index 4 shows a full bar.
		speedUpdateFill.fillAmount=(float)(GameManager.getInstance().userVehicles[activeVehicle].speedIndex+1)/GameManager.getInstance().userVehicles[activeVehicle].speedSteps;
		engineUpdateFill.fillAmount=(float)(GameManager.getInstance().userVehicles[activeVehicle].torqueIndex+1)/GameManager.getInstance().userVehicles[activeVehicle].torqueSteps;
		// A negative balance is clamped to zero before it is displayed.
		if (GameManager.getInstance ().userGameData.userCoins < 0) {
			GameManager.getInstance ().userGameData.userCoins = 0;
		}
		coinsEarnedLabel.text = string.Empty + GameManager.getInstance ().userGameData.userCoins;
	}

	private void updateBtns(){
		int speedVal = GameManager.getInstance ().userVehicles [activeVehicle].speedIndex+1;
		int engineVal = GameManager.getInstance ().userVehicles [activeVehicle].torqueIndex+1;
		// The price is 10 × n(n+1)/2 × (vehicle + 1), where n = index + 1. For index 2 on vehicle
		// 1, n = 3, giving 3 × 4 × 10 × 2 / 2 = 120. The division comes last and n(n+1) is always
		// even, so the result is exact.
		coinsForSpeedUpdate = ((speedVal)*(speedVal+1)*10*(activeVehicle+1)/2);
		coinsForEngineUpdate = ((engineVal)*(engineVal+1)*10*(activeVehicle+1)/2);
		coinsUpdateSpeedLabel.text = string.Empty+coinsForSpeedUpdate;
		coinsUpdateEngineLabel.text = string.Empty + coinsForEngineUpdate;
		Debug.Log ("update btns coinsForSpeedUpdate = "+coinsForSpeedUpdate+" activeVehicle = "+activeVehicle+" speedVal = "+speedVal+" index = "+GameManager.getInstance().userVehicles[activeVehicle].speedIndex);
		
        // Each button stays usable while its index is below the step count.
        if (GameManager.getInstance().userVehicles[activeVehicle].torqueIndex >= GameManager.getInstance().userVehicles[activeVehicle].torqueSteps)
        {
            engineUpdateBtn.interactable = false;
        }
        else
        {
            engineUpdateBtn.interactable = true;
        }

        if (GameManager.getInstance().userVehicles[activeVehicle].speedIndex >= GameManager.getInstance().userVehicles[activeVehicle].speedSteps)
        {
            speedUpdateBtn.interactable = false;

        }
        else
        {
            speedUpdateBtn.interactable = true;
        }
	}

	/// <summary>
	/// Unlocks the next vehicle only when the newest unlocked vehicle is active and both its speed
	/// and torque are maxed. The last vehicle in vehiclesLayout unlocks nothing.
	/// </summary>
	private void updateUnlocks(){
		if (GameManager.getInstance ().userVehicles [activeVehicle].speedIndex >= GameManager.getInstance ().userVehicles [activeVehicle].speedSteps
			&& GameManager.getInstance ().userVehicles [activeVehicle].torqueIndex >= GameManager.getInstance ().userVehicles [activeVehicle].torqueSteps
			&& activeVehicle == (GameManager.getInstance ().userGameData.vehiclesUnlocked-1)
			&& GameManager.getInstance ().userGameData.vehiclesUnlocked < vehiclesLayout.childCount) {
			GameManager.getInstance ().userGameData.vehiclesUnlocked++;
			GameManager.getInstance ().saveUserData ();
			// Once the count has been raised, subtracting one addresses the vehicle just unlocked,
			// and only its lock overlay is hidden.
			Transform vehicleChild = vehiclesLayout.GetChild (GameManager.getInstance ().userGameData.vehiclesUnlocked-1);

			vehicleChild.GetChild (0).gameObject.SetActive (false);
		}
	}

    //called at any vehicle click
	public void onVehicleSelect(int vehicleId){
		int vehiclesUnlocked = GameManager.getInstance().userGameData.vehiclesUnlocked;
		// Taps on locked vehicles do nothing, with no sound or notification.
		if (vehicleId < (vehiclesUnlocked)) {
            //disable the active vehicle
            vehiclesLayout.GetChild (activeVehicle).GetChild(1).gameObject.SetActive(false);
			//change the active vehicle to new one
			activeVehicle = vehicleId;            
            //show the new actvie vehicle
            vehiclesLayout.GetChild (activeVehicle).GetChild(1).gameObject.SetActive(true);
            //update the fills and update btns
			updateFills ();

			updateBtns ();
			
			// The choice is saved immediately so the next createMainMenu restores it.
			GameManager.getInstance().userGameData.activeVehicle = activeVehicle;
			GameManager.getInstance ().saveUserData ();
			SoundManager.getInstance ().playButtonClick ();
		}
	}

	public void onLevelSelect(int levelId){
		int levelsUnlocked = GameManager.getInstance ().userGameData.levelsUnlocked;
		Debug.Log ("levels Unlocked="+levelsUnlocked+"levelId="+levelId);
		// Uses <= because levelsUnlocked is the highest open level index, not a count.
		if (levelId <= (levelsUnlocked)) {
			levelsLayout.GetChild (activeLevelId).GetChild (1).gameObject.SetActive (false);
			activeLevelId = levelId;
			levelsLayout.GetChild (activeLevelId).GetChild (1).gameObject.SetActive (true);
			// The marker and GameManager's current level are changed together; this selection is
			// not written to user data.
			GameManager.getInstance().setCurrentLevel(levelId);
			SoundManager.getInstance ().playButtonClick ();
		}
	}

	public void showNotification(bool canShow,string text){
		// Public flag that mirrors whether the notification panel is visible.
		isNotificationActive = canShow;
		notificationBg.SetActive (canShow);
		confirmationLabel.text = string.Empty+text;
		// The banner is shown on every call, including the hiding call from createMainMenu;
		// onNotificationOk is what hides it.
		GameManager.getInstance().GetComponent<AdmobIntegration>().showBanner();
	}

	public void onNotificationOk(){
		isNotificationActive = false;
		notificationBg.SetActive (false);
		SoundManager.getInstance ().playButtonClick ();
		GameManager.getInstance().GetComponent<AdmobIntegration>().hideBannerAd();
	}

	public void showMainMenu(){
		createMainMenu ();
		updateBtns ();
		updateFills ();
		gameObject.SetActive (true);
	}
}
