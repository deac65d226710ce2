// Stand-in for the Unity engine: scene objects, their components and transforms, with only the
// members that the game's scripts and the example call.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name;

		/// <summary>
		/// Gives a new copy. A GameObject comes back in the scene with copies of its components and
		/// children, and the scripts' references into the copied hierarchy point at the copies.
		/// </summary>
		public static Object Instantiate(Object original)
		{
			if (!(original is GameObject gameObject))
			{
				// A component is copied alone here, without a GameObject; Unity's Instantiate of a
				// component copies its whole GameObject and returns the matching component.
				return original.clone();
			}
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject copy = gameObject.copy(copies);
			foreach (Object part in copies.Values)
			{
				for (Type type = part.GetType(); type.Assembly != typeof(Object).Assembly; type = type.BaseType)
				{
					foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (field.GetValue(part) is Object target && copies.TryGetValue(target, out Object mapped))
						{
							field.SetValue(part, mapped);
						}
					}
				}
			}
			return copy;
		}

		internal Object clone()
		{
			return (Object)MemberwiseClone();
		}

		/// <summary>
		/// Takes a GameObject and its children out of the scene, so their scripts stop.
		/// </summary>
		public static void DestroyObject(Object obj)
		{
			if (obj is GameObject gameObject)
			{
				gameObject.transform.parent = null;
				// Removal happens at once in this stub; Unity's Destroy waits until the end of the
				// current frame.
				Engine.remove(gameObject);
			}
			else if (obj is Component component)
			{
				component.gameObject.components.Remove(component);
			}
		}
	}

	public class GameObject : Object
	{
		internal List<Component> components = new List<Component>();

		internal bool inScene;

		public bool activeSelf { get; private set; } = true;

		public Transform transform { get; private set; }

		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T>() where T : Component, new()
		{
			// No Awake runs in this method, unlike Unity, where AddComponent on an active object
			// calls Awake at once.
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public T GetComponent<T>() where T : class
		{
			foreach (Component component in components)
			{
				if (component is T found)
				{
					return found;
				}
			}
			return null;
		}

		public void SetActive(bool value)
		{
			// Only the flag changes here; Unity also calls OnEnable or OnDisable on the object's
			// scripts.
			activeSelf = value;
		}

		/// <summary>
		/// The first active object in the scene with that name, or null.
		/// </summary>
		public static GameObject Find(string name)
		{
			return Engine.objects.Find(obj => obj.name == name && obj.activeInHierarchy);
		}

		internal GameObject copy(Dictionary<Object, Object> copies)
		{
			GameObject copy = (GameObject)MemberwiseClone();
			copies[this] = copy;
			copy.components = new List<Component>();
			foreach (Component component in components)
			{
				Component part = (Component)component.clone();
				part.gameObject = copy;
				part.awoken = part.started = false;
				copies[component] = part;
				copy.components.Add(part);
			}
			copy.transform = (Transform)copies[transform];
			copy.transform.children = new List<Transform>();
			copy.transform.parent = null;
			Engine.add(copy);
			foreach (Transform child in transform.children)
			{
				child.gameObject.copy(copies).transform.parent = copy.transform;
			}
			return copy;
		}
	}

	public class Component : Object
	{
		internal bool awoken;

		internal bool started;

		public GameObject gameObject { get; internal set; }

		public Transform transform => gameObject.transform;

		public T GetComponent<T>() where T : class
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
	}

	public class Transform : Component
	{
		private Transform parentTransform;

		internal List<Transform> children = new List<Transform>();

		public Vector3 localPosition;

		public Quaternion localRotation = Quaternion.identity;

		public Vector3 localScale = new Vector3(1f, 1f, 1f);

		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				parentTransform?.children.Remove(this);
				// Local values stay as they were, so the world position moves with the new parent;
				// Unity's parent setter keeps the world position.
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		public int childCount => children.Count;

		public Transform GetChild(int index)
		{
			return children[index];
		}

		public Vector3 position
		{
			get { return parent == null ? localPosition : parent.toWorld(localPosition); }
			set { localPosition = parent == null ? value : parent.toLocal(value); }
		}

		public Quaternion rotation
		{
			get { return parent == null ? localRotation : parent.rotation * localRotation; }
			set { localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value; }
		}

		public Vector3 eulerAngles => rotation.eulerAngles;

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public void Rotate(float xAngle, float yAngle, float zAngle)
		{
			localRotation = localRotation * Quaternion.Euler(xAngle, yAngle, zAngle);
		}

		public void Translate(Vector3 translation)
		{
			position = position + rotation * translation;
		}

		public void LookAt(Transform target)
		{
			Vector3 direction = target.position - position;
			float flat = (float)Math.Sqrt(direction.x * direction.x + direction.z * direction.z);
			rotation = Quaternion.Euler(-(float)(Math.Atan2(direction.y, flat) * 180 / Math.PI), (float)(Math.Atan2(direction.x, direction.z) * 180 / Math.PI), 0f);
		}

		private Vector3 toWorld(Vector3 point)
		{
			point = localPosition + localRotation * new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
			return parent == null ? point : parent.toWorld(point);
		}

		private Vector3 toLocal(Vector3 point)
		{
			point = Quaternion.Inverse(localRotation) * ((parent == null ? point : parent.toLocal(point)) - localPosition);
			return new Vector3(point.x / localScale.x, point.y / localScale.y, point.z / localScale.z);
		}
	}
}
