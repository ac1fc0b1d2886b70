// Stand-in for the Unity engine: not the engine, only the members that the game's scripts call,
// run by a plain frame loop (Engine) that the example host drives. Each frame is 0.02 s of game
// time, scaled by Time.timeScale. Nothing is drawn and no physics is simulated: the host reports
// trigger contacts itself.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	/// <summary>
	/// The player loop and the loaded scene, as the host sees them.
	/// </summary>
	public static class Engine
	{
		public const float frameTime = 0.02f;
		public static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static string level;
		internal static double time;
		internal static int frame;
		internal static string levelToLoad;
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static readonly List<Object> toDestroy = new List<Object>();

		/// <summary>
		/// Runs one frame; returns true when a level was loaded at its end.
		/// </summary>
		public static bool Frame()
		{
			frame++;
			time += frameTime * Time.timeScale;
			List<MonoBehaviour> live = Behaviours();
			foreach (MonoBehaviour b in live.Where(b => !b.started))
			{
				b.started = true;
				Call(b, "Start");
			}
			if (Time.timeScale > 0)
				foreach (MonoBehaviour b in live) Call(b, "FixedUpdate");
			foreach (MonoBehaviour b in live) Call(b, "Update");
			foreach (Routine r in routines.ToList())
				if (routines.Contains(r) && frame >= r.frame && time + 1e-6 >= r.due) r.Resume();
			foreach (GameObject go in toDestroy.OfType<GameObject>().ToList()) Remove(go);
			toDestroy.Clear();
			if (levelToLoad == null) return false;
			foreach (GameObject go in objects.Where(o => !o.keep).ToList()) Remove(go);
			level = levelToLoad;
			levelToLoad = null;
			scenes[level]();
			return true;
		}

		/// <summary>
		/// Quits the game, as a new launch would find it: no objects, no saved prefs, time at 0.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in objects.OrderBy(o => o.keep).ToList()) Remove(go);
			routines.Clear();
			toDestroy.Clear();
			PlayerPrefs.ints.Clear();
			Time.timeScale = 1;
			time = 0;
			frame = 0;
			level = levelToLoad = null;
		}

		static List<MonoBehaviour> Behaviours()
		{
			return objects.Where(o => o.activeSelf).SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
		}

		static void Remove(GameObject go)
		{
			if (go.destroyed) return;
			go.destroyed = true;
			objects.Remove(go);
			routines.RemoveAll(r => r.owner.gameObject == go);
			foreach (Component c in go.components) Call(c, "OnDestroy");
		}

		/// <summary>
		/// Calls a message method of any access, if the component has it.
		/// </summary>
		internal static bool Call(object target, string method, params object[] args)
		{
			MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return false;
			try
			{
				m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
			}
			catch (TargetInvocationException e)
			{
				System.Runtime.ExceptionServices.ExceptionDispatchInfo.Capture(e.InnerException).Throw();
			}
			return true;
		}
	}

	/// <summary>
	/// A coroutine, or an InvokeRepeating call when body is null.
	/// </summary>
	internal class Routine
	{
		public MonoBehaviour owner;
		public IEnumerator body;
		public string method;
		public float rate;
		public double due;
		public int frame;

		public void Resume()
		{
			if (body == null)
			{
				due += rate;
				Engine.Call(owner, method);
				return;
			}
			if (!body.MoveNext())
			{
				Engine.routines.Remove(this);
				return;
			}
			WaitForSeconds wait = body.Current as WaitForSeconds;
			frame = Engine.frame + 1;
			due = Engine.time + (wait == null ? 0 : wait.seconds);
		}
	}

	public class Object
	{
		public string name;

		public static void Destroy(Object obj)
		{
			Engine.toDestroy.Add(obj);
		}

		public static void DontDestroyOnLoad(Object target)
		{
			((GameObject)target).keep = true;
		}

		/// <summary>
		/// Copies a GameObject and its components' fields into the scene. The position is not kept:
		/// nothing here has a place.
		/// </summary>
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation)
		{
			GameObject from = (GameObject)original;
			GameObject copy = new GameObject(from.name + "(Clone)");
			copy.tag = from.tag;
			foreach (Component c in from.components)
			{
				Component clone = (Component)c.MemberwiseClone();
				clone.gameObject = copy;
				if (clone is MonoBehaviour b) b.started = false;
				copy.components.Add(clone);
			}
			return copy;
		}
	}

	public class GameObject : Object
	{
		public string tag = "Untagged";
		public bool activeSelf = true;
		internal bool keep;
		internal bool destroyed;
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			Engine.objects.Add(this);
		}

		public static GameObject FindWithTag(string tag)
		{
			return Engine.objects.FirstOrDefault(o => o.activeSelf && o.tag == tag);
		}

		public T AddComponent<T>() where T : Component, new()
		{
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component
		{
			return components.OfType<T>().FirstOrDefault();
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
		}

		/// <summary>
		/// Calls the method on every component of this object that has it.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			foreach (Component c in components.ToList()) Engine.Call(c, methodName, value);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject;

		public string tag
		{
			get { return gameObject.tag; }
		}

		public T GetComponent<T>() where T : Component
		{
			return gameObject.GetComponent<T>();
		}
	}

	public class MonoBehaviour : Component
	{
		internal bool started;

		/// <summary>
		/// Runs the body at once up to its first yield, then on each frame its wait allows.
		/// </summary>
		public void StartCoroutine(IEnumerator routine)
		{
			Routine r = new Routine { owner = this, body = routine };
			Engine.routines.Add(r);
			r.Resume();
		}

		public void StartCoroutine(string methodName)
		{
			MethodInfo m = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			StartCoroutine((IEnumerator)m.Invoke(this, null));
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			Engine.routines.Add(new Routine { owner = this, method = methodName, rate = repeatRate, due = Engine.time + time, frame = Engine.frame });
		}
	}

	public class Collider : Component
	{
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
	}

	public class Texture : Object
	{
	}

	public class Material
	{
		public Texture mainTexture;
	}

	public class Renderer : Component
	{
		public Material material;
	}

	public class Animator : Component
	{
		/// <summary>The state last played, for the host to show.</summary>
		public string state;

		public void Play(string stateName, int layer, float normalizedTime)
		{
			state = stateName;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds)
		{
			this.seconds = seconds;
		}
	}

	public struct Vector3
	{
		public float x, y, z;

		public Vector3(float x, float y, float z)
		{
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public override string ToString()
		{
			return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:F1}, {1:F1}, {2:F1})", x, y, z);
		}
	}

	public struct Quaternion
	{
		public static Quaternion identity;
	}

	public static class Random
	{
		static readonly System.Random source = new System.Random();

		/// <summary>The upper bound is excluded.</summary>
		public static int Range(int min, int max)
		{
			return source.Next(min, max);
		}

		public static float Range(float min, float max)
		{
			return min + (float)source.NextDouble() * (max - min);
		}
	}

	/// <summary>
	/// Saved ints, held in memory for the run.
	/// </summary>
	public static class PlayerPrefs
	{
		internal static readonly Dictionary<string, int> ints = new Dictionary<string, int>();

		public static int GetInt(string key)
		{
			return ints.TryGetValue(key, out int value) ? value : 0;
		}

		public static void SetInt(string key, int value)
		{
			ints[key] = value;
		}
	}

	public static class Time
	{
		public static float timeScale = 1;
	}

	public enum KeyCode
	{
		Space
	}

	/// <summary>
	/// The touch screen: a tap is "Fire1" down for one frame and up the frame after.
	/// </summary>
	public static class Input
	{
		static int tapFrame = -2;

		/// <summary>The host's tap, seen in the next frame.</summary>
		public static void Tap()
		{
			tapFrame = Engine.frame + 1;
		}

		public static bool GetButtonDown(string buttonName)
		{
			return buttonName == "Fire1" && Engine.frame == tapFrame;
		}

		public static bool GetButtonUp(string buttonName)
		{
			return buttonName == "Fire1" && Engine.frame == tapFrame + 1;
		}

		/// <summary>A phone has no keyboard.</summary>
		public static bool GetKeyDown(KeyCode key)
		{
			return false;
		}
	}

	public static class Application
	{
		/// <summary>The level is loaded at the end of the frame.</summary>
		public static void LoadLevel(string name)
		{
			if (Engine.scenes.ContainsKey(name))
				Engine.levelToLoad = name;
			else
				Debug.Log("Level '" + name + "' couldn't be loaded");
		}
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			Console.WriteLine(message);
		}
	}

	public enum TextAnchor
	{
		LowerCenter
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName)
		{
		}
	}
}

namespace UnityEngine.SocialPlatforms
{
	/// <summary>Empty: the scripts only name this namespace.</summary>
	public interface ISocialPlatform
	{
	}
}
