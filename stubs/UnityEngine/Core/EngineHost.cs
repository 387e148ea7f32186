// Stand-in for the Unity engine (core): EngineHost, the host's entry point and the engine's heart – the frame
// loop, the life cycle (messages found by name by reflection, most-derived type first, any access), destruction,
// scenes (builders registered by the host) and prefabs. The input part is in EngineHost.Input.cs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
	public static partial class EngineHost
	{
		public static float FrameLength { get; set; } = 1f / 30f;
		public static string ActiveSceneName { get; private set; } = string.Empty;

		internal sealed class PendingInvoke { public MonoBehaviour Owner; public string Name; public float Due; }

		internal static readonly List<GameObject> s_GameObjects = new List<GameObject>();
		internal static readonly List<Component> s_Components = new List<Component>();
		internal static readonly List<Coroutine> s_Coroutines = new List<Coroutine>();
		internal static readonly List<PendingInvoke> s_Invokes = new List<PendingInvoke>();
		internal static readonly List<KeyValuePair<Object, float>> s_PendingDestroy = new List<KeyValuePair<Object, float>>();
		internal static readonly Dictionary<string, Object> s_Prefabs = new Dictionary<string, Object>();
		static readonly Dictionary<string, Action> s_Scenes = new Dictionary<string, Action>();
		static readonly List<Component> s_StartQueue = new List<Component>();
		static readonly List<AsyncOperation> s_SceneOps = new List<AsyncOperation>();
		static readonly Dictionary<(Type, string, int), MethodInfo> s_Messages = new Dictionary<(Type, string, int), MethodInfo>();
		static string s_PendingScene;

		// Implemented by the input/physics part: touch phases at the start of a frame; triggers after each fixed step.
		static partial void InputBeginFrame();
		static partial void PhysicsStep();

		#region Host API
		public static void RegisterScene(string name, Action build) { s_Scenes[name] = build; }
		public static void RegisterPrefab(string resourcesPath, Object prefab) { s_Prefabs[resourcesPath] = prefab; }

		// An asset: it and what is parented under it are outside the scene (no life cycle, not found, kept).
		public static GameObject CreatePrefab(string name) { return new GameObject(name) { m_IsPrefab = true }; }

		public static void LoadFirstScene(string name)
		{
			if (!s_Scenes.ContainsKey(name)) throw new ArgumentException("No scene registered as '" + name + "'.");
			SwitchScene(name);
			FlushDestroys();
			Compact();
		}

		public static void Step(int frames = 1) { for (int i = 0; i < frames; i++) Frame(); }
		public static void RunFor(float seconds) { Step((int)Math.Ceiling(seconds / FrameLength - 1e-4)); }

		public static void Pause(bool paused)
		{
			foreach (Component c in s_Components.ToArray())
				if (c.IsLive) Send(c, "OnApplicationPause", paused, true);
		}

		// Destroys everything (kept and prefab objects too) and forgets all pending work, registrations, scene
		// event handlers, the PlayerPrefs cache and input; time starts again from zero.
		public static void DestroyAll()
		{
			foreach (GameObject go in s_GameObjects.ToArray())
				if (go.m_Transform.m_Parent == null) DestroyNow(go);
			foreach (Object o in s_Prefabs.Values) DestroyNow(o);
			s_GameObjects.Clear(); s_Components.Clear(); s_Coroutines.Clear(); s_Invokes.Clear();
			s_PendingDestroy.Clear(); s_StartQueue.Clear(); s_SceneOps.Clear(); s_PendingScene = null;
			s_Scenes.Clear(); s_Prefabs.Clear();
			ActiveSceneName = string.Empty;
			SceneManager.ClearEvents();
			Time.Reset();
			PlayerPrefs.Forget();
			ResetInput();
		}
		#endregion

		#region Frame loop
		static void Frame()
		{
			// Every frame lasts exactly FrameLength, whatever real time passes, whereas Unity
			// measures the time between frames.
			Time.BeginFrame(FrameLength);
			InputBeginFrame();
			while (Time.NextFixedStep())
			{
				Time.s_InFixedStep = true;
				try
				{
					foreach (Component c in s_Components.ToArray())
						if (c.m_OnEnabled && c.m_Started) Send(c, "FixedUpdate");
					PhysicsStep();
				}
				finally { Time.s_InFixedStep = false; }
			}
			// Starts run after this frame's fixed steps, and FixedUpdate waits for m_Started, so a
			// new component gets its first FixedUpdate a frame later than in Unity, which calls
			// Start before the first FixedUpdate.
			RunStarts();
			foreach (Component c in s_Components.ToArray())
				if (c.m_OnEnabled && c.m_Started) Send(c, "Update");
			RunInvokes();
			ResumeCoroutines();
			foreach (Component c in s_Components.ToArray())
				if (c.m_OnEnabled) Safely(c.EngineUpdate);
			foreach (Component c in s_Components.ToArray())
				if (c.m_OnEnabled && c.m_Started) Send(c, "LateUpdate");
			RenderCameras();
			// Pending destroys are carried out here, after cameras render, whereas Unity finishes
			// delayed destruction before rendering.
			FlushDestroys();
			AdvanceScenes();
			FlushDestroys();
			Compact();
		}

		// Each enabled camera renders after LateUpdate; then the enabled components on it filter the image.
		static void RenderCameras()
		{
			foreach (Component c in s_Components.ToArray())
			{
				if (!(c is Camera) || !c.m_OnEnabled) continue;
				// Nothing is rendered: the filters on a camera all get one shared pair of new
				// blank screen-sized textures, not a rendered image passed from filter to filter
				// as in Unity.
				object[] images = null; // made only when a component filters
				foreach (Component f in c.m_GameObject.m_Components.ToArray())
				{
					MethodInfo m = f.m_OnEnabled && f.m_Started ? FindMessage(f.GetType(), "OnRenderImage", 2) : null;
					if (m == null) continue;
					images = images ?? new object[] { new RenderTexture(Screen.width, Screen.height, 24), new RenderTexture(Screen.width, Screen.height, 24) };
					try { m.Invoke(f, images); }
					catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
				}
			}
		}

		static void RunStarts()
		{
			for (int i = 0; i < s_StartQueue.Count; i++)
			{
				Component c = s_StartQueue[i];
				c.m_StartQueued = false;
				if (c.m_Started || !c.m_OnEnabled || c.m_Destroyed) continue;
				c.m_Started = true;
				Send(c, "Start");
			}
			s_StartQueue.Clear();
		}

		static void RunInvokes()
		{
			foreach (PendingInvoke inv in s_Invokes.ToArray())
			{
				if (Time.time < inv.Due && !inv.Owner.m_Destroyed) continue;
				if (!s_Invokes.Remove(inv) || inv.Owner.m_Destroyed) continue;
				if (!Send(inv.Owner, inv.Name))
					Debug.LogError("Trying to Invoke method: " + inv.Owner.GetType().Name + "." + inv.Name + " couldn't be called.");
			}
		}

		static void ResumeCoroutines()
		{
			foreach (Coroutine co in s_Coroutines.ToArray())
			{
				if (co.m_Done) continue;
				if (!co.m_Owner.IsLive) co.Stop();
				else if (co.Ready()) co.Advance();
			}
		}

		static void FlushDestroys()
		{
			if (s_PendingDestroy.Count == 0) return;
			KeyValuePair<Object, float>[] pending = s_PendingDestroy.ToArray();
			s_PendingDestroy.Clear();
			foreach (KeyValuePair<Object, float> p in pending)
				if (p.Value <= Time.time) DestroyNow(p.Key); else s_PendingDestroy.Add(p);
		}

		static void Compact()
		{
			s_Coroutines.RemoveAll(c => c.m_Done);
			s_Components.RemoveAll(c => c.m_Destroyed);
			s_GameObjects.RemoveAll(g => g.m_Destroyed);
		}
		#endregion

		#region Life cycle
		// Brings every component of go and its children to the state its activity and enabled flag call for.
		internal static void Refresh(GameObject go)
		{
			if (go.m_Destroyed) return;
			foreach (Component c in go.m_Components.ToArray()) RefreshComponent(c);
			foreach (Transform child in go.m_Transform.m_Children.ToArray()) Refresh(child.m_GameObject);
		}

		internal static void RefreshComponent(Component c)
		{
			if (c.m_Destroyed) return;
			bool live = c.IsLive;
			if (live && !c.m_Awoken)
			{
				c.m_Awoken = true;
				Send(c, "Awake");
				if (c.m_Destroyed) return;
				live = c.IsLive;
			}
			bool on = live && c.EngineEnabled;
			if (on && !c.m_OnEnabled)
			{
				c.m_OnEnabled = true;
				if (!c.m_Started && !c.m_StartQueued) { c.m_StartQueued = true; s_StartQueue.Add(c); }
				Send(c, "OnEnable");
			}
			else if (!on && c.m_OnEnabled)
			{
				c.m_OnEnabled = false;
				Send(c, "OnDisable");
			}
			// Deactivation (not disabling the component alone) stops the coroutines.
			if (c is MonoBehaviour mb && !c.IsLive) StopCoroutines(mb);
		}

		internal static void StopCoroutines(MonoBehaviour mb)
		{
			foreach (Coroutine co in s_Coroutines)
				if (ReferenceEquals(co.m_Owner, mb)) co.Stop();
		}

		internal static void DestroyNow(Object obj)
		{
			if ((object)obj == null || obj.m_Destroyed) return;
			if (obj is GameObject go)
			{
				if (go.m_Destroying) return;
				var all = new List<GameObject>();
				CollectTree(go, all);
				foreach (GameObject g in all) g.m_Destroying = true;
				foreach (GameObject g in all) foreach (Component c in g.m_Components.ToArray()) RefreshComponent(c);
				foreach (GameObject g in all)
					foreach (Component c in g.m_Components.ToArray())
						if (c.m_Awoken && !c.m_Destroyed) Send(c, "OnDestroy");
				foreach (GameObject g in all)
				{
					foreach (Component c in g.m_Components) Kill(c);
					g.m_Destroyed = true;
				}
				if (go.m_Transform.m_Parent != null) go.m_Transform.m_Parent.m_Children.Remove(go.m_Transform);
			}
			else if (obj is Transform)
				Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component comp)
			{
				if (comp.m_Destroying) return;
				comp.m_Destroying = true;
				RefreshComponent(comp);
				if (comp.m_Awoken) Send(comp, "OnDestroy");
				Kill(comp);
				comp.m_GameObject.m_Components.Remove(comp);
			}
			else obj.m_Destroyed = true;
		}

		static void CollectTree(GameObject go, List<GameObject> all)
		{
			all.Add(go);
			foreach (Transform child in go.m_Transform.m_Children) CollectTree(child.m_GameObject, all);
		}

		static void Kill(Component c)
		{
			c.m_Destroyed = true;
			c.m_OnEnabled = false;
			if (c is MonoBehaviour mb)
			{
				StopCoroutines(mb);
				s_Invokes.RemoveAll(i => ReferenceEquals(i.Owner, mb));
			}
		}

		// Calls the message method of c by name (with arg when it takes one); false when c has none.
		internal static bool Send(Component c, string name, object arg = null, bool hasArg = false)
		{
			Type t = c.GetType();
			MethodInfo m = hasArg ? FindMessage(t, name, 1) ?? FindMessage(t, name, 0) : FindMessage(t, name, 0);
			if (m == null) return false;
			try
			{
				object r = m.Invoke(c, m.GetParameters().Length == 1 ? new[] { arg } : null);
				if (r is IEnumerator routine && c is MonoBehaviour mb) mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			catch (ArgumentException e) { Debug.LogException(e); }
			return true;
		}

		internal static MethodInfo FindMessage(Type type, string name, int argCount)
		{
			var key = (type, name, argCount);
			MethodInfo found;
			if (s_Messages.TryGetValue(key, out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(Object); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && !m.IsGenericMethodDefinition && m.GetParameters().Length == argCount) { found = m; break; }
			s_Messages[key] = found;
			return found;
		}

		internal static void Safely(Action action)
		{
			try { action(); }
			catch (Exception e) { Debug.LogException(e); }
		}
		#endregion

		#region Scenes
		internal static bool RequestScene(string name, AsyncOperation op)
		{
			if (!s_Scenes.ContainsKey(name))
			{
				Debug.LogError("Scene '" + name + "' couldn't be loaded because it has not been added to the build settings.");
				return false;
			}
			if (op == null) s_PendingScene = name; else s_SceneOps.Add(op);
			return true;
		}

		// End of frame: asynchronous loads move 0 -> 0.45 -> 0.9 and switch once allowed; a plain load switches.
		static void AdvanceScenes()
		{
			foreach (AsyncOperation op in s_SceneOps.ToArray())
			{
				op.progress = op.progress >= 0.45f ? 0.9f : 0.45f;
				if (op.progress >= 0.9f && op.allowSceneActivation)
				{
					s_SceneOps.Remove(op);
					SwitchScene(op.m_SceneName);
					op.progress = 1f;
					op.isDone = true;
					return;
				}
			}
			if (s_PendingScene != null)
			{
				string name = s_PendingScene;
				s_PendingScene = null;
				SwitchScene(name);
			}
		}

		static void SwitchScene(string name)
		{
			Console.Out.WriteLine("Scene: " + name);
			foreach (GameObject go in s_GameObjects.ToArray())
				if (!go.m_Destroyed && go.m_Transform.m_Parent == null && !go.m_IsPrefab && !go.m_DontDestroy) DestroyNow(go);
			if (ActiveSceneName.Length > 0) SceneManager.RaiseUnloaded(new Scene(ActiveSceneName));
			ActiveSceneName = name;
			s_Scenes[name]();
			SceneManager.RaiseLoaded(new Scene(name));
		}
		#endregion
	}
}
