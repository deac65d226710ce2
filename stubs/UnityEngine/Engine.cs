// Stand-in for the Unity engine: the scene's frame loop and the engine's services (time, input,
// resources, files, logs, JSON), with only the members that the game's scripts and the example call.
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>
	/// The engine's part, driven by the example: the objects of the scene and its frames. Each frame
	/// wakes every component of an active object, starts the enabled ones, then calls FixedUpdate
	/// and a physics step (while time runs), Update and LateUpdate, as Unity calls the scripts'
	/// private methods.
	/// </summary>
	public static class Engine
	{
		internal static List<GameObject> objects = new List<GameObject>();

		public static int frameCount { get; private set; }

		/// <summary>
		/// Empties the scene and the engine's state, as loading a new scene would.
		/// </summary>
		public static void reset()
		{
			objects.Clear();
			Resources.assets.Clear();
			Input.reset();
			Time.timeScale = 1f;
			Application.quitRequested = false;
			frameCount = 0;
		}

		public static void frame()
		{
			run("Awake");
			run("Start");
			if (Time.timeScale > 0f)
			{
				run("FixedUpdate");
				foreach (GameObject obj in objects.ToArray())
				{
					if (obj.activeInHierarchy)
					{
						obj.GetComponent<Rigidbody>()?.step(Time.fixedDeltaTime);
					}
				}
			}
			run("Update");
			run("LateUpdate");
			Input.endFrame();
			frameCount++;
		}

		/// <summary>
		/// The physics reports a collision: OnCollisionEnter on the object's scripts.
		/// </summary>
		public static void collide(GameObject obj, Collision collision)
		{
			sendMessage(obj, "OnCollisionEnter", collision);
		}

		internal static void add(GameObject obj)
		{
			obj.inScene = true;
			objects.Add(obj);
		}

		internal static void remove(GameObject obj)
		{
			obj.inScene = false;
			objects.Remove(obj);
			foreach (Transform child in obj.transform.children)
			{
				remove(child.gameObject);
			}
		}

		internal static void sendMessage(GameObject obj, string method, params object[] args)
		{
			foreach (Component component in obj.components.ToArray())
			{
				call(component, method, args);
			}
		}

		private static void run(string method)
		{
			foreach (GameObject obj in objects.ToArray())
			{
				foreach (Component component in obj.components.ToArray())
				{
					if (!obj.inScene || !obj.activeInHierarchy)
					{
						break;
					}
					bool isEnabled = !(component is Behaviour behaviour) || behaviour.enabled;
					bool isDue = method == "Awake" ? !component.awoken
						: method == "Start" ? component.awoken && isEnabled && !component.started
						: component.started && isEnabled;
					if (!isDue)
					{
						continue;
					}
					component.awoken = true;
					component.started |= method == "Start";
					call(component, method);
				}
			}
		}

		/// <summary>
		/// An exception in a script is logged and the game goes on, as in Unity.
		/// </summary>
		private static void call(Component component, string method, params object[] args)
		{
			MethodInfo info = component.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			try
			{
				info?.Invoke(component, args);
			}
			catch (TargetInvocationException e)
			{
				Debug.Log(e.InnerException);
			}
		}
	}

	public static class Time
	{
		public static float timeScale = 1f;

		public static float fixedDeltaTime = 0.02f;

		public static float deltaTime => 0.02f * timeScale;
	}

	public enum KeyCode
	{
		Space,
		Escape,
		UpArrow,
		DownArrow,
		RightArrow,
		LeftArrow
	}

	public enum TouchPhase
	{
		Began,
		Stationary,
		Ended
	}

	public struct Touch
	{
		public TouchPhase phase;
	}

	/// <summary>
	/// Keys and the touch go down or up when the example says; GetKeyDown and GetKeyUp are true in
	/// the next frame only.
	/// </summary>
	public static class Input
	{
		private static HashSet<KeyCode> down = new HashSet<KeyCode>();

		private static HashSet<KeyCode> up = new HashSet<KeyCode>();

		private static List<Touch> touchList = new List<Touch>();

		public static Vector3 acceleration;

		public static bool GetKeyDown(KeyCode key) => down.Contains(key);

		public static bool GetKeyUp(KeyCode key) => up.Contains(key);

		public static Touch[] touches => touchList.ToArray();

		public static int touchCount => touchList.Count;

		public static void setKey(KeyCode key, bool isDown)
		{
			(isDown ? down : up).Add(key);
		}

		public static void setTouch(bool isDown)
		{
			touchList.Clear();
			touchList.Add(new Touch { phase = isDown ? TouchPhase.Began : TouchPhase.Ended });
		}

		internal static void endFrame()
		{
			down.Clear();
			up.Clear();
			if (touchList.Count > 0)
			{
				if (touchList[0].phase == TouchPhase.Ended)
				{
					touchList.Clear();
				}
				else
				{
					touchList[0] = new Touch { phase = TouchPhase.Stationary };
				}
			}
		}

		internal static void reset()
		{
			touchList.Clear();
			endFrame();
			acceleration = default;
		}
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class Application
	{
		/// <summary>
		/// The folder the example chooses for saved files.
		/// </summary>
		public static string persistentDataPath;

		/// <summary>
		/// Set by Quit, for the example to end.
		/// </summary>
		public static bool quitRequested;

		public static void Quit()
		{
			quitRequested = true;
		}
	}

	/// <summary>
	/// Gives the assets that the example registered under their paths, else null.
	/// </summary>
	public static class Resources
	{
		internal static Dictionary<string, Object> assets = new Dictionary<string, Object>();

		public static Object Load(string path, Type systemTypeInstance)
		{
			return assets.TryGetValue(path, out Object asset) && systemTypeInstance.IsInstanceOfType(asset) ? asset : null;
		}

		/// <summary>
		/// Registers an asset; a GameObject leaves the scene, as a prefab is no part of it.
		/// </summary>
		public static void add(string path, Object asset)
		{
			if (asset is GameObject obj)
			{
				Engine.remove(obj);
			}
			assets[path] = asset;
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.Error.WriteLine(message);
		}
	}

	/// <summary>
	/// JSON over public fields; text that isn't JSON throws ArgumentException, as Unity's does.
	/// </summary>
	public static class JsonUtility
	{
		private static JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static string ToJson(object obj)
		{
			return JsonSerializer.Serialize(obj, obj.GetType(), options);
		}

		public static T FromJson<T>(string json)
		{
			try
			{
				return JsonSerializer.Deserialize<T>(json, options);
			}
			catch (JsonException e)
			{
				throw new ArgumentException(e.Message, e);
			}
		}
	}
}
