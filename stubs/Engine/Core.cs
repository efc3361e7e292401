// Stands in for the Unity engine: Object, GameObject, Component, Transform, Behaviour, MonoBehaviour.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{

	public class Object
	{
		internal bool dead;
		string objName = "";
		static int nextId;
		readonly int id = ++nextId;
		public virtual string name { get => objName; set => objName = value; }
		internal static bool IsNull(Object o) => ReferenceEquals(o, null) || o.dead;
		public static bool operator ==(Object a, Object b) { bool an = IsNull(a), bn = IsNull(b); return an || bn ? an && bn : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object u ? this == u : o == null && dead;
		public override int GetHashCode() => id;
		public override string ToString() => name + " (" + GetType().FullName + ")";

		public static void Destroy(Object o) => Destroy(o, 0f);
		public static void Destroy(Object o, float t) { if (!IsNull(o)) EngineHost.QueueDestroy(o, t); }
		public static void DestroyImmediate(Object o) { if (!IsNull(o)) World.DestroyNow(o); }
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type t) { foreach (var c in World.Active(t)) return c; return null; }
		public static T Instantiate<T>(T original) where T : Object => (T)Cloner.Clone(original, null);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Cloner.Clone(original, parent);
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal Transform tr;
		internal bool active = true, wasActive;
		internal long stamp;
		public string tag = "Untagged";
		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			SetTransform(Array.IndexOf(components, typeof(RectTransform)) >= 0 ? new RectTransform() : new Transform());
			World.Register(this);
			foreach (var t in components) if (!typeof(Transform).IsAssignableFrom(t)) AddComponent(t);
		}
		internal GameObject(string name, Transform t, bool active) { this.name = name; this.active = active; SetTransform(t); }
		internal void SetTransform(Transform t)
		{
			t.go = this;
			if (tr == null) comps.Insert(0, t);
			else {
				comps[comps.IndexOf(tr)] = t;
				t.CopyPose(tr);
				t.par = tr.par;
				if (t.par != null) t.par.kids[t.par.kids.IndexOf(tr)] = t;
				t.kids.AddRange(tr.kids);
				foreach (var k in t.kids) k.par = t;
				tr.dead = true;
			}
			tr = t;
		}
		public Transform transform => tr;
		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (tr.par == null || tr.par.go.activeInHierarchy);
		public void SetActive(bool value)
		{
			if (dead || active == value) return;
			active = value;
			World.Refresh(this);
		}
		public static GameObject Find(string name)
		{
			GameObject best = null;
			foreach (var g in World.all)
				if (!g.dead && g.activeInHierarchy && Match(g, name)) { best = g; break; }
			return best;
		}
		static bool Match(GameObject g, string path)
		{
			if (path.StartsWith("/")) return g.tr.par == null && g.name == path.Substring(1);
			int i = path.LastIndexOf('/');
			if (i < 0) return g.name == path;
			return g.name == path.Substring(i + 1) && g.tr.par != null && Match(g.tr.par.go, path.Substring(0, i));
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type t)
		{
			foreach (RequireComponent r in t.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (var need in new[] { r.m_Type0, r.m_Type1 })
					if (need != null && GetComponent(need) == null) AddComponent(need);
			if (typeof(Transform).IsAssignableFrom(t)) {
				if (t == typeof(RectTransform) && !(tr is RectTransform)) SetTransform(new RectTransform());
				return tr;
			}
			var c = (Component)Activator.CreateInstance(t, true);
			c.go = this;
			comps.Add(c);
			if (c is MonoBehaviour b) World.RefreshBehaviour(b);
			return c;
		}
		public T GetComponent<T>() { foreach (var c in comps) if (!c.dead && c is T t) return t; return default; }
		public Component GetComponent(Type type) { foreach (var c in comps) if (!c.dead && type.IsInstanceOfType(c)) return c; return null; }
		public T[] GetComponents<T>() { var l = new List<T>(); foreach (var c in comps) if (!c.dead && c is T t) l.Add(t); return l.ToArray(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { var a = GetComponentsInChildren<T>(includeInactive); return a.Length > 0 ? a[0] : default; }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { var l = new List<T>(); Collect(this, includeInactive, l); return l.ToArray(); }
		static void Collect<T>(GameObject g, bool all, List<T> l)
		{
			if (!all && !g.active) return;
			foreach (var c in g.comps) if (!c.dead && c is T t) l.Add(t);
			foreach (var k in g.tr.kids) Collect(k.go, all, l);
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.tr;
		public override string name { get => go != null ? go.name : base.name; set { if (go != null) go.name = value; else base.name = value; } }
		public string tag { get => go.tag; set => go.tag = value; }
		public T GetComponent<T>() => go.GetComponent<T>();
		public Component GetComponent(Type type) => go.GetComponent(type);
		public T[] GetComponents<T>() => go.GetComponents<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => go.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
	}

	public class Transform : Component, IEnumerable
	{
		internal Transform par;
		internal readonly List<Transform> kids = new List<Transform>();
		Vector3 lp, ls = Vector3.one;
		Quaternion lr = Quaternion.identity;
		internal virtual void CopyPose(Transform o) { lp = o.lp; lr = o.lr; ls = o.ls; }
		internal void SetParentRaw(Transform p) { par?.kids.Remove(this); par = p; p?.kids.Add(this); }
		public Vector3 localPosition { get => lp; set => lp = value; }
		public Quaternion localRotation { get => lr; set => lr = value; }
		public Vector3 localScale { get => ls; set => ls = value; }
		public Vector3 localEulerAngles { get => lr.eulerAngles; set => lr = Quaternion.Euler(value); }
		public Vector3 position { get => par != null ? par.TransformPoint(lp) : lp; set => lp = par != null ? par.InverseTransformPoint(value) : value; }
		public Quaternion rotation { get => par != null ? par.rotation * lr : lr; set => lr = par != null ? Quaternion.Inverse(par.rotation) * value : value; }
		public Vector3 eulerAngles { get => rotation.eulerAngles; set => rotation = Quaternion.Euler(value); }
		public Vector3 lossyScale => par != null ? Vector3.Scale(par.lossyScale, ls) : ls;
		static Vector3 Div(Vector3 a, Vector3 b) => new Vector3(b.x != 0 ? a.x / b.x : 0, b.y != 0 ? a.y / b.y : 0, b.z != 0 ? a.z / b.z : 0);
		public Vector3 TransformPoint(Vector3 p) { var v = lp + lr * Vector3.Scale(ls, p); return par != null ? par.TransformPoint(v) : v; }
		public Vector3 InverseTransformPoint(Vector3 w) { var v = par != null ? par.InverseTransformPoint(w) : w; return Div(Quaternion.Inverse(lr) * (v - lp), ls); }
		public void Rotate(float x, float y, float z) => Rotate(new Vector3(x, y, z));
		public void Rotate(Vector3 euler) => lr = (lr * Quaternion.Euler(euler)).normalized;
		public Transform parent { get => par; set => SetParent(value, true); }
		public void SetParent(Transform p) => SetParent(p, true);
		public void SetParent(Transform p, bool worldPositionStays)
		{
			if (IsNull(p)) p = null;
			if (p == par) return;
			for (var a = p; a != null; a = a.par) if (a == this) { Debug.LogError("Cannot parent a transform under itself"); return; }
			Vector3 wp = position, ws = lossyScale; Quaternion wr = rotation;
			par?.kids.Remove(this);
			par = p;
			p?.kids.Add(this);
			if (worldPositionStays) { position = wp; rotation = wr; ls = p != null ? Div(ws, p.lossyScale) : ws; }
			World.Refresh(go);
		}
		public int childCount => kids.Count;
		public Transform GetChild(int i) => kids[i];
		/// <summary>
		/// Iterates a copy of the child list, so reparenting children inside a foreach visits every
		/// child; Unity walks the live list by index, so there the same loop can skip children.
		/// </summary>
		public IEnumerator GetEnumerator() => kids.ToArray().GetEnumerator();
	}

	public sealed class RectTransform : Transform
	{
		public Vector2 sizeDelta = new Vector2(100, 100), pivot = new Vector2(0.5f, 0.5f);
		internal override void CopyPose(Transform o)
		{
			base.CopyPose(o);
			if (o is RectTransform r) { sizeDelta = r.sizeDelta; pivot = r.pivot; }
		}
		/// <summary>
		/// Built from sizeDelta and pivot only, since this stub has no anchors; in Unity the size
		/// also grows with the anchor spread times the parent's rect.
		/// </summary>
		public Rect rect => new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y);
		/// <summary>
		/// Equal to localPosition here; in Unity it is measured from the anchor reference point, so
		/// the two match only when anchors and pivots line up.
		/// </summary>
		public Vector3 anchoredPosition3D { get => localPosition; set => localPosition = value; }
	}

	public class Behaviour : Component
	{
		internal bool en = true;
		public bool enabled { get => en; set { if (en == value) return; en = value; if (this is MonoBehaviour b) World.RefreshBehaviour(b); } }
		public bool isActiveAndEnabled => en && go != null && !dead && go.activeInHierarchy;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started, on;
		public void Invoke(string methodName, float time) => EngineHost.AddInvoke(this, methodName, time);
		public void CancelInvoke() => EngineHost.invokes.RemoveAll(i => i.b == (object)this);
		public void CancelInvoke(string methodName) => EngineHost.invokes.RemoveAll(i => i.b == (object)this && i.m == methodName);
		public bool IsInvoking() => EngineHost.invokes.Exists(i => i.b == (object)this);
		public bool IsInvoking(string methodName) => EngineHost.invokes.Exists(i => i.b == (object)this && i.m == methodName);
		public Coroutine StartCoroutine(IEnumerator routine) => EngineHost.StartCo(this, routine, null);
		public Coroutine StartCoroutine(string methodName) => StartCoroutine(methodName, null);
		public Coroutine StartCoroutine(string methodName, object value)
		{
			var m = World.Method(GetType(), methodName);
			if (m == null || !typeof(IEnumerator).IsAssignableFrom(m.ReturnType)) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			var e = (IEnumerator)World.Call(this, m, value);
			return e == null ? null : EngineHost.StartCo(this, e, methodName);
		}
		public void StopCoroutine(string methodName) { foreach (var c in EngineHost.coroutines.ToArray()) if (c.owner == (object)this && c.method == methodName) EngineHost.EndCo(c); }
		public void StopCoroutine(IEnumerator routine) { foreach (var c in EngineHost.coroutines.ToArray()) if (c.owner == (object)this && c.root == routine) EngineHost.EndCo(c); }
		public void StopCoroutine(Coroutine routine) { if (routine != null && routine.owner == (object)this) EngineHost.EndCo(routine); }
		public void StopAllCoroutines() => EngineHost.StopAll(this);
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1;
		public RequireComponent(Type t) { m_Type0 = t; }
		public RequireComponent(Type t, Type t2) { m_Type0 = t; m_Type1 = t2; }
	}
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute { }
}
