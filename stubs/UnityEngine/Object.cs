// Stand-in for the Unity engine (not Unity): objects, game objects, components and transforms.
// Only what the game uses. World position = parent world position + local position (no scale).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal string m_name = "";
		internal bool destroyed;

		public string name
		{
			get { Component c = this as Component; return c != null && c.go != null ? c.go.m_name : m_name; }
			set { Component c = this as Component; if (c != null && c.go != null) c.go.m_name = value; else m_name = value; }
		}

		public static bool operator ==(Object a, Object b)
		{
			bool an = (object)a == null || a.destroyed, bn = (object)b == null || b.destroyed;
			return an || bn ? an && bn : ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return (object)o != null && !o.destroyed; }
		public override bool Equals(object o) { return o is Object ? this == (Object)o : o == null && destroyed; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }
		internal Object Copy() { return (Object)MemberwiseClone(); }

		public static T Instantiate<T>(T original) where T : Object { return (T)EngineLoop.Clone(original, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)EngineLoop.Clone(original, parent); }
		public static Object Instantiate(Object original) { return EngineLoop.Clone(original, null); }
		public static Object Instantiate(Object original, Transform parent) { return EngineLoop.Clone(original, parent); }

		/// <summary>Takes effect at the end of the frame (after t seconds when given).</summary>
		public static void Destroy(Object obj, float t = 0f)
		{
			if ((object)obj != null) EngineLoop.destroyQueue.Add(new KeyValuePair<Object, double>(obj, Time.t + t));
		}

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject g = target as GameObject ?? (target as Component)?.go;
			// The mark goes on the root of the hierarchy, so a child object keeps its whole tree
			// across loads. Unity instead only warns for a non-root object and leaves it to be
			// unloaded.
			if (g != null) g.transform.root.go.kept = true;
		}

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject g in EngineLoop.All(true))
				foreach (Component c in g.comps)
					if (c is T) return (T)(object)c;
			return null;
		}
	}

	public sealed class GameObject : Object
	{
		internal List<Component> comps = new List<Component>();
		internal bool self = true, kept, scene;

		public GameObject(string name) : this(name, true) { }
		internal GameObject(string name, bool root)
		{
			m_name = name;
			// Every object gets a RectTransform here, while a GameObject made with new in Unity
			// gets a plain Transform.
			Add(new RectTransform());
			if (root) { EngineLoop.roots.Add(this); scene = true; }
		}

		void Add(Component c) { c.go = this; comps.Add(c); }

		public Transform transform { get { return (Transform)comps[0]; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return self; } }
		public bool activeInHierarchy
		{
			get
			{
				if (!self || destroyed) return false;
				Transform p = transform.par;
				return p == null ? scene : p.go.activeInHierarchy;
			}
		}

		public void SetActive(bool value)
		{
			if (self == value) return;
			self = value;
			EngineLoop.Refresh(this);
		}

		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type)) return transform;
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (r.m_Type0 != null && GetComponent(r.m_Type0) == null) AddComponent(r.m_Type0);
			Component c = (Component)Activator.CreateInstance(type, true);
			Add(c);
			MonoBehaviour b = c as MonoBehaviour;
			if (b != null) { EngineLoop.behaviours.Add(b); EngineLoop.Wake(b); }
			return c;
		}

		public T GetComponent<T>()
		{
			foreach (Component c in comps) if (c is T) return (T)(object)c;
			return default(T);
		}
		public Component GetComponent(Type type)
		{
			foreach (Component c in comps) if (type.IsInstanceOfType(c)) return c;
			return null;
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			List<T> list = new List<T>();
			Collect(this, includeInactive, list);
			return list.ToArray();
		}
		static void Collect<T>(GameObject g, bool inactive, List<T> list)
		{
			if (!inactive && !g.activeInHierarchy) return;
			foreach (Component c in g.comps) if (c is T) list.Add((T)(object)c);
			foreach (Transform t in g.transform.kids) Collect(t.go, inactive, list);
		}

		/// <summary>Calls the named method (private too) on every MonoBehaviour of this active object.</summary>
		public void SendMessage(string methodName, object value = null)
		{
			if (!activeInHierarchy) return;
			bool found = false;
			foreach (Component c in comps.ToArray())
			{
				MethodInfo m = c is MonoBehaviour ? EngineLoop.Method(c.GetType(), methodName, value != null ? -1 : 0) : null;
				if (m == null) continue;
				found = true;
				EngineLoop.Call(c, m, value);
			}
			if (!found) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>Finds an active object by name, or by a path "a/b/c" (a leading '/' means from a root).</summary>
		public static GameObject Find(string name)
		{
			bool rootOnly = name.StartsWith("/");
			string[] parts = name.TrimStart('/').Split('/');
			foreach (GameObject g in EngineLoop.All(true))
			{
				Transform t = g.transform;
				int i = parts.Length - 1;
				while (i >= 0 && t != null && t.go.m_name == parts[i]) { t = t.par; i--; }
				if (i < 0 && (!rootOnly || t == null)) return g;
			}
			return null;
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public T GetComponent<T>() { return go.GetComponent<T>(); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return go.GetComponentsInChildren<T>(includeInactive); }
		public void SendMessage(string methodName, object value = null) { go.SendMessage(methodName, value); }
	}

	public class Behaviour : Component
	{
		internal bool en = true;
		public bool enabled
		{
			get { return en; }
			set
			{
				if (en == value) return;
				en = value;
				MonoBehaviour b = this as MonoBehaviour;
				if (b != null) EngineLoop.Wake(b);
			}
		}
		public bool isActiveAndEnabled { get { return en && go.activeInHierarchy; } }
	}

	public class Transform : Component
	{
		internal Transform par;
		internal List<Transform> kids = new List<Transform>();

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		public Transform parent { get { return par; } set { SetParent(value); } }
		public Transform root { get { Transform t = this; while (t.par != null) t = t.par; return t; } }
		public int childCount { get { return kids.Count; } }
		public Transform GetChild(int index) { return kids[index]; }

		public void SetParent(Transform p) { SetParent(p, true); }
		public void SetParent(Transform p, bool worldPositionStays)
		{
			Vector3 pos = position;
			Quaternion rot = rotation;
			Link(p);
			if (worldPositionStays) { position = pos; rotation = rot; }
			EngineLoop.Refresh(go);
		}

		/// <summary>Moves this transform under p (or to the scene's roots) without any message.</summary>
		internal void Link(Transform p)
		{
			if (p == par && (p != null || go.scene)) return;
			if (par != null) par.kids.Remove(this);
			else if (go.scene) { EngineLoop.roots.Remove(go); go.scene = false; }
			par = p;
			if (p != null) p.kids.Add(this);
			else { EngineLoop.roots.Add(go); go.scene = true; }
		}

		IList Siblings() { return par != null ? (IList)par.kids : go.scene ? EngineLoop.roots : null; }
		object Me() { return par != null || !go.scene ? (object)this : go; }
		public void SetSiblingIndex(int index)
		{
			IList s = Siblings();
			if (s == null) return;
			s.Remove(Me());
			s.Insert(Math.Max(0, Math.Min(index, s.Count)), Me());
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		/// <summary>Finds a child by name or by a path of child names "a/b", inactive ones too.</summary>
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				Transform next = null;
				foreach (Transform k in t.kids) if (k.go.m_name == part) { next = k; break; }
				if (next == null) return null;
				t = next;
			}
			return t;
		}
		public Transform FindChild(string n) { return Find(n); }

		public Vector3 position
		{
			// Parent rotation is ignored as well as scale. Unity rotates and scales localPosition
			// by the parent before adding the parent's position, so the results only agree under
			// unrotated, unscaled parents.
			get { return par == null ? localPosition : par.position + localPosition; }
			set { localPosition = par == null ? value : value - par.position; }
		}
		public Quaternion rotation
		{
			get { return par == null ? localRotation : par.rotation * localRotation; }
			set { localRotation = par == null ? value : Quaternion.Inverse(par.rotation) * value; }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		public Vector3 localEulerAngles { get { return localRotation.eulerAngles; } set { localRotation = Quaternion.Euler(value); } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public void Translate(Vector3 v) { position += rotation * v; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
	}

	/// <summary>Every GameObject's transform is one. anchoredPosition is localPosition's x and y.</summary>
	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		public Vector2 anchoredPosition
		{
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		/// <summary>
		/// The rect is centred on the origin, as Unity's is only with a pivot of (0.5, 0.5). This
		/// stub has no pivot or anchors, and Unity derives the rect from both.
		/// </summary>
		public Rect rect { get { Vector2 s = sizeDelta; return new Rect(-s.x / 2, -s.y / 2, s.x, s.y); } }
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		/// <summary>
		/// Only one required type is held, whereas Unity's RequireComponent also takes a second and
		/// third type.
		/// </summary>
		public Type m_Type0;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
	}
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Field)]
	public sealed class TooltipAttribute : Attribute
	{
		public readonly string tooltip;
		public TooltipAttribute(string tooltip) { this.tooltip = tooltip; }
	}
	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public sealed class HeaderAttribute : Attribute
	{
		public readonly string header;
		public HeaderAttribute(string header) { this.header = header; }
	}
}
