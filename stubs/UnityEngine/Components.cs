// Stand-in for the Unity engine: physics, sound, rendering and animation components, with only
// the members that the game's scripts and the example call. Nothing is drawn or heard.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Plain car physics: the WheelColliders under the body push it along its forward axis, brake
	/// it, and the front ones turn it as it moves.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;

		public Vector3 centerOfMass;

		public float mass = 1f;

		public float drag;

		internal void step(float dt)
		{
			List<WheelCollider> wheels = new List<WheelCollider>();
			collect(transform, wheels);
			if (wheels.Count == 0)
			{
				return;
			}
			Quaternion toBody = Quaternion.Inverse(transform.rotation);
			float speed = Vector3.Dot(velocity, transform.rotation * Vector3.forward);
			float push = 0f, brake = 0f, steer = 0f, front = float.MinValue, rear = float.MaxValue;
			foreach (WheelCollider wheel in wheels)
			{
				push += wheel.motorTorque / wheel.radius;
				brake += wheel.brakeTorque / wheel.radius;
				float z = (toBody * (wheel.transform.position - transform.position)).z;
				if (z > front)
				{
					front = z;
					steer = wheel.steerAngle;
				}
				rear = Math.Min(rear, z);
			}
			speed += push / mass * dt;
			float stop = brake / mass * dt;
			speed = Math.Abs(speed) <= stop ? 0f : (speed - Math.Sign(speed) * stop) * Math.Max(0f, 1f - drag * dt);
			if (front > rear)
			{
				float turn = speed * dt * (float)Math.Tan(steer * Math.PI / 180) / (front - rear);
				transform.rotation = Quaternion.Euler(0f, (float)(turn * 180 / Math.PI), 0f) * transform.rotation;
			}
			velocity = transform.rotation * Vector3.forward * speed;
			transform.position = transform.position + velocity * dt;
			foreach (WheelCollider wheel in wheels)
			{
				wheel.rpm = speed / (2f * (float)Math.PI * wheel.radius) * 60f;
			}
		}

		private static void collect(Transform parent, List<WheelCollider> wheels)
		{
			foreach (Transform child in parent.children)
			{
				if (child.GetComponent<WheelCollider>() is WheelCollider wheel)
				{
					wheels.Add(wheel);
				}
				collect(child, wheels);
			}
		}
	}

	public class WheelCollider : Component
	{
		public float motorTorque;

		public float brakeTorque;

		public float steerAngle;

		public float radius = 0.5f;

		public float rpm { get; internal set; }
	}

	public class Collision
	{
		public Vector3 impulse { get; }

		public Collision(Vector3 impulse)
		{
			this.impulse = impulse;
		}
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;

		public float pitch = 1f;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			isPlaying = true;
		}

		public void Stop()
		{
			isPlaying = false;
		}
	}

	public class Renderer : Component
	{
		public Material sharedMaterial;
	}

	public class Material : Object
	{
		public Texture mainTexture;
	}

	public class Texture : Object
	{
	}

	public class Sprite : Object
	{
	}

	/// <summary>
	/// Plays the object's clip: each time the object is shown, calls the clip's event method on
	/// its scripts once, eventTime seconds later.
	/// </summary>
	public class Animator : Behaviour
	{
		public string eventFunction;

		public float eventTime = 1f;

		private float playTime;

		private int lastFrame = -2;

		private void Update()
		{
			if (lastFrame != Engine.frameCount - 1)
			{
				playTime = 0f;
			}
			lastFrame = Engine.frameCount;
			playTime += Time.deltaTime;
			if (playTime >= eventTime && playTime - Time.deltaTime < eventTime)
			{
				Engine.sendMessage(gameObject, eventFunction);
			}
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute
	{
	}
}
