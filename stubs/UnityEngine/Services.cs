// Stand-in for the Unity engine's services (time, log, application, screen, input, saved values,
// resources) and for the devices it wraps, which are not rebuilt: renderers, cameras, GUI, audio and
// the movie player hold their values and draw or sound nothing, they print what they were asked.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public sealed class Time
	{
		static double now;
		internal static bool inFixedStep;

		public static float timeScale { get; set; }
		public static int frameCount { get; private set; }
		public static float time { get { return (float)now; } }
		public static float deltaTime { get { return inFixedStep ? Engine.FrameTime : Engine.FrameTime * timeScale; } }
		public static float unscaledDeltaTime { get { return Engine.FrameTime; } }
		internal static double preciseTime { get { return now; } }

		internal static void Reset() { now = 0; frameCount = 0; timeScale = 1f; }

		internal static void BeginFrame()
		{
			frameCount++;
			now += Engine.FrameTime * timeScale;
		}
	}

	public sealed class Debug
	{
		public static void Log(object message) { Engine.Print(message == null ? "Null" : message.ToString()); }
		public static void LogWarning(object message) { Engine.Print("[Warning] " + message); }
		public static void LogError(object message) { Engine.Print("[Error] " + message); }
	}

	public enum RuntimePlatform
	{
		IPhonePlayer,
		Android
	}

	/// <summary>The game runs on an Android device stand-in.</summary>
	public sealed class Application
	{
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isEditor { get { return false; } }
		public static int targetFrameRate { get; set; }
		public static bool runInBackground { get; set; }

		/// <summary>The scene switches at the end of the frame.</summary>
		public static void LoadLevel(string name) { Engine.pendingLevel = name; }

		public static void Quit()
		{
			Engine.Print("[Application] Quit");
			PlayerPrefs.Save();
			Engine.quitRequested = true;
		}
	}

	public sealed class Screen
	{
		public static int width { get; private set; }
		public static int height { get; private set; }

		internal static void Reset() { width = 1136; height = 640; }

		public static void SetResolution(int width, int height, bool fullscreen)
		{
			if (Screen.width == width && Screen.height == height) return;
			Screen.width = width;
			Screen.height = height;
			Engine.Print("[Screen] " + width + "x" + height + (fullscreen ? " full screen" : ""));
		}
	}

	public enum KeyCode
	{
		Escape
	}

	public enum TouchPhase
	{
		Began,
		Moved,
		Stationary,
		Ended,
		Canceled
	}

	public struct Touch
	{
		public int fingerId { get; internal set; }
		public Vector2 position { get; internal set; }
		public TouchPhase phase { get; internal set; }
	}

	/// <summary>Fed by the host: what it queues is seen during the next frame only.</summary>
	public sealed class Input
	{
		static readonly HashSet<KeyCode> queuedKeys = new HashSet<KeyCode>(), keysUp = new HashSet<KeyCode>();
		static readonly List<Touch> queuedTouches = new List<Touch>(), currentTouches = new List<Touch>();

		public static bool GetKeyUp(KeyCode key) { return keysUp.Contains(key); }
		public static int touchCount { get { return currentTouches.Count; } }
		public static Touch[] touches { get { return currentTouches.ToArray(); } }

		public static void QueueKeyUp(KeyCode key) { queuedKeys.Add(key); }

		public static void QueueTouch(int fingerId, TouchPhase phase, Vector2 position)
		{
			queuedTouches.Add(new Touch { fingerId = fingerId, phase = phase, position = position });
		}

		internal static void BeginFrame()
		{
			keysUp.UnionWith(queuedKeys);
			queuedKeys.Clear();
			currentTouches.AddRange(queuedTouches);
			queuedTouches.Clear();
		}

		internal static void EndFrame() { keysUp.Clear(); currentTouches.Clear(); }

		internal static void Clear() { EndFrame(); queuedKeys.Clear(); queuedTouches.Clear(); }
	}

	/// <summary>Saved values, kept in memory and written to the file at PlayerPrefs.path by Save().</summary>
	public sealed class PlayerPrefs
	{
		static readonly SortedDictionary<string, object> values = new SortedDictionary<string, object>(StringComparer.Ordinal);
		public static string path { get; private set; }

		internal static void Open(string file)
		{
			values.Clear();
			path = file;
			if (file == null || !File.Exists(file)) return;
			foreach (string line in File.ReadAllLines(file))
			{
				string[] parts = line.Split('\t');
				if (parts.Length != 3) continue;
				if (parts[1] == "int") values[parts[0]] = int.Parse(parts[2], CultureInfo.InvariantCulture);
				else values[parts[0]] = float.Parse(parts[2], CultureInfo.InvariantCulture);
			}
		}

		public static void SetInt(string key, int value) { values[key] = value; }
		public static int GetInt(string key) { return GetInt(key, 0); }
		public static int GetInt(string key, int defaultValue) { object v; return values.TryGetValue(key, out v) && v is int ? (int)v : defaultValue; }
		public static void SetFloat(string key, float value) { values[key] = value; }
		public static float GetFloat(string key) { return GetFloat(key, 0f); }
		public static float GetFloat(string key, float defaultValue) { object v; return values.TryGetValue(key, out v) && v is float ? (float)v : defaultValue; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteKey(string key) { values.Remove(key); }
		public static void DeleteAll() { values.Clear(); }

		public static void Save()
		{
			// With no path set, Save writes nothing and values live only in memory until Open
			// clears them. Unity writes PlayerPrefs to the platform's own store.
			if (path != null) File.WriteAllLines(path, Lines().Select(l => l.Replace(" = ", "\t")));
		}

		/// <summary>Every saved value as "key = type = value" lines, for the host.</summary>
		public static IEnumerable<string> Lines()
		{
			return values.Select(v => v.Key + " = " + (v.Value is int ? "int" : "float") + " = " + Convert.ToString(v.Value, CultureInfo.InvariantCulture));
		}
	}

	public class TextAsset : Object
	{
		public string text;
	}

	/// <summary>A file under the game's Resources folder loads as its text; anything else is art or a prefab: a blank asset.</summary>
	public sealed class Resources
	{
		static readonly Dictionary<string, Object> loaded = new Dictionary<string, Object>();
		public static string folder = Path.Combine(AppContext.BaseDirectory, "Resources");

		public static Object Load(string path)
		{
			Object asset;
			if (loaded.TryGetValue(path, out asset)) return asset;
			string dir = Path.GetDirectoryName(Path.Combine(folder, path));
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(path) + ".*").FirstOrDefault() : null;
			// Unity's Resources.Load returns null when nothing exists at the path. Here any path
			// without a matching file gives a blank placeholder asset, so callers never see null.
			// Either result is cached by path, so later loads of the same path return the same
			// object.
			if (file != null) asset = new TextAsset { name = path, text = File.ReadAllText(file) };
			else asset = Engine.NewPlaceholder(path, true, null);
			loaded[path] = asset;
			return asset;
		}

		/// <summary>
		/// The body is empty and cached assets stay in the loaded table, while Unity unloads assets
		/// that nothing references.
		/// </summary>
		public static void UnloadUnusedAssets() { }

		internal static void Clear() { loaded.Clear(); }
	}

	public sealed class RenderSettings
	{
		public static bool fog { get; set; }
	}

	public sealed class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		/// <summary>The first camera on an active object tagged MainCamera.</summary>
		public static Camera mainCamera
		{
			get
			{
				foreach (GameObject go in Engine.SceneObjects)
				{
					// Only the tag and the active flag are checked; Unity's main camera must also
					// be an enabled Camera component, and this check ignores enabled.
					Camera camera = go.tag == "MainCamera" && go.activeInHierarchy ? (Camera)go.FindComponent(typeof(Camera)) : null;
					if (camera != null) return camera;
				}
				return null;
			}
		}
	}

	public class Renderer : Component
	{
		Material ownMaterial;
		public bool enabled = true;

		public Material material { get { return ownMaterial ?? (ownMaterial = new Material { name = name }); } set { ownMaterial = value; } }
		/// <summary>
		/// Both properties share one Material. In Unity, reading material gives the renderer its
		/// own copy of the shared material, and sharedMaterial stays the common one.
		/// </summary>
		public Material sharedMaterial { get { return material; } set { material = value; } }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Vector2> offsets = new Dictionary<string, Vector2>(), scales = new Dictionary<string, Vector2>();
		public Color color = Color.white;

		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { offsets["_MainTex"] = value; } }
		public void SetTextureOffset(string propertyName, Vector2 offset) { offsets[propertyName] = offset; }
		public Vector2 GetTextureOffset(string propertyName) { Vector2 v; return offsets.TryGetValue(propertyName, out v) ? v : Vector2.zero; }
		public void SetTextureScale(string propertyName, Vector2 scale) { scales[propertyName] = scale; }
		public Vector2 GetTextureScale(string propertyName) { Vector2 v; return scales.TryGetValue(propertyName, out v) ? v : new Vector2(1, 1); }
	}

	public class Texture : Object
	{
	}

	public sealed class Texture2D : Texture
	{
	}

	/// <summary>Immediate-mode GUI: holds its state and draws nothing.</summary>
	public sealed class GUI
	{
		public static Color color = Color.white;
		public static int depth;

		public static void DrawTexture(Rect position, Texture image) { }
	}

	public enum EventType { Layout, Repaint }

	/// <summary>The GUI event that OnGUI is called for: the host sends a layout, then a repaint, each frame.</summary>
	public sealed class Event
	{
		public static Event current = new Event();
		public EventType type;
	}

	public class GUIElement : Behaviour
	{
	}

	public sealed class GUIText : GUIElement
	{
		Material ownMaterial;
		public string text = "";

		public Material material { get { return ownMaterial ?? (ownMaterial = new Material { name = name }); } }
	}

	public sealed class AudioClip : Object
	{
	}

	/// <summary>Plays nothing: prints what it was asked to play.</summary>
	public sealed class AudioSource : Behaviour
	{
		public AudioClip clip;
		public float volume = 1f;
		public bool loop;

		public bool isPlaying { get; private set; }

		public void Play()
		{
			// isPlaying turns true whenever a clip is set and stays true until Stop, even for a
			// clip that does not loop. In Unity it goes false when a non-looping clip ends.
			isPlaying = clip != null;
			Engine.Print("[Audio] " + name + " plays " + clip + (loop ? " looped" : "") + " at volume " + volume.ToString("0.##", CultureInfo.InvariantCulture));
		}

		public void PlayOneShot(AudioClip clip, float volumeScale)
		{
			Engine.Print("[Audio] " + name + " plays " + clip + " once at volume " + (volume * volumeScale).ToString("0.##", CultureInfo.InvariantCulture));
		}

		public void Stop() { isPlaying = false; }
	}

	public class Collider : Component
	{
	}

	public sealed class BoxCollider : Collider
	{
		public Vector3 size = Vector3.one;
	}

	public enum FullScreenMovieControlMode
	{
		CancelOnInput
	}

	public sealed class Handheld
	{
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode)
		{
			// Returns at once without waiting. Unity pauses the game until the movie ends on the
			// device.
			Engine.Print("[Movie] " + path + " plays full screen (" + controlMode + ")");
			return true;
		}
	}
}
