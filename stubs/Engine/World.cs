// Stands in for the Unity engine: the scene's object list, script messages by name, destruction and Instantiate.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	internal static class World
	{
		internal static readonly List<GameObject> all = new List<GameObject>();
		static long stamps;
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static void Register(GameObject g)
		{
			all.Add(g);
			g.wasActive = g.activeInHierarchy;
			if (g.wasActive) g.stamp = ++stamps;
		}

		internal static IEnumerable<Component> Active(Type t)
		{
			for (int i = 0; i < all.Count; i++) {
				var g = all[i];
				if (g.dead || !g.activeInHierarchy) continue;
				foreach (var c in g.comps) if (!c.dead && t.IsInstanceOfType(c)) yield return c;
			}
		}

		// Brings every behaviour under g in line with its object's activity: Awake once when first
		// active, OnEnable/OnDisable on change; coroutines end when the object goes inactive.
		internal static void Refresh(GameObject g)
		{
			if (g.dead) return;
			bool act = g.activeInHierarchy;
			if (act && !g.wasActive) g.stamp = ++stamps;
			g.wasActive = act;
			foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b) RefreshBehaviour(b);
			if (!g.activeInHierarchy) foreach (var c in g.comps) if (c is MonoBehaviour b) EngineHost.StopAll(b);
			foreach (var k in g.tr.kids.ToArray()) if (k.par == g.tr) Refresh(k.go);
		}

		internal static void RefreshBehaviour(MonoBehaviour b)
		{
			if (b.dead || b.go == null) return;
			if (!b.awoken && b.go.activeInHierarchy) { b.awoken = true; Send(b, "Awake"); }
			bool on = !b.dead && b.enabled && b.go.activeInHierarchy;
			if (on && !b.on) { b.on = true; Send(b, "OnEnable"); }
			else if (!on && b.on) { b.on = false; Send(b, "OnDisable"); }
		}

		internal static MethodInfo Method(Type t, string name)
		{
			if (methods.TryGetValue((t, name), out var m)) return m;
			for (var k = t; m == null && k != null && k != typeof(MonoBehaviour); k = k.BaseType)
				foreach (var mi in k.GetMethods(Any))
					if (mi.Name == name && mi.GetParameters().Length <= 1 && (m == null || mi.GetParameters().Length == 0)) m = mi;
			return methods[(t, name)] = m;
		}

		internal static object Call(MonoBehaviour b, MethodInfo m, object arg)
		{
			var ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1) {
				Type pt = ps[0].ParameterType;
				if (arg == null) arg = ps[0].HasDefaultValue ? ps[0].DefaultValue : pt.IsValueType ? Activator.CreateInstance(pt) : null;
				else if (!pt.IsInstanceOfType(arg) && arg is IConvertible) arg = Convert.ChangeType(arg, pt);
				args = new[] { arg };
			}
			try { return m.Invoke(b, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (Exception e) { Debug.LogException(e); }
			return null;
		}

		internal static bool Send(MonoBehaviour b, string name, object arg = null)
		{
			var m = Method(b.GetType(), name);
			if (m == null) return false;
			Call(b, m, arg);
			return true;
		}

		internal static void DestroyNow(Object o)
		{
			if (o.dead) return;
			if (o is GameObject g) {
				Teardown(g, true);
				Teardown(g, false);
				g.tr.par?.kids.Remove(g.tr);
			} else if (o is Transform) {
				Debug.LogError("Destroying the transform component is not allowed.");
			} else if (o is Component c) {
				if (c is MonoBehaviour b) { Off(b); Gone(b); }
				c.dead = true;
				c.go?.comps.Remove(c);
			} else o.dead = true;
		}

		static void Off(MonoBehaviour b) { if (b.on) { b.on = false; Send(b, "OnDisable"); } }
		static void Gone(MonoBehaviour b)
		{
			EngineHost.StopAll(b);
			EngineHost.invokes.RemoveAll(i => i.b == (object)b);
			if (b.awoken && !b.dead) { b.awoken = false; Send(b, "OnDestroy"); }
			b.dead = true;
		}

		static void Teardown(GameObject g, bool disable)
		{
			foreach (var c in g.comps.ToArray()) if (c is MonoBehaviour b) { if (disable) Off(b); else Gone(b); }
			foreach (var k in g.tr.kids.ToArray()) Teardown(k.go, disable);
			if (!disable) {
				foreach (var c in g.comps) c.dead = true;
				g.dead = true;
				all.Remove(g);
			}
		}
	}

	// Instantiate: copies the tree, its components and their serialized fields; references into the
	// copied tree point to the copies.
	internal static class Cloner
	{
		const BindingFlags Any = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		internal static Object Clone(Object original, Transform parent)
		{
			if (Object.IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			if (Object.IsNull(parent)) parent = null;
			GameObject src = original is GameObject g ? g : (original as Component)?.go;
			if (src == null) { var o = (Object)MemberwiseCopy(original); o.name = original.name + "(Clone)"; return o; }
			var map = new Dictionary<Object, Object>();
			var copy = Build(src, map);
			copy.name = src.name + "(Clone)";
			foreach (var kv in map)
				if (kv.Key is Component c && !(c is Transform)) CopyFields(c, (Component)kv.Value, map);
			var t = copy.tr;
			t.SetParentRaw(parent);
			if (parent == null) { t.position = src.tr.position; t.rotation = src.tr.rotation; }
			Register(copy);
			World.Refresh(copy);
			return map[original];
		}

		static void Register(GameObject g) { World.Register(g); foreach (var k in g.tr.kids) Register(k.go); }

		static GameObject Build(GameObject src, Dictionary<Object, Object> map)
		{
			var t = src.tr is RectTransform ? new RectTransform() : new Transform();
			var g = new GameObject(src.name, t, src.active) { tag = src.tag };
			t.CopyPose(src.tr);
			map[src] = g; map[src.tr] = t;
			foreach (var c in src.comps) {
				if (c.dead || c is Transform) continue;
				var n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.go = g; g.comps.Add(n); map[c] = n;
				if (c is Behaviour b) ((Behaviour)n).en = b.en;
			}
			foreach (var k in src.tr.kids) Build(k.go, map).tr.SetParentRaw(t);
			return g;
		}

		static bool Engine(Type t) => t.Namespace != null && t.Namespace.StartsWith("UnityEngine") && t.Assembly == typeof(Object).Assembly;

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (var t = from.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool eng = Engine(t);
				foreach (var f in t.GetFields(Any)) {
					if (!eng && (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || !(f.IsPublic || f.IsDefined(typeof(SerializeField), false)))) continue;
					if (!eng && !Serializable(f.FieldType)) continue;
					f.SetValue(to, Value(f.GetValue(from), map, eng));
				}
			}
		}

		static bool Serializable(Type t)
		{
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			// Any value type counts as serializable here, so a custom struct field is copied into
			// the clone, unlike Unity, which copies such a field only when the struct is marked
			// [Serializable].
			return t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t) || t.IsValueType || (t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t)) || typeof(UnityEngine.Events.UnityEventBase).IsAssignableFrom(t);
		}

		static object Value(object v, Dictionary<Object, Object> map, bool eng)
		{
			switch (v) {
				case null: return null;
				case Object o: return map.TryGetValue(o, out var n) ? n : o;
				case string _: return v;
				case Array a: {
					var r = Array.CreateInstance(a.GetType().GetElementType(), a.Length);
					for (int i = 0; i < a.Length; i++) r.SetValue(Value(a.GetValue(i), map, eng), i);
					return r;
				}
				case IList l when v.GetType().IsGenericType: {
					var r = (IList)Activator.CreateInstance(v.GetType());
					foreach (var e in l) r.Add(Value(e, map, eng));
					return r;
				}
				case UnityEngine.Events.UnityEventBase _: return Activator.CreateInstance(v.GetType());
			}
			var t = v.GetType();
			if (t.IsPrimitive || t.IsEnum || (eng && !t.IsValueType)) return v;
			if (t.IsValueType && Engine(t)) return v;
			if (!t.IsDefined(typeof(SerializableAttribute), false) || typeof(Delegate).IsAssignableFrom(t)) return v;
			var copy = MemberwiseCopy(v);
			CopyFields(v, copy, map);
			return copy;
		}

		static readonly MethodInfo clone = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
		static object MemberwiseCopy(object o) => clone.Invoke(o, null);
	}
}
