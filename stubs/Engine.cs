// Stand-in for the Unity engine's player loop, which no registry serves: frames, messages,
// coroutines, plain sphere physics, Destroy, Instantiate's copy, scene loads and Resources.
// The host (host/) registers the scenes and assets and drives the frames; nothing here is Unity's.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Advertisements;
using UnityStandardAssets.CrossPlatformInput;

namespace UnityEngine {
	public static class Engine {
		/// <summary>The scene's objects, in the order they were made; prefabs are not among them.</summary>
		public static readonly List<GameObject> objects = new List<GameObject>();
		public static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		/// <summary>How many scenes have been loaded so far.</summary>
		public static int loads;
		internal static readonly HashSet<Object> doomed = new HashSet<Object>();
		internal static readonly List<Routine> routines = new List<Routine>();
		internal static string nextScene;
		internal static double now;
		static int frame;
		static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		static readonly List<(string path, Object asset)> assets = new List<(string, Object)>();
		static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		internal class Routine {
			public MonoBehaviour owner;
			public IEnumerator body;
			public double at;
			public int frame;
		}

		/// <summary>Forgets everything, as a new start of the program does.</summary>
		public static void Reset() {
			objects.Clear(); keysDown.Clear(); doomed.Clear(); routines.Clear(); scenes.Clear(); assets.Clear(); touching.Clear();
			nextScene = null; now = 0; frame = 0; loads = 0;
			QualitySettings.level = 0;
			CrossPlatformInputManager.axes.Clear();
			CrossPlatformInputManager.buttons.Clear();
			Advertisement.video = null;
		}

		public static void Scene(string name, Action build) => scenes[name] = build;

		/// <summary>Registers an asset that Resources finds under the folder path.</summary>
		public static void Resource(string path, Object asset) {
			if (asset is GameObject g) Prefab(g);
			assets.Add((path, asset));
		}

		internal static IEnumerable<T> Assets<T>(string path) => assets.Where(a => a.path == path || a.path + "/" + a.asset.name == path).Select(a => a.asset).OfType<T>();

		/// <summary>Takes an object and its children out of the scene: a prefab gets no messages and outlives scene loads.</summary>
		public static GameObject Prefab(GameObject root) {
			objects.Remove(root);
			foreach (Transform child in root.transform) Prefab(child.gameObject);
			return root;
		}

		internal static IEnumerable<GameObject> Active() => objects.Where(g => g.activeInHierarchy);

		static List<MonoBehaviour> Behaviours() => Active().SelectMany(g => g.comps).OfType<MonoBehaviour>().ToList();

		static IEnumerable<MonoBehaviour> Running() => Behaviours().Where(b => b.started && b.enabled && b.gameObject.activeInHierarchy);

		internal static void Attach(Component c, GameObject g) {
			c.owner = g;
			g.comps.Add(c);
			// Unity's serializer leaves no public list, array or string of a script null.
			if (c is MonoBehaviour) foreach (FieldInfo f in c.GetType().GetFields()) {
				if (f.GetValue(c) != null) continue;
				if (f.FieldType == typeof(string)) f.SetValue(c, "");
				else if (f.FieldType.IsArray) f.SetValue(c, Array.CreateInstance(f.FieldType.GetElementType(), 0));
				else if (typeof(IList).IsAssignableFrom(f.FieldType)) f.SetValue(c, Activator.CreateInstance(f.FieldType));
			}
		}

		/// <summary>Copies a hierarchy: public fields, lists and arrays as new ones, references into it pointing at the copies.</summary>
		internal static GameObject Clone(GameObject original) {
			var map = new Dictionary<Object, Object>();
			GameObject copy = Copy(original, map);
			copy.name = original.name + "(Clone)";
			foreach (var pair in map.ToList()) {
				if (!(pair.Key is Component from)) continue;
				foreach (FieldInfo f in from.GetType().GetFields()) f.SetValue(pair.Value, Remap(f.GetValue(from), map));
				if (pair.Value is Renderer r) r.material = new Material(r.material);
			}
			return copy;
		}

		static GameObject Copy(GameObject original, Dictionary<Object, Object> map) {
			var copy = new GameObject(original.name) { tag = original.tag, activeSelf = original.activeSelf };
			map[original] = copy;
			map[original.transform] = copy.transform;
			foreach (Component c in original.comps.Skip(1)) {
				var n = (Component)Activator.CreateInstance(c.GetType());
				n.owner = copy;
				copy.comps.Add(n);
				map[c] = n;
			}
			foreach (Transform child in original.transform) Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map) {
			if (value is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			if (value is Array a) {
				var array = (Array)a.Clone();
				for (int i = 0; i < array.Length; i++) array.SetValue(Remap(array.GetValue(i), map), i);
				return array;
			}
			if (value is IList l) {
				var list = (IList)Activator.CreateInstance(value.GetType());
				foreach (object e in l) list.Add(Remap(e, map));
				return list;
			}
			return value;
		}

		static void Send(Component target, string message, params object[] args) {
			MethodInfo m = target.GetType().GetMethod(message, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			if (m == null) return;
			try {
				m.Invoke(target, m.GetParameters().Length == 0 ? null : args);
			} catch (TargetInvocationException e) {
				// As in Unity, an exception is logged and the frame goes on.
				Console.Error.WriteLine(e.InnerException);
			}
		}

		static void SendAll(GameObject g, string message, object arg) {
			foreach (MonoBehaviour b in g.comps.OfType<MonoBehaviour>().ToList()) Send(b, message, arg);
		}

		internal static void Resume(Routine r) {
			routines.Remove(r);
			try {
				if (!r.body.MoveNext()) return;
			} catch (Exception e) {
				Console.Error.WriteLine(e);
				return;
			}
			r.at = now + (r.body.Current is WaitForSeconds w ? w.seconds : 0);
			r.frame = frame;
			routines.Add(r);
		}

		/// <summary>One frame of the given length: Start, physics, Update, coroutines, LateUpdate, then the end of the frame.</summary>
		public static void Step(float seconds) {
			frame++;
			now += seconds;
			Time.deltaTime = seconds;
			// Only what exists when the frame begins starts in it, and only while enabled and active.
			foreach (MonoBehaviour b in Behaviours().Where(b => !b.started && b.enabled && b.gameObject.activeInHierarchy)) {
				b.started = true;
				Send(b, "Start");
			}
			Physics(seconds);
			foreach (MonoBehaviour b in Running()) Send(b, "Update");
			foreach (Routine r in routines.ToList()) {
				if (r.frame < frame && now + 1e-6 >= r.at && routines.Contains(r)) Resume(r);
			}
			foreach (MonoBehaviour b in Running()) Send(b, "LateUpdate");
			EndOfFrame();
		}

		static void Physics(float dt) {
			foreach (Rigidbody rb in Active().Select(g => g.GetComponent<Rigidbody>()).Where(rb => rb != null)) {
				Transform t = rb.transform;
				rb.velocity += new Vector3(0, -9.81f, 0) * dt;
				Vector3 p = t.position + rb.velocity * dt;
				if (rb.angularVelocity.magnitude > 0) t.rotation = Quaternion.AngleAxis(rb.angularVelocity.magnitude * dt * 57.29578f, rb.angularVelocity) * t.rotation;
				if (p.y <= 0) {
					// Lying on the ground plane, it stops falling and slides to a halt.
					p.y = 0;
					rb.velocity = new Vector3(rb.velocity.x, 0, rb.velocity.z) * Math.Max(0, 1 - 2 * dt);
					rb.angularVelocity = Vector3.zero;
				}
				t.position = p;
			}
			Collider[] colliders = Active().Select(g => g.GetComponent<Collider>()).Where(c => c != null).ToArray();
			var overlaps = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Length; i++) {
				for (int j = i + 1; j < colliders.Length; j++) {
					Collider a = colliders[i], b = colliders[j];
					if (Vector3.Distance(a.transform.position, b.transform.position) > a.radius + b.radius || Under(a.transform, b.transform) || Under(b.transform, a.transform)) continue;
					overlaps.Add((a, b));
					if (touching.Contains((a, b))) continue;
					if (a.isTrigger || b.isTrigger) {
						SendAll(a.gameObject, "OnTriggerEnter", b);
						SendAll(b.gameObject, "OnTriggerEnter", a);
					} else {
						SendAll(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
						SendAll(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
					}
				}
			}
			foreach (var (a, b) in touching) {
				if (overlaps.Contains((a, b)) || !(a.isTrigger || b.isTrigger) || !colliders.Contains(a) || !colliders.Contains(b)) continue;
				SendAll(a.gameObject, "OnTriggerExit", b);
				SendAll(b.gameObject, "OnTriggerExit", a);
			}
			touching = overlaps;
		}

		static bool Under(Transform t, Transform ancestor) {
			for (; t != null; t = t.parent) if (ReferenceEquals(t, ancestor)) return true;
			return false;
		}

		static void EndOfFrame() {
			foreach (Object o in doomed.ToList()) Kill(o);
			doomed.Clear();
			keysDown.Clear();
			CrossPlatformInputManager.buttons.Clear();
			string scene = nextScene;
			nextScene = null;
			if (scene != null) foreach (GameObject g in objects.Where(g => g.transform.parent == null && !g.kept).ToList()) Kill(g);
			routines.RemoveAll(r => r.owner.destroyed);
			if (scene == null) return;
			scenes[scene]();
			loads++;
		}

		static void Kill(Object o) {
			o.destroyed = true;
			if (o is GameObject g) {
				foreach (Transform child in g.transform) Kill(child.gameObject);
				foreach (Component c in g.comps) c.destroyed = true;
				g.transform.parent?.children.Remove(g.transform);
				objects.Remove(g);
			} else if (o is Component c) {
				c.gameObject.comps.Remove(c);
			}
		}

		/// <summary>What closing the program sends to the active objects.</summary>
		public static void Quit() {
			foreach (GameObject g in Active().ToList()) SendAll(g, "OnApplicationQuit", null);
		}
	}
}
