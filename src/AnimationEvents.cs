/*
 * Forwards an animation text event to the game-over panel.
 */
using UnityEngine;

public class AnimationEvents : MonoBehaviour
{
	public void onTextEvent()
	{
		GameManager.getInstance().showGameOver();
	}
}
