// Stand-in for the Unity engine's built-in components and services that src/ calls (rendering,
// physics, UI, input, scenes, resources, application, saving helpers): plain holders of their
// values, written from those callers. The frame loop that drives them is in Engine.cs.
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.Json;

namespace UnityEngine {
	public class Material : Object {
		public Color color = new Color(1, 1, 1);
		public Texture2D mainTexture;

		public Material() {
		}

		public Material(Material source) {
			name = source.name;
			color = source.color;
			mainTexture = source.mainTexture;
		}
	}

	public class Texture2D : Object {
	}

	/// <summary>Each renderer has its own material, copied when its object is instantiated.</summary>
	public class Renderer : Component {
		public bool enabled = true;
		public Material material = new Material();
	}

	public class TrailRenderer : Renderer {
	}

	public class ParticleSystem : Component {
	}

	public class TextMesh : Component {
		public string text = "";
	}

	public class Camera : Behaviour {
		public static Camera main => GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
	}

	/// <summary>A sphere of the given radius around its object's position.</summary>
	public class Collider : Component {
		public float radius = 0.5f;
		public bool isTrigger;
	}

	public class Collision {
		public GameObject gameObject;
	}

	public enum ForceMode { Impulse }

	public class Rigidbody : Component {
		public float mass = 1;
		public Vector3 velocity, angularVelocity;

		public void AddForce(Vector3 force, ForceMode mode) => velocity += force / mass;
		public void AddTorque(Vector3 torque) => angularVelocity += torque * Time.deltaTime / mass;
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class TextAreaAttribute : Attribute {
		public TextAreaAttribute(int minLines, int maxLines) {
		}
	}

	public class RequireComponent : Attribute {
		public RequireComponent(Type type) {
		}
	}

	public enum KeyCode { Space, F1, F2, F10 }

	public static class Input {
		public static bool GetKeyDown(KeyCode key) => Engine.keysDown.Contains(key);
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
	}

	public static class Debug {
		public static void Log(object message) => Console.WriteLine(message);
	}

	public static class QualitySettings {
		internal static int level;

		public static int GetQualityLevel() => level;
		public static void SetQualityLevel(int index) => level = index;
	}

	public static class Resources {
		public static T[] LoadAll<T>(string path) where T : Object => Engine.Assets<T>(path).ToArray();
		public static T Load<T>(string path) where T : Object => Engine.Assets<T>(path).FirstOrDefault();
	}

	public enum RuntimePlatform { OSXEditor, WindowsEditor, Android }

	public enum SystemLanguage { Chinese, Dutch, English, French, German, Italian, Japanese, Korean, Polish, Portuguese, Russian, Spanish, Turkish, Unknown }

	public static class Application {
		public static RuntimePlatform platform => RuntimePlatform.WindowsEditor;
		/// <summary>Folders on this machine; a test may point them elsewhere.</summary>
		public static string streamingAssetsPath = Folder("StreamingAssets"), persistentDataPath = Folder("PersistentData");
		/// <summary>From the machine's culture; a test may set it.</summary>
		public static SystemLanguage systemLanguage = Language();

		static string Folder(string name) => Directory.CreateDirectory(Path.Combine(AppContext.BaseDirectory, name)).FullName;

		static SystemLanguage Language() {
			string english = CultureInfo.CurrentUICulture.TwoLetterISOLanguageName == "iv" ? "" : new CultureInfo(CultureInfo.CurrentUICulture.TwoLetterISOLanguageName).EnglishName;
			return Enum.TryParse(english, out SystemLanguage language) ? language : SystemLanguage.Unknown;
		}
	}

	/// <summary>Reads and writes an object's public fields.</summary>
	public static class JsonUtility {
		static readonly JsonSerializerOptions options = new JsonSerializerOptions { IncludeFields = true };

		public static string ToJson(object obj) => JsonSerializer.Serialize(obj, obj.GetType(), options);
		public static object FromJson(string json, Type type) => JsonSerializer.Deserialize(json, type, options);
	}
}

namespace UnityEngine.SceneManagement {
	public static class SceneManager {
		/// <summary>The scene is built at the end of the frame.</summary>
		public static void LoadScene(string sceneName) => Engine.nextScene = sceneName;
	}
}

namespace UnityEngine.UI {
	public class Text : Behaviour {
		public string text = "";
	}

	public class InputField : Behaviour {
		public string text = "";
	}

	public class Dropdown : Behaviour {
		public int value;
	}
}

namespace UnityEngine.EventSystems {
	public class PointerEventData {
		public Vector2 position;
	}

	public interface IDragHandler {
		void OnDrag(PointerEventData eventData);
	}

	public interface IBeginDragHandler {
		void OnBeginDrag(PointerEventData eventData);
	}
}
