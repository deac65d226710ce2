/*
 * Per-track data: start pose, end point, track size and time limit.
 */
using UnityEngine;

public class RoadTrackParams : MonoBehaviour {

	public Vector3 startPosition;
	public Vector3 startRotation;
	public Vector3 endPosition;
	public Vector2 trackSize;
    public int timeToReach;
}
