// Stand-in for the Unity engine, which can't be had here: only the members that src/, example/ and
// tests/ call, with the engine's lifecycle, timers, coroutines and scene loads done for real and
// nothing drawn or played. Host members that Unity has no name for: Application.scenes (the build
// list of scene builders) and Application.Frame (runs one frame).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

#pragma warning disable 660, 661
namespace UnityEngine
{
	public class HideInInspector : Attribute {}
	public enum KeyCode { Escape }

	public class Object
	{
		public string name;
		internal bool destroyed;
		// The objects of the loaded scene; a scene load destroys them all.
		internal static List<Object> all = new List<Object>();
		public Object() { all.Add(this); }
		// As in Unity, a destroyed object is false and equals null.
		public static implicit operator bool(Object o) => (object)o != null && !o.destroyed;
		public static bool operator ==(Object a, Object b) => a ? ReferenceEquals(a, b) : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);
	}

	public static class Resources
	{
		public static T[] FindObjectsOfTypeAll<T>() where T : Object => Object.all.OfType<T>().ToArray();
	}

	public class GameObject : Object
	{
		public Transform transform;
		public bool activeSelf { get; private set; } = true;
		List<Component> components = new List<Component>();
		public GameObject(string name)
		{
			this.name = name;
			transform = AddComponent<Transform>();
		}
		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// Unlike Unity, no OnEnable or OnDisable runs here.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this, name = name };
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public static GameObject Find(string name) => all.OfType<GameObject>().FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	public class Component : Object
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
	}

	public class Behaviour : Component { public bool enabled = true; }

	public class Transform : Component
	{
		public Vector3 position;
		public Quaternion rotation;
		Transform parentTransform;
		List<Transform> children = new List<Transform>();
		public Transform parent
		{
			get => parentTransform;
			// Unlike Unity, reparenting doesn't remove the child from the old parent's list, a
			// null parent throws instead of detaching, and position never follows the parent.
			set { parentTransform = value; value.children.Add(this); }
		}
		public Transform GetChild(int index) => children[index];
		// Yaw and pitch turn Vector3.forward (0, 0, 1); roll leaves it.
		public Vector3 forward
		{
			get
			{
				double x = rotation.euler.x * Math.PI / 180, y = rotation.euler.y * Math.PI / 180;
				return new Vector3((float)(Math.Sin(y) * Math.Cos(x)), (float)-Math.Sin(x), (float)(Math.Cos(y) * Math.Cos(x)));
			}
		}
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a) => new Vector3(-a.x, -a.y, -a.z);
		public static Vector3 operator *(Vector3 a, float d) => new Vector3(a.x * d, a.y * d, a.z * d);
		public static Vector3 Lerp(Vector3 a, Vector3 b, float t) => a + (b + -a) * Mathf.Clamp01(t);
		public override string ToString() => $"({x:0.00}, {y:0.00}, {z:0.00})";
	}

	// Holds the Euler angles it was made from, which is all that the scripts read back.
	public struct Quaternion
	{
		internal Vector3 euler;
		public static Quaternion Euler(Vector3 euler) => new Quaternion { euler = euler };
	}

	public static class Mathf
	{
		public static float Floor(float f) => (float)Math.Floor(f);
		public static int RoundToInt(float f) => (int)Math.Round(f);
		public static float Clamp01(float value) => Math.Clamp(value, 0, 1);
	}

	public static class Time
	{
		public static float deltaTime, timeScale = 1;
		/// <summary>
		/// A fixed 0.02 seconds a frame, where Unity measures each frame.
		/// </summary>
		public static float unscaledDeltaTime => 0.02f;
		// Scaled time since the start: it stands still while timeScale is 0.
		internal static double time;
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// Kept in memory only; Unity saves prefs across runs.
		/// </summary>
		static Dictionary<string, object> prefs = new Dictionary<string, object>();
		public static int GetInt(string key) => prefs.TryGetValue(key, out var v) && v is int i ? i : 0;
		public static float GetFloat(string key) => prefs.TryGetValue(key, out var v) && v is float f ? f : 0;
		public static void SetInt(string key, int value) { prefs[key] = value; }
		public static void SetFloat(string key, float value) { prefs[key] = value; }
		public static void DeleteAll() { prefs.Clear(); }
	}

	public static class Screen { public static int sleepTimeout; }
	public static class SleepTimeout { public const int NeverSleep = -1; }

	public static class Input
	{
		internal static KeyCode[] held = new KeyCode[0];
		public static bool GetKey(KeyCode key) => held.Contains(key);
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public class AsyncOperation
	{
		internal int sceneIndex;
		public float progress { get; internal set; }
		public bool isDone { get; internal set; }
		public bool allowSceneActivation = true;
	}

	public class WaitForSeconds
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Application
	{
		public static Action[] scenes;
		public static int loadedLevel;
		public static event Action quitting;
		static List<AsyncOperation> loads = new List<AsyncOperation>();
		/// <summary>
		/// Only raises quitting; Unity also shuts the app down.
		/// </summary>
		public static void Quit() { quitting?.Invoke(); }
		/// <summary>
		/// Prints the URL instead of opening it.
		/// </summary>
		public static void OpenURL(string url) { Console.WriteLine("OpenURL " + url); }
		public static void LoadLevel(int index)
		{
			foreach (var o in Object.all)
			{
				o.destroyed = true;
			}
			Object.all.Clear();
			loads.Clear();
			loadedLevel = index;
			scenes[index]();
			foreach (var m in Resources.FindObjectsOfTypeAll<MonoBehaviour>())
			{
				m.Call("Awake");
			}
		}
		public static AsyncOperation LoadLevelAsync(int index)
		{
			var operation = new AsyncOperation { sceneIndex = index };
			loads.Add(operation);
			return operation;
		}
		// One frame: loads climb to 0.9 and wait there until allowed; then Start, Update, due
		// Invokes and coroutines, LateUpdate on the scripts of active objects.
		public static void Frame(params KeyCode[] keys)
		{
			Input.held = keys;
			Time.deltaTime = Time.unscaledDeltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			foreach (var operation in loads.ToArray())
			{
				if (operation.progress < .9f)
				{
					// Rises a fixed 0.05 a frame, where Unity tracks the real loading work.
					operation.progress = Math.Min(.9f, operation.progress + .05f);
				}
				else if (operation.allowSceneActivation)
				{
					LoadLevel(operation.sceneIndex);
					operation.progress = 1;
					operation.isDone = true;
				}
			}
			var scripts = Resources.FindObjectsOfTypeAll<MonoBehaviour>().Where(m => m.enabled && m.gameObject.activeInHierarchy).ToArray();
			foreach (var m in scripts.Where(m => !m.started))
			{
				m.started = true;
				m.Call("Start");
			}
			foreach (var m in scripts)
			{
				if (m) m.Call("Update");
			}
			MonoBehaviour.RunTimers();
			foreach (var m in scripts)
			{
				if (m) m.Call("LateUpdate");
			}
			Input.held = new KeyCode[0];
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		static List<(MonoBehaviour owner, string method, double at)> invokes = new List<(MonoBehaviour, string, double)>();
		static List<(MonoBehaviour owner, IEnumerator routine, double at)> routines = new List<(MonoBehaviour, IEnumerator, double)>();
		internal void Call(string method)
		{
			GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes)?.Invoke(this, null);
		}
		public void Invoke(string methodName, float time) { invokes.Add((this, methodName, Time.time + time)); }
		// Runs to the first yield at once, as Unity does.
		public void StartCoroutine(IEnumerator routine) { Resume(this, routine); }
		static void Resume(MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext())
			{
				// Any yield but WaitForSeconds waits no time here, so a routine started in Start
				// or Update resumes in the same frame's RunTimers; Unity resumes after yield
				// return null on the next frame.
				routines.Add((owner, routine, Time.time + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
			}
		}
		// Timers of destroyed scripts are dropped with their scene.
		internal static void RunTimers()
		{
			foreach (var i in invokes.Where(i => i.at <= Time.time || !i.owner).ToArray())
			{
				invokes.Remove(i);
				if (i.owner) i.owner.Call(i.method);
			}
			foreach (var r in routines.Where(r => r.at <= Time.time || !r.owner).ToArray())
			{
				routines.Remove(r);
				if (r.owner) Resume(r.owner, r.routine);
			}
		}
	}

	public class Camera : Behaviour { public float fieldOfView = 60; }
	public class AudioListener : Behaviour {}
	public class Rigidbody : Component { public bool isKinematic; }

	public class AudioSource : Behaviour
	{
		public float volume = 1;
		public bool isPlaying { get; private set; }
		/// <summary>
		/// Playing never stops on its own, unlike Unity, where a non-looping clip ends.
		/// </summary>
		public void Play() { isPlaying = true; }
		public void Stop() { isPlaying = false; }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour { public string text = ""; }
	public class Slider : Behaviour { public float value; }
	public class Button : Behaviour { public bool interactable = true; }
	public class Image : Behaviour { public float fillAmount = 1; }
}

namespace UnityEngine.SceneManagement
{
	public static class SceneManager
	{
		public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Application.LoadLevelAsync(sceneBuildIndex);
	}
}
