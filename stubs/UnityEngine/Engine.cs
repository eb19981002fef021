// Stand-in for the Unity player loop: the frame the host advances (Engine.Frame), the lifecycle
// calls, coroutines, Instantiate's copy, Destroy at the end of the frame and 2D trigger physics
// (enter on the step two boxes begin to overlap, stay on each later step while they do).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator routine;
		internal object waitFor;
		internal double resumeAt;
		internal int lastFrame;
		internal bool done;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitWhile : YieldInstruction
	{
		internal Func<bool> predicate;
		public WaitWhile(Func<bool> predicate) { this.predicate = predicate; }
	}
	public sealed class WaitUntil : YieldInstruction
	{
		internal Func<bool> predicate;
		public WaitUntil(Func<bool> predicate) { this.predicate = predicate; }
	}

	public static class Engine
	{
		internal static List<GameObject> live = new List<GameObject>();
		internal static List<(Object obj, double at)> destroyQueue = new List<(Object, double)>();
		static List<Coroutine> coroutines = new List<Coroutine>();
		static Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static HashSet<(Collider2D, Collider2D)> touching = new HashSet<(Collider2D, Collider2D)>();
		static double fixedTime;
		internal static bool loading;

		/// <summary>Takes a host-built object and its children out of the scene as a prefab.</summary>
		public static GameObject MakePrefab(GameObject go)
		{
			foreach (var g in Hierarchy(go))
			{
				g.isPrefab = true;
				live.Remove(g);
			}
			return go;
		}

		/// <summary>For the host: the live object of that name, active or not.</summary>
		public static GameObject Find(string name) => live.FirstOrDefault(g => g.name == name);

		internal static IEnumerable<GameObject> Hierarchy(GameObject root)
		{
			yield return root;
			foreach (Transform child in root.transform.children.ToArray())
				foreach (var g in Hierarchy(child.gameObject))
					yield return g;
		}

		internal static MethodInfo Method(Type t, string name)
		{
			if (!methods.TryGetValue((t, name), out MethodInfo m))
			{
				for (Type s = t; s != null && m == null; s = s.BaseType)
					m = s.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == name && x.GetParameters().Length <= 1);
				methods[(t, name)] = m;
			}
			return m;
		}

		/// <summary>Calls a message on one behaviour, converting the argument to the parameter's type.</summary>
		internal static bool Call(Behaviour b, string name, object arg = null)
		{
			MethodInfo m = Method(b.GetType(), name);
			if (m == null)
				return false;
			object[] args = null;
			var ps = m.GetParameters();
			if (ps.Length == 1)
			{
				Type pt = ps[0].ParameterType;
				args = new[] { arg == null || pt.IsInstanceOfType(arg) ? arg : Convert.ChangeType(arg, pt) };
			}
			try
			{
				m.Invoke(b, args);
			}
			catch (TargetInvocationException ex)
			{
				Debug.LogError(ex.InnerException);
			}
			return true;
		}

		/// <summary>Brings each behaviour of the hierarchy in line with its active and enabled state.</summary>
		internal static void Refresh(GameObject root)
		{
			if (loading || !root.isLive)
				return;
			foreach (var g in Hierarchy(root).ToArray())
			{
				foreach (var b in g.components.OfType<Behaviour>().ToArray())
				{
					if (b.destroyed || g.destroyed)
						continue;
					if (g.activeInHierarchy && !b.awoken)
					{
						b.awoken = true;
						Call(b, "Awake");
					}
					bool on = g.activeInHierarchy && b.enabled;
					if (on && !b.running)
					{
						b.running = true;
						Call(b, "OnEnable");
					}
					else if (!on && b.running)
					{
						b.running = false;
						Stop(c => c.owner == b);
						Call(b, "OnDisable");
					}
				}
			}
		}

		internal static Object Clone(Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = CopyTree(source, null, map);
			copy.name = source.name + "(Clone)";
			copy.transform.localPosition = source.transform.position;
			foreach (var pair in map)
				if (pair.Key is Component c && !(c is Transform))
					CopyFields(c, (Component)pair.Value, map);
			foreach (var g in Hierarchy(copy))
				live.Add(g);
			Refresh(copy);
			return map[original];
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var g = new GameObject(source.name, true) { tag = source.tag };
			if (!source.activeSelf)
				g.SetActive(false);
			map[source] = g;
			map[source.transform] = g.transform;
			g.transform.localPosition = source.transform.localPosition;
			g.transform.localScale = source.transform.localScale;
			if (parent != null)
			{
				g.transform.parentTransform = parent;
				parent.children.Add(g.transform);
			}
			foreach (var c in source.components.Where(c => !(c is Transform)))
			{
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				g.Attach(n);
				map[c] = n;
			}
			foreach (Transform child in source.transform.children)
				CopyTree(child.gameObject, g.transform, map);
			return g;
		}

		// As Unity's serializer: public and [SerializeField] fields of the game's classes, every field of
		// the stand-ins' own; references into the copied hierarchy point at the copy.
		static void CopyFields(Component from, Component to, Dictionary<Object, Object> map)
		{
			Assembly engine = typeof(Object).Assembly;
			for (Type t = from.GetType(); t != typeof(Object); t = t.BaseType)
				foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsDefined(typeof(NonSerializedAttribute)) || !(f.IsPublic || t.Assembly == engine || f.IsDefined(typeof(SerializeField))))
						continue;
					object v = f.GetValue(from);
					if (v is Object o)
						v = map.TryGetValue(o, out Object mapped) ? mapped : o;
					else if (v is Array a)
					{
						var arr = (Array)a.Clone();
						for (int i = 0; i < arr.Length; i++)
							if (arr.GetValue(i) is Object e && map.TryGetValue(e, out Object me))
								arr.SetValue(me, i);
						v = arr;
					}
					f.SetValue(to, v);
				}
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			var c = new Coroutine { owner = owner, routine = routine, methodName = name };
			coroutines.Add(c);
			Step(c);
			return c;
		}

		internal static void Stop(Func<Coroutine, bool> which)
		{
			foreach (var c in coroutines.Where(which).ToArray())
			{
				c.done = true;
				coroutines.Remove(c);
			}
		}

		static void Step(Coroutine c)
		{
			c.lastFrame = Time.frameCount;
			c.waitFor = null;
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception ex) { Debug.LogError(ex); more = false; }
			if (!more)
			{
				c.done = true;
				coroutines.Remove(c);
				return;
			}
			object w = c.routine.Current;
			if (w is IEnumerator e)
				w = Start(c.owner, e, null);
			c.waitFor = w;
			if (w is WaitForSeconds s)
				c.resumeAt = Time.timeAsDouble + s.seconds;
		}

		static bool Ready(Coroutine c)
		{
			switch (c.waitFor)
			{
				case WaitForSeconds _: return Time.timeAsDouble >= c.resumeAt - 1e-7;
				case WaitWhile w: return !w.predicate();
				case WaitUntil u: return u.predicate();
				case Coroutine inner: return inner.done;
				default: return true;
			}
		}

		static IEnumerable<Behaviour> Running() =>
			live.ToArray().Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<Behaviour>().ToArray()).Where(b => b.running && !b.destroyed);

		/// <summary>
		/// Runs one frame of 1/60 s real time: Start, the host's input (touches reach the game there, as in
		/// Unity's Update phase), fixed steps with physics, Update, coroutines, then the end of the frame.
		/// </summary>
		public static void Frame(Action input = null)
		{
			Time.Advance();
			foreach (var b in Running().Where(b => !b.started).ToArray())
			{
				b.started = true;
				Call(b, "Start");
			}
			input?.Invoke();
			while (fixedTime + Time.fixedDeltaTime <= Time.timeAsDouble)
			{
				fixedTime += Time.fixedDeltaTime;
				foreach (var b in Running().Where(b => b.started).ToArray())
					if (b.running)
						Call(b, "FixedUpdate");
				Physics();
				DestroyDue();
			}
			foreach (var b in Running().Where(b => b.started).ToArray())
				if (b.running)
					Call(b, "Update");
			foreach (var c in coroutines.ToArray())
				if (!c.done && c.lastFrame != Time.frameCount && Ready(c))
					Step(c);
			EndOfFrame();
			Input.pressed.Clear();
		}

		/// <summary>
		/// Pairs are found only among enabled BoxCollider2D boxes, and every overlapping pair gets
		/// trigger messages, whereas Unity also needs a trigger collider and a Rigidbody2D on one
		/// side, and reports the other 2D collider shapes too.
		/// </summary>
		static void Physics()
		{
			var boxes = live.Where(g => !g.destroyed && g.activeInHierarchy).SelectMany(g => g.components.OfType<BoxCollider2D>()).Where(b => b.enabled).ToArray();
			var now = new HashSet<(Collider2D, Collider2D)>();
			var entered = new List<(Collider2D, Collider2D)>();
			var stayed = new List<(Collider2D, Collider2D)>();
			for (int i = 0; i < boxes.Length; i++)
				for (int j = i + 1; j < boxes.Length; j++)
					if (boxes[i].Overlaps(boxes[j]))
					{
						now.Add((boxes[i], boxes[j]));
						(touching.Contains((boxes[i], boxes[j])) ? stayed : entered).Add((boxes[i], boxes[j]));
					}
			// A pair that stops overlapping is simply left out of the new set, so no
			// OnTriggerExit2D is ever sent, unlike Unity, which sends it when a trigger contact
			// ends.
			touching = now;
			foreach (var (a, b) in entered)
			{
				Trigger(a.gameObject, b, "OnTriggerEnter2D");
				Trigger(b.gameObject, a, "OnTriggerEnter2D");
			}
			foreach (var (a, b) in stayed)
			{
				Trigger(a.gameObject, b, "OnTriggerStay2D");
				Trigger(b.gameObject, a, "OnTriggerStay2D");
			}
		}

		static void Trigger(GameObject g, Collider2D other, string message)
		{
			foreach (var b in g.components.OfType<MonoBehaviour>().ToArray())
				if (b.running && !g.destroyed)
					Call(b, message, other);
		}

		// Objects destroyed during a fixed step are gone before the next one, so a frame of several
		// steps does not run their FixedUpdate again.
		static void DestroyDue()
		{
			for (var due = Due(); due.Length > 0; due = Due())
				foreach (var (obj, _) in due)
				{
					destroyQueue.RemoveAll(d => d.obj == (object)obj);
					Kill(obj);
				}
		}

		static void EndOfFrame()
		{
			DestroyDue();
			// Every root object is destroyed on a scene change here, while Unity keeps objects
			// marked with DontDestroyOnLoad.
			if (SceneManager.pending != null)
			{
				string scene = SceneManager.pending;
				SceneManager.pending = null;
				foreach (var g in live.Where(g => g.transform.parent == null).ToArray())
					Kill(g);
				destroyQueue.Clear();
				coroutines.Clear();
				touching.Clear();
				loading = true;
				try { SceneManager.builders[scene](); }
				finally { loading = false; }
				foreach (var g in live.ToArray())
					Refresh(g);
			}
		}

		static (Object obj, double at)[] Due() => destroyQueue.Where(d => d.at <= Time.timeAsDouble + 1e-7).ToArray();

		static void Kill(Object obj)
		{
			if (obj.destroyed)
				return;
			if (obj is Component c)
			{
				KillComponent(c);
				c.gameObject.components.Remove(c);
				return;
			}
			var root = (GameObject)obj;
			var all = Hierarchy(root).ToArray();
			root.transform.parent?.children.Remove(root.transform);
			foreach (var g in all)
			{
				foreach (var comp in g.components.ToArray())
					KillComponent(comp);
				g.destroyed = true;
				live.Remove(g);
			}
		}

		static void KillComponent(Component c)
		{
			if (c is Behaviour b)
			{
				Stop(x => x.owner == b);
				if (b.running)
				{
					b.running = false;
					Call(b, "OnDisable");
				}
				if (b.awoken)
					Call(b, "OnDestroy");
			}
			c.destroyed = true;
		}
	}
}
