using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using UnityEngine;

/// <summary>
/// Does Unity's part for the game: starts it at InitializeScene on a fresh device, as the phone would,
/// and carries out one script command at a time (see README.md).
/// </summary>
public static class Host {
	static readonly Assembly game = typeof(Global).Assembly;

	/// <summary>A fresh device: no objects, the game's static state as at launch, saved values from prefsPath (none if null).</summary>
	public static void Start(string prefsPath) {
		Engine.Reset(prefsPath);
		foreach (Type type in game.GetTypes()) {
			if (type.ContainsGenericParameters) continue;
			// Fields with no initializer keep their value, and reflection runs an initializer once
			// only: every static field is cleared, then the initializer is called directly.
			foreach (FieldInfo f in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
				if (!f.IsLiteral && !f.IsInitOnly) f.SetValue(null, null);
			}
			if (type.TypeInitializer != null) RunInitializer(type.TypeInitializer);
		}
		UnityEngine.Random.seed = 0;
		Engine.SceneSetup = SceneData.Setup;
		Engine.PlaceholderMade = SceneData.Placeholder;
		Engine.LoadScene("InitializeScene");
	}

	/// <summary>Runs a static initializer again, as a new process would.</summary>
	static unsafe void RunInitializer(ConstructorInfo initializer) {
		((delegate*<void>)initializer.MethodHandle.GetFunctionPointer())();
	}

	/// <summary>The current scene's controller, or null in a scene without one.</summary>
	public static MonoBehaviour Controller {
		get {
			GameObject go = GameObject.FindGameObjectWithTag("SceneController");
			return go == null ? null : go.GetComponent<SceneController>();
		}
	}

	/// <summary>Carries out one script line; false once the game has quit.</summary>
	public static bool Execute(string line) {
		line = line.Trim();
		if (line.Length == 0 || line.StartsWith("#")) return !Engine.quitRequested;
		Engine.Print("> " + line);
		string[] words = line.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		string argument = words.Length > 1 ? words[1] : "";
		switch (words[0]) {
			case "run":
				Engine.Run(float.Parse(argument, CultureInfo.InvariantCulture));
				break;
			case "tap":
				Tap(argument);
				break;
			case "key":
				Input.QueueKeyUp((KeyCode)Enum.Parse(typeof(KeyCode), argument));
				Engine.Frame();
				break;
			case "touch":
				Input.QueueTouch(int.Parse(argument), (TouchPhase)Enum.Parse(typeof(TouchPhase), words[2]),
					new Vector2(float.Parse(words[3], CultureInfo.InvariantCulture), float.Parse(words[4], CultureInfo.InvariantCulture)));
				Engine.Frame();
				break;
			case "show":
				Engine.Print(argument + " = " + Describe(Resolve(argument)));
				break;
			case "prefs":
				foreach (string saved in PlayerPrefs.Lines()) Engine.Print(saved);
				break;
			case "load":
				Application.LoadLevel(argument);
				Engine.Frame();
				break;
			case "add":
				Engine.AddToScene(game.GetType(argument, true));
				break;
			case "quit":
				Application.Quit();
				break;
			default:
				Engine.Print("unknown command: " + words[0]);
				break;
		}
		return !Engine.quitRequested;
	}

	/// <summary>Presses the controller's button field NAME, or calls its handler method NAME as the GUI would.</summary>
	static void Tap(string name) {
		object target = Resolve(name);
		if (target is AutoSpriteControlBase) {
			if (!((AutoSpriteControlBase)target).Press()) Engine.Print("[Tap] " + name + " takes no input now");
			return;
		}
		MethodInfo handler = Controller == null ? null : Controller.GetType().GetMethod(name, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance, null, Type.EmptyTypes, null);
		if (handler == null) {
			Engine.Print("[Tap] no button or handler named " + name);
			return;
		}
		try {
			handler.Invoke(Controller, null);
		} catch (TargetInvocationException e) {
			Engine.Print("[Exception] " + e.InnerException.GetType().Name + ": " + e.InnerException.Message);
		}
	}

	/// <summary>
	/// A field or property of the scene controller, or of a game type such as Global.x, followed by
	/// .member and [index] or [row,column] parts.
	/// </summary>
	public static object Resolve(string path) {
		string[] parts = path.Replace("[", ".[").Split(new[] { '.' }, StringSplitOptions.RemoveEmptyEntries);
		Type staticType = game.GetType(parts[0]);
		object value = staticType == null ? Controller : null;
		for (int i = staticType == null ? 0 : 1; i < parts.Length; i++) {
			string part = parts[i];
			if (part.StartsWith("[")) {
				int[] index = part.Trim('[', ']').Split(',').Select(int.Parse).ToArray();
				value = value is Array ? ((Array)value).GetValue(index) : ((IList)value)[index[0]];
				continue;
			}
			Type type = value == null ? staticType : value.GetType();
			BindingFlags flags = BindingFlags.Public | BindingFlags.NonPublic | (value == null ? BindingFlags.Static : BindingFlags.Instance);
			MemberInfo member = null;
			for (Type t = type; t != null && member == null; t = t.BaseType) {
				member = (MemberInfo)t.GetField(part, flags | BindingFlags.DeclaredOnly) ?? t.GetProperty(part, flags | BindingFlags.DeclaredOnly);
			}
			if (member == null) return "(no member " + part + ")";
			value = member is FieldInfo ? ((FieldInfo)member).GetValue(value) : ((PropertyInfo)member).GetValue(value);
			staticType = null;
			if (value == null) return null;
		}
		return value;
	}

	public static string Describe(object value) {
		if (value == null) return "null";
		string state = "";
		if (value is Component && !((Component)value).gameObject.activeInHierarchy) state = " (inactive)";
		if (value is GameObject) return ((GameObject)value).activeInHierarchy ? "active" : "inactive";
		if (value is SpriteText) return "\"" + ((SpriteText)value).Text + "\"" + (((SpriteText)value).IsHidden() ? " (hidden)" : "") + state;
		if (value is SpriteRoot && ((SpriteRoot)value).IsHidden()) state += " (hidden)";
		if (value is UIButton) return ((UIButton)value).controlState + state;
		if (value is UIStateToggleBtn) return ((UIStateToggleBtn)value).StateName + state;
		if (value is UISlider) return ((UISlider)value).Value.ToString("0.##", CultureInfo.InvariantCulture) + state;
		if (value is PackedSprite) return "anim " + (((PackedSprite)value).CurrentAnim ?? "stopped") + " frame " + ((PackedSprite)value).CurrentFrame + state;
		if (value is Transform) return ((Transform)value).position.ToString() + state;
		if (value is Component) return value.GetType().Name + " at " + ((Component)value).transform.position + state;
		if (value is string) return "\"" + value + "\"";
		if (value is float) return ((float)value).ToString("0.###", CultureInfo.InvariantCulture);
		if (value is IEnumerable) return "[" + string.Join(", ", ((IEnumerable)value).Cast<object>().Select(Describe)) + "]";
		return value.ToString();
	}
}
