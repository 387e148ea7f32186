// Stand-in for the Unity engine (core): GameObject (components, activation, layer, tag, SendMessage).
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver = 0, DontRequireReceiver = 1 }

	public sealed class GameObject : Object
	{
		internal Transform m_Transform;
		internal readonly List<Component> m_Components = new List<Component>();
		internal bool m_ActiveSelf = true, m_IsPrefab, m_DontDestroy, m_Destroying;
		internal int m_Layer;
		internal string m_Tag = "Untagged";

		public GameObject() : this("New Game Object") { }
		public GameObject(string name) : this(name, false) { }
		public GameObject(string name, params Type[] components) : this(name, false)
		{
			foreach (Type t in components) AddComponent(t);
		}
		internal GameObject(string name, bool rect)
		{
			m_Name = name;
			m_Transform = rect ? new RectTransform() : new Transform();
			EngineHost.s_GameObjects.Add(this);
			AttachComponent(m_Transform);
		}

		internal void AttachComponent(Component c)
		{
			c.m_GameObject = this;
			m_Components.Add(c);
			EngineHost.s_Components.Add(c);
		}

		public GameObject gameObject { get { return this; } }
		public Transform transform { get { return m_Transform; } }
		/// <summary>
		/// Any int is stored as the layer in this stub, while Unity accepts only layers 0 to 31 and
		/// logs an error for any other value.
		/// </summary>
		public int layer { get { return m_Layer; } set { m_Layer = value; } }
		/// <summary>
		/// Any string is stored as the tag here, while Unity rejects a tag that is not defined in
		/// the project's tag list.
		/// </summary>
		public string tag { get { return m_Tag; } set { m_Tag = value; } }
		public bool CompareTag(string tag) { return m_Tag == tag; }
		public bool activeSelf { get { return m_ActiveSelf; } }
		public bool activeInHierarchy
		{
			get { return m_ActiveSelf && !m_Destroyed && (m_Transform.m_Parent == null || m_Transform.m_Parent.m_GameObject.activeInHierarchy); }
		}
		internal bool IsAsset
		{
			get { Transform t = m_Transform; while (t.m_Parent != null) t = t.m_Parent; return t.m_GameObject.m_IsPrefab; }
		}
		// In the scene, active in the hierarchy and not being destroyed: what the life cycle runs on.
		internal bool IsLive
		{
			get
			{
				for (Transform t = m_Transform; ; t = t.m_Parent)
				{
					GameObject g = t.m_GameObject;
					if (!g.m_ActiveSelf || g.m_Destroyed || g.m_Destroying) return false;
					if (t.m_Parent == null) return !g.m_IsPrefab;
				}
			}
		}

		public void SetActive(bool value)
		{
			if (m_ActiveSelf == value || m_Destroyed) return;
			m_ActiveSelf = value;
			EngineHost.Refresh(this);
		}

		public static GameObject Find(string name)
		{
			foreach (GameObject go in EngineHost.s_GameObjects)
				if (go.m_Name == name && !go.m_Destroyed && go.activeInHierarchy && !go.IsAsset) return go;
			return null;
		}

		#region Components
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }
		static readonly HashSet<Type> s_Adding = new HashSet<Type>();
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && !(m_Transform is RectTransform)) ReplaceTransform();
				return m_Transform;
			}
			s_Adding.Add(type); // types that require each other are added once
			foreach (RequireComponent rc in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!s_Adding.Contains(rc.m_Type0) && GetComponent(rc.m_Type0) == null) AddComponent(rc.m_Type0);
			s_Adding.Remove(type);
			var c = (Component)CreateInstance(type);
			AttachComponent(c);
			EngineHost.RefreshComponent(c);
			return c;
		}

		void ReplaceTransform()
		{
			Transform old = m_Transform;
			var rt = new RectTransform();
			rt.CopyFrom(old);
			rt.m_Parent = old.m_Parent;
			if (old.m_Parent != null) old.m_Parent.m_Children[old.m_Parent.m_Children.IndexOf(old)] = rt;
			rt.m_Children.AddRange(old.m_Children);
			foreach (Transform child in rt.m_Children) child.m_Parent = rt;
			rt.m_GameObject = this;
			m_Components[0] = rt;
			EngineHost.s_Components[EngineHost.s_Components.IndexOf(old)] = rt;
			m_Transform = rt;
			old.m_Destroyed = true;
			EngineHost.RefreshComponent(rt);
		}

		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public Component GetComponent(Type type)
		{
			foreach (Component c in m_Components)
				if (type.IsInstanceOfType(c) && !c.m_Destroyed) return c;
			return null;
		}
		public T[] GetComponents<T>()
		{
			var list = new List<T>();
			foreach (Component c in m_Components) if (c is T t && !c.m_Destroyed) list.Add(t);
			return list.ToArray();
		}
		public T GetComponentInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(list, includeInactive, true);
			return list.Count > 0 ? list[0] : default(T);
		}
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var list = new List<T>();
			Collect(list, includeInactive, false);
			return list.ToArray();
		}
		// The object called on is always searched; below it, inactive (activeSelf false) children are skipped.
		void Collect<T>(List<T> list, bool includeInactive, bool firstOnly, bool root = true)
		{
			if (!includeInactive && !root && !m_ActiveSelf) return;
			foreach (Component c in m_Components)
			{
				if (c is T t && !c.m_Destroyed) { list.Add(t); if (firstOnly) return; }
			}
			foreach (Transform child in m_Transform.m_Children)
			{
				child.m_GameObject.Collect(list, includeInactive, firstOnly, false);
				if (firstOnly && list.Count > 0) return;
			}
		}
		#endregion

		#region SendMessage
		public void SendMessage(string methodName) { SendMessage(methodName, null, SendMessageOptions.RequireReceiver); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }
		public void SendMessage(string methodName, object value, SendMessageOptions options)
		{
			bool received = false;
			if (!m_Destroyed && activeInHierarchy)
				foreach (Component c in m_Components.ToArray())
					if (!c.m_Destroyed && EngineHost.Send(c, methodName, value, true)) received = true;
			if (!received && options == SendMessageOptions.RequireReceiver)
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		#endregion
	}
}
