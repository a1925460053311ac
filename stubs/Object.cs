// Stand-in for the Unity engine's objects (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform): only what src/ and host/ call, written from those callers.
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public string name = "";
		internal bool destroyed;

		static bool Gone(Object o) => o is null || o.destroyed;
		// A destroyed or missing object equals null and converts to false, as in Unity.
		public static implicit operator bool(Object o) => !Gone(o);
		public static bool operator ==(Object a, Object b) => Gone(a) ? Gone(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);

		public static GameObject Instantiate(GameObject original, Transform parent) {
			GameObject copy = Engine.Clone(original);
			copy.transform.SetParent(parent, false);
			return copy;
		}

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = Engine.Clone(original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static void Destroy(Object obj) {
			if (obj) Engine.doomed.Add(obj);
		}

		/// <summary>
		/// Only a GameObject can be passed here; a component makes the cast throw, unlike Unity,
		/// which then keeps the component's whole object.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
			((GameObject)target).kept = true;
		}

		public static T FindObjectOfType<T>() where T : Component {
			return Engine.Active().Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public Transform transform;
		internal List<Component> comps = new List<Component>();
		internal bool activeSelf = true, kept;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			Engine.Attach(c, this);
			return c;
		}

		public T GetComponent<T>() where T : Component => comps.OfType<T>().FirstOrDefault();

		public T GetComponentInChildren<T>() where T : Component {
			return GetComponent<T>() ?? transform.children.Where(t => t.gameObject.activeSelf)
				.Select(t => t.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		}

		public T GetComponentInParent<T>() where T : Component {
			return GetComponent<T>() ?? transform.parent?.gameObject.GetComponentInParent<T>();
		}

		public void SetActive(bool value) {
			activeSelf = value;
			// Deactivating stops the coroutines of everything under the object.
			Engine.routines.RemoveAll(r => !r.owner.gameObject.activeInHierarchy);
		}

		public static GameObject Find(string name) => Engine.Active().FirstOrDefault(g => g.name == name);

		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();

		/// <summary>
		/// A tag that was never defined just finds nothing here, unlike Unity, which throws for an
		/// undefined tag.
		/// </summary>
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Active().Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object {
		internal GameObject owner;
		public GameObject gameObject => owner;
		public Transform transform => owner.transform;

		public T GetComponent<T>() where T : Component => owner.GetComponent<T>();
		public T GetComponentInChildren<T>() where T : Component => owner.GetComponentInChildren<T>();
		public T GetComponentInParent<T>() where T : Component => owner.GetComponentInParent<T>();
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		// Runs the routine at once up to its first yield; the frame loop resumes it.
		public void StartCoroutine(IEnumerator routine) {
			Engine.Resume(new Engine.Routine { owner = this, body = routine });
		}
	}

	public class Transform : Component, IEnumerable {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		Transform up;
		internal List<Transform> children = new List<Transform>();

		// Setting the parent keeps the world position and rotation.
		public Transform parent { get => up; set => SetParent(value, true); }

		internal void SetParent(Transform newParent, bool worldStays) {
			Vector3 p = position;
			Quaternion r = rotation;
			up?.children.Remove(this);
			up = newParent;
			up?.children.Add(this);
			if (worldStays) {
				position = p;
				rotation = r;
			}
		}

		/// <summary>
		/// World position leaves out every parent's scale here, unlike Unity, where a scaled parent
		/// also scales its children's offsets.
		/// </summary>
		public Vector3 position {
			get => up == null ? localPosition : up.position + up.rotation * localPosition;
			set => localPosition = up == null ? value : Quaternion.Inverse(up.rotation) * (value - up.position);
		}

		public Quaternion rotation {
			get => up == null ? localRotation : up.rotation * localRotation;
			set => localRotation = up == null ? value : Quaternion.Inverse(up.rotation) * value;
		}

		public Vector3 forward => rotation * new Vector3(0, 0, 1);
		public Vector3 right => rotation * new Vector3(1, 0, 0);
		public int childCount => children.Count;

		public void Rotate(Vector3 axis, float angle) {
			localRotation = localRotation * Quaternion.AngleAxis(angle, axis);
		}

		/// <summary>
		/// Only a direct child's exact name matches here; Unity's Find also follows a
		/// slash-separated path through grandchildren.
		/// </summary>
		public Transform Find(string n) => children.FirstOrDefault(c => c.gameObject.name == n);
		public Transform GetChild(int index) => children[index];
		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}
}
