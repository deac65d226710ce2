/*
 * Shows the timer and speed that callers push in, and reveals the mission result texts.
 */
using UnityEngine;
using UnityEngine.UI;
public class IngameHud : MonoBehaviour {
	public Text timerText,missionFailedText,missionCompletedText,speedText;
	public Button pauseButton;

	public void setTime(int mins,int sec){
		// Numbers are not zero-padded, so 1 minute 5 seconds reads "Time : 1 : 5".
		timerText.text = "Time : " + mins + " : " + sec;
	}

	public void showMissionFailed(){
		missionFailedText.gameObject.SetActive (true);
	}

	public void showMissionCompleted(){
		missionCompletedText.gameObject.SetActive (true);
	}

    public void setSpeed(float speed)
    {
        speedText.text = (int)speed + " Kmph";
    }
}
