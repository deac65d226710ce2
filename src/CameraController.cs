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
		float y = base.transform.eulerAngles.y;
		float y2 = cameraTarget.eulerAngles.y;
		// Rotation is eased toward the target's yaw the short way round; a damping times frame
		// delta of 1 or more snaps to it.
		y = Mathf.LerpAngle(y, y2, rotationDamping * Time.deltaTime);
		Quaternion rotation = base.transform.rotation;
		rotation.y = y;
		Quaternion quaternion = Quaternion.Euler(0f, y, 0f);
		Vector3 position = cameraTarget.position;
		// Places the camera cameraDistance behind the target along the eased yaw, ignoring its
		// pitch and roll.
		position -= quaternion * Vector3.forward * cameraDistance;
		position.y = Mathf.Lerp(base.transform.position.y, position.y + cameraHeight, heightDamping * Time.deltaTime);
		base.transform.position = position;
		base.transform.LookAt(cameraTarget);
	}
}
