// Stand-in for the Unity engine (core): Component, Behaviour, MonoBehaviour (coroutines, Invoke, print).
using System;
using System.Collections;

namespace UnityEngine
{
	public class Component : Object
	{
		internal GameObject m_GameObject;
		// Life cycle: Awake called, OnEnable called (and no OnDisable since), Start called / queued, being destroyed.
		internal bool m_Awoken, m_OnEnabled, m_Started, m_StartQueued, m_Destroying;

		public GameObject gameObject { get { return m_GameObject; } }
		public Transform transform { get { return m_GameObject?.m_Transform; } }
		public string tag { get { return m_GameObject.tag; } set { m_GameObject.tag = value; } }
		public bool CompareTag(string tag) { return m_GameObject.CompareTag(tag); }

		public T GetComponent<T>() { return m_GameObject.GetComponent<T>(); }
		public T[] GetComponents<T>() { return m_GameObject.GetComponents<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return m_GameObject.GetComponentsInChildren<T>(includeInactive); }

		/// <summary>
		/// Only the name-only overload is here, whereas Unity's Component also has SendMessage
		/// overloads that take a value and SendMessageOptions.
		/// </summary>
		public void SendMessage(string methodName) { m_GameObject.SendMessage(methodName); }

		// Per-frame work of engine-driven components (after Update, before LateUpdate) while enabled and active.
		internal virtual void EngineUpdate() { }
		internal virtual bool EngineEnabled { get { return true; } }
		internal bool IsLive { get { return !m_Destroyed && !m_Destroying && m_GameObject != null && m_GameObject.IsLive; } }
	}

	public class Behaviour : Component
	{
		internal bool m_Enabled = true;
		public bool enabled
		{
			get { return m_Enabled; }
			set { if (m_Enabled == value) return; m_Enabled = value; if (!m_Destroyed) EngineHost.RefreshComponent(this); }
		}
		public bool isActiveAndEnabled { get { return m_Enabled && m_GameObject != null && m_GameObject.activeInHierarchy; } }
		internal override bool EngineEnabled { get { return m_Enabled; } }
	}

	public class MonoBehaviour : Behaviour
	{
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null) throw new ArgumentNullException("routine");
			if (!IsLive)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			var co = new Coroutine(this, routine);
			EngineHost.s_Coroutines.Add(co);
			co.Advance();
			return co;
		}
		public void StopCoroutine(Coroutine routine) { if (routine != null && ReferenceEquals(routine.m_Owner, this)) routine.Stop(); }
		public void StopAllCoroutines() { EngineHost.StopCoroutines(this); }

		/// <summary>
		/// Unity's InvokeRepeating, CancelInvoke and IsInvoking have no counterpart on this
		/// MonoBehaviour, so a queued Invoke cannot be cancelled here.
		/// </summary>
		public void Invoke(string methodName, float time)
		{
			EngineHost.s_Invokes.Add(new EngineHost.PendingInvoke { Owner = this, Name = methodName, Due = Time.time + time });
		}

	}
}
