// Stand-in for the Unity engine (UnityEngine) objects, components, life cycle and coroutines: plain, lets the game's scripts run.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal static List<Object> live = new List<Object>();
		internal bool dead;
		string _name = "";

		public Object() { live.Add(this); }

		public string name { get => GetName(); set => SetName(value); }
		internal virtual string GetName() => _name;
		internal virtual void SetName(string v) => _name = v;
		public override string ToString() => $"{name} ({GetType().FullName})";

		static bool IsNull(Object o) => ReferenceEquals(o, null) || o.dead;
		public static bool operator ==(Object a, Object b) => IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !IsNull(o);
		public override bool Equals(object o) => o is Object ob ? this == ob : o == null && dead;
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Destroyed objects get no OnDisable or OnDestroy call in this stub; Unity sends both to
		/// the destroyed behaviours.
		/// </summary>
		public static void Destroy(Object obj) { if (!IsNull(obj) && !Life.pendingDestroy.Contains(obj)) Life.pendingDestroy.Add(obj); }

		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Serial.Instantiate(original, parent, false);

		public static T FindObjectOfType<T>() where T : Object => FindObjectsOfType<T>().FirstOrDefault();
		/// <summary>
		/// Only components on active game objects are searched, so asking for GameObject or a
		/// ScriptableObject type gives an empty array here, whereas Unity also finds loaded objects
		/// of those types.
		/// </summary>
		public static T[] FindObjectsOfType<T>() where T : Object
		{
			var r = new List<T>();
			foreach (var go in Life.gameObjects)
				if (!go.dead && go.activeInHierarchy)
					foreach (var c in go.comps)
						if (c is T t) r.Add(t);
			return r.ToArray();
		}
	}

	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject => (T)CreateInstance(typeof(T));
		public static ScriptableObject CreateInstance(Type type)
		{
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Serial.FillDefaults(so, 0);
			Life.Call(so, "Awake");
			return so;
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> comps = new List<Component>();
		internal bool active = true;
		public Transform transform { get; internal set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name)
		{
			this.name = name;
			transform = new Transform { go = this };
			comps.Add(transform);
			Life.gameObjects.Add(this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !dead && (transform.parentT == null || transform.parentT.gameObject.activeInHierarchy);

		/// <summary>
		/// Only Awake runs on activation here; Unity also sends OnEnable when an object becomes
		/// active and OnDisable when it goes inactive.
		/// </summary>
		public void SetActive(bool value)
		{
			if (active == value) return;
			bool was = activeInHierarchy;
			active = value;
			if (!was && activeInHierarchy) Life.Activate(this);
			else if (was && !value) Life.StopInactiveCoroutines();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type type)
		{
			if (typeof(Transform).IsAssignableFrom(type))
			{
				if (type == typeof(RectTransform) && transform is not RectTransform) Transform.MakeRect(this);
				return transform;
			}
			var c = (Component)Activator.CreateInstance(type, true);
			c.go = this;
			comps.Add(c);
			Serial.FillDefaults(c, 0);
			if (activeInHierarchy && c is MonoBehaviour mb) Life.Awake(mb);
			return c;
		}

		public T GetComponent<T>() { foreach (var c in comps) if (c is T t) return t; return default; }
		public T[] GetComponents<T>() => comps.OfType<T>().ToArray();
		public T GetComponentInChildren<T>() => GetComponentsInChildren<T>().FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false)
		{
			var r = new List<T>();
			void Walk(GameObject g)
			{
				if (!includeInactive && !g.activeInHierarchy) return;
				foreach (var c in g.comps) if (c is T t) r.Add(t);
				foreach (var ch in g.transform.children) Walk(ch.gameObject);
			}
			Walk(this);
			return r.ToArray();
		}
		public T GetComponentInParent<T>() => GetComponentsInParent<T>().FirstOrDefault();
		public T[] GetComponentsInParent<T>(bool includeInactive = false)
		{
			var r = new List<T>();
			for (var t = transform; t != null; t = t.parentT)
				if (includeInactive || t.gameObject.activeInHierarchy)
					foreach (var c in t.gameObject.comps) if (c is T x) r.Add(x);
			return r.ToArray();
		}

		/// <summary>
		/// A message with no matching method is dropped silently here; Unity's default
		/// RequireReceiver option logs an error when no component receives it.
		/// </summary>
		public void SendMessage(string methodName, object value)
		{
			foreach (var c in comps.ToArray())
				if (c is MonoBehaviour mb && mb.enabled && !mb.dead)
				{
					var m = Life.Find(mb.GetType(), methodName, value?.GetType());
					if (m != null) Life.Invoke(mb, m, m.GetParameters().Length == 1 ? new[] { value } : null);
				}
		}
	}

	public class Component : Object
	{
		internal GameObject go;
		public GameObject gameObject => go;
		public Transform transform => go?.transform;
		internal override string GetName() => go != null ? go.name : base.GetName();
		internal override void SetName(string v) { if (go != null) go.name = v; else base.SetName(v); }
		public T GetComponent<T>() => go.GetComponent<T>();
		public T GetComponentInChildren<T>() => go.GetComponentInChildren<T>();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => go.GetComponentsInChildren<T>(includeInactive);
		public T GetComponentInParent<T>() => go.GetComponentInParent<T>();
		public T[] GetComponentsInParent<T>(bool includeInactive = false) => go.GetComponentsInParent<T>(includeInactive);
	}

	public class Behaviour : Component
	{
		[SerializeField] bool m_Enabled = true;
		/// <summary>
		/// enabled cannot be set in this stub; Unity's Behaviour.enabled has a setter that also
		/// sends OnEnable or OnDisable.
		/// </summary>
		public bool enabled => m_Enabled;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken, started;
		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (routine == null || go == null || dead) return null;
			if (!go.activeInHierarchy) { Debug.LogError($"Coroutine couldn't be started because the game object '{name}' is inactive!"); return null; }
			var co = new Coroutine { owner = this };
			co.stack.Push(routine);
			Life.coroutines.Add(co);
			Life.Step(co);
			return co;
		}
	}

	public class YieldInstruction { }
	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal readonly Stack<IEnumerator> stack = new Stack<IEnumerator>();
		internal object wait;
		internal int frame;
		internal float until;
		internal bool done;
	}
	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public sealed class WaitForEndOfFrame : YieldInstruction { }

	// The engine's loop: live lists, calls by name, the frame phases.
	internal static class Life
	{
		internal static List<GameObject> gameObjects = new List<GameObject>();
		internal static List<Object> pendingDestroy = new List<Object>();
		internal static List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frame;
		static readonly Dictionary<(Type, string, Type), MethodInfo> cache = new Dictionary<(Type, string, Type), MethodInfo>();
		const BindingFlags Flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;

		// argType null: a method without parameters; else one taking argType (or none).
		internal static MethodInfo Find(Type type, string name, Type argType = null)
		{
			if (cache.TryGetValue((type, name, argType), out var m)) return m;
			MethodInfo none = null;
			for (var t = type; t != null && m == null && t != typeof(Object); t = t.BaseType)
				foreach (var mi in t.GetMethods(Flags))
				{
					if (mi.Name != name) continue;
					var ps = mi.GetParameters();
					if (ps.Length == 0) { none ??= mi; if (argType == null) { m = mi; break; } }
					else if (argType != null && ps.Length == 1 && ps[0].ParameterType.IsAssignableFrom(argType)) { m = mi; break; }
				}
			return cache[(type, name, argType)] = m ?? none;
		}

		internal static void Invoke(object target, MethodInfo m, object[] args = null)
		{
			try
			{
				var r = m.Invoke(target, args);
				if (r is IEnumerator e && target is MonoBehaviour mb) mb.StartCoroutine(e);
			}
			catch (TargetInvocationException ex) { Debug.LogException(ex.InnerException ?? ex); }
			catch (Exception ex) { Debug.LogException(ex); }
		}

		internal static void Call(object target, string name)
		{
			var m = Find(target.GetType(), name);
			if (m != null) Invoke(target, m);
		}

		internal static void Awake(MonoBehaviour mb)
		{
			if (mb.awoken) return;
			mb.awoken = true;
			Call(mb, "Awake");
		}

		internal static void Activate(GameObject go)
		{
			if (go.dead || !go.activeInHierarchy) return;
			foreach (var c in go.comps.ToArray())
				if (c is MonoBehaviour mb && !mb.dead && go.activeInHierarchy) Awake(mb);
			foreach (var ch in go.transform.children.ToArray()) Activate(ch.gameObject);
		}

		internal static void StopInactiveCoroutines()
		{
			foreach (var co in coroutines) if (co.owner.dead || !co.owner.gameObject.activeInHierarchy) co.done = true;
		}

		static bool Runs(MonoBehaviour mb) => !mb.dead && mb.awoken && mb.enabled && mb.go.activeInHierarchy;

		static List<MonoBehaviour> Behaviours()
		{
			var r = new List<MonoBehaviour>();
			foreach (var go in gameObjects.ToArray())
				if (!go.dead && go.activeInHierarchy)
					foreach (var c in go.comps) if (c is MonoBehaviour mb) r.Add(mb);
			return r;
		}

		static void EnsureStarted(MonoBehaviour mb)
		{
			if (mb.started) return;
			mb.started = true;
			Call(mb, "Start");
		}

		static void Tick(string method)
		{
			foreach (var mb in Behaviours())
			{
				if (!Runs(mb)) continue;
				EnsureStarted(mb);
				var m = Find(mb.GetType(), method);
				if (m != null && Runs(mb)) Invoke(mb, m);
			}
		}

		internal static void Step(Coroutine co)
		{
			while (!co.done)
			{
				var top = co.stack.Peek();
				bool moved;
				try { moved = top.MoveNext(); }
				catch (Exception ex) { Debug.LogException(ex); co.done = true; return; }
				if (!moved)
				{
					co.stack.Pop();
					if (co.stack.Count == 0) co.done = true;
					continue;
				}
				var cur = top.Current;
				if (cur is IEnumerator nested) { co.stack.Push(nested); continue; }
				co.wait = cur;
				co.frame = frame;
				if (cur is WaitForSeconds w) co.until = Time.time + w.seconds;
				return;
			}
		}

		static void Resume(bool endOfFrame)
		{
			foreach (var co in coroutines.ToArray())
			{
				if (co.done) continue;
				if (co.owner.dead || !co.owner.gameObject.activeInHierarchy) { co.done = true; continue; }
				bool ready = co.wait switch
				{
					WaitForEndOfFrame => endOfFrame,
					WaitForSeconds => !endOfFrame && co.frame < frame && Time.time >= co.until,
					Coroutine c => !endOfFrame && c.done,
					_ => !endOfFrame && co.frame < frame,
				};
				if (ready) Step(co);
			}
			coroutines.RemoveAll(c => c.done);
		}

		static void Kill(GameObject go)
		{
			go.dead = true;
			foreach (var c in go.comps) c.dead = true;
			foreach (var ch in go.transform.children) Kill(ch.gameObject);
		}

		internal static void DestroyPending()
		{
			while (pendingDestroy.Count > 0)
			{
				var list = pendingDestroy.ToArray();
				pendingDestroy.Clear();
				foreach (var o in list)
				{
					if (o.dead) continue;
					if (o is GameObject go)
					{
						go.transform.parentT?.children.Remove(go.transform);
						go.transform.parentT = null;
						Kill(go);
					}
					else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
					else if (o is Component c) { c.go?.comps.Remove(c); c.dead = true; }
					else o.dead = true;
				}
			}
			gameObjects.RemoveAll(g => g.dead);
			Object.live.RemoveAll(o => o.dead);
			StopInactiveCoroutines();
			coroutines.RemoveAll(c => c.done);
		}

		internal static void RunFrame(float dt)
		{
			frame++;
			Time.Advance(dt);
			Input.BeginFrame();
			foreach (var mb in Behaviours()) if (Runs(mb)) EnsureStarted(mb);
			// FixedUpdate and the physics step run exactly once per frame with the frame's dt
			// here, while Unity runs them zero or more times per frame on a fixed timestep.
			Tick("FixedUpdate");
			Physics.Step(dt);
			ParticleSystem.SimulateAll(dt);
			// No LateUpdate phase runs in this stub; Unity calls LateUpdate on running behaviours
			// after Update.
			Tick("Update");
			Resume(false);
			Resume(true);
			DestroyPending();
		}

		internal static void Reset()
		{
			foreach (var o in Object.live) o.dead = true;
			Object.live = new List<Object>();
			gameObjects = new List<GameObject>();
			pendingDestroy = new List<Object>();
			coroutines = new List<Coroutine>();
			frame = 0;
		}
	}
}
