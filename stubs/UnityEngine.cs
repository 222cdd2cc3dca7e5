// Stand-in for the Unity engine, not Unity: only the members that src/ and the start call. Engine
// plays Unity's player loop: scenes in build order, Awake and Start, 50 frames a second of game time,
// Invoke and Destroy timers, box contacts, and a screen that prints each visible change.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public struct Vector3
	{
		public float x, y, z;
		public Vector3 (float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3 (0, 1, 0);
		public static Vector3 one => new Vector3 (1, 1, 1);
		public float magnitude => (float)Math.Sqrt (x * x + y * y + z * z);
		public static Vector3 operator + (Vector3 a, Vector3 b) => new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator - (Vector3 a, Vector3 b) => new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z);
		public static Vector3 operator * (Vector3 a, float f) => new Vector3 (a.x * f, a.y * f, a.z * f);
		public static Vector3 operator * (float f, Vector3 a) => a * f;
		public static float Distance (Vector3 a, Vector3 b) => (a - b).magnitude;
		public override string ToString () => string.Format (CultureInfo.InvariantCulture, "({0:F2}, {1:F2}, {2:F2})", x, y, z);
	}
	public enum Space { World, Self }

	public static class Mathf
	{
		public static float Floor (float f) => (float)Math.Floor (f);
		public static float Max (float a, float b) => Math.Max (a, b);
	}
	public static class Time
	{
		public static float timeScale = 1f, deltaTime;
	}
	public static class Debug
	{
		/// <summary>
		/// Prints through Engine.Show, so a log made while a scene is being built is dropped,
		/// unlike Unity, which logs it.
		/// </summary>
		public static void Log (object message) => Engine.Show ("" + message);
	}
	public static class Application
	{
		/// <summary>
		/// Only prints the address, unlike Unity, which opens it.
		/// </summary>
		public static void OpenURL (string url) => Engine.Show ("open " + url);
	}
	public static class Handheld
	{
		public static void Vibrate () => Engine.Show ("vibrate");
	}
	public static class AudioListener
	{
		static bool paused;
		public static bool pause { get => paused; set { if (paused != value) Engine.Show (value ? "audio paused" : "audio resumed"); paused = value; } }
	}
	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool[] held = new bool[3], down = new bool[3];
		public static bool GetMouseButton (int button) => held[button];
		public static bool GetMouseButtonDown (int button) => down[button];
	}
	/// <summary>The save, kept as key=value lines in a file so the next start continues it.</summary>
	public static class PlayerPrefs
	{
		static string file = "PlayerPrefs.txt";
		static Dictionary<string, string> data;
		public static string path { get => file; set { file = value; data = null; } }
		static Dictionary<string, string> Data => data ??= File.Exists (file) ? File.ReadAllLines (file).Select (l => l.Split ('=', 2)).ToDictionary (p => p[0], p => p[1]) : new ();
		public static int GetInt (string key) => Data.TryGetValue (key, out var v) && int.TryParse (v, out var i) ? i : 0;
		public static float GetFloat (string key) => Data.TryGetValue (key, out var v) && float.TryParse (v, CultureInfo.InvariantCulture, out var f) ? f : 0;
		public static void SetInt (string key, int value) => Set (key, value.ToString ());
		public static void SetFloat (string key, float value) => Set (key, value.ToString (CultureInfo.InvariantCulture));
		/// <summary>
		/// Every set rewrites the whole file at once, unlike Unity, which keeps changes in memory
		/// until PlayerPrefs.Save or a normal quit.
		/// </summary>
		static void Set (string key, string value)
		{
			Data[key] = value;
			File.WriteAllLines (file, Data.Select (p => p.Key + "=" + p.Value));
		}
	}

	public class Object
	{
		internal bool destroyed;
		public virtual string name { get; set; }
		public static implicit operator bool (Object o) => o != null && !o.destroyed;
		public static void Destroy (Object obj, float t = 0f) => Engine.Later (t, () => { obj.destroyed = true; Engine.Objects.Remove (obj as GameObject); });
	}
	public class GameObject : Object
	{
		public string tag { get; set; } = "Untagged";
		public readonly List<Component> components = new ();
		public Transform transform { get; }
		public bool activeSelf { get; private set; }
		/// <summary>
		/// Always equals activeSelf here, because objects have no parents. In Unity, an inactive
		/// parent also makes its child inactive in the hierarchy.
		/// </summary>
		public bool activeInHierarchy => activeSelf;
		public GameObject (string name, bool active = true)
		{
			this.name = name;
			activeSelf = active;
			transform = AddComponent<Transform> ();
			Engine.Objects.Add (this);
		}
		public T AddComponent<T> () where T : Component, new ()
		{
			var c = new T { gameObject = this };
			components.Add (c);
			return c;
		}
		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();
		/// <summary>
		/// Activating sends Awake to behaviours that have not had it yet, but no OnEnable, and
		/// hiding sends no OnDisable, unlike Unity.
		/// </summary>
		public void SetActive (bool value)
		{
			if (activeSelf == value)
				return;
			activeSelf = value;
			Engine.Show (name + (value ? " shown" : " hidden"));
			if (value)
				Engine.Awake (this);
		}
		/// <summary>
		/// A tag that is not defined just finds nothing here, unlike Unity, which throws for it.
		/// </summary>
		public static GameObject FindWithTag (string tag) => Engine.Objects.FirstOrDefault (o => o.activeSelf && o.tag == tag);
	}
	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
	}
	public class Behaviour : Component
	{
		internal bool awoken, started;
		public bool enabled { get; set; } = true;
	}
	public class MonoBehaviour : Behaviour
	{
		public void Invoke (string methodName, float time) => Engine.Later (time, () => Engine.Send (this, methodName));
		public static void print (object message) => Debug.Log (message);
	}
	/// <summary>Keeps position, scale and the turn about the up axis, the only turn the scripts make.</summary>
	public class Transform : Component
	{
		float yaw;
		public Vector3 position { get; set; }
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 eulerAngles => new Vector3 (0, yaw, 0);
		public Vector3 forward => Turn (new Vector3 (0, 0, 1), yaw);
		static Vector3 Turn (Vector3 v, float degrees)
		{
			double r = degrees * Math.PI / 180;
			float c = (float)Math.Cos (r), s = (float)Math.Sin (r);
			return new Vector3 (v.x * c + v.z * s, v.y, v.z * c - v.x * s);
		}
		public Vector3 InverseTransformPoint (Vector3 p)
		{
			var d = Turn (p - position, -yaw);
			return new Vector3 (d.x / localScale.x, d.y / localScale.y, d.z / localScale.z);
		}
		public void Rotate (Vector3 eulers) => yaw += eulers.y;
		public void RotateAround (Vector3 point, Vector3 axis, float angle)
		{
			position = point + Turn (position - point, axis.y * angle);
			yaw += axis.y * angle;
		}
		public void Translate (Vector3 translation, Space relativeTo = Space.Self) => position += relativeTo == Space.World ? translation : Turn (translation, yaw);
		public void LookAt (Transform target)
		{
			var d = target.position - position;
			if (d.x != 0 || d.z != 0)
				yaw = (float)(Math.Atan2 (d.x, d.z) * 180 / Math.PI);
		}
	}
	/// <summary>An axis-aligned box of the given size about its object's position.</summary>
	public class Collider : Component
	{
		public Vector3 size = Vector3.one;
		public bool isTrigger;
	}
	public class Collision
	{
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
	}
	public class Rigidbody : Component
	{
		public RigidbodyConstraints constraints;
	}
	[Flags]
	public enum RigidbodyConstraints { None = 0, FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8, FreezeRotation = 112 }
	public class Animator : Behaviour
	{
		public string state { get; private set; }
		public void Play (string stateName)
		{
			if (state != stateName)
				Engine.Show (name + " plays " + stateName);
			state = stateName;
		}
	}
	/// <summary>The screen is 1920 by 1080 pixels.</summary>
	public class Camera : Behaviour
	{
		public static Camera main => GameObject.FindWithTag ("MainCamera")?.GetComponent<Camera> ();
		public Vector3 ScreenToViewportPoint (Vector3 position) => new Vector3 (position.x / 1920, position.y / 1080, position.z);
	}

	/// <summary>What Unity does out of sight: the scenes, the frame loop, timers, contacts and the screen.</summary>
	public static class Engine
	{
		public static TextWriter Out = Console.Out;
		public static readonly List<(string name, Action build)> Scenes = new ();
		public static List<GameObject> Objects = new ();
		public static int scene;
		internal static int? pending;
		static bool building;
		static double now;
		static readonly List<(double due, Action act)> timers = new ();
		static HashSet<(Collider, Collider)> touching = new ();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new ();

		public static void Show (string line)
		{
			if (!building)
				Out.WriteLine (line);
		}
		internal static void Later (float delay, Action act) => timers.Add ((now + delay, act));
		public static void Load (int index)
		{
			foreach (var o in Objects)
				o.destroyed = true;
			Objects = new ();
			timers.Clear ();
			touching.Clear ();
			pending = null;
			building = true;
			Scenes[index].build ();
			building = false;
			scene = index;
			Show ("scene " + Scenes[index].name + " loaded");
			foreach (var o in Objects.ToList ())
				Awake (o);
			Starts ();
		}
		internal static void Awake (GameObject o)
		{
			foreach (var b in o.components.OfType<Behaviour> ().ToList ())
				if (!building && o.activeSelf && !b.awoken) {
					b.awoken = true;
					Send (b, "Awake");
				}
		}
		static List<Behaviour> Live () => Objects.Where (o => o.activeSelf).SelectMany (o => o.components.OfType<Behaviour> ()).Where (b => b.enabled).ToList ();
		static void Starts ()
		{
			foreach (var b in Live ())
				if (!b.started) {
					b.started = true;
					Send (b, "Start");
				}
		}
		public static void Frame ()
		{
			Starts ();
			// Every frame lasts exactly 0.02 seconds of game time times timeScale, and FixedUpdate
			// runs at most once per frame. In Unity the frame time varies, and FixedUpdate can run
			// zero or several times a frame.
			Time.deltaTime = 0.02f * Time.timeScale;
			if (Time.timeScale > 0)
				foreach (var b in Live ())
					Send (b, "FixedUpdate");
			Contacts ();
			foreach (var b in Live ())
				Send (b, "Update");
			now += Time.deltaTime;
			foreach (var t in timers.Where (t => t.due <= now + 1e-5).OrderBy (t => t.due).ToList ()) {
				timers.Remove (t);
				t.act ();
			}
			if (pending is int next)
				Load (next);
			Input.down = new bool[3];
		}
		public static void Wait (float seconds)
		{
			for (int i = (int)Math.Round (seconds * 50); i > 0; i--)
				Frame ();
		}
		public static void Mouse (int button, bool down)
		{
			Input.held[button] = down;
			Input.down[button] |= down;
		}
		internal static void Send (Behaviour b, string message, object arg = null)
		{
			if (!methods.TryGetValue ((b.GetType (), message), out var m))
				methods[(b.GetType (), message)] = m = b.GetType ().GetMethod (message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m != null && b && b.gameObject)
				Call (b, m, m.GetParameters ().Length == 0 ? null : new[] { arg });
		}
		/// <summary>Calls a script's method; its exception is printed and the frame goes on, as in Unity.</summary>
		public static void Call (object target, MethodInfo m, object[] args)
		{
			try {
				m.Invoke (target, args);
			} catch (TargetInvocationException e) {
				Out.WriteLine (e.InnerException.GetType ().Name + ": " + e.InnerException.Message);
			}
		}
		/// <summary>
		/// Only the first frame of an overlap sends OnTriggerEnter or OnCollisionEnter, with no
		/// Stay or Exit message, and no rigidbody is needed. Unity sends Stay and Exit too and
		/// needs a rigidbody on one side.
		/// </summary>
		static void Contacts ()
		{
			var cs = Objects.Where (o => o.activeSelf).SelectMany (o => o.components.OfType<Collider> ()).ToList ();
			var overlapping = new HashSet<(Collider, Collider)> ();
			for (int i = 0; i < cs.Count; i++)
				for (int j = i + 1; j < cs.Count; j++)
					if (Overlap (cs[i], cs[j]) && overlapping.Add ((cs[i], cs[j])) && !touching.Contains ((cs[i], cs[j]))) {
						Touch (cs[i], cs[j]);
						Touch (cs[j], cs[i]);
					}
			touching = overlapping;
		}
		static bool Overlap (Collider a, Collider b)
		{
			Vector3 d = a.transform.position - b.transform.position, s = (a.size + b.size) * 0.5f;
			return Math.Abs (d.x) < s.x && Math.Abs (d.y) < s.y && Math.Abs (d.z) < s.z;
		}
		static void Touch (Collider self, Collider other)
		{
			foreach (var b in self.gameObject.components.OfType<MonoBehaviour> ().ToList ())
				if (self.isTrigger || other.isTrigger)
					Send (b, "OnTriggerEnter", other);
				else
					Send (b, "OnCollisionEnter", new Collision { gameObject = other.gameObject });
		}
	}
}

namespace UnityEngine.SceneManagement
{
	public struct Scene
	{
		public string name;
		public int buildIndex;
	}
	public static class SceneManager
	{
		public static Scene GetActiveScene () => new Scene { name = Engine.Scenes[Engine.scene].name, buildIndex = Engine.scene };
		public static void LoadScene (int sceneBuildIndex) => Engine.pending = sceneBuildIndex;
		public static void LoadScene (string sceneName) => LoadScene (Engine.Scenes.FindIndex (s => s.name == sceneName));
	}
}

namespace UnityEngine.UI
{
	public class Text : MonoBehaviour
	{
		string value = "";
		public string text { get => value; set { if (this.value != value) Engine.Show (name + ": " + value); this.value = value; } }
	}
	public class Button : MonoBehaviour { }
}

namespace UnityEngine.AI
{
	/// <summary>Moves its object straight toward the destination; there is no mesh to walk.</summary>
	public class NavMeshAgent : Behaviour
	{
		public float speed = 3.5f;
		Vector3? destination;
		public bool SetDestination (Vector3 target)
		{
			destination = target;
			return true;
		}
		void Update ()
		{
			if (destination is not Vector3 goal)
				return;
			var d = goal - transform.position;
			float step = speed * Time.deltaTime;
			transform.position = d.magnitude <= step ? goal : transform.position + d * (step / d.magnitude);
		}
	}
}
