// Stand-in for the Unity player loop: the part of the engine that a host drives. It keeps the scene's
// objects, calls the scripts' life cycle methods by reflection (Awake, Start, FixedUpdate, Update,
// LateUpdate, OnGUI, OnDisable), runs coroutines on scaled time, loads scenes with blank placeholders
// and prints what the game logs. Deterministic: fixed frames of 1/60 s, no window.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class YieldInstruction
	{
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal IEnumerator routine;
		internal MonoBehaviour owner;
		internal bool done, atEndOfFrame;
		internal int resumeFrame;
		internal double resumeTime = -1;
		internal Coroutine waitingFor;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction
	{
	}

	public static class Engine
	{
		/// <summary>
		/// Fixed updates also run at this step, so at time scale 1 each frame gets exactly one
		/// FixedUpdate. In Unity, the default fixed step is 0.02 s (50 a second), and the frame
		/// time varies.
		/// </summary>
		public const float FrameTime = 1f / 60f;
		const int DefaultArrayLength = 2;

		static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<string, MethodInfo> methodCache = new Dictionary<string, MethodInfo>();
		static readonly Dictionary<string, Type> typeCache = new Dictionary<string, Type>();
		static readonly List<KeyValuePair<string, string[]>> messages = new List<KeyValuePair<string, string[]>>();
		static List<Component> deferredAwake;
		static double fixedTimeLeft;
		internal static string pendingLevel;

		/// <summary>Everything printed: the game's log, scene loads and what the stand-ins were asked.</summary>
		public static readonly List<string> log = new List<string>();
		public static Action<string> Output = Console.WriteLine;
		/// <summary>Host scene data: called when a scene is loaded, with its controller (or null), before wiring.</summary>
		public static Action<string, MonoBehaviour> SceneSetup;
		/// <summary>Host scene data: called for each new placeholder, with the script whose field it fills (or null).</summary>
		public static Action<Component, string, GameObject> PlaceholderMade;
		public static string sceneName = "";
		public static bool quitRequested;

		internal static IEnumerable<GameObject> SceneObjects { get { return objects.ToArray(); } }

		public static void Print(string line)
		{
			log.Add(line);
			if (Output != null) Output(line);
		}

		/// <summary>Forgets every object, coroutine, saved value and input: a fresh device.</summary>
		public static void Reset(string prefsPath)
		{
			foreach (GameObject go in objects.ToArray()) go.destroyed = true;
			objects.Clear();
			coroutines.Clear();
			messages.Clear();
			log.Clear();
			pendingLevel = null;
			sceneName = "";
			quitRequested = false;
			fixedTimeLeft = 0;
			Time.Reset();
			Input.Clear();
			Screen.Reset();
			Resources.Clear();
			AndroidJavaObject.Reset();
			PlayerPrefs.Open(prefsPath);
		}

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static void Post(string objectName, string method, string argument)
		{
			messages.Add(new KeyValuePair<string, string[]>(objectName, new[] { method, argument }));
		}

		// ---- frames ----

		public static void Run(float seconds)
		{
			int frames = (int)Math.Round(seconds / FrameTime);
			for (int i = 0; i < frames && !quitRequested; i++) Frame();
		}

		public static void Frame()
		{
			Time.BeginFrame();
			Input.BeginFrame();
			foreach (KeyValuePair<string, string[]> m in messages.ToArray())
			{
				messages.Remove(m);
				GameObject target = GameObject.Find(m.Key);
				if (target != null) target.SendMessage(m.Value[0], m.Value[1]);
			}
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started || !Runs(b)) continue;
				b.started = true;
				object result = Call(b, "Start");
				if (result is IEnumerator) StartCoroutine(b, (IEnumerator)result);
			}
			if (Time.timeScale > 0)
			{
				fixedTimeLeft += Time.deltaTime;
				while (fixedTimeLeft >= FrameTime - 1e-6)
				{
					fixedTimeLeft -= FrameTime;
					Time.inFixedStep = true;
					Broadcast("FixedUpdate");
					Time.inFixedStep = false;
				}
			}
			Broadcast("Update");
			ResumeCoroutines(false);
			Broadcast("LateUpdate");
			Event.current.type = EventType.Layout;
			Broadcast("OnGUI");
			Event.current.type = EventType.Repaint;
			Broadcast("OnGUI");
			ResumeCoroutines(true);
			Input.EndFrame();
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadScene(level);
			}
		}

		static bool Runs(Component c)
		{
			Behaviour b = c as Behaviour;
			return c.awoken && !c.removed && !c.owner.destroyed && c.owner.activeInHierarchy && (b == null || b.enabled);
		}

		static IEnumerable<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> all = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
			{
				foreach (Component c in go.components.ToArray())
				{
					if (c is MonoBehaviour) all.Add((MonoBehaviour)c);
				}
			}
			return all;
		}

		static void Broadcast(string message)
		{
			foreach (MonoBehaviour b in Behaviours())
			{
				if (b.started && Runs(b)) Call(b, message);
			}
		}

		// ---- messages ----

		internal static MethodInfo FindMethod(Type type, string name, int parameterCount)
		{
			string key = type.FullName + ":" + name + ":" + parameterCount;
			MethodInfo found;
			if (methodCache.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
			{
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name == name && m.GetParameters().Length == parameterCount) { found = m; break; }
				}
			}
			methodCache[key] = found;
			return found;
		}

		internal static object Call(Component c, string message)
		{
			MethodInfo m = FindMethod(c.GetType(), message, 0);
			if (m == null) return null;
			try
			{
				return m.Invoke(c, null);
			}
			catch (TargetInvocationException e)
			{
				Report(e.InnerException);
				return null;
			}
		}

		internal static void Report(Exception e)
		{
			string where = e.StackTrace == null ? "" : e.StackTrace.Split('\n')[0].Trim();
			Print("[Exception] " + e.GetType().Name + ": " + e.Message + " " + where);
		}

		// ---- coroutines ----

		internal static Coroutine StartCoroutine(MonoBehaviour owner, IEnumerator routine)
		{
			Coroutine c = new Coroutine { routine = routine, owner = owner };
			Step(c);
			if (!c.done) coroutines.Add(c);
			return c;
		}

		internal static void StopCoroutines(Component owner)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.owner == owner) { c.done = true; coroutines.Remove(c); }
			}
		}

		static void Step(Coroutine c)
		{
			bool more;
			try
			{
				more = c.routine.MoveNext();
			}
			catch (Exception e)
			{
				Report(e);
				more = false;
			}
			if (!more) { c.done = true; return; }
			object y = c.routine.Current;
			c.resumeFrame = Time.frameCount + 1;
			c.resumeTime = -1;
			c.atEndOfFrame = y is WaitForEndOfFrame;
			c.waitingFor = y as Coroutine;
			if (y is WaitForSeconds) c.resumeTime = Time.preciseTime + ((WaitForSeconds)y).seconds;
		}

		static void ResumeCoroutines(bool endOfFrame)
		{
			foreach (Coroutine c in coroutines.ToArray())
			{
				if (c.done || c.owner.owner.destroyed || !c.owner.owner.activeInHierarchy)
				{
					c.done = true;
					coroutines.Remove(c);
					continue;
				}
				bool ready;
				if (c.atEndOfFrame) ready = endOfFrame;
				else if (endOfFrame) ready = false;
				else if (c.waitingFor != null) ready = c.waitingFor.done;
				else if (c.resumeTime >= 0) ready = Time.preciseTime >= c.resumeTime - 1e-6;
				else ready = Time.frameCount >= c.resumeFrame;
				if (!ready) continue;
				Step(c);
				if (c.done) coroutines.Remove(c);
			}
		}

		// ---- life cycle ----

		internal static void Awake(Component c)
		{
			if (c.awoken) return;
			if (deferredAwake != null) { if (!deferredAwake.Contains(c)) deferredAwake.Add(c); return; }
			c.awoken = true;
			if (c is MonoBehaviour) Call(c, "Awake");
		}

		/// <summary>Wires the blank fields of a new clone's scripts, then wakes them.</summary>
		internal static void AwakeAll(GameObject go)
		{
			foreach (Component c in go.Components)
			{
				if (go.isPlaceholder && IsGameType(c.GetType())) Wire(c, new HashSet<Type> { c.GetType() });
				if (go.activeInHierarchy) Awake(c);
			}
			foreach (Transform child in go.transform) AwakeAll(child.gameObject);
		}

		static List<GameObject> Tree(GameObject go)
		{
			List<GameObject> all = new List<GameObject> { go };
			foreach (Transform child in go.transform.children) all.AddRange(Tree(child.gameObject));
			return all;
		}

		internal static void ChangeActive(GameObject go, bool value, bool recursive)
		{
			List<GameObject> tree = Tree(go);
			Dictionary<GameObject, bool> before = tree.ToDictionary(o => o, o => o.activeInHierarchy);
			if (recursive) foreach (GameObject o in tree) o.activeSelf = value;
			else go.activeSelf = value;
			foreach (GameObject o in tree)
			{
				bool now = o.activeInHierarchy;
				if (before[o] == now || o.isAsset) continue;
				foreach (Component c in o.Components)
				{
					// Becoming active only wakes components that never woke. No OnEnable is called
					// here, while Unity calls OnEnable on each enabled script every time its
					// object becomes active.
					if (now) { Awake(c); continue; }
					StopCoroutines(c);
					if (c.awoken) Call(c, "OnDisable");
				}
			}
		}

		internal static void DestroyObject(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToArray()) DestroyObject(child.gameObject);
			bool wasActive = go.activeInHierarchy;
			foreach (Component c in go.Components)
			{
				StopCoroutines(c);
				// Only OnDisable is sent to the scripts of a destroyed object. Unity would also
				// call OnDestroy on each awoken script, and that message is not sent here.
				if (wasActive && c.awoken) Call(c, "OnDisable");
			}
			go.destroyed = true;
			objects.Remove(go);
			if (go.transform.parent != null && !go.transform.parent.gameObject.destroyed) go.transform.parent.children.Remove(go.transform);
		}

		// ---- scenes ----

		static Type FindGameType(string name)
		{
			Type found;
			if (typeCache.TryGetValue(name, out found)) return found;
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
			{
				found = a.GetType(name);
				if (found != null) break;
			}
			typeCache[name] = found;
			return found;
		}

		public static void LoadScene(string name)
		{
			foreach (GameObject go in objects.ToArray())
			{
				if (go.transform.parent == null && !go.kept) DestroyObject(go);
			}
			sceneName = name;
			Print("[Scene] " + name);
			// Unity builds a scene from its saved objects. Here a loaded scene holds only a main
			// camera and, when a game type named after the scene plus "Controller" exists, one
			// object carrying that script.
			GameObject cameraObject = new GameObject("Main Camera") { tag = "MainCamera" };
			cameraObject.AddComponent<Camera>();
			Type controllerType = FindGameType(name + "Controller");
			if (controllerType == null || !typeof(MonoBehaviour).IsAssignableFrom(controllerType))
			{
				Print("[Scene] " + name + " has no controller: it loads empty");
				if (SceneSetup != null) SceneSetup(name, null);
				return;
			}
			GameObject controllerObject = new GameObject("SceneController") { tag = "SceneController", isPlaceholder = true };
			MonoBehaviour controller = (MonoBehaviour)controllerObject.Attach((Component)Activator.CreateInstance(controllerType));
			deferredAwake = new List<Component>();
			if (SceneSetup != null) SceneSetup(name, controller);
			Wire(controller, new HashSet<Type> { controllerType });
			List<Component> waking = deferredAwake;
			deferredAwake = null;
			Awake(controller);
			foreach (Component c in waking) Awake(c);
		}

		// ---- placeholders ----

		static bool IsGameType(Type t) { return t.Assembly != typeof(Engine).Assembly; }

		static bool IsEngineReference(Type t)
		{
			if (t.IsAbstract) return false;
			return t == typeof(GameObject) || typeof(Component).IsAssignableFrom(t) || t == typeof(Material)
				|| typeof(Texture).IsAssignableFrom(t) || t == typeof(AudioClip);
		}

		static bool IsPrefabField(string name) { return name.EndsWith("Prefab") || name.EndsWith("Prefabs"); }

		/// <summary>Fills every public field of a game script that refers to an engine object and is still null.</summary>
		internal static void Wire(Component c, HashSet<Type> chain)
		{
			// In Unity, a reference the scene never set stays null. Here each public field of a
			// game script that is still null gets a new blank object, component or asset before
			// the script wakes.
			foreach (FieldInfo f in c.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
			{
				if (!IsGameType(f.DeclaringType)) continue;
				Type t = f.FieldType;
				if (t.IsArray && IsEngineReference(t.GetElementType()))
				{
					Array items = (Array)f.GetValue(c);
					// A null array becomes DefaultArrayLength blank entries, for example two blank
					// objects for an array field left unset. An array the script already created
					// keeps its length, and only its null slots are filled.
					if (items == null) { items = Array.CreateInstance(t.GetElementType(), DefaultArrayLength); f.SetValue(c, items); }
					for (int i = 0; i < items.Length; i++)
					{
						if (items.GetValue(i) == null) items.SetValue(MakePlaceholder(c, f.Name + "[" + i + "]", t.GetElementType(), IsPrefabField(f.Name), chain), i);
					}
				}
				else if (IsEngineReference(t) && f.GetValue(c) == null)
				{
					f.SetValue(c, MakePlaceholder(c, f.Name, t, IsPrefabField(f.Name), chain));
				}
			}
		}

		static Object MakePlaceholder(Component owner, string name, Type type, bool asset, HashSet<Type> chain)
		{
			if (!typeof(Component).IsAssignableFrom(type) && type != typeof(GameObject))
			{
				Object blank = (Object)Activator.CreateInstance(type);
				blank.name = name;
				return blank;
			}
			GameObject go = NewPlaceholder(name, asset, owner);
			if (type == typeof(GameObject)) return go;
			return go.FindComponent(type) ?? AddPlaceholderComponent(go, type, chain);
		}

		internal static GameObject NewPlaceholder(string name, bool asset, Component owner)
		{
			GameObject go = new GameObject(name, asset) { isPlaceholder = true };
			if (!asset && owner != null)
			{
				go.transform.parent = owner.transform;
				go.transform.localPosition = Vector3.zero;
				go.transform.localRotation = Quaternion.identity;
			}
			if (PlaceholderMade != null) PlaceholderMade(owner, name, go);
			return go;
		}

		internal static Component AddPlaceholderComponent(GameObject go, Type type) { return AddPlaceholderComponent(go, type, new HashSet<Type>()); }

		/// <summary>A new blank object in the scene carrying a script, as the editor's Add Component makes it.</summary>
		public static Component AddToScene(Type type) { return AddPlaceholderComponent(NewPlaceholder(type.Name, false, null), type); }

		static Component AddPlaceholderComponent(GameObject go, Type type, HashSet<Type> chain)
		{
			Component c = go.Attach((Component)Activator.CreateInstance(type));
			if (IsGameType(type) && !chain.Contains(type)) Wire(c, new HashSet<Type>(chain) { type });
			if (!go.isAsset && go.activeInHierarchy) Awake(c);
			return c;
		}

		// ---- cloning ----

		internal static GameObject Clone(GameObject source, Transform parent)
		{
			Dictionary<object, object> map = new Dictionary<object, object>();
			List<Component> pairs = new List<Component>();
			GameObject clone = CloneTree(source, parent, map, pairs, source.name + "(Clone)");
			foreach (Component original in pairs) CopyFields(original, (Component)map[original], map);
			return clone;
		}

		static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<Component> pairs, string name)
		{
			GameObject go = new GameObject(name) { tag = source.tag, activeSelf = source.activeSelf, isPlaceholder = source.isPlaceholder };
			map[source] = go;
			map[source.transform] = go.transform;
			if (parent != null) go.transform.parent = parent;
			go.transform.localPosition = source.transform.localPosition;
			go.transform.localRotation = source.transform.localRotation;
			go.transform.localScale = source.transform.localScale;
			foreach (Component c in source.Components)
			{
				if (c is Transform) continue;
				Component copy = go.Attach((Component)Activator.CreateInstance(c.GetType()));
				map[c] = copy;
				pairs.Add(c);
			}
			foreach (Transform child in source.transform.children) CloneTree(child.gameObject, go.transform, map, pairs, child.gameObject.name);
			return go;
		}

		static void CopyFields(Component from, Component to, Dictionary<object, object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType)
			{
				// Every instance field is copied, private and non-serialized ones too. Unity's
				// Instantiate carries over only serialized fields. References into the cloned tree
				// are pointed at the copies through the map.
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					f.SetValue(to, Remap(f.GetValue(from), map));
				}
			}
		}

		static object Remap(object value, Dictionary<object, object> map)
		{
			if (value == null) return null;
			object mapped;
			if (map.TryGetValue(value, out mapped)) return mapped;
			if (value is Array && !value.GetType().GetElementType().IsValueType)
			{
				Array items = (Array)((Array)value).Clone();
				for (int i = 0; i < items.Length; i++) items.SetValue(Remap(items.GetValue(i), map), i);
				return items;
			}
			if (value is IList && value.GetType().IsGenericType || value is ArrayList)
			{
				IList items = (IList)Activator.CreateInstance(value.GetType());
				foreach (object item in (IList)value) items.Add(Remap(item, map));
				return items;
			}
			return value;
		}
	}
}
