// Stand-in for the Unity engine, which no registry serves and which can't run here: only the members
// that the scripts in src/ call and that example/ needs to drive them. There is no renderer, no
// physics and no scene hierarchy; example/ builds the objects and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net.Http;

namespace UnityEngine {
	public class Object {
		public string name;

		// Copies the object and its components with their field values into the scene.
		public static GameObject Instantiate (GameObject original) {
			GameObject copy = new GameObject (original.name);
			copy.tag = original.tag;
			copy.components = original.components.Select (c => {
				Component k = (Component)c.MemberwiseClone ();
				k.gameObject = copy;
				return k;
			}).ToList ();
			return copy;
		}

		public static GameObject Instantiate (GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = Instantiate (original);
			copy.transform.position = position;
			copy.transform.localRotation = rotation;
			return copy;
		}

		public static void Destroy (Object obj) {
			GameObject.Scene.Remove (obj as GameObject);
		}
	}

	public class GameObject : Object {
		// The live objects of the loaded scenes; a prefab is an object taken out of this list.
		public static List<GameObject> Scene = new List<GameObject> ();
		public string tag = "Untagged";
		internal List<Component> components = new List<Component> ();

		public GameObject (string name) {
			this.name = name;
			AddComponent<Transform> ();
			Scene.Add (this);
		}

		public Transform transform { get { return GetComponent<Transform> (); } }

		public T AddComponent<T> () where T : Component, new() {
			T component = new T ();
			component.gameObject = this;
			components.Add (component);
			return component;
		}

		public T GetComponent<T> () {
			return components.OfType<T> ().FirstOrDefault ();
		}

		public T[] GetComponents<T> () {
			return components.OfType<T> ().ToArray ();
		}

		public static GameObject Find (string name) {
			return Scene.FirstOrDefault (g => g.name == name);
		}

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			return Scene.Where (g => g.tag == tag).ToArray ();
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
	}

	public class MonoBehaviour : Component {
		public static void print (object message) {
			Debug.Log (message);
		}

		// Runs the routine through; an exception that escapes it is logged, as Unity does.
		public void StartCoroutine (IEnumerator routine) {
			try {
				while (routine.MoveNext ()) {
				}
			} catch (Exception e) {
				Debug.LogError (e);
			}
		}
	}

	public class Transform : Component {
		public Vector3 position;
		public Quaternion localRotation;
		// A property as in Unity, so setting a part of the copy it hands out changes nothing.
		public Vector3 localScale { get; set; } = new Vector3 (1, 1, 1);
		// Nothing has a parent here, so the local position is the position.
		public Vector3 localPosition { get { return position; } set { position = value; } }
	}

	public record struct Vector2 (float x, float y) {
		public static Vector2 operator / (Vector2 a, float d) { return new Vector2 (a.x / d, a.y / d); }
		public static implicit operator Vector3 (Vector2 v) { return new Vector3 (v.x, v.y, 0); }
		public static implicit operator Vector2 (Vector3 v) { return new Vector2 (v.x, v.y); }
		public static float Distance (Vector2 a, Vector2 b) { return MathF.Sqrt ((a.x - b.x) * (a.x - b.x) + (a.y - b.y) * (a.y - b.y)); }
	}

	public record struct Vector3 (float x, float y, float z) {
		public Vector3 (float x, float y) : this (x, y, 0) { }
		public static Vector3 operator + (Vector3 a, Vector3 b) { return new Vector3 (a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator - (Vector3 a, Vector3 b) { return new Vector3 (a.x - b.x, a.y - b.y, a.z - b.z); }
		public static Vector3 operator / (Vector3 a, float d) { return new Vector3 (a.x / d, a.y / d, a.z / d); }
		public void Set (float newX, float newY, float newZ) { x = newX; y = newY; z = newZ; }
	}

	public record struct Quaternion (Vector3 eulerAngles) {
		public static Quaternion identity { get { return new Quaternion (); } }
		public static Quaternion Euler (float x, float y, float z) { return new Quaternion (new Vector3 (x, y, z)); }
	}

	public record struct Color (float r, float g, float b, float a) {
		public static Color red { get { return new Color (1, 0, 0, 1); } }
	}

	public record struct Rect (float x, float y, float width, float height);

	public struct Bounds {
		public Vector3 size;
	}

	public class Sprite : Object { }

	public class Renderer : Component {
		public Bounds bounds;
	}

	public class SpriteRenderer : Renderer {
		public Sprite sprite;
	}

	public class TextMesh : Component {
		public string text;
	}

	public class AudioSource : Component {
		public void Play () {
			Debug.Log (gameObject.name + " sound plays");
		}
	}

	public class Texture2D : Object {
		public int width;
		public int height;

		public Texture2D (int width, int height) {
			this.width = width;
			this.height = height;
		}
	}

	public class GUIStyle {
		public int fontSize;
	}

	public static class GUI {
		// Text typed into the fields, by the order in which a frame draws them.
		public static Dictionary<int, string> typed = new Dictionary<int, string> ();
		// The fields drawn in the current frame: rectangle and text.
		public static List<string> drawn = new List<string> ();

		public static string TextField (Rect position, string text, int maxLength, GUIStyle style) {
			if (typed.Remove (drawn.Count, out string input)) {
				text = input;
			}
			if (text.Length > maxLength) {
				text = text.Substring (0, maxLength);
			}
			drawn.Add (position + " \"" + text + "\"");
			return text;
		}
	}

	public static class Screen {
		public static int width = 800;
		public static int height = 480;
	}

	// Kept in a file, so that what one run stores is there at the next start.
	public static class PlayerPrefs {
		static string path = "PlayerPrefs.txt";
		static Dictionary<string, string> prefs;

		static Dictionary<string, string> Prefs {
			get {
				if (prefs == null) {
					prefs = File.Exists (path) ? File.ReadAllLines (path).Select (l => l.Split ('=', 2)).ToDictionary (p => p[0], p => p[1]) : new Dictionary<string, string> ();
				}
				return prefs;
			}
		}

		public static bool HasKey (string key) { return Prefs.ContainsKey (key); }
		public static int GetInt (string key, int defaultValue = 0) { return Prefs.TryGetValue (key, out string v) && int.TryParse (v, out int i) ? i : defaultValue; }
		public static string GetString (string key) { return Prefs.TryGetValue (key, out string v) ? v : ""; }
		public static void SetInt (string key, int value) { SetString (key, value.ToString ()); }

		public static void SetString (string key, string value) {
			if (GetString (key) != value || !HasKey (key)) {
				Prefs[key] = value;
				File.WriteAllLines (path, Prefs.Select (p => p.Key + "=" + p.Value));
			}
		}

		public static void DeleteAll () {
			Prefs.Clear ();
			File.Delete (path);
		}
	}

	public static class Resources {
		// No art ships: a blank placeholder named after its path.
		public static T Load<T> (string path) where T : Object, new() {
			return new T { name = path };
		}
	}

	public static class Random {
		static System.Random random = new System.Random ();

		// The maximum is left out, as Unity's int Range does.
		public static int Range (int min, int max) { return random.Next (min, max); }
	}

	public static class Time {
		public static float timeScale = 1;
		public static float unscaledDeltaTime = 0.02f;
		public static float deltaTime { get { return unscaledDeltaTime * timeScale; } }
	}

	public enum KeyCode { Escape }

	public static class Input {
		public static HashSet<KeyCode> held = new HashSet<KeyCode> ();
		public static bool GetKey (KeyCode key) { return held.Contains (key); }
	}

	public static class Application {
		// The scenes asked for, for the host to load.
		public static List<string> requested = new List<string> ();
		public static void LoadLevel (string name) { requested.Add (name); }
		public static void LoadLevelAdditiveAsync (string name) { requested.Add (name); }
	}

	public static class Debug {
		public static void Log (object message) { Console.WriteLine (message); }
		public static void LogError (object message) { Console.WriteLine (message); }
	}

	public static class Mathf {
		public const float PI = MathF.PI;
		public static float Atan (float f) { return MathF.Atan (f); }
		public static int RoundToInt (float f) { return (int)MathF.Round (f); }
	}

	// A real GET: error holds what went wrong, text the reply.
	public class WWW {
		static HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds (10) };
		public string text = "";
		public string error;

		public WWW (string url) {
			try {
				text = client.GetStringAsync (url).GetAwaiter ().GetResult ();
			} catch (Exception e) {
				error = e.Message;
			}
		}
	}
}

namespace UnityEngine.UI {
	// timer.cs and playPausegame.cs name this namespace and use nothing of it.
	internal class Text { }
}
