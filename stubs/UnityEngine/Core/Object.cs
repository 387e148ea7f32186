// Stand-in for the Unity engine (core): UnityEngine.Object with Unity's destroyed-is-null semantics,
// Instantiate (hierarchy clone with references re-pointed into the copy), Destroy, DontDestroyOnLoad, Find.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public enum HideFlags { HideAndDontSave = 61 }

	public class Object
	{
		static int s_NextId;
		internal readonly int m_InstanceId = ++s_NextId;
		internal string m_Name = string.Empty;
		internal bool m_Destroyed;

		public string name
		{
			get { return this is Component c && c.m_GameObject != null ? c.m_GameObject.m_Name : m_Name; }
			set { if (this is Component c && c.m_GameObject != null) c.m_GameObject.m_Name = value; else m_Name = value; }
		}
		public HideFlags hideFlags { get; set; }
		public int GetInstanceID() { return m_InstanceId; }

		static bool IsNull(Object o) { return (object)o == null || o.m_Destroyed; }
		public static bool operator ==(Object x, Object y)
		{
			bool xn = IsNull(x), yn = IsNull(y);
			return xn || yn ? xn && yn : ReferenceEquals(x, y);
		}
		public static bool operator !=(Object x, Object y) { return !(x == y); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && m_Destroyed; }
		public override int GetHashCode() { return m_InstanceId; }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		#region Destroy, DontDestroyOnLoad, Find
		public static void Destroy(Object obj, float t = 0f)
		{
			if (!IsNull(obj)) EngineHost.s_PendingDestroy.Add(new KeyValuePair<Object, float>(obj, Time.time + t));
		}
		/// <summary>
		/// The allowDestroyingAssets argument is ignored in this stub, while Unity refuses to
		/// destroy an asset unless it is passed as true.
		/// </summary>
		public static void DestroyImmediate(Object obj, bool allowDestroyingAssets = false) { EngineHost.DestroyNow(obj); }

		public static void DontDestroyOnLoad(Object target)
		{
			GameObject go = target as GameObject ?? (target as Component)?.m_GameObject;
			if (IsNull(go)) return;
			if (go.m_Transform.m_Parent != null)
				Debug.LogWarning("DontDestroyOnLoad only works for root GameObjects or components on root GameObjects.");
			else
				go.m_DontDestroy = true;
		}

		public static Object[] FindObjectsOfType(Type type, bool includeInactive = false)
		{
			var found = new List<Object>();
			if (type.IsAssignableFrom(typeof(GameObject)))
				foreach (GameObject go in EngineHost.s_GameObjects)
					if (!go.m_Destroyed && !go.IsAsset && (includeInactive || go.activeInHierarchy)) found.Add(go);
			foreach (Component c in EngineHost.s_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed && !c.m_GameObject.IsAsset && (includeInactive || c.m_GameObject.activeInHierarchy))
					found.Add(c);
			return found.ToArray();
		}
		public static T[] FindObjectsOfType<T>(bool includeInactive = false) where T : Object
		{
			return Array.ConvertAll(FindObjectsOfType(typeof(T), includeInactive), o => (T)o);
		}
		#endregion

		#region Instantiate
		public static Object Instantiate(Object original) { return Clone(original, null, false, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Clone(original, parent, instantiateInWorldSpace, false, default(Vector3), default(Quaternion)); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Clone(original, null, true, true, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Instantiate((Object)original); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Instantiate((Object)original, parent, false); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Instantiate((Object)original, position, rotation); }

		static Object Clone(Object original, Transform parent, bool worldStays, bool setPose, Vector3 position, Quaternion rotation)
		{
			if (IsNull(original)) throw new ArgumentException("The Object you want to instantiate is null.");
			var map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
			GameObject srcGo = original as GameObject ?? (original as Component)?.m_GameObject;
			if (srcGo == null)
			{
				var copy = (Object)CreateInstance(original.GetType());
				map[original] = copy;
				CopyFields(original, copy, map);
				copy.m_Name = original.m_Name + "(Clone)";
				return copy;
			}
			var pairs = new List<KeyValuePair<Component, Component>>();
			GameObject root = CloneGameObject(srcGo, map, pairs);
			root.m_IsPrefab = true;  // no life cycle until every field is in place
			foreach (var p in pairs) CopyFields(p.Key, p.Value, map);
			root.m_Name = srcGo.m_Name + "(Clone)";
			Transform rt = root.m_Transform, st = srcGo.m_Transform;
			if (setPose) { rt.m_LocalPosition = position; rt.m_LocalRotation = rotation; }
			else if (parent == null || worldStays) { rt.m_LocalPosition = st.position; rt.m_LocalRotation = st.rotation; }
			if (parent != null) rt.Attach(parent, worldStays || setPose);
			root.m_IsPrefab = false;
			EngineHost.Refresh(root);
			return original is GameObject ? root : (Object)map[original];
		}

		static GameObject CloneGameObject(GameObject src, Dictionary<object, object> map, List<KeyValuePair<Component, Component>> pairs)
		{
			var go = new GameObject(src.m_Name, src.m_Transform is RectTransform);
			go.m_Layer = src.m_Layer; go.m_Tag = src.m_Tag; go.m_ActiveSelf = src.m_ActiveSelf;
			map[src] = go;
			map[src.m_Transform] = go.m_Transform;
			go.m_Transform.CopyFrom(src.m_Transform);
			pairs.Add(new KeyValuePair<Component, Component>(src.m_Transform, go.m_Transform));
			for (int i = 1; i < src.m_Components.Count; i++)
			{
				Component sc = src.m_Components[i];
				var c = (Component)CreateInstance(sc.GetType());
				if (c is Behaviour b) b.m_Enabled = ((Behaviour)sc).m_Enabled;
				go.AttachComponent(c);
				map[sc] = c;
				pairs.Add(new KeyValuePair<Component, Component>(sc, c));
			}
			foreach (Transform child in src.m_Transform.m_Children)
			{
				GameObject cc = CloneGameObject(child.m_GameObject, map, pairs);
				cc.m_Transform.m_Parent = go.m_Transform;
				go.m_Transform.m_Children.Add(cc.m_Transform);
			}
			return go;
		}

		internal static object CreateInstance(Type t)
		{
			try { return Activator.CreateInstance(t, true); }
			catch (MissingMethodException) { return RuntimeHelpers.GetUninitializedObject(t); }
		}

		static bool IsEngineCore(Type t)
		{
			return t == typeof(object) || t == typeof(Object) || t == typeof(Component) || t == typeof(Behaviour) || t == typeof(MonoBehaviour)
				|| t == typeof(Transform) || t == typeof(RectTransform) || t == typeof(GameObject);
		}

		// Copies every instance field but [NonSerialized] ones and the engine core's own bookkeeping.
		static void CopyFields(object src, object dst, Dictionary<object, object> map)
		{
			// Unity's Instantiate copies only serialized fields, meaning public ones or those
			// marked [SerializeField], so private fields without that attribute keep the new
			// instance's own initial values there; this stub copies them as well.
			for (Type t = src.GetType(); t != null && !IsEngineCore(t); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
#pragma warning disable SYSLIB0050 // [NonSerialized] is what marks runtime state here
					if ((f.Attributes & FieldAttributes.NotSerialized) == 0) f.SetValue(dst, CopyValue(f.GetValue(src), map));
#pragma warning restore SYSLIB0050
		}

		static object CopyValue(object v, Dictionary<object, object> map)
		{
			if (v == null) return null;
			object done;
			if (map.TryGetValue(v, out done)) return done;
			if (v is Object) return v;
			Type t = v.GetType();
			if (t.IsValueType || v is string) return v;
			// Delegates are copied here with their targets re-pointed into the clone, while Unity
			// does not serialize plain delegates, so its clones carry none over.
			if (v is Delegate d) return Rebind(d, map);
			if (v is Array a && a.Rank == 1)
			{
				var copy = (Array)a.Clone();
				map[v] = copy;
				Type et = t.GetElementType();
				if (!et.IsPrimitive && !et.IsEnum)
					for (int i = 0; i < a.Length; i++) copy.SetValue(CopyValue(a.GetValue(i), map), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				var list = (IList)Activator.CreateInstance(t);
				map[v] = list;
				foreach (object item in (IList)v) list.Add(CopyValue(item, map));
				return list;
			}
			if (t.IsDefined(typeof(SerializableAttribute), false) && !(t.Namespace ?? "").StartsWith("System"))
			{
				object copy = CreateInstance(t);
				map[v] = copy;
				CopyFields(v, copy, map);
				return copy;
			}
			// Any other reference, such as a Dictionary, ends up shared between original and clone
			// here, while Unity does not serialize dictionaries and so never shares them this way.
			return v;
		}

		static Delegate Rebind(Delegate d, Dictionary<object, object> map)
		{
			Delegate result = null;
			foreach (Delegate one in d.GetInvocationList())
			{
				object target;
				Delegate x = one.Target is Object && map.TryGetValue(one.Target, out target)
					? Delegate.CreateDelegate(one.GetType(), target, one.Method) : one;
				result = Delegate.Combine(result, x);
			}
			return result;
		}
		#endregion
	}
}
