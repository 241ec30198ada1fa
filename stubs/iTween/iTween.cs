// Stand-in for the iTween tween library, written from the game's calls: each tween is an iTween
// component on its target that moves, scales, rotates, fades, punches or shakes it over "time" after
// "delay" (scaled time unless "ignoretimescale"), in local space with "islocal", looping with
// "looptype", and sends "oncomplete" to "oncompletetarget" at its end. A tween of a kind that starts
// ends any running tween of the same kind on that object. Fades act on the object's renderer
// material and label colour alpha, children included unless "includechildren" is false.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInOutSine,
		easeInOutBack
	}

	public enum LoopType
	{
		none,
		loop,
		pingPong
	}

	enum Kind { Move, Scale, Rotate, Fade, Punch, Shake }
	enum Mode { To, From, By }

	Kind kind;
	Mode mode;
	Hashtable args;
	bool local, ignoreTimeScale, includeChildren, running, reverse;
	float time, delay, elapsed;
	EaseType ease;
	LoopType loop;
	Vector3 from, to, amount;
	float fromAlpha, toAlpha;
	/// <summary>
	/// The fixed seed makes every run shake in the same way; iTween draws its shake offsets from
	/// Unity's Random.
	/// </summary>
	static readonly System.Random shakeRandom = new System.Random(7);

	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2) table[args[i].ToString().ToLowerInvariant()] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Mode.To); }
	public static void MoveFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Mode.From); }
	public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.Move, Mode.By); }
	public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale, Mode.To); }
	public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate, Mode.To); }
	public static void FadeTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Fade, Mode.To); }
	public static void FadeFrom(GameObject target, Hashtable args) { Launch(target, args, Kind.Fade, Mode.From); }
	public static void PunchScale(GameObject target, Hashtable args) { Launch(target, args, Kind.Punch, Mode.By); }
	public static void ShakePosition(GameObject target, Hashtable args) { Launch(target, args, Kind.Shake, Mode.By); }

	public static void Stop(GameObject target) { Stop(target, false); }

	public static void Stop(GameObject target, bool includechildren)
	{
		foreach (iTween tween in target.GetComponents<iTween>()) Destroy(tween);
		if (!includechildren) return;
		foreach (Transform child in target.transform) Stop(child.gameObject, true);
	}

	static float Number(Hashtable args, string key, float fallback)
	{
		return args.ContainsKey(key) ? Convert.ToSingle(args[key]) : fallback;
	}

	static void Launch(GameObject target, Hashtable args, Kind kind, Mode mode)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.mode = mode;
		tween.args = args;
		tween.local = args.ContainsKey("islocal") && (bool)args["islocal"];
		tween.ignoreTimeScale = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
		tween.includeChildren = !args.ContainsKey("includechildren") || (bool)args["includechildren"];
		tween.time = Number(args, "time", 1f);
		tween.delay = Number(args, "delay", 0f);
		// With no easetype the tween runs linear. iTween defaults to easeOutExpo and also accepts
		// the ease as a string, which this cast rejects.
		tween.ease = args.ContainsKey("easetype") ? (EaseType)args["easetype"] : EaseType.linear;
		tween.loop = args.ContainsKey("looptype") ? (LoopType)args["looptype"] : LoopType.none;
		if (mode == Mode.From) tween.Begin();
		if (tween.time <= 0f && tween.delay <= 0f)
		{
			if (!tween.running) tween.Begin();
			tween.Finish();
		}
	}

	Vector3 Axes(Vector3 basis, string whole)
	{
		if (args.ContainsKey(whole) && args[whole] is Vector3) return (Vector3)args[whole];
		return new Vector3(Number(args, "x", basis.x), Number(args, "y", basis.y), Number(args, "z", basis.z));
	}

	Vector3 CurrentPosition { get { return local ? transform.localPosition : transform.position; } }

	void Begin()
	{
		running = true;
		foreach (iTween other in GetComponents<iTween>())
		{
			if (other != this && other.running && other.kind == kind) Destroy(other);
		}
		switch (kind)
		{
			case Kind.Move:
				Vector3 here = CurrentPosition;
				if (mode == Mode.By) { from = here; to = here + Axes(Vector3.zero, "amount"); }
				else if (mode == Mode.To) { from = here; to = Axes(here, "position"); }
				else { to = here; from = Axes(here, "position"); }
				break;
			case Kind.Scale:
				from = transform.localScale;
				to = Axes(from, "scale");
				break;
			case Kind.Rotate:
				from = (local ? transform.localRotation : transform.rotation).eulerAngles;
				to = Axes(from, "rotation");
				break;
			case Kind.Fade:
				float now = Alpha();
				if (mode == Mode.To) { fromAlpha = now; toAlpha = Number(args, "alpha", Number(args, "amount", now)); }
				else if (args.ContainsKey("alpha") && args.ContainsKey("amount")) { fromAlpha = Number(args, "amount", now); toAlpha = Number(args, "alpha", now); }
				else { fromAlpha = Number(args, "alpha", Number(args, "amount", now)); toAlpha = now; }
				break;
			case Kind.Punch:
			case Kind.Shake:
				from = kind == Kind.Punch ? transform.localScale : transform.localPosition;
				amount = Axes(Vector3.zero, "amount");
				break;
		}
		Apply(0f);
	}

	void Update()
	{
		float dt = ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
		if (delay > 0f)
		{
			delay -= dt;
			if (delay > 0f) return;
		}
		if (!running) Begin();
		elapsed += dt;
		if (elapsed < time) { Apply(elapsed / time); return; }
		if (loop == LoopType.none) { Finish(); return; }
		elapsed = 0f;
		if (loop == LoopType.pingPong) reverse = !reverse;
		Apply(0f);
	}

	void Finish()
	{
		Apply(1f);
		Destroy(this);
		if (!args.ContainsKey("oncomplete")) return;
		GameObject target = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : gameObject;
		// The message always goes without an argument; iTween passes "oncompleteparams" as the
		// argument when it is given.
		target.SendMessage((string)args["oncomplete"]);
	}

	float Eased(float t)
	{
		if (reverse) t = 1f - t;
		switch (ease)
		{
			case EaseType.easeInOutSine:
				return (float)(-0.5 * (Math.Cos(Math.PI * t) - 1));
			case EaseType.easeInOutBack:
				double s = 1.70158 * 1.525, u = t * 2;
				if (u < 1) return (float)(0.5 * (u * u * ((s + 1) * u - s)));
				u -= 2;
				return (float)(0.5 * (u * u * ((s + 1) * u + s) + 2));
			default:
				return t;
		}
	}

	void Apply(float t)
	{
		float e = Eased(t);
		switch (kind)
		{
			case Kind.Move:
				Vector3 p = Vector3.Lerp(from, to, e);
				if (local) transform.localPosition = p; else transform.position = p;
				break;
			case Kind.Scale:
				transform.localScale = Vector3.Lerp(from, to, e);
				break;
			case Kind.Rotate:
				Vector3 angles = from + new Vector3(Turn(from.x, to.x), Turn(from.y, to.y), Turn(from.z, to.z)) * e;
				if (local) transform.localRotation = Quaternion.Euler(angles); else transform.rotation = Quaternion.Euler(angles);
				break;
			case Kind.Fade:
				SetAlpha(gameObject, fromAlpha + (toAlpha - fromAlpha) * e);
				break;
			case Kind.Punch:
				transform.localScale = from + amount * (float)(Math.Sin(t * Math.PI * 4) * (1 - t));
				break;
			case Kind.Shake:
				float left = t >= 1f ? 0f : 1 - t;
				transform.localPosition = from + Vector3.Scale(amount, new Vector3(Jitter(), Jitter(), Jitter())) * left;
				break;
		}
	}

	static float Turn(float a, float b)
	{
		float d = (b - a) % 360f;
		if (d > 180f) d -= 360f;
		if (d < -180f) d += 360f;
		return d;
	}

	static float Jitter() { return (float)(shakeRandom.NextDouble() * 2 - 1); }

	float Alpha()
	{
		SpriteText label = (SpriteText)gameObject.FindComponent(typeof(SpriteText));
		if (label != null) return label.color.a;
		Renderer r = GetComponent<Renderer>();
		return r == null ? 1f : r.material.color.a;
	}

	void SetAlpha(GameObject go, float alpha)
	{
		Renderer r = go.GetComponent<Renderer>();
		if (r != null) { Color c = r.material.color; c.a = alpha; r.material.color = c; }
		SpriteText label = (SpriteText)go.FindComponent(typeof(SpriteText));
		if (label != null) { Color c = label.color; c.a = alpha; label.color = c; }
		if (!includeChildren) return;
		foreach (Transform child in go.transform) SetAlpha(child.gameObject, alpha);
	}
}
