// Stand-in for UnityEngine's object model: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour. Live objects sit in the scene list; prefabs are templates outside it. Lifecycle
// messages (Awake, OnEnable, Start, Update, FixedUpdate, OnDisable, OnDestroy) are found by reflection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		[NonSerialized] internal bool destroyed;
		[NonSerialized] string objectName;
		public virtual string name { get { return objectName; } set { objectName = value; } }

		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => o is Object other ? this == other : o == null && IsNull(this);
		public override int GetHashCode() => System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this);

		public static Object Instantiate(Object original) => Engine.Clone(original);
		public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original);
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) { if (!IsNull(obj)) Engine.destroyQueue.Add((obj, Time.timeAsDouble + t)); }

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		/// <summary>
		/// Only components are searched, so unlike Unity, FindObjectsOfType&lt;GameObject&gt; gives
		/// an empty array here.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object =>
			Engine.live.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components).OfType<T>().ToArray();
	}

	public sealed class GameObject : Object
	{
		[NonSerialized] internal bool isPrefab;
		[NonSerialized] bool active = true;
		[NonSerialized] internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public Transform transform { get; }

		public GameObject(string name, params Type[] types) : this(name, true)
		{
			Engine.live.Add(this);
			foreach (Type t in types)
				AddComponent(t);
		}
		internal GameObject(string name, bool unlisted)
		{
			this.name = name;
			transform = new Transform();
			Attach(transform);
		}

		internal void Attach(Component c) { c.gameObject = this; components.Add(c); }

		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		internal bool isLive => !isPrefab && !destroyed;

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			active = value;
			Engine.Refresh(this);
		}

		public Component AddComponent(Type t)
		{
			var c = (Component)Activator.CreateInstance(t, true);
			Attach(c);
			Engine.Refresh(this);
			return c;
		}
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		public T GetComponent<T>() => components.OfType<T>().FirstOrDefault();
		public T GetComponentInChildren<T>() => Engine.Hierarchy(this).SelectMany(g => g.components).OfType<T>().FirstOrDefault();
		public T GetComponentInParent<T>()
		{
			for (Transform t = transform; t != null; t = t.parent)
			{
				T c = t.gameObject.GetComponent<T>();
				if (c != null)
					return c;
			}
			return default(T);
		}

		public void SendMessage(string methodName) { SendMessage(methodName, null); }
		public void SendMessage(string methodName, object value)
		{
			bool received = false;
			foreach (var b in components.OfType<MonoBehaviour>().ToArray())
				received |= Engine.Call(b, methodName, value);
			if (!received)
				Debug.LogError("SendMessage " + methodName + " has no receiver on " + name + "!");
		}

		/// <summary>
		/// Matches the whole name only; Unity's GameObject.Find also accepts a slash-separated path
		/// through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) =>
			Engine.live.FirstOrDefault(g => !g.destroyed && g.name == name && g.activeInHierarchy);
	}

	public class Component : Object
	{
		[NonSerialized] internal GameObject owner;
		public GameObject gameObject { get { return owner; } internal set { owner = value; } }
		public Transform transform => owner.transform;
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public T GetComponent<T>() => owner.GetComponent<T>();
		public T GetComponentInChildren<T>() => owner.GetComponentInChildren<T>();
		public T GetComponentInParent<T>() => owner.GetComponentInParent<T>();
		public void SendMessage(string methodName, object value) { owner.SendMessage(methodName, value); }
	}

	public class Transform : Component, System.Collections.IEnumerable
	{
		[NonSerialized] internal Transform parentTransform;
		[NonSerialized] internal List<Transform> children = new List<Transform>();
		[NonSerialized] public Vector3 localPosition;
		[NonSerialized] public Vector3 localScale = Vector3.one;

		public Vector3 lossyScale => parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale);
		/// <summary>
		/// Combines only parent scale and offset; unlike Unity, rotation plays no part, as this
		/// stub has none.
		/// </summary>
		public Vector3 position
		{
			get { return parentTransform == null ? localPosition : parentTransform.position + Vector3.Scale(parentTransform.lossyScale, localPosition); }
			set
			{
				if (parentTransform == null) { localPosition = value; return; }
				Vector3 s = parentTransform.lossyScale, d = value - parentTransform.position;
				localPosition = new Vector3(s.x == 0 ? 0 : d.x / s.x, s.y == 0 ? 0 : d.y / s.y, s.z == 0 ? 0 : d.z / s.z);
			}
		}
		// Setting parent keeps the world position, as in Unity.
		public Transform parent
		{
			get { return parentTransform; }
			set
			{
				Vector3 world = position;
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
				position = world;
				Engine.Refresh(gameObject);
			}
		}
		public int childCount => children.Count;
		public Transform GetChild(int index) => children[index];
		public System.Collections.IEnumerator GetEnumerator() => children.ToArray().GetEnumerator();
	}

	public class Behaviour : Component
	{
		[NonSerialized] internal bool awoken, started, running;
		bool isEnabled = true;
		public bool enabled
		{
			get { return isEnabled; }
			set { if (isEnabled != value) { isEnabled = value; Engine.Refresh(gameObject); } }
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(System.Collections.IEnumerator routine) => Engine.Start(this, routine, null);
		public Coroutine StartCoroutine(string methodName) =>
			Engine.Start(this, (System.Collections.IEnumerator)Engine.Method(GetType(), methodName).Invoke(this, null), methodName);
		public void StopCoroutine(string methodName) { Engine.Stop(c => c.owner == this && c.methodName == methodName); }
		public void StopAllCoroutines() { Engine.Stop(c => c.owner == this); }
	}

	public class SerializeField : Attribute { }
	public class HideInInspector : Attribute { }
}
