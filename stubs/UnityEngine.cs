// Stand-in for the part of the Unity engine (UnityEngine) that src/ calls: objects and components, the frame loop, timers, a plain 2D physics, input, prefs and scene loading.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static bool operator == (Object a, Object b) {
			return ReferenceEquals(a, b) || (a is null || a.destroyed) && (b is null || b.destroyed);
		}
		public static bool operator != (Object a, Object b) {
			return !(a == b);
		}
		/// <summary>
		/// Only a GameObject is removed here, at the end of the frame; destroying a component does
		/// nothing, whereas Unity removes that component.
		/// </summary>
		public static void Destroy (Object obj, float t = 0) {
			if(t > 0) {
				Engine.After(obj, t, () => { Destroy(obj); return -1; });
			} else if(obj is GameObject go) {
				Engine.doomed.Add(go);
			}
		}
		/// <summary>
		/// Unlike Unity, which keeps the original's active state and applies the rotation, this
		/// always activates the copy and ignores the rotation. References among copied components
		/// are redirected to their copies, as in Unity.
		/// </summary>
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			var map = new Dictionary<Object, Object>();
			var copy = Copy(original as GameObject ?? ((Component)original).gameObject, null, map);
			copy.SetActive(true);
			copy.transform.position = position;
			foreach(var c in map.Values.OfType<Component>()) {
				foreach(var f in c.GetType().GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)) {
					if(f.GetValue(c) is Object o && map.TryGetValue(o, out var m)) {
						f.SetValue(c, m);
					}
				}
			}
			return map[original];
		}
		static GameObject Copy (GameObject g, Transform parent, Dictionary<Object, Object> map) {
			var copy = new GameObject(g.name) { tag = g.tag, activeSelf = g.activeSelf };
			map[g] = copy;
			map[g.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = g.transform.localPosition;
			foreach(var c in g.components) {
				var k = (Component)c.MemberwiseClone();
				k.gameObject = copy;
				if(k is MonoBehaviour b) {
					b.awake = b.started = false;
				}
				copy.components.Add(k);
				map[c] = k;
			}
			foreach(var t in g.transform.children) {
				Copy(t.gameObject, copy.transform, map);
			}
			return copy;
		}
		public static T[] FindObjectsOfType<T> () where T : Component {
			return Engine.objects.Where(g => g.activeInHierarchy).SelectMany(g => g.components.OfType<T>()).ToArray();
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf = true;
		public Transform transform;
		internal List<Component> components = new List<Component>();

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}
		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent is null || transform.parent.gameObject.activeInHierarchy); } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public Rigidbody2D rigidbody2D { get { return GetComponent<Rigidbody2D>(); } }
		/// <summary>
		/// Only the flag changes here; Unity also calls OnEnable or OnDisable at once, while this
		/// sends no message.
		/// </summary>
		public void SetActive (bool value) {
			activeSelf = value;
		}
		/// <summary>
		/// Awake waits for the next Engine.Frame here, whereas Unity calls it inside AddComponent
		/// on an active object.
		/// </summary>
		public T AddComponent<T> () where T : Component, new() {
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public T GetComponent<T> () where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}
		public static GameObject Find (string name) {
			return Engine.objects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject FindGameObjectWithTag (string tag) {
			return FindGameObjectsWithTag(tag).FirstOrDefault();
		}
		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Engine.objects.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.renderer; } }
		public Rigidbody2D rigidbody2D { get { return gameObject.rigidbody2D; } }
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }
		public T GetComponent<T> () where T : Component {
			return gameObject.GetComponent<T>();
		}
	}

	public class Transform : Component {
		Transform up;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;

		public Transform parent {
			get { return up; }
			set {
				var p = position;
				up?.children.Remove(this);
				up = value;
				up?.children.Add(this);
				position = p;
			}
		}
		public Vector3 position {
			get { return up is null ? localPosition : up.position + localPosition; }
			set { localPosition = up is null ? value : value - up.position; }
		}
		public Transform Find (string name) {
			return children.FirstOrDefault(c => c.gameObject.name == name);
		}
		public void Translate (Vector3 translation) {
			position += translation;
		}
	}

	public class MonoBehaviour : Component {
		internal bool awake, started;

		public void Invoke (string methodName, float time) {
			Engine.After(this, time, () => { Engine.Send(this, methodName); return -1; });
		}
		public void InvokeRepeating (string methodName, float time, float repeatRate) {
			Engine.After(this, time, () => { Engine.Send(this, methodName); return repeatRate; });
		}
		public void StartCoroutine (IEnumerator routine) {
			Func<float> step = () => routine.MoveNext() ? (routine.Current as WaitForSeconds)?.seconds ?? 0 : -1;
			float wait = step();
			if(wait >= 0) {
				Engine.After(this, wait, step);
			}
		}
	}

	public class WaitForSeconds {
		public float seconds;
		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}

	public class Collider2D : Component {
		public Vector2 size = new Vector2(1, 1);
		public Vector2 offset;
		public bool isTrigger;

		public Rigidbody2D attachedRigidbody {
			get {
				for(var t = transform; !(t is null); t = t.parent) {
					if(t.rigidbody2D != null) {
						return t.rigidbody2D;
					}
				}
				return null;
			}
		}
		public Bounds bounds { get { return new Bounds((Vector2)transform.position + offset, size); } }
		internal bool Overlaps (Collider2D other) {
			Bounds a = bounds, b = other.bounds;
			return a.min.x < b.max.x && b.min.x < a.max.x && a.min.y < b.max.y && b.min.y < a.max.y;
		}
	}

	public class Rigidbody2D : Component {
		public Vector2 velocity;
		public float gravityScale = 1;

		public void AddForce (Vector2 force) {
			velocity = velocity + force * 0.02f;
		}
	}

	public class Renderer : Component {
		public Bounds bounds;
		public Material material = new Material();
		public string sortingLayerName;
		public int sortingOrder;
	}

	public class Material {
		public Vector2 mainTextureOffset;
	}

	public class ParticleSystem : Component {
	}

	public class Camera : Component {
		public float orthographicSize = 5, aspect = 1.6f;
		public int pixelHeight = 720;

		/// <summary>
		/// With no camera tagged MainCamera this throws, whereas Unity returns null.
		/// </summary>
		public static Camera main { get { return GameObject.FindGameObjectWithTag("MainCamera").GetComponent<Camera>(); } }
		public Vector3 ScreenToWorldPoint (Vector3 position) {
			float unit = 2 * orthographicSize / pixelHeight;
			var p = transform.position;
			return new Vector3(p.x - orthographicSize * aspect + position.x * unit, p.y - orthographicSize + position.y * unit, position.z);
		}
	}

	public class AudioClip : Object {
		public float length;
	}

	public class AudioSource : Component {
		public AudioClip clip;

		public void PlayOneShot (AudioClip clip) {
			Debug.Log("Sound: " + clip.name);
		}
	}

	public struct Vector2 {
		public float x, y;

		public Vector2 (float x, float y) {
			this.x = x;
			this.y = y;
		}
		public static Vector2 zero { get { return new Vector2(0, 0); } }
		public static Vector2 right { get { return new Vector2(1, 0); } }
		public static Vector2 operator + (Vector2 a, Vector2 b) {
			return new Vector2(a.x + b.x, a.y + b.y);
		}
		public static Vector2 operator * (Vector2 a, float d) {
			return new Vector2(a.x * d, a.y * d);
		}
		public static implicit operator Vector3 (Vector2 v) {
			return new Vector3(v.x, v.y, 0);
		}
		public static implicit operator Vector2 (Vector3 v) {
			return new Vector2(v.x, v.y);
		}
	}

	public struct Vector3 {
		public float x, y, z;

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}
		public static Vector3 right { get { return new Vector3(1, 0, 0); } }
		public static Vector3 up { get { return new Vector3(0, 1, 0); } }
		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}
		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
		public static float Distance (Vector3 a, Vector3 b) {
			var d = a - b;
			return (float)Math.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
		}
		public static Vector3 MoveTowards (Vector3 current, Vector3 target, float maxDistanceDelta) {
			float d = Distance(current, target);
			return d <= maxDistanceDelta ? target : current + (target - current) * (maxDistanceDelta / d);
		}
	}

	public struct Quaternion {
		public static Quaternion identity { get { return new Quaternion(); } }
	}

	public struct Bounds {
		public Vector3 center, size;

		public Bounds (Vector3 center, Vector3 size) {
			this.center = center;
			this.size = size;
		}
		public Vector3 min { get { return center - size * 0.5f; } }
		public Vector3 max { get { return center + size * 0.5f; } }
	}

	public struct Color {
		public float r, g, b, a;

		public Color (float r, float g, float b, float a) {
			this.r = r;
			this.g = g;
			this.b = b;
			this.a = a;
		}
		public static Color white { get { return new Color(1, 1, 1, 1); } }
		public static Color Lerp (Color a, Color b, float t) {
			t = Math.Clamp(t, 0, 1);
			return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
		}
	}

	public static class Time {
		public static float deltaTime, timeScale = 1;
	}

	public enum KeyCode { Escape }

	public static class Input {
		public static bool mouseButtonDown, escapeKey;

		public static bool GetMouseButtonDown (int button) {
			return button == 0 && mouseButtonDown;
		}
		public static bool GetKey (KeyCode key) {
			return key == KeyCode.Escape && escapeKey;
		}
	}

	/// <summary>
	/// Values live only in memory and only as ints; Unity keeps them between runs and also stores
	/// floats and strings.
	/// </summary>
	public static class PlayerPrefs {
		static Dictionary<string, int> prefs = new Dictionary<string, int>();

		public static bool HasKey (string key) {
			return prefs.ContainsKey(key);
		}
		public static int GetInt (string key) {
			return prefs.GetValueOrDefault(key);
		}
		public static void SetInt (string key, int value) {
			prefs[key] = value;
		}
		public static void DeleteAll () {
			prefs.Clear();
		}
	}

	public static class Random {
		/// <summary>
		/// The fixed seed of 1 makes every run draw the same sequence, whereas Unity seeds its
		/// generator differently each run.
		/// </summary>
		static System.Random sequence = new System.Random(1);

		public static int Range (int min, int max) {
			return sequence.Next(min, max);
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine(message);
		}
	}

	public static class Application {
		public static Dictionary<string, Action> levels = new Dictionary<string, Action>();
		public static string loadedLevelName;
		internal static string loading;
		public static bool quit;

		/// <summary>
		/// Objects are destroyed and the scene is built within this call, whereas Unity finishes
		/// the load in the next frame.
		/// </summary>
		public static void LoadLevel (string name) {
			foreach(var g in Engine.objects.ToList()) {
				Engine.Kill(g);
			}
			loadedLevelName = name;
			levels[name]();
		}
		public static void LoadLevelAsync (string name) {
			loading = name;
		}
		public static void Quit () {
			quit = true;
		}
	}

	public static class Engine {
		public static List<GameObject> objects = new List<GameObject>();
		internal static List<GameObject> doomed = new List<GameObject>();
		static List<(Object owner, float at, Func<float> run)> timers = new List<(Object, float, Func<float>)>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static float time;

		internal static void After (Object owner, float delay, Func<float> run) {
			timers.Add((owner, time + delay, run));
		}
		internal static void Send (Component target, string message, params object[] args) {
			target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(target, args);
		}
		internal static void Kill (GameObject g) {
			if(g.destroyed) {
				return;
			}
			g.destroyed = g.transform.destroyed = true;
			foreach(var t in g.transform.children.ToList()) {
				Kill(t.gameObject);
			}
			foreach(var c in g.components) {
				if(c is MonoBehaviour b && b.awake) {
					Send(b, "OnDisable");
					Send(b, "OnDestroy");
				}
				c.destroyed = true;
			}
			objects.Remove(g);
			g.transform.parent?.children.Remove(g.transform);
		}
		public static void Frame () {
			Time.deltaTime = Time.timeScale / 60;
			time += Time.deltaTime;
			var behaviours = Object.FindObjectsOfType<MonoBehaviour>();
			foreach(var b in behaviours.Where(b => !b.awake)) {
				b.awake = true;
				Send(b, "Awake");
				Send(b, "OnEnable");
			}
			foreach(var b in behaviours.Where(b => !b.started)) {
				b.started = true;
				Send(b, "Start");
			}
			Physics();
			foreach(var b in behaviours.Where(b => b.gameObject.activeInHierarchy)) {
				Send(b, "Update");
			}
			var due = timers.Where(t => t.at <= time).ToList();
			timers.RemoveAll(t => t.at <= time);
			foreach(var t in due.Where(t => t.owner != null)) {
				float next = t.run();
				if(next >= 0) {
					timers.Add((t.owner, t.at + next, t.run));
				}
			}
			Input.mouseButtonDown = Input.escapeKey = false;
			while(doomed.Count > 0) {
				Kill(doomed[0]);
				doomed.RemoveAt(0);
			}
			if(Application.loading != null) {
				var level = Application.loading;
				Application.loading = null;
				Application.LoadLevel(level);
			}
		}
		// A solid box with a body that comes down onto a solid box without one rests on it.
		static void Physics () {
			var boxes = Object.FindObjectsOfType<Collider2D>();
			var bodyOf = boxes.ToDictionary(c => c, c => c.attachedRigidbody);
			var ground = boxes.Where(c => !c.isTrigger && bodyOf[c] == null).ToList();
			foreach(var body in Object.FindObjectsOfType<Rigidbody2D>()) {
				body.velocity = new Vector2(body.velocity.x, body.velocity.y - 9.81f * body.gravityScale * Time.deltaTime);
				Vector3 move = body.velocity * Time.deltaTime;
				body.transform.position += move;
				foreach(var box in boxes.Where(c => !c.isTrigger && bodyOf[c] == body)) {
					// Only the solid boxes of a body landing from above on bodiless solid ground
					// are resolved, and no OnCollisionEnter2D is sent; Unity's solver resolves any
					// direction and any pair of bodies.
					foreach(var g in ground.Where(c => box.Overlaps(c) && body.velocity.y <= 0 && box.bounds.min.y - move.y >= c.bounds.max.y - 0.01f)) {
						body.transform.position += Vector3.up * (g.bounds.max.y - box.bounds.min.y);
						body.velocity = new Vector2(body.velocity.x, 0);
					}
				}
			}
			var now = new HashSet<(Collider2D, Collider2D)>();
			foreach(var a in boxes) {
				foreach(var b in boxes.Where(c => c != a && (a.isTrigger || c.isTrigger) && (bodyOf[a] != null || bodyOf[c] != null) && a.Overlaps(c))) {
					// Only OnTriggerEnter2D is sent, once to each side because every pair is seen
					// both ways; Unity also sends OnTriggerStay2D and OnTriggerExit2D.
					if(now.Add((a, b)) && !touching.Contains((a, b))) {
						foreach(var script in a.gameObject.components.OfType<MonoBehaviour>().ToList()) {
							Send(script, "OnTriggerEnter2D", b);
						}
					}
				}
			}
			touching = now;
		}
	}
}
