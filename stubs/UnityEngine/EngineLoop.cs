// Stand-in for Unity's scripting API: the frame loop (lifecycle messages, coroutines, Invoke, SendMessage, Destroy, Instantiate) and Time.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	// Stand-in hook: the frame loop that a real engine would run. The example and the tests drive it.
	public static class EngineLoop
	{
		static readonly List<GameObject> s_objects = new List<GameObject>();
		static readonly List<KeyValuePair<Object, float>> s_destroys = new List<KeyValuePair<Object, float>>();
		static readonly List<Action> s_endOfFrame = new List<Action>();
		static readonly List<Action> s_endOfNextFrame = new List<Action>();
		internal static readonly List<MonoBehaviour> s_behaviours = new List<MonoBehaviour>();
		internal static readonly List<Component> s_ticked = new List<Component>();
		internal static bool s_inFrame;

		public static int FrameCount { get { return Time.frameCount; } }

		// Stand-in hook: makes a GameObject that acts as a prefab asset: no lifecycle, not found by Find, kept across loads; Instantiate makes live copies.
		public static GameObject NewPrefab(string name)
		{
			GameObject go = new GameObject(name);
			go.m_asset = true;
			go.m_keepOnLoad = true;
			return go;
		}

		// Stand-in hook: runs one frame.
		public static void Step(float deltaTime = 1f / 30f)
		{
			s_inFrame = true;
			s_endOfFrame.AddRange(s_endOfNextFrame);
			s_endOfNextFrame.Clear();
			try
			{
				Time.Advance(deltaTime);
				foreach (MonoBehaviour mb in s_behaviours.ToArray())
					if (!mb.m_started && mb.m_awoken && !mb.m_destroyed && mb.isActiveAndEnabled && Lifecycle.Live(mb.gameObject))
					{
						mb.m_started = true;
						if (Messages.Call(mb, "Start", null, out _) is IEnumerator r) Coroutines.Start(mb, r, null);
					}
				// Each Step runs exactly one fixed phase, whatever deltaTime is: one FixedUpdate
				// call and one resume of WaitForFixedUpdate coroutines. Unity runs FixedUpdate at
				// its fixed timestep, so a frame can get zero or several of them.
				Coroutines.Resume(Coroutines.Phase.Fixed);
				Lifecycle.CallAll("FixedUpdate");
				Lifecycle.CallAll("Update");
				s_ticked.RemoveAll(c => c.m_destroyed);
				foreach (Component c in s_ticked.ToArray()) if (Lifecycle.Live(c.gameObject)) ((ITicked)c).Tick(Time.deltaTime);
				Coroutines.Resume(Coroutines.Phase.Update);
				Invokes.Run();
				Lifecycle.CallAll("LateUpdate");
				Coroutines.Resume(Coroutines.Phase.EndOfFrame);
				EndOfFrame();
			}
			finally { s_inFrame = false; }
		}

		// Stand-in hook: runs a number of frames.
		public static void Run(int frames, float deltaTime = 1f / 30f)
		{
			for (int i = 0; i < frames; i++) Step(deltaTime);
		}

		// Stand-in hook: runs frames until done() is true (checked before each frame); waits briefly for in-flight WWW requests so real I/O can finish.
		public static bool RunUntil(Func<bool> done, int maxFrames, float deltaTime = 1f / 30f)
		{
			for (int i = 0; i < maxFrames; i++)
			{
				if (done()) return true;
				WWW.WaitPending(TimeSpan.FromSeconds(Math.Max(deltaTime, 0.05f)));
				System.Threading.Thread.Sleep(1);
				Step(deltaTime);
			}
			return done();
		}

		// Stand-in hook: the app loses or regains the focus (a store sheet, a call); every live script gets OnApplicationFocus.
		public static void SetApplicationFocus(bool focus) { Lifecycle.CallAllWithArg("OnApplicationFocus", focus); }

		// Stand-in hook: destroys every object and clears the loop state and the registered resources, as a new process has them (for tests).
		public static void Reset()
		{
			foreach (GameObject go in s_objects.ToArray()) if (go.transform.parent == null) DestroyNow(go);
			s_objects.Clear(); s_behaviours.Clear(); s_ticked.Clear(); s_destroys.Clear(); s_endOfFrame.Clear(); s_endOfNextFrame.Clear();
			Coroutines.Clear(); Invokes.Clear(); Resources.Clear();
			Time.ResetClock();
			Application.ResetScene();
		}

		internal static void Register(GameObject go) { s_objects.Add(go); }
		internal static GameObject[] AllObjects() { return s_objects.Where(g => !g.m_destroyed && !g.IsAsset).ToArray(); }
		internal static void AtEndOfFrame(Action a) { if (s_inFrame) s_endOfFrame.Add(a); else a(); }
		internal static void AtEndOfNextFrame(Action a) { s_endOfNextFrame.Add(a); }

		internal static void ScheduleDestroy(Object obj, float delay)
		{
			float due = Time.time + delay;
			int i = s_destroys.FindIndex(kv => kv.Key == (object)obj);
			if (i >= 0) { if (due < s_destroys[i].Value) s_destroys[i] = new KeyValuePair<Object, float>(obj, due); return; }
			s_destroys.Add(new KeyValuePair<Object, float>(obj, due));
		}

		static void EndOfFrame()
		{
			foreach (var kv in s_destroys.ToArray())
				if (kv.Value <= Time.time)
				{
					s_destroys.Remove(kv);
					DestroyNow(kv.Key);
				}
			while (s_endOfFrame.Count > 0)
			{
				Action a = s_endOfFrame[0];
				s_endOfFrame.RemoveAt(0);
				a();
			}
		}

		internal static void DestroyNow(Object obj)
		{
			if (obj.m_destroyed) return;
			if (obj is GameObject go)
			{
				List<GameObject> all = new List<GameObject>();
				foreach (Transform t in go.transform.GetComponentsInChildren<Transform>(true)) all.Add(t.gameObject);
				foreach (GameObject g in all)
					foreach (MonoBehaviour mb in g.m_components.OfType<MonoBehaviour>().ToArray()) Lifecycle.Disable(mb);
				foreach (GameObject g in all)
					foreach (Component c in g.m_components.ToArray()) DestroyComponent(c);
				go.transform.DetachForDestroy();
				foreach (GameObject g in all) { g.m_destroyed = true; s_objects.Remove(g); }
			}
			else if (obj is Transform) Debug.LogError("Destroying the transform component is not permitted. Destroy the GameObject instead.");
			else if (obj is Component c)
			{
				if (c is MonoBehaviour mb) Lifecycle.Disable(mb);
				DestroyComponent(c);
				c.m_gameObject?.m_components.Remove(c);
			}
			else obj.m_destroyed = true;
		}

		static void DestroyComponent(Component c)
		{
			if (c.m_destroyed) return;
			if (c is MonoBehaviour mb)
			{
				Coroutines.Stop(mb, x => true);
				Invokes.Cancel(mb, null);
				if (mb.m_awoken) Lifecycle.Call(mb, "OnDestroy");
				s_behaviours.Remove(mb);
			}
			c.m_destroyed = true;
		}

		internal static void UnloadScene()
		{
			foreach (GameObject go in s_objects.ToArray())
				if (!go.m_destroyed && go.transform.parent == null && !go.m_keepOnLoad) DestroyNow(go);
			foreach (var kv in s_destroys.ToArray()) if (kv.Key.m_destroyed) s_destroys.Remove(kv);
		}
	}

	internal static class Lifecycle
	{
		internal static bool Live(GameObject go) { return go != null && !go.m_destroyed && go.activeInHierarchy && !go.IsAsset; }

		internal static void Added(Component c)
		{
			if (c is ITicked) EngineLoop.s_ticked.Add(c);
			if (c is ParticleSystem ps && ps.playOnAwake && Live(c.gameObject)) ps.Play(false);
			if (!(c is MonoBehaviour mb)) return;
			EngineLoop.s_behaviours.Add(mb);
			if (!Live(mb.gameObject)) return;
			Awake(mb);
			if (mb.m_enabled && !mb.m_destroyed && Live(mb.gameObject)) Enable(mb);
		}

		internal static void Activated(GameObject root)
		{
			foreach (Transform t in root.transform.GetComponentsInChildren<Transform>(true))
			{
				if (!Live(t.gameObject)) continue;
				foreach (ParticleSystem ps in t.gameObject.m_components.OfType<ParticleSystem>()) if (ps.playOnAwake) ps.Play(false);
				foreach (MonoBehaviour mb in t.gameObject.m_components.OfType<MonoBehaviour>().ToArray())
				{
					if (mb.m_destroyed || !Live(mb.gameObject)) continue;
					if (!mb.m_awoken) Awake(mb);
					if (mb.m_enabled && !mb.m_onEnabled && !mb.m_destroyed && Live(mb.gameObject)) Enable(mb);
				}
			}
		}

		internal static void Deactivated(GameObject root)
		{
			foreach (Transform t in root.transform.GetComponentsInChildren<Transform>(true))
				foreach (MonoBehaviour mb in t.gameObject.m_components.OfType<MonoBehaviour>().ToArray())
				{
					Disable(mb);
					Coroutines.Stop(mb, x => true);
				}
		}

		internal static void EnabledChanged(Behaviour b)
		{
			if (!(b is MonoBehaviour mb) || mb.m_destroyed || !mb.m_awoken || !Live(mb.gameObject)) return;
			if (mb.m_enabled) Enable(mb); else Disable(mb);
		}

		static void Awake(MonoBehaviour mb) { mb.m_awoken = true; Call(mb, "Awake"); }
		static void Enable(MonoBehaviour mb) { if (mb.m_onEnabled) return; mb.m_onEnabled = true; Call(mb, "OnEnable"); }
		internal static void Disable(MonoBehaviour mb) { if (!mb.m_onEnabled) return; mb.m_onEnabled = false; Call(mb, "OnDisable"); }

		internal static void Call(MonoBehaviour mb, string method) { Messages.Call(mb, method, null, out _); }

		internal static void CallAll(string method)
		{
			foreach (MonoBehaviour mb in EngineLoop.s_behaviours.ToArray())
				if (mb.m_started && !mb.m_destroyed && mb.m_enabled && Live(mb.gameObject) && Messages.Has(mb.GetType(), method))
					Messages.Call(mb, method, null, out _);
		}

		internal static void CallAllWithArg(string method, object arg)
		{
			foreach (MonoBehaviour mb in EngineLoop.s_behaviours.ToArray())
				if (mb.m_awoken && !mb.m_destroyed && Live(mb.gameObject) && Messages.Has(mb.GetType(), method))
					Messages.Call(mb, method, arg, out _);
		}
	}

	// Calls script methods by name (lifecycle messages, SendMessage, Invoke), like the engine does.
	internal static class Messages
	{
		static readonly Dictionary<(Type, string), MethodInfo[]> s_cache = new Dictionary<(Type, string), MethodInfo[]>();

		static MethodInfo[] Find(Type type, string name)
		{
			if (s_cache.TryGetValue((type, name), out MethodInfo[] found)) return found;
			List<MethodInfo> l = new List<MethodInfo>();
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && !m.ContainsGenericParameters && !l.Any(x => x.GetBaseDefinition() == m.GetBaseDefinition()))
						l.Add(m);
			return s_cache[(type, name)] = l.ToArray();
		}

		internal static bool Has(Type type, string name) { return Find(type, name).Length > 0; }

		internal static object Call(MonoBehaviour target, string name, object value, out bool found)
		{
			MethodInfo[] ms = Find(target.GetType(), name);
			found = ms.Length > 0;
			if (!found) return null;
			MethodInfo m = ms.FirstOrDefault(x => x.GetParameters().Length == 1 && value != null && x.GetParameters()[0].ParameterType.IsInstanceOfType(value))
				?? ms.FirstOrDefault(x => x.GetParameters().Length == 0) ?? ms[0];
			object[] args = null;
			if (m.GetParameters().Length == 1)
			{
				Type pt = m.GetParameters()[0].ParameterType;
				object arg = value;
				if (arg != null && !pt.IsInstanceOfType(arg))
				{
					try { arg = Convert.ChangeType(arg, pt); }
					catch { Debug.LogError("Failed to call function " + name + " of class " + target.GetType().Name + ": argument type mismatch"); return null; }
				}
				if (arg == null && pt.IsValueType) arg = Activator.CreateInstance(pt);
				args = new[] { arg };
			}
			try { return m.Invoke(target, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException ?? e); return null; }
		}

		internal static bool Send(GameObject go, string name, object value)
		{
			bool any = false;
			foreach (Component c in go.m_components.ToArray())
				if (c is MonoBehaviour mb && !mb.m_destroyed)
				{
					Call(mb, name, value, out bool found);
					any |= found;
				}
			return any;
		}
	}

	public class YieldInstruction { }
	public sealed class WaitForSeconds : YieldInstruction { internal readonly float m_Seconds; public WaitForSeconds(float seconds) { m_Seconds = seconds; } }
	public sealed class WaitForEndOfFrame : YieldInstruction { }
	public sealed class WaitForFixedUpdate : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour m_owner;
		internal IEnumerator m_routine;
		internal string m_method;
		internal object m_wait;
		internal float m_until;
		internal int m_frame;
		internal long m_seq;
		internal bool m_done;
		internal readonly List<Coroutine> m_waiters = new List<Coroutine>();
		internal Coroutine() { }
	}

	internal static class Coroutines
	{
		internal enum Phase { Fixed, Update, EndOfFrame }
		static readonly List<Coroutine> s_running = new List<Coroutine>();
		static long s_seq;

		internal static void Clear() { s_running.Clear(); }

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string method)
		{
			if (routine == null) return null;
			if (!Lifecycle.Live(owner.gameObject))
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { m_owner = owner, m_routine = routine, m_method = method };
			s_running.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			while (!c.m_done)
			{
				bool more;
				try { more = c.m_routine.MoveNext(); }
				catch (Exception e) { Debug.LogException(e); more = false; }
				if (c.m_done) return;
				if (!more) { Finish(c); return; }
				object y = c.m_routine.Current;
				c.m_wait = y; c.m_frame = Time.frameCount; c.m_seq = ++s_seq;
				if (y is WaitForSeconds w) c.m_until = Time.time + w.m_Seconds;
				else if (y is Coroutine other)
				{
					if (other.m_done) continue;
					other.m_waiters.Add(c);
				}
				return;
			}
		}

		static void Finish(Coroutine c)
		{
			c.m_done = true;
			s_running.Remove(c);
			foreach (Coroutine w in c.m_waiters.ToArray()) if (!w.m_done && w.m_wait == c) Advance(w);
		}

		internal static void Stop(MonoBehaviour owner, Func<Coroutine, bool> which)
		{
			foreach (Coroutine c in s_running.ToArray())
				if (c.m_owner == (object)owner && !c.m_done && which(c)) Kill(c);
		}

		static void Kill(Coroutine c)
		{
			c.m_done = true;
			s_running.Remove(c);
		}

		internal static void Resume(Phase phase)
		{
			long seqAtStart = s_seq;
			foreach (Coroutine c in s_running.ToArray())
			{
				if (c.m_done) continue;
				if (c.m_owner.m_destroyed || !Lifecycle.Live(c.m_owner.gameObject)) { Kill(c); continue; }
				object w = c.m_wait;
				bool go;
				switch (phase)
				{
					case Phase.Fixed: go = w is WaitForFixedUpdate && c.m_frame < Time.frameCount; break;
					case Phase.EndOfFrame: go = w is WaitForEndOfFrame && c.m_seq <= seqAtStart; break;
					default:
						if (c.m_frame >= Time.frameCount || w is WaitForFixedUpdate || w is WaitForEndOfFrame || w is Coroutine) go = false;
						else if (w is WaitForSeconds) go = Time.time >= c.m_until;
						else if (w is WWW www) go = www.DoneOrDisposed;
						else if (w is AsyncOperation op) go = op.isDone;
						else go = true;
						break;
				}
				if (go) Advance(c);
			}
		}
	}

	internal static class Invokes
	{
		sealed class Entry { public MonoBehaviour owner; public string method; public float due; public int frame; }
		static readonly List<Entry> s_entries = new List<Entry>();

		internal static void Clear() { s_entries.Clear(); }
		internal static void Add(MonoBehaviour owner, string method, float delay)
		{
			s_entries.Add(new Entry { owner = owner, method = method, due = Time.time + delay, frame = Time.frameCount });
		}
		internal static void Cancel(MonoBehaviour owner, string method) { s_entries.RemoveAll(e => e.owner == (object)owner && (method == null || e.method == method)); }

		internal static void Run()
		{
			foreach (Entry e in s_entries.ToArray())
			{
				if (!s_entries.Contains(e) || e.frame >= Time.frameCount || Time.time < e.due) continue;
				s_entries.Remove(e);
				if (e.owner.m_destroyed) continue;
				Messages.Call(e.owner, e.method, null, out bool found);
				if (!found) Debug.LogError("Trying to Invoke method: " + e.owner.GetType().Name + "." + e.method + " couldn't be called.");
			}
		}
	}

	// Instantiate: copies a GameObject hierarchy and its components' serialized fields, remapping references into the copy.
	internal static class Cloner
	{
		internal static Object Instantiate(Object original, Vector3? position, Quaternion? rotation)
		{
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject srcRoot = original as GameObject ?? (original as Component)?.gameObject;
			if (srcRoot == null) return original.CloneShallow();
			Dictionary<object, Object> map = new Dictionary<object, Object>();
			GameObject root = CopyTree(srcRoot, null, map);
			root.name = srcRoot.name + "(Clone)";
			if (position.HasValue) root.transform.position = position.Value;
			if (rotation.HasValue) root.transform.rotation = rotation.Value;
			foreach (var kv in map)
				if (kv.Key is Component src && !(src is Transform)) CopyFields(src, (Component)kv.Value, map);
			root.m_activeSelf = srcRoot.m_activeSelf;
			if (Lifecycle.Live(root)) Lifecycle.Activated(root);
			return map[original];
		}

		static GameObject CopyTree(GameObject src, Transform parent, Dictionary<object, Object> map)
		{
			GameObject go = new GameObject(src.name);
			go.m_activeSelf = parent != null && src.m_activeSelf;
			go.tag = src.tag; go.layer = src.layer;
			map[src] = go; map[src.transform] = go.transform;
			if (parent != null) go.transform.SetParent(parent, false);
			go.transform.localPosition = src.transform.localPosition;
			go.transform.localRotation = src.transform.localRotation;
			go.transform.localScale = src.transform.localScale;
			foreach (Component c in src.m_components)
			{
				if (c is Transform || c.m_destroyed) continue;
				Component n = (Component)Activator.CreateInstance(c.GetType(), true);
				n.m_gameObject = go;
				go.m_components.Add(n);
				if (n is MonoBehaviour mb) EngineLoop.s_behaviours.Add(mb);
				if (n is ITicked) EngineLoop.s_ticked.Add(n);
				map[c] = n;
			}
			foreach (Transform ch in src.transform.m_children) CopyTree(ch.gameObject, go.transform, map);
			return go;
		}

		static bool StandIn(Type t)
		{
			string a = t.Assembly.GetName().Name;
			return a == "UnityEngine" || a == "NGUI" || a == "Plugins";
		}

		static void CopyFields(object src, object dst, Dictionary<object, Object> map)
		{
			if (src is Behaviour b) ((Behaviour)dst).m_enabled = b.m_enabled;
			for (Type t = src.GetType(); t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType)
			{
				bool all = StandIn(t);
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					if (!all && !f.IsPublic && !f.IsDefined(typeof(SerializeField), false)) continue;
					object v = f.GetValue(src);
					if (Serializable(v)) f.SetValue(dst, CopyValue(v, map, 0));
				}
			}
		}

		static bool Serializable(object v)
		{
			if (v == null || v is Object || v is string || v.GetType().IsValueType) return true;
			Type t = v.GetType();
			if (t.IsArray) return true;
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return true;
			return t.IsDefined(typeof(SerializableAttribute), false) && !typeof(Delegate).IsAssignableFrom(t) && t.Namespace != "System" && !(t.Namespace ?? "").StartsWith("System.");
		}

		static object CopyValue(object v, Dictionary<object, Object> map, int depth)
		{
			if (v == null || v is string || v.GetType().IsValueType) return v;
			if (v is Object o) return map.TryGetValue(o, out Object n) ? n : o;
			if (depth > 8) return v;
			Type t = v.GetType();
			if (t.IsArray)
			{
				Array src = (Array)v;
				Array a = Array.CreateInstance(t.GetElementType(), src.Length);
				for (int i = 0; i < src.Length; i++) a.SetValue(CopyValue(src.GetValue(i), map, depth + 1), i);
				return a;
			}
			if (v is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList l = (IList)Activator.CreateInstance(t);
				foreach (object e in list) l.Add(CopyValue(e, map, depth + 1));
				return l;
			}
			if (!Serializable(v)) return v;
			object copy = s_memberwise.Invoke(v, null);
			for (Type bt = t; bt != null && bt != typeof(object); bt = bt.BaseType)
				foreach (FieldInfo f in bt.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object fv = f.GetValue(v);
					if (!f.IsInitOnly && !f.IsDefined(typeof(NonSerializedAttribute), false) && Serializable(fv)) f.SetValue(copy, CopyValue(fv, map, depth + 1));
				}
			return copy;
		}

		static readonly MethodInfo s_memberwise = typeof(object).GetMethod("MemberwiseClone", BindingFlags.Instance | BindingFlags.NonPublic);
	}

	public static class Time
	{
		static double s_time, s_unscaledTime;
		static float s_deltaTime, s_unscaledDeltaTime, s_smooth = 1f / 30f;
		static int s_frameCount;

		public static float time { get { return (float)s_time; } }
		public static float deltaTime { get { return s_deltaTime; } }
		public static float smoothDeltaTime { get { return s_smooth; } }
		public static float unscaledDeltaTime { get { return s_unscaledDeltaTime; } }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get { return s_frameCount; } }
		// The loop's own clock (unscaled): runs stay repeatable however fast the frames run.
		public static float realtimeSinceStartup { get { return (float)s_unscaledTime; } }

		internal static void Advance(float dt)
		{
			s_frameCount++;
			s_unscaledDeltaTime = dt;
			s_unscaledTime += dt;
			s_deltaTime = dt * timeScale;
			s_time += s_deltaTime;
			s_smooth = s_smooth * 0.8f + s_deltaTime * 0.2f;
		}
		internal static void ResetClock() { s_time = s_unscaledTime = 0; s_deltaTime = s_unscaledDeltaTime = 0f; s_frameCount = 0; timeScale = 1f; }
	}
}
