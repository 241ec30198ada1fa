// Stand-in for the Unity engine's object model (Object, GameObject, Component, MonoBehaviour,
// Transform): objects with components, a transform hierarchy, active flags, tags and messages.
// Life cycle calls and placeholders are driven by Engine (Engine.cs).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		public string name = "";

		public static Object Instantiate(Object original) { return Instantiate(original, Vector3.zero, Quaternion.identity, false); }

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Instantiate(original, position, rotation, true); }

		static Object Instantiate(Object original, Vector3 position, Quaternion rotation, bool place)
		{
			GameObject source = original as GameObject;
			// Only GameObjects are cloned here, so passing a component throws; Unity also accepts
			// a component, clones its whole GameObject and returns the copy of that component.
			if (source == null) throw new ArgumentException("Instantiate: only GameObjects are cloned, not " + original);
			GameObject clone = Engine.Clone(source, null);
			if (place) { clone.transform.position = position; clone.transform.rotation = rotation; }
			else { clone.transform.position = source.transform.position; clone.transform.rotation = source.transform.rotation; }
			Engine.AwakeAll(clone);
			return clone;
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target is Component ? ((Component)target).gameObject : target as GameObject;
			if (go != null) go.kept = true;
		}

		public static void Destroy(Object obj)
		{
			// A GameObject goes to Engine.DestroyObject, and a component leaves its object's list
			// at once. Unity defers both until after the current frame's updates.
			if (obj is GameObject) Engine.DestroyObject((GameObject)obj);
			else if (obj is Component) ((Component)obj).gameObject.RemoveComponent((Component)obj);
		}

		/// <summary>
		/// Gives the bare name; Unity's Object.ToString adds the type in brackets after the name,
		/// so printed messages that embed an object read differently.
		/// </summary>
		public override string ToString() { return name; }
	}

	public class Component : Object
	{
		internal GameObject owner;
		internal bool awoken, started, removed;

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }

		public T GetComponent<T>() where T : Component { return owner.GetComponent<T>(); }
		public T[] GetComponents<T>() where T : Component { return owner.GetComponents<T>(); }
	}

	public class Behaviour : Component
	{
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine) { return Engine.StartCoroutine(this, routine); }

		public static void print(object message) { Debug.Log(message); }
	}

	public class ScriptableObject : Object
	{
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool activeSelf = true;
		internal bool kept, destroyed;
		/// <summary>A prefab or Resources asset: it is cloned by Instantiate but never runs itself.</summary>
		internal bool isAsset;
		/// <summary>A blank stand-in for scene or prefab content: GetComponent adds what is asked for.</summary>
		internal bool isPlaceholder;
		readonly Transform ownTransform;
		public string tag = "Untagged";

		public GameObject(string name) : this(name, false) { }

		internal GameObject(string name, bool asset)
		{
			this.name = name;
			isAsset = asset;
			ownTransform = new Transform();
			Attach(ownTransform);
			if (!asset) Engine.Register(this);
		}

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }

		/// <summary>Whether this object and all its parents are active (the Unity 3 name).</summary>
		public bool active { get { return activeInHierarchy; } set { SetActive(value); } }

		public bool activeInHierarchy
		{
			get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value) { Engine.ChangeActive(this, value, false); }

		public void SetActiveRecursively(bool state) { Engine.ChangeActive(this, state, true); }

		public T GetComponent<T>() where T : Component
		{
			Component found = FindComponent(typeof(T));
			if (found == null && isPlaceholder && !typeof(T).IsAbstract) found = Engine.AddPlaceholderComponent(this, typeof(T));
			return (T)found;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component c in components)
			{
				if (c is T) found.Add((T)c);
			}
			return found.ToArray();
		}

		internal Component FindComponent(Type type)
		{
			foreach (Component c in components)
			{
				if (type.IsInstanceOfType(c)) return c;
			}
			return null;
		}

		public T AddComponent<T>() where T : Component
		{
			T c = (T)Attach((Component)Activator.CreateInstance(typeof(T)));
			if (!isAsset && activeInHierarchy) Engine.Awake(c);
			return c;
		}

		internal Component Attach(Component c)
		{
			c.owner = this;
			// The component keeps a copy of the object's name from the time it was attached, so
			// renaming the GameObject later leaves its components with the old name. In Unity,
			// Component.name reads and writes the GameObject's name.
			c.name = name;
			components.Add(c);
			return c;
		}

		internal void RemoveComponent(Component c) { c.removed = true; components.Remove(c); Engine.StopCoroutines(c); }

		internal IEnumerable<Component> Components { get { return components.ToArray(); } }

		public static GameObject Find(string name)
		{
			foreach (GameObject go in Engine.SceneObjects)
			{
				// Matches the whole name only, so a "Parent/Child" path finds nothing here, where
				// Unity's Find would walk that path.
				if (go.name == name && go.activeInHierarchy) return go;
			}
			return null;
		}

		public static GameObject FindGameObjectWithTag(string tag)
		{
			foreach (GameObject go in Engine.SceneObjects)
			{
				if (go.tag == tag && go.activeInHierarchy) return go;
			}
			return null;
		}

		/// <summary>Calls the named method, of any visibility, on every script of this object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			bool received = false;
			foreach (Component c in Components)
			{
				MethodInfo m = Engine.FindMethod(c.GetType(), methodName, value == null ? 0 : 1);
				if (m == null && value != null) m = Engine.FindMethod(c.GetType(), methodName, 0);
				if (m == null) continue;
				received = true;
				m.Invoke(c, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			if (!received) Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
		}
	}

	public class Transform : Component, IEnumerable
	{
		Vector3 ownLocalPosition = Vector3.zero, ownLocalScale = Vector3.one;
		Quaternion ownLocalRotation = Quaternion.identity;
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		public Vector3 localPosition { get { return ownLocalPosition; } set { ownLocalPosition = value; } }
		public Quaternion localRotation { get { return ownLocalRotation; } set { ownLocalRotation = value; } }
		public Vector3 localScale { get { return ownLocalScale; } set { ownLocalScale = value; } }

		public Vector3 lossyScale
		{
			get { return parentTransform == null ? ownLocalScale : Vector3.Scale(parentTransform.lossyScale, ownLocalScale); }
		}

		public Vector3 position
		{
			get { return parentTransform == null ? ownLocalPosition : parentTransform.TransformPoint(ownLocalPosition); }
			set { ownLocalPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? ownLocalRotation : parentTransform.rotation * ownLocalRotation; }
			set { ownLocalRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}

		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }

		/// <summary>Setting the parent keeps the world position and rotation, as in Unity.</summary>
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 TransformPoint(Vector3 p) { return position + rotation * Vector3.Scale(lossyScale, p); }

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(rotation) * (p - position);
			Vector3 s = lossyScale;
			return new Vector3(s.x == 0 ? 0 : local.x / s.x, s.y == 0 ? 0 : local.y / s.y, s.z == 0 ? 0 : local.z / s.z);
		}

		public void LookAt(Transform target) { LookAt(target.position); }

		public void LookAt(Vector3 worldPosition) { rotation = Quaternion.LookRotation(worldPosition - position); }

		public void Rotate(Vector3 eulerAngles) { localRotation = localRotation * Quaternion.Euler(eulerAngles); }

		public Transform FindChild(string name)
		{
			foreach (Transform child in children)
			{
				if (child.gameObject.name == name) return child;
			}
			return null;
		}

		public IEnumerator GetEnumerator() { return children.ToArray().GetEnumerator(); }
	}
}
