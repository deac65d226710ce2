using UnityEngine;

public class CameraController : MonoBehaviour
{
	public Transform cameraTarget;

	public float cameraHeight = 1f;

	public float cameraDistance = 1f;

	public float rotationDamping = 1f;

	public float heightDamping = 1f;

	public float followVelocity = 1f;

	private void Start()
	{
	}

	/// <summary>
	/// Runs after the car has moved this frame, so the camera follows the final position.
	/// </summary>
	private void LateUpdate()
	{
		float yaw = transform.eulerAngles.y;
		float targetYaw = cameraTarget.eulerAngles.y;
		// Rotation is eased toward the target's yaw the short way round; a damping times frame
		// delta of 1 or more snaps to it.
		yaw = Mathf.LerpAngle(yaw, targetYaw, rotationDamping * Time.deltaTime);
		Quaternion yawRotation = Quaternion.Euler(0f, yaw, 0f);
		Vector3 position = cameraTarget.position;
		// Places the camera cameraDistance behind the target along the eased yaw, ignoring its
		// pitch and roll.
		position -= yawRotation * Vector3.forward * cameraDistance;
		position.y = Mathf.Lerp(transform.position.y, position.y + cameraHeight, heightDamping * Time.deltaTime);
		transform.position = position;
		transform.LookAt(cameraTarget);
	}
}
