/*
 * Moves its object half a local unit forward every frame, not scaled by time.
 */
using UnityEngine;

public class CarMovement : MonoBehaviour
{
	private void Start()
	{
	}

	private void Update()
	{
		transform.Translate(Vector3.forward * 0.5f);
	}
}
