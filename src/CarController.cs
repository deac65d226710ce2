/*
 * Drives a wheel-collider car from keyboard, tilt and touch input. Update turns key and touch
 * events into the torque, steer and brake flags, direction and accel, and spins the wheel meshes.
 * FixedUpdate then turns those values into wheel torque, steering and braking, and sets the engine
 * pitch from the speed band in gearSpeeds. GameManager sets topSpeed and maxTourque, then calls
 * startCar, and calls forceStop when a run ends. Collisions wear down currentDamageControl, which
 * drives the HUD fill and the failure check.
 */
using System;
using UnityEngine;

public class CarController : MonoBehaviour
{
	public WheelCollider wheelFR;

	public WheelCollider wheelFL;

	public WheelCollider wheelRR;

	public WheelCollider wheelRL;

	public Transform wheelFRTrans;

	public Transform wheelFLTrans;

	public Transform wheelRRTrans;

	public Transform wheelRLTrans;

	private float motorTorque;

	private float breakTorque;

	public float currentSpeed;

	public float maxTourque = 50f;

	public float maxSteerAngle = 10f;

	public float maxBreakTorque = 50f;

	public float topSpeed = 150f;

	private bool canApplyTorque;

	public bool canApplySteer;

	public bool canApplyBreak;

	private bool activateReverseGear;

	private int torqueDirection;

	private int totalGears = 5;

	public bool isMobileInput;

	public GameObject centerOfMass;

	public float accel;

	private float updateTime;

	public float highSpeedTime;

	public long maxDamageControl = 100000L;

	public int[] gearSpeeds;

	public long currentDamageControl;

	public float gearOffsetSpeed;

	public int currentGear;

	private void Start()
	{
		torqueDirection = 1;
		activateReverseGear = false;
		// localPosition is relative to the marker's parent, so it matches the Rigidbody's local
		// space only when the marker is a direct child of the car.
		GetComponent<Rigidbody>().centerOfMass = centerOfMass.transform.localPosition;
	}

	private void Update()
	{
		// Tilt steers only while no arrow key is held. A key press writes ±0.5 into the same accel
		// value, and releasing the key sets it back to 0.
		if (!canApplySteer)
		{
			accel = Input.acceleration.x;
		}
		if (Input.GetKeyDown(KeyCode.UpArrow))
		{
			canApplyTorque = true;
			torqueDirection = 1;
		}
		if (Input.GetKeyUp(KeyCode.UpArrow))
		{
			canApplyTorque = false;
			torqueDirection = 1;
		}
		if (Input.GetKeyDown(KeyCode.DownArrow))
		{
			canApplyTorque = true;
			torqueDirection = -1;
		}
		if (Input.GetKeyUp(KeyCode.DownArrow))
		{
			canApplyTorque = false;
			torqueDirection = -1;
		}
		if (Input.GetKeyDown(KeyCode.LeftArrow))
		{
			canApplySteer = true;
			accel = -0.5f;
		}
		if (Input.GetKeyUp(KeyCode.LeftArrow))
		{
			canApplySteer = false;
			accel = 0f;
		}
		if (Input.GetKeyDown(KeyCode.RightArrow))
		{
			canApplySteer = true;
			accel = 0.5f;
		}
		if (Input.GetKeyUp(KeyCode.RightArrow))
		{
			canApplySteer = false;
			accel = 0f;
		}
		if (Input.GetKeyDown(KeyCode.Space))
		{
			canApplyBreak = true;
		}
		if (Input.GetKeyUp(KeyCode.Space))
		{
			canApplyBreak = false;
		}
		// Only the first touch counts: its start and end switch drive on and off. The direction
		// stays whatever was last set by a key or onReverseGear.
		if (isMobileInput && Input.touchCount > 0)
		{
			if (Input.touches[0].phase == TouchPhase.Began)
			{
				canApplyTorque = true;
			}
			if (Input.touches[0].phase == TouchPhase.Ended)
			{
				canApplyTorque = false;
			}
		}
		// rpm / 60 * 360 gives degrees per second. For example, 60 rpm is 360°/s, which is 7.2° in
		// a 0.02 s frame.
		wheelFLTrans.Rotate(wheelFL.rpm / 60f * 360f * Time.deltaTime, 0f, 0f);
		wheelFRTrans.Rotate(wheelFR.rpm / 60f * 360f * Time.deltaTime, 0f, 0f);
		wheelRLTrans.Rotate(wheelRL.rpm / 60f * 360f * Time.deltaTime, 0f, 0f);
		wheelRRTrans.Rotate(wheelRR.rpm / 60f * 360f * Time.deltaTime, 0f, 0f);
		// Both front meshes get the left wheel's angles, with yaw set to the left collider's steer
		// angle minus the roll. Both colliders are given the same steer angle in carControl.
		Vector3 localEulerAngles = wheelFLTrans.localEulerAngles;
		localEulerAngles.y = wheelFL.steerAngle - localEulerAngles.z;
		wheelFLTrans.localEulerAngles = localEulerAngles;
		wheelFRTrans.localEulerAngles = localEulerAngles;
	}

	private void FixedUpdate()
	{
		carControl();
		updateEngineSound();
	}

	private void carControl()
	{
		// The drive torque applied here is the motorTorque chosen in the previous physics step,
		// because the flags are turned into motorTorque and breakTorque only further down. Below
		// 30 speed units the torque is multiplied by 10. At or above topSpeed no drive torque is
		// applied, and that time adds to highSpeedTime.
		if (currentSpeed < topSpeed)
		{
			if (currentSpeed < 30f)
			{
				wheelRL.motorTorque = motorTorque * torqueDirection * 10f;
				wheelRR.motorTorque = motorTorque * torqueDirection * 10f;
				updateTime += Time.fixedDeltaTime;
			}
			else
			{
				wheelRL.motorTorque = motorTorque * torqueDirection;
				wheelRR.motorTorque = motorTorque * torqueDirection;
			}
		}
		else
		{
			wheelRL.motorTorque = 0f;
			wheelRR.motorTorque = 0f;
			highSpeedTime += Time.fixedDeltaTime;
		}
		wheelFL.steerAngle = maxSteerAngle * accel;
		wheelFR.steerAngle = maxSteerAngle * accel;
		wheelRR.brakeTorque = breakTorque;
		wheelRL.brakeTorque = breakTorque;
		// 2.2369363 converts metres per second to miles per hour; for example, 10 m/s gives about
		// 22.4.
		currentSpeed = GetComponent<Rigidbody>().velocity.magnitude * 2.2369363f;
		if (canApplyTorque)
		{
			motorTorque = maxTourque;
		}
		else
		{
			motorTorque = 0f;
		}
		// Braking overrides the throttle by zeroing motorTorque, even while canApplyTorque is set.
		if (canApplyBreak)
		{
			breakTorque = maxBreakTorque;
			motorTorque = 0f;
		}
		else
		{
			breakTorque = 0f;
		}
	}

	private void updateEngineSound()
	{
		// The gear is the first index whose gearSpeeds entry is above the current speed. If no
		// entry is higher, the previous gear is kept. gearSpeeds must be non-empty because
		// gearSpeeds[currentGear] is always read.
		gearOffsetSpeed = topSpeed / totalGears;
		int previousGear = currentGear;
		for (int i = 0; i < gearSpeeds.Length; i++)
		{
			if (currentSpeed < gearSpeeds[i])
			{
				currentGear = i;
				break;
			}
		}
		int lowerGearSpeed;
		if (currentGear == 0)
		{
			lowerGearSpeed = 0;
		}
		else
		{
			lowerGearSpeed = gearSpeeds[currentGear - 1];
		}
		int upperGearSpeed = gearSpeeds[currentGear];
		// Pitch rises from 1 by up to 0.2 × gear across the band, then is rounded to two decimals.
		// For example, with gearSpeeds {20, 40, …} and speed 30, gear 1 gives (30 − 20) × 0.2 /
		// (40 − 20) + 1 = 1.1.
		float gearPitch = (currentSpeed - lowerGearSpeed) * (0.2f * currentGear) / (upperGearSpeed - lowerGearSpeed) + 1f;
		gearPitch = (float)Math.Round(gearPitch, 2);
		if (canApplyTorque)
		{
			// While driving, the geared pitch is used only above speed 5 and when the gear has not
			// dropped this step; otherwise pitch is 1. With no throttle the pitch is 0.5.
			if (currentSpeed > 5f && previousGear <= currentGear)
			{
				GetComponent<AudioSource>().pitch = gearPitch;
			}
			else
			{
				GetComponent<AudioSource>().pitch = 1f;
			}
		}
		else
		{
			GetComponent<AudioSource>().pitch = 0.5f;
		}
	}

	public void onReverseGear(bool isReverse)
	{
		activateReverseGear = isReverse;
		// Arrow key presses later overwrite torqueDirection, so this reverse setting lasts only
		// until the next Up or Down press.
		torqueDirection = isReverse ? -1 : 1;
	}

	public void onApplyBrake(bool apply)
	{
		canApplyBreak = apply;
	}

	/// <summary>
	/// Clears throttle and steering and sets full braking at once. With the audio stopped and
	/// canApplyBreak set, carControl keeps braking every step after this.
	/// </summary>
	public void forceStop()
	{
		canApplyTorque = false;
		canApplySteer = false;
		canApplyBreak = true;
		breakTorque = maxBreakTorque;
		GetComponent<AudioSource>().Stop();
	}

	/// <summary>
	/// Called by GameManager.startGame after it sets topSpeed and maxTourque. It restores full
	/// damage control and switches to touch throttle.
	/// </summary>
	public void startCar()
	{
		canApplyBreak = false;
		isMobileInput = true;
		motorTorque = 0f;
		breakTorque = 0f;
		highSpeedTime = 0f;
		torqueDirection = 1;
		activateReverseGear = false;
		currentDamageControl = maxDamageControl;
		GetComponent<AudioSource>().Play();
	}

	private void OnCollisionEnter(Collision col)
	{
		Debug.Log("col = " + col.impulse);
		// Only the z component of the collision impulse is subtracted, clamped at 0. For example,
		// an impulse z of −2500 from 100000 leaves 97500, a fill of 0.975. GameManager fails the
		// mission when the value reaches 0.
		currentDamageControl -= (long)Math.Abs(col.impulse.z);
		if (currentDamageControl < 0)
		{
			currentDamageControl = 0L;
		}
		GameManager.getInstance().damageControlFill.fillAmount = (float)currentDamageControl / maxDamageControl;
	}

	public float getHighSpeedTime()
	{
		// Mathf.Round rounds halves to the nearest even whole number.
		return Mathf.Round(highSpeedTime);
	}

	public long getDamageControl()
	{
		return currentDamageControl;
	}
}
