// Stand-in for the Unity engine (not Unity): MonoBehaviour messages, coroutines, invokes,
// Instantiate/Destroy and the frame loop that the host drives with EngineLoop.RunFrame.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, live;

		public Coroutine StartCoroutine(IEnumerator routine) { return Begin(routine, null); }
		public Coroutine StartCoroutine(string methodName, object value = null)
		{
			MethodInfo m = EngineLoop.Method(GetType(), methodName, value != null ? -1 : 0);
			if (m == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return Begin(EngineLoop.Call(this, m, value) as IEnumerator, methodName);
		}
		Coroutine Begin(IEnumerator routine, string methodName)
		{
			if (routine == null) throw new NullReferenceException("routine is null");
			if (!go.activeInHierarchy)
			{
				Debug.LogError("Coroutine couldn't be started because the game object '" + name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine(this, routine, methodName);
			EngineLoop.cos.Add(c);
			c.Step();
			return c;
		}
		public void StopCoroutine(Coroutine routine) { Stop(c => c == routine); }
		public void StopCoroutine(IEnumerator routine) { Stop(c => c.root == routine); }
		/// <summary>As Unity: stops only coroutines started by name.</summary>
		public void StopCoroutine(string methodName) { Stop(c => c.method == methodName); }
		public void StopAllCoroutines() { Stop(c => true); }
		internal void Stop(Func<Coroutine, bool> match)
		{
			foreach (Coroutine c in EngineLoop.cos) if (c.owner == this && match(c)) c.done = true;
		}

		/// <summary>Calls the named method (private too) after time seconds, even while inactive.</summary>
		public void Invoke(string methodName, float time) { InvokeRepeating(methodName, time, -1f); }
		public void InvokeRepeating(string methodName, float time, float repeatRate)
		{
			EngineLoop.invokes.Add(new EngineLoop.Inv { b = this, m = methodName, due = Time.t + time, rate = repeatRate });
		}
		public void CancelInvoke() { EngineLoop.invokes.RemoveAll(i => i.b == this); }
		public void CancelInvoke(string methodName) { EngineLoop.invokes.RemoveAll(i => i.b == this && i.m == methodName); }
	}

	public class YieldInstruction { }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float s;
		public WaitForSeconds(float seconds) { s = seconds; }
	}
	/// <summary>Run as a nested enumerator: checked once per frame until keepWaiting is false.</summary>
	public abstract class CustomYieldInstruction : IEnumerator
	{
		public abstract bool keepWaiting { get; }
		public object Current { get { return null; } }
		public bool MoveNext() { return keepWaiting; }
		public void Reset() { }
	}
	public sealed class WaitUntil : CustomYieldInstruction
	{
		Func<bool> p;
		public WaitUntil(Func<bool> predicate) { p = predicate; }
		public override bool keepWaiting { get { return !p(); } }
	}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal IEnumerator root;
		internal string method;
		internal bool done;
		Stack<IEnumerator> stack = new Stack<IEnumerator>();
		object wait;
		double until;
		int frame;

		internal Coroutine(MonoBehaviour o, IEnumerator r, string m) { owner = o; root = r; method = m; stack.Push(r); }

		internal bool Ready(bool endOfFrame)
		{
			if (done) return false;
			if (wait is WaitForEndOfFrame) return endOfFrame;
			if (endOfFrame) return false;
			if (wait is Coroutine) return ((Coroutine)wait).done;
			return frame < Time.frameCount && Time.t >= until;
		}

		/// <summary>Runs the body up to its next yield; a yielded enumerator runs nested.</summary>
		internal void Step()
		{
			while (!done)
			{
				IEnumerator top = stack.Peek();
				bool more;
				try { more = top.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); done = true; return; }
				if (done) return;
				if (!more)
				{
					stack.Pop();
					if (stack.Count > 0) continue;
					done = true;
					foreach (Coroutine c in EngineLoop.cos.ToArray()) if (c.wait == this && !c.done) c.Step();
					return;
				}
				object y = top.Current;
				if (y is IEnumerator) { stack.Push((IEnumerator)y); continue; }
				wait = y;
				frame = Time.frameCount;
				until = y is WaitForSeconds ? Time.t + ((WaitForSeconds)y).s : 0;
				return;
			}
		}
	}

	/// <summary>The frame loop (not Unity's own API): the host calls RunFrame once per frame.</summary>
	public static class EngineLoop
	{
		internal class Inv { public MonoBehaviour b; public string m; public double due; public float rate; }

		internal static List<GameObject> roots = new List<GameObject>();
		internal static List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
		internal static List<Coroutine> cos = new List<Coroutine>();
		internal static List<Inv> invokes = new List<Inv>();
		internal static List<KeyValuePair<Object, double>> destroyQueue = new List<KeyValuePair<Object, double>>();
		internal static bool building;
		internal static string pendingScene;

		/// <summary>Root objects of the scene and the kept ones, in creation order.</summary>
		public static IReadOnlyList<GameObject> Roots { get { return roots.ToArray(); } }

		public static void RunFrame(float deltaTime)
		{
			Time.Advance(deltaTime);
			Input.NextFrame();
			if (pendingScene != null)
			{
				string s = pendingScene;
				pendingScene = null;
				SceneManager.Load(s);
			}
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && !b.started) { b.started = true; Start(b); }
			// Only Update is sent to behaviours each frame. Unity also sends FixedUpdate and
			// LateUpdate, which this loop never calls.
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live && b.started) Send(b, "Update", 0, null);
			Resume(false);
			FireInvokes();
			Animator.FireDue();
			Resume(true);
			List<KeyValuePair<Object, double>> due = destroyQueue.FindAll(e => e.Value <= Time.t);
			destroyQueue.RemoveAll(e => e.Value <= Time.t);
			foreach (KeyValuePair<Object, double> e in due) DestroyNow(e.Key);
			behaviours.RemoveAll(b => b.destroyed);
		}

		/// <summary>Destroys every object (kept ones too) and clears pending work and time.</summary>
		public static void Reset()
		{
			pendingScene = null;
			building = false;
			foreach (GameObject g in roots.ToArray()) DestroyNow(g);
			roots.Clear();
			behaviours.Clear();
			cos.Clear();
			invokes.Clear();
			destroyQueue.Clear();
			Animator.pending.Clear();
			Time.Advance(0f, true);
			Input.Clear();
			SceneManager.active = "";
			TouchScreenKeyboard.last = null;
		}

		/// <summary>Sends OnApplicationPause(paused) to every active, enabled behaviour.</summary>
		public static void SendApplicationPause(bool paused)
		{
			foreach (MonoBehaviour b in behaviours.ToArray())
				if (b.live) Send(b, "OnApplicationPause", -1, paused);
		}

		static void Start(MonoBehaviour b)
		{
			IEnumerator e = Send(b, "Start", 0, null) as IEnumerator;
			if (e != null) b.StartCoroutine(e);
		}

		static void Resume(bool endOfFrame)
		{
			foreach (Coroutine c in cos.ToArray())
			{
				if (c.owner.destroyed) c.done = true;
				if (c.Ready(endOfFrame)) c.Step();
			}
			cos.RemoveAll(c => c.done);
		}

		static void FireInvokes()
		{
			foreach (Inv i in invokes.Where(x => x.due <= Time.t).OrderBy(x => x.due).ToList())
			{
				if (!invokes.Contains(i)) continue;
				if (i.rate > 0 && !i.b.destroyed) i.due += i.rate;
				else invokes.Remove(i);
				if (i.b.destroyed) continue;
				MethodInfo m = Method(i.b.GetType(), i.m, 0);
				if (m == null) Debug.LogError("Trying to Invoke method: " + i.b.GetType().Name + "." + i.m + " couldn't be called.");
				else Call(i.b, m, null);
			}
		}

		/// <summary>Awake (once, when first active), then OnEnable/OnDisable as the state changes.</summary>
		internal static void Wake(MonoBehaviour b)
		{
			if (building || b.destroyed) return;
			bool act = b.go.activeInHierarchy;
			if (act && !b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake", 0, null);
				act = b.go.activeInHierarchy;
			}
			if (!act) b.Stop(c => true);
			bool on = act && b.en && !b.destroyed;
			if (on == b.live) return;
			b.live = on;
			Send(b, on ? "OnEnable" : "OnDisable", 0, null);
		}

		internal static void Refresh(GameObject g)
		{
			if (building) return;
			foreach (Component c in g.comps.ToArray()) if (c is MonoBehaviour) Wake((MonoBehaviour)c);
			foreach (Transform t in g.transform.kids.ToArray()) Refresh(t.go);
		}

		/// <summary>Unloads the scene (all but kept objects), runs its builder, then wakes the new objects.</summary>
		internal static void LoadScene(Action build)
		{
			foreach (GameObject g in roots.ToArray()) if (!g.kept) DestroyNow(g);
			building = true;
			try { build(); }
			catch (Exception e) { Debug.LogException(e); }
			finally { building = false; }
			foreach (MonoBehaviour b in behaviours.ToArray()) Wake(b);
		}

		internal static void DestroyNow(Object o)
		{
			// A Transform is silently skipped here, whereas Unity logs an error when asked to
			// destroy a Transform component.
			if (o.destroyed || o is Transform) return;
			GameObject g = o as GameObject;
			Component comp = o as Component;
			if (g == null && comp == null) { o.destroyed = true; return; }
			Component[] list = g != null ? g.GetComponentsInChildren<Component>(true) : new[] { comp };
			foreach (Component c in list)
			{
				MonoBehaviour b = c as MonoBehaviour;
				if (b != null && b.live) { b.live = false; Send(b, "OnDisable", 0, null); }
			}
			foreach (Component c in list)
				if (c is MonoBehaviour && ((MonoBehaviour)c).awoken) Send((MonoBehaviour)c, "OnDestroy", 0, null);
			if (g == null) comp.go.comps.Remove(comp);
			else
			{
				Transform t = g.transform;
				if (t.par != null) t.par.kids.Remove(t);
				else if (g.scene) { roots.Remove(g); g.scene = false; }
			}
			foreach (Component c in list) { c.destroyed = true; if (c is Transform) c.go.destroyed = true; }
		}

		internal static IEnumerable<GameObject> All(bool activeOnly)
		{
			List<GameObject> list = new List<GameObject>();
			foreach (GameObject r in roots.ToArray()) Walk(r, activeOnly, list);
			return list;
		}
		static void Walk(GameObject g, bool activeOnly, List<GameObject> list)
		{
			if (activeOnly && !g.activeInHierarchy) return;
			list.Add(g);
			foreach (Transform t in g.transform.kids) Walk(t.go, activeOnly, list);
		}

		static Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		/// <summary>Finds an instance method by name (private and inherited too). args: 0 or 1 exact, -1 one if any else none.</summary>
		internal static MethodInfo Method(Type type, string name, int args)
		{
			var key = (type, name, args);
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			MethodInfo none = null, one = null;
			for (Type t = type; t != null; t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (m.Name != name || m.IsGenericMethodDefinition) continue;
					int n = m.GetParameters().Length;
					if (n == 0 && none == null) none = m;
					if (n == 1 && one == null) one = m;
				}
			return methods[key] = args == 0 ? none : args == 1 ? one : one ?? none;
		}

		/// <summary>Calls m, passing arg when it takes one parameter; exceptions are logged.</summary>
		internal static object Call(object target, MethodInfo m, object arg)
		{
			try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null); }
			catch (Exception e) { Debug.LogException(e); return null; }
		}

		static object Send(MonoBehaviour b, string message, int args, object arg)
		{
			MethodInfo m = Method(b.GetType(), message, args);
			return m == null ? null : Call(b, m, arg);
		}

		internal static Object Clone(Object original, Transform parent)
		{
			if ((object)original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject src = original as GameObject ?? (original as Component)?.go;
			if (src == null)
			{
				// An object that is neither a GameObject nor a Component is copied with
				// MemberwiseClone, so its arrays, lists and other reference fields stay shared
				// with the original. Unity's Instantiate gives the clone its own copy of the
				// serialized data.
				Object o = original.Copy();
				o.m_name = original.m_name + "(Clone)";
				return o;
			}
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject copy = CopyTree(src, null, map);
			foreach (KeyValuePair<Object, Object> kv in map)
				if (kv.Key is Component && !(kv.Key is Transform))
					foreach (FieldInfo f in Fields(kv.Key.GetType()))
						f.SetValue(kv.Value, Remap(f.GetValue(kv.Key), map));
			copy.m_name = src.m_name + "(Clone)";
			copy.transform.Link(parent);
			Refresh(copy);
			return original is GameObject ? copy : map[original];
		}

		static GameObject CopyTree(GameObject s, Transform p, Dictionary<Object, Object> map)
		{
			GameObject g = new GameObject(s.m_name, false) { self = s.self };
			RectTransform st = (RectTransform)s.transform, gt = (RectTransform)g.transform;
			gt.localPosition = st.localPosition;
			gt.localRotation = st.localRotation;
			gt.localScale = st.localScale;
			gt.sizeDelta = st.sizeDelta;
			if (p != null) { gt.par = p; p.kids.Add(gt); }
			map[s] = g;
			map[st] = gt;
			foreach (Component c in s.comps)
			{
				if (c is Transform) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g;
				g.comps.Add(n);
				map[c] = n;
				if (n is MonoBehaviour) behaviours.Add((MonoBehaviour)n);
			}
			foreach (Transform k in st.kids) CopyTree(k.go, gt, map);
			return g;
		}

		static Dictionary<Type, List<FieldInfo>> fields = new Dictionary<Type, List<FieldInfo>>();

		/// <summary>The fields Unity would serialize: public or [SerializeField] ones (all of the engine's own).</summary>
		static List<FieldInfo> Fields(Type type)
		{
			List<FieldInfo> list;
			if (fields.TryGetValue(type, out list)) return list;
			list = new List<FieldInfo>();
			// The walk stops at Behaviour, so the enabled flag is never copied and the clone of a
			// disabled component starts enabled, while Unity's clone keeps the original's enabled
			// state.
			for (Type t = type; t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component); t = t.BaseType)
			{
				bool engine = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && !typeof(Delegate).IsAssignableFrom(f.FieldType)
						&& (engine || f.IsPublic || f.IsDefined(typeof(SerializeField), false)))
						list.Add(f);
			}
			return fields[type] = list;
		}

		/// <summary>Points references into the copied tree at the copies (also inside arrays, lists and events).</summary>
		static object Remap(object v, Dictionary<Object, Object> map)
		{
			Object o = v as Object;
			if ((object)o != null) { Object n; return map.TryGetValue(o, out n) ? n : o; }
			UnityEventBase e = v as UnityEventBase;
			if (e != null) return e.Copy(x => Remap(x, map));
			Array a = v as Array;
			if (a != null && a.Rank == 1)
			{
				Array n = (Array)a.Clone();
				for (int i = 0; i < n.Length; i++) n.SetValue(Remap(a.GetValue(i), map), i);
				return n;
			}
			if (v != null && v.GetType().IsGenericType && v.GetType().GetGenericTypeDefinition() == typeof(List<>))
			{
				IList n = (IList)Activator.CreateInstance(v.GetType());
				foreach (object x in (IList)v) n.Add(Remap(x, map));
				return n;
			}
			// Any other reference value, such as an instance of a plain serializable class, is
			// returned as the same object, so the clone and the original share it and references
			// inside it are not remapped. Unity copies such values into the clone.
			return v;
		}
	}
}
