// Stand-in for the Unity engine, not Unity's code: only the members that the game's scripts call,
// plainly written so that they run here, and Engine, the host's side (frame loop, scenes, prefabs, input).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public enum KeyCode { UpArrow, DownArrow, W, S }

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 up => new Vector3(0, 1, 0);
		public static Vector3 zero => new Vector3(0, 0, 0);
		public static Vector3 operator +(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		public static Vector3 operator -(Vector3 a, Vector3 b) => new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
	}

	public struct Quaternion {
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }
		public static Quaternion identity => new Quaternion(0, 0, 0, 1);
		public static Quaternion operator *(Quaternion a, Quaternion b) => new Quaternion(
			a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
			a.w * b.y - a.x * b.z + a.y * b.w + a.z * b.x,
			a.w * b.z + a.x * b.y - a.y * b.x + a.z * b.w,
			a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		// The turn from a to b: axis a x b, w = |a||b| + a.b, normalised.
		public static Quaternion FromToRotation(Vector3 a, Vector3 b) {
			var q = new Quaternion(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x,
				MathF.Sqrt((a.x * a.x + a.y * a.y + a.z * a.z) * (b.x * b.x + b.y * b.y + b.z * b.z)) + a.x * b.x + a.y * b.y + a.z * b.z);
			float n = MathF.Sqrt(q.x * q.x + q.y * q.y + q.z * q.z + q.w * q.w);
			return n == 0 ? identity : new Quaternion(q.x / n, q.y / n, q.z / n, q.w / n);
		}
	}

	public struct Ray {
		public Vector3 origin, direction;
		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction; }
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public Collider collider;
	}

	public class Object {
		public string name;
		internal bool dead;
		// As in Unity, a destroyed object compares equal to null.
		public static bool operator ==(Object a, Object b) => ReferenceEquals(a is null || a.dead ? null : a, b is null || b.dead ? null : b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => base.GetHashCode();
		public static GameObject Instantiate(GameObject original) {
			var copy = original.Copy(null);
			copy.name += "(Clone)";
			return copy;
		}
		/// <summary>
		/// Only a GameObject can be passed, and it goes at the end of the frame; a component throws
		/// an invalid cast here, whereas Unity's Destroy also removes a single component.
		/// </summary>
		public static void Destroy(Object o) => Engine.doomed.Add((GameObject)o);
		public static void DontDestroyOnLoad(Object o) => ((o as Component)?.gameObject ?? (GameObject)o).kept = true;
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal List<Component> components = new List<Component>();
		internal bool kept;

		public GameObject(string name = "New Game Object") {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.scene.Add(this);
		}
		public T AddComponent<T>() where T : Component, new() {
			// Awake is never called here, unlike Unity, which runs a new script's Awake inside
			// AddComponent; this stub calls only Start and Update, from Engine.Frame.
			var c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>() => Tree().SelectMany(g => g.components.OfType<T>()).ToArray();
		public static GameObject Find(string name) => Engine.scene.FirstOrDefault(g => g.name == name);
		internal IEnumerable<GameObject> Tree() => transform.children.SelectMany(c => c.gameObject.Tree()).Prepend(this);
		internal GameObject Copy(Transform parent) {
			var copy = new GameObject(name) { tag = tag, layer = layer };
			copy.transform.position = transform.position;
			copy.transform.rotation = transform.rotation;
			copy.transform.localScale = transform.localScale;
			copy.transform.SetParent(parent);
			foreach (var c in components)
				if (!(c is Transform)) copy.components.Add(c.Copy(copy));
			foreach (var child in transform.children) child.gameObject.Copy(copy.transform);
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		internal bool started;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		internal Component Copy(GameObject owner) {
			var c = (Component)MemberwiseClone();
			c.gameObject = owner;
			c.started = false;
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void StartCoroutine(IEnumerator routine) => Engine.Run(this, routine);
	}

	public class Transform : Component {
		Vector3 world;
		internal Transform parent;
		internal List<Transform> children = new List<Transform>();
		/// <summary>
		/// Rotation and scale are plain fields: setting them turns or moves no child, whereas in
		/// Unity a parent's rotation and scale carry its children's world positions with them.
		/// </summary>
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Vector3 position {
			get => world;
			set {
				var move = value - world;
				world = value;
				foreach (var c in children) c.position += move;
			}
		}
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public void SetParent(Transform p) {
			parent?.children.Remove(this);
			parent = p;
			p?.children.Add(this);
		}
		// Degrees about its own axes, z then x then y as Unity's Euler angles.
		public void Rotate(float x, float y, float z) => rotation = rotation * Turn(y, 0, 1, 0) * Turn(x, 1, 0, 0) * Turn(z, 0, 0, 1);
		public void Rotate(Vector3 angles) => Rotate(angles.x, angles.y, angles.z);
		static Quaternion Turn(float degrees, float x, float y, float z) {
			float h = degrees * MathF.PI / 360;
			return new Quaternion(x * MathF.Sin(h), y * MathF.Sin(h), z * MathF.Sin(h), MathF.Cos(h));
		}
	}

	// A box of the given size centred on its transform.
	public class Collider : Component {
		public Vector3 size = new Vector3(1, 1, 1);
	}

	// Looks straight down: a screen point moves the ray along world x and z.
	public class Camera : Behaviour {
		/// <summary>
		/// Ignores enabled, whereas Unity's Camera.main picks the first enabled camera tagged
		/// MainCamera.
		/// </summary>
		public static Camera main => Engine.scene.Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.tag == "MainCamera");
		public Ray ScreenPointToRay(Vector3 p) => new Ray(transform.position + new Vector3(p.x, 0, p.y), new Vector3(0, -1, 0));
	}

	public static class Physics {
		// The nearest top face under the ray, among live colliders not on layer 2 (Ignore Raycast).
		public static bool Raycast(Ray ray, out RaycastHit hit) {
			hit = new RaycastHit();
			foreach (var c in Engine.scene.Where(g => g.layer != 2).SelectMany(g => g.components.OfType<Collider>())) {
				Vector3 p = c.transform.position, o = ray.origin;
				float top = p.y + c.size.y / 2;
				if (Math.Abs(o.x - p.x) <= c.size.x / 2 && Math.Abs(o.z - p.z) <= c.size.z / 2 && top <= o.y && (hit.collider == null || top > hit.point.y))
					hit = new RaycastHit { point = new Vector3(o.x, top, o.z), normal = Vector3.up, collider = c };
			}
			return hit.collider != null;
		}
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time {
		/// <summary>
		/// deltaTime is a fixed 1/64 s times timeScale, set by each Engine.Frame, rather than the
		/// measured time of the last frame as in Unity.
		/// </summary>
		public static float deltaTime, timeScale = 1;
	}

	public static class Input {
		public static Vector3 mousePosition;
		internal static Vector3 last;
		public static HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static HashSet<int> buttons = new HashSet<int>();
		public static Dictionary<string, float> axes = new Dictionary<string, float>();
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
		public static bool GetMouseButtonDown(int button) => buttons.Contains(button);
		public static float GetAxis(string axis) => axis == "Mouse X" ? mousePosition.x - last.x : axis == "Mouse Y" ? mousePosition.y - last.y : axes.GetValueOrDefault(axis);
	}

	public static class Random {
		static System.Random random = new System.Random();
		public static int Range(int min, int max) => random.Next(min, max);
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class Application {
		public static void LoadLevel(int index) {
			foreach (var g in Engine.scene.Where(g => g.transform.parent == null && !g.kept).ToList()) Engine.Kill(g);
			Engine.levels[index]();
		}
		// The renderer is not rebuilt: a blank 1x1 PNG.
		public static void CaptureScreenshot(string path) =>
			System.IO.File.WriteAllBytes(path, Convert.FromBase64String("iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAAAAAA6fptVAAAACklEQVR4nGP4DwABAQEAsTj2FAAAAABJRU5ErkJggg=="));
	}

	// Sound and animation are not rebuilt: each says what it plays.
	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public void PlayOneShot(AudioClip clip) => Console.WriteLine("sound " + clip.name);
	}

	public class Animator : Behaviour {
		public void Play(string state) => Console.WriteLine(gameObject.name + " plays " + state);
		public void SetTrigger(string trigger) => Console.WriteLine(gameObject.name + " trigger " + trigger);
	}

	public class Sprite : Object { }

	public class Canvas : Behaviour { }

	// The host's side, which no script calls.
	public static class Engine {
		public const float step = 1 / 64f;
		public static List<GameObject> scene = new List<GameObject>();
		public static Dictionary<int, Action> levels = new Dictionary<int, Action>();
		internal static List<GameObject> doomed = new List<GameObject>();
		static List<(MonoBehaviour owner, IEnumerator routine, float due)> routines = new List<(MonoBehaviour, IEnumerator, float)>();
		static float clock;

		// An asset that is not in the scene: its scripts don't run, and Find and Raycast don't see it.
		public static GameObject Prefab(GameObject g) {
			foreach (var o in g.Tree()) scene.Remove(o);
			return g;
		}

		public static void Clear() {
			scene.Clear(); doomed.Clear(); routines.Clear();
			clock = 0; Time.timeScale = 1;
			Input.keys.Clear(); Input.buttons.Clear(); Input.axes.Clear();
			Input.mousePosition = Input.last = Vector3.zero;
		}

		public static void Frame() {
			Time.deltaTime = step * Time.timeScale;
			clock += Time.deltaTime;
			var behaviours = scene.SelectMany(g => g.components.OfType<MonoBehaviour>()).ToList();
			foreach (var b in behaviours.Where(b => !b.started)) {
				b.started = true;
				Call(b, "Start");
			}
			// Update runs even on a behaviour whose enabled is false, which Unity would skip.
			foreach (var b in behaviours) if (!b.dead) Call(b, "Update");
			var due = routines.Where(r => r.due <= clock).ToList();
			routines.RemoveAll(due.Contains);
			foreach (var r in due) if (!r.owner.dead) Run(r.owner, r.routine);
			foreach (var g in doomed.ToList()) Kill(g);
			doomed.Clear();
			Input.keys.Clear(); Input.buttons.Clear(); Input.axes.Remove("Mouse ScrollWheel");
			Input.last = Input.mousePosition;
		}

		static void Call(MonoBehaviour b, string method) =>
			b.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)?.Invoke(b, null);

		internal static void Run(MonoBehaviour owner, IEnumerator routine) {
			if (routine.MoveNext()) routines.Add((owner, routine, clock + ((routine.Current as WaitForSeconds)?.seconds ?? 0)));
		}

		internal static void Kill(GameObject g) {
			foreach (var o in g.Tree().ToList()) {
				o.dead = true;
				o.components.ForEach(c => c.dead = true);
				scene.Remove(o);
			}
			g.transform.SetParent(null);
		}
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text;
	}

	public class Slider : Behaviour {
		public float value;
	}

	public class Image : Behaviour {
		public Sprite sprite;
	}
}
