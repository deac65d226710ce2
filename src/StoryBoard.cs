/*
 * Moves through storyBoardScreens one at a time when a touch ends or the Space key is released.
 * startStoryBoard hides all the screens and shows the first one. Stepping past the last screen
 * tells GameManager the story board is complete and deactivates the object.
 */
using UnityEngine;

public class StoryBoard:MonoBehaviour{
	public GameObject[] storyBoardScreens;
	private int storyBoardIndex;

	private void Start () {
	}

	private void Update () {
		// Touch is checked first, so the Space key is ignored while any finger is on the screen.
		if (Input.touchCount > 0)
		{
			if (Input.touches[0].phase == TouchPhase.Ended)
			{
				updateStoryBoard ();
			}
		}else if (Input.GetKeyUp (KeyCode.Space)) {
			Debug.Log ("storyBoardIndex = "+storyBoardIndex);

			updateStoryBoard ();
		}
	}

	private void updateStoryBoard(){
		showNextStoryBoard (false);
		storyBoardIndex++;
		// With four screens, the step from index 3 to index 4 finishes the story board.
		if (storyBoardIndex > storyBoardScreens.Length-1) {
			GameManager.getInstance ().onStoryBoardCompleted ();
			gameObject.SetActive(false);
		} else {
			showNextStoryBoard (true);
		}
	}

	public void startStoryBoard(){
		enabled = true;
		gameObject.SetActive (true);
		for (int i = 0; i < storyBoardScreens.Length; i++) {
			storyBoardScreens [i].SetActive (false);
		}

		storyBoardIndex = 0;
		showNextStoryBoard (true);
	}

	private void showNextStoryBoard(bool canShow){
		Debug.Log ("storyBoardIndex = "+storyBoardIndex+" canshow = "+canShow);
		if (storyBoardIndex < storyBoardScreens.Length) {
			storyBoardScreens[storyBoardIndex].SetActive(canShow);
		}

	}
}
