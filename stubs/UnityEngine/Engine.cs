// Stand-in for the Unity engine's player loop, scenes and services (Time, Input, PlayerPrefs, Resources, Application).
// Engine is the host's surface, not Unity API: the host registers scene builders and prefabs, runs frames and
// sets what a device would (input, persistentDataPath, internetReachability).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.ExceptionServices;

namespace UnityEngine {
	public static class Engine {
		public static readonly List<GameObject> objects = new List<GameObject> ();
		public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action> ();
		public static readonly Dictionary<string, Object> prefabs = new Dictionary<string, Object> ();
		internal static readonly List<(Object obj, float time)> doomed = new List<(Object, float)> ();
		const float fixedDeltaTime = 0.02f;
		static float fixedTime;

		// Makes g a prefab asset: out of the running scene, never updated, copied by Instantiate.
		public static GameObject Prefab (GameObject g) {
			foreach (Transform t in Hierarchy (g.transform)) {
				objects.Remove (t.gameObject);
			}
			return g;
		}

		public static void LoadLevel (int index) {
			foreach (GameObject g in objects.ToList ()) {
				Kill (g);
			}
			doomed.Clear ();
			scenes [index] ();
		}

		// One frame: Awake and Start for new behaviours, FixedUpdate and physics on 0.02 s steps, Update, then
		// the objects whose Destroy time has come.
		public static void Frame (float deltaTime = fixedDeltaTime) {
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;
			for (int pass = 0; pass < 8; pass++) {
				List<MonoBehaviour> fresh = Running ().Where (b => !b.started).ToList ();
				if (fresh.Count == 0) {
					break;
				}
				// Only enabled behaviours on active objects reach Awake here, as Running filters
				// both, unlike Unity, which also calls Awake on a disabled component of an active
				// object.
				foreach (MonoBehaviour b in fresh.Where (b => !b.awoken)) {
					b.awoken = true;
					Call (b, "Awake", null);
				}
				foreach (MonoBehaviour b in fresh.Where (b => b.enabled && !b.started && b.gameObject.activeInHierarchy)) {
					b.started = true;
					Call (b, "Start", null);
				}
			}
			while (fixedTime + fixedDeltaTime <= Time.time + 1e-5f) {
				fixedTime += fixedDeltaTime;
				// FixedUpdate reads the frame's Time.deltaTime in this stub, unlike Unity, where
				// Time.deltaTime inside FixedUpdate gives the fixed step; with the default 0.02 s
				// frame the two agree.
				Send ("FixedUpdate");
				foreach (Rigidbody body in objects.Where (g => g.activeInHierarchy).Select (g => g.GetComponent<Rigidbody> ()).Where (r => r && !r.isKinematic).ToList ()) {
					body.Step (fixedDeltaTime);
				}
			}
			Send ("Update");
			foreach (var d in doomed.Where (d => d.time <= Time.time).ToList ()) {
				doomed.Remove (d);
				Kill (d.obj);
			}
		}

		static IEnumerable<MonoBehaviour> Running () => objects.Where (g => g.activeInHierarchy)
			.SelectMany (g => g.components.OfType<MonoBehaviour> ()).Where (b => b.enabled).ToList ();

		static void Send (string message) {
			foreach (MonoBehaviour b in Running ()) {
				if (b.started && b.enabled && b.gameObject.activeInHierarchy) {
					Call (b, message, null);
				}
			}
		}

		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo> ();

		// Calls a message method by name, private or public, with or without its one argument.
		internal static void Call (MonoBehaviour b, string name, object value) {
			if (!b) {
				return;
			}
			if (!methods.TryGetValue ((b.GetType (), name), out MethodInfo m)) {
				m = methods [(b.GetType (), name)] = b.GetType ().GetMethod (name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			}
			try {
				m?.Invoke (b, m.GetParameters ().Length == 0 ? null : new [] { value });
			} catch (TargetInvocationException e) {
				ExceptionDispatchInfo.Capture (e.InnerException).Throw ();
			}
		}

		static IEnumerable<Transform> Hierarchy (Transform t) => new [] { t }.Concat (t.children.SelectMany (Hierarchy));

		static void Kill (Object obj) {
			if (obj is GameObject g) {
				foreach (Transform t in Hierarchy (g.transform).ToList ()) {
					t.gameObject.destroyed = true;
					objects.Remove (t.gameObject);
					t.gameObject.components.ForEach (c => c.destroyed = true);
				}
				g.transform.parent?.children.Remove (g.transform);
			} else if (obj is Component c) {
				c.destroyed = true;
				c.gameObject.components.Remove (c);
			}
		}

		// Instantiate: a deep copy of the hierarchy whose references into it point at the copy, as Unity does.
		internal static GameObject Copy (GameObject original) {
			var map = new Dictionary<Object, Object> (ReferenceEqualityComparer.Instance);
			GameObject copy = Clone (original, null, map);
			foreach (Component c in map.Values.OfType<Component> ()) {
				for (Type type = c.GetType (); type != typeof (Component); type = type.BaseType) {
					foreach (FieldInfo f in type.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object value = f.GetValue (c);
						if (value is Object o && map.TryGetValue (o, out Object mapped)) {
							f.SetValue (c, mapped);
						} else if (value is Array a && typeof (Object).IsAssignableFrom (a.GetType ().GetElementType ())) {
							Array copied = (Array)a.Clone ();
							for (int i = 0; i < a.Length; i++) {
								if (a.GetValue (i) is Object e && map.TryGetValue (e, out Object m)) {
									copied.SetValue (m, i);
								}
							}
							f.SetValue (c, copied);
						}
					}
				}
			}
			return copy;
		}

		static GameObject Clone (GameObject original, Transform parent, Dictionary<Object, Object> map) {
			GameObject g = new GameObject (original.name) { tag = original.tag, layer = original.layer, active = original.active };
			map [original] = g;
			g.components.Clear ();
			foreach (Component c in original.components) {
				Component k = (Component)c.Copy ();
				k.gameObject = g;
				map [c] = k;
				g.components.Add (k);
				if (k is MonoBehaviour b) {
					b.awoken = b.started = false;
				}
				if (k is Transform t) {
					g.transform = t;
					t.children = new List<Transform> ();
					t.parentTransform = parent;
					parent?.children.Add (t);
				}
			}
			foreach (Transform child in original.transform.children) {
				Clone (child.gameObject, g.transform, map);
			}
			return g;
		}
	}

	public static class Time {
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1;
	}

	public enum KeyCode { Space }

	// Values that the host sets, as a device would.
	public static class Input {
		public static readonly Dictionary<string, float> axes = new Dictionary<string, float> ();
		public static readonly HashSet<KeyCode> keys = new HashSet<KeyCode> ();
		/// <summary>
		/// An axis never set gives 0 in this stub, unlike Unity, which throws an ArgumentException
		/// for an axis name not set up in its input settings.
		/// </summary>
		public static float GetAxisRaw (string axisName) => axes.GetValueOrDefault (axisName);
		public static bool GetKey (KeyCode key) => keys.Contains (key);
	}

	// Kept in a file under Application.persistentDataPath, written by Save().
	public static class PlayerPrefs {
		static Dictionary<string, string> values;
		static string loadedFrom;
		static string File => Application.persistentDataPath + "/PlayerPrefs.txt";

		static Dictionary<string, string> Values {
			get {
				if (loadedFrom != File) {
					loadedFrom = File;
					values = System.IO.File.Exists (File)
						? System.IO.File.ReadAllLines (File).Select (l => l.Split ('\t', 2)).ToDictionary (p => p [0], p => p [1])
						: new Dictionary<string, string> ();
				}
				return values;
			}
		}

		public static int GetInt (string key) => int.TryParse (Values.GetValueOrDefault (key), out int v) ? v : 0;
		public static float GetFloat (string key) => float.TryParse (Values.GetValueOrDefault (key), out float v) ? v : 0;
		public static string GetString (string key) => Values.GetValueOrDefault (key, "");
		public static void SetInt (string key, int value) => Values [key] = value.ToString ();
		public static void SetFloat (string key, float value) => Values [key] = value.ToString ();
		public static void SetString (string key, string value) => Values [key] = value;
		public static void Save () => System.IO.File.WriteAllLines (File, Values.Select (p => p.Key + "\t" + p.Value));
	}

	// Prefabs that the host registers; a sprite for each image file under the game's Resources folder.
	public static class Resources {
		static readonly Dictionary<string, Sprite> sprites = new Dictionary<string, Sprite> ();

		public static Object Load (string path, Type systemTypeInstance) {
			// A registered prefab is returned whatever type is asked for, unlike Unity, which
			// returns only an asset of the given type.
			if (Engine.prefabs.TryGetValue (path, out Object prefab)) {
				return prefab;
			}
			if (systemTypeInstance != typeof (Sprite)) {
				return null;
			}
			string folder = Path.GetDirectoryName (Path.Combine (Application.dataPath, "Resources", path));
			if (!sprites.ContainsKey (path) && Directory.Exists (folder) && Directory.GetFiles (folder, Path.GetFileName (path) + ".*").Length > 0) {
				sprites [path] = new Sprite { name = path };
			}
			return sprites.GetValueOrDefault (path);
		}
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public static class Application {
		public static string persistentDataPath = ".";
		public static string dataPath = "Assets";
		public static string streamingAssetsPath => dataPath + "/StreamingAssets";
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		public static string openedURL;

		public static void OpenURL (string url) {
			openedURL = url;
			Console.WriteLine ("Open URL: " + url);
		}

		public static void LoadLevel (int index) => Engine.LoadLevel (index);
	}
}
