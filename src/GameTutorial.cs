/*
 * Steps through tutorialScreens one at a time, moving on when a touch ends or the Space key is
 * released. startTutorial hides every screen and shows the first one. Stepping past the last
 * screen tells GameManager the tutorial is over and deactivates the object.
 */
using UnityEngine;

public class GameTutorial:MonoBehaviour{
	public GameObject[] tutorialScreens;
	private int tutorialIndex;

	private void Start () {
	}

	private void Update () {
		if (Input.touchCount > 0)
		{
			if (Input.touches[0].phase == TouchPhase.Ended)
			{
				updateTutorial ();
			}
		}else if (Input.GetKeyUp (KeyCode.Space)) {
			Debug.Log ("tutorialIndex = "+tutorialIndex);

			updateTutorial ();
		}
	}

	private void updateTutorial(){
		showNextTutorial (false);
		tutorialIndex++;
		// With three screens, the step from index 2 to index 3 ends the tutorial.
		if (tutorialIndex > tutorialScreens.Length-1) {
			GameManager.getInstance ().onTutorialCompleted ();
			gameObject.SetActive(false);
		} else {
			showNextTutorial (true);
		}
	}

	public void startTutorial(){
		enabled = true;
		gameObject.SetActive (true);
		for (int i = 0; i < tutorialScreens.Length; i++) {
			tutorialScreens [i].SetActive (false);
		}

		tutorialIndex = 0;
		showNextTutorial (true);
	}

	private void showNextTutorial(bool canShow){
		Debug.Log ("tutorialIndex = "+tutorialIndex+" canshow = "+canShow);
		if (tutorialIndex < tutorialScreens.Length) {
			tutorialScreens[tutorialIndex].SetActive(canShow);
		}

	}
}
