// Stand-in for Unity's scripting API: rendering, camera, audio, animation, particles, physics and navigation as plain holders of the values the code sets and reads.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	// Engine components that advance with the frame loop (animation, particles, navigation).
	internal interface ITicked { void Tick(float dt); }

	public enum FontStyle { Normal, Bold }
	public enum PlayMode { StopSameLayer = 0, StopAll = 4 }
	public enum QueueMode { CompleteOthers = 0, PlayNow = 2 }
	public enum FullScreenMovieControlMode { Hidden = 3 }
	public enum FullScreenMovieScalingMode { AspectFill = 2 }
	public enum NavMeshPathStatus { PathComplete, PathInvalid = 2 }

	public class Shader : Object
	{
		/// <summary>
		/// Any name gives a new shader here, whereas Unity's Shader.Find gives null for a shader it
		/// cannot find.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	// Nothing is drawn, so a texture keeps no pixels.
	public class Texture : Object { }
	public class Texture2D : Texture { }

	public class Material : Object
	{
		readonly Dictionary<string, object> m_props = new Dictionary<string, object>();
		public Shader shader { get; set; }
		public Color color { get; set; } = Color.white;
		public int renderQueue { get; set; } = -1;
		public void SetColor(string name, Color value) { if (name == "_Color") color = value; else m_props[name] = value; }
		public void SetVector(string name, Vector4 value) { m_props[name] = value; }
		public void SetTexture(string name, Texture value) { m_props[name] = value; }
		/// <summary>
		/// The answer comes from fixed names and the properties set so far, not from the shader as
		/// in Unity.
		/// </summary>
		public bool HasProperty(string name) { return name == "_Color" || name == "_MainTex" || m_props.ContainsKey(name); }
	}

	public class Mesh : Object { }

	public class Renderer : Component
	{
		public bool enabled = true;
		public Material[] sharedMaterials { get; set; } = new Material[0];
		/// <summary>
		/// This hands back the shared array itself, whereas Unity's Renderer.materials gives
		/// per-renderer instances of the materials.
		/// </summary>
		public Material[] materials { get { return sharedMaterials; } }
		public Material material { get { return sharedMaterials.Length > 0 ? sharedMaterials[0] : null; } }
	}
	public class SkinnedMeshRenderer : Renderer
	{
		public Transform[] bones { get; set; } = new Transform[0];
		public Mesh sharedMesh { get; set; }
	}
	public class LineRenderer : Renderer
	{
		// Nothing is drawn: colours, widths and positions are accepted.
		public void SetColors(Color start, Color end) { }
		public void SetWidth(float start, float end) { }
		public void SetPosition(int index, Vector3 position) { }
	}

	public class Light : Behaviour
	{
		public Color color;
	}

	public static class RenderSettings
	{
		/// <summary>
		/// The fog colour is fixed at gray and read-only here, whereas Unity takes it from the
		/// scene's settings and lets it be set.
		/// </summary>
		public static Color fogColor { get; } = Color.gray;
		public static float fogStartDistance, fogEndDistance;
	}

	// A perspective camera (nothing makes one orthographic).
	public class Camera : Behaviour
	{
		public float fieldOfView { get; set; } = 60f;
		public float orthographicSize { get; set; } = 5f;
		/// <summary>
		/// The near plane is fixed at 0.3, depth at 0 and cullingMask at everything, all read-only
		/// here; Unity lets all three be set.
		/// </summary>
		public float nearClipPlane { get; } = 0.3f;
		public float farClipPlane { get; set; } = 1000f;
		public float depth { get; }
		public int cullingMask { get; } = -1;
		public Color backgroundColor;
		public Rect rect { get; set; } = new Rect(0, 0, 1, 1);
		public Rect pixelRect { get { Rect r = rect; return new Rect(r.x * Screen.width, r.y * Screen.height, r.width * Screen.width, r.height * Screen.height); } }
		public int pixelWidth { get { return (int)pixelRect.width; } }
		public int pixelHeight { get { return (int)pixelRect.height; } }
		public float aspect { get { return pixelHeight > 0 ? (float)pixelWidth / pixelHeight : 1f; } }

		public static Camera main { get { return Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.tag == "MainCamera"); } }
		public static Camera[] allCameras { get { return Object.FindObjectsOfType<Camera>().Where(c => c.enabled).ToArray(); } }

		// Projection math from the camera's transform, field of view and viewport rect.
		public Vector3 WorldToViewportPoint(Vector3 p)
		{
			Vector3 l = Quaternion.Inverse(transform.rotation) * (p - transform.position);
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * l.z;
			if (h == 0f) h = 1e-6f;
			return new Vector3(l.x / (h * aspect) * 0.5f + 0.5f, l.y / h * 0.5f + 0.5f, l.z);
		}
		public Vector3 ViewportToWorldPoint(Vector3 v)
		{
			float h = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad) * v.z;
			Vector3 l = new Vector3((v.x - 0.5f) * 2f * h * aspect, (v.y - 0.5f) * 2f * h, v.z);
			return transform.position + transform.rotation * l;
		}
		public Vector3 ViewportToScreenPoint(Vector3 v) { Rect r = pixelRect; return new Vector3(r.x + v.x * r.width, r.y + v.y * r.height, v.z); }
		public Vector3 ScreenToViewportPoint(Vector3 s) { Rect r = pixelRect; return new Vector3((s.x - r.x) / r.width, (s.y - r.y) / r.height, s.z); }
		public Vector3 WorldToScreenPoint(Vector3 p) { return ViewportToScreenPoint(WorldToViewportPoint(p)); }
		public Vector3 ScreenToWorldPoint(Vector3 s) { return ViewportToWorldPoint(ScreenToViewportPoint(s)); }
		public Ray ViewportPointToRay(Vector3 v)
		{
			Vector3 near = ViewportToWorldPoint(new Vector3(v.x, v.y, nearClipPlane));
			return new Ray(near, near - transform.position);
		}
		public Ray ScreenPointToRay(Vector3 s) { return ViewportPointToRay(ScreenToViewportPoint(s)); }
	}

	// No clip data is loaded (Resources.Load answers no clips), so nothing is heard.
	public class AudioClip : Object
	{
		/// <summary>
		/// The length is always 0 here, whereas Unity reports the clip's duration.
		/// </summary>
		public float length { get; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public bool loop;
		public float volume { get; set; } = 1f;
		public bool isPlaying { get; private set; }
		public void Play() { PlayDelayed(0f); }
		/// <summary>
		/// The delay is ignored here and the source counts as playing at once when it has a clip;
		/// Unity starts the clip only after the delay.
		/// </summary>
		public void PlayDelayed(float delay) { isPlaying = clip != null; }
		public void PlayOneShot(AudioClip c, float volumeScale = 1f) { }
		public void Stop() { isPlaying = false; }
		// A temporary object holding the clip's source; it goes at the end of the frame.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position, float volume = 1f)
		{
			AudioSource s = new GameObject("One shot audio").AddComponent<AudioSource>();
			s.clip = clip; s.volume = volume; s.Play();
			// Unity keeps this object for the clip's length rather than removing it at the end of
			// the frame.
			Object.Destroy(s.gameObject);
		}
	}

	public class AnimationClip : Object
	{
		// Stand-in hook: the clip's length in seconds.
		public float length { get; set; } = 1f;
		public WrapMode wrapMode { get; set; }
		readonly List<AnimationEvent> m_events = new List<AnimationEvent>();
		public AnimationEvent[] events { get { return m_events.ToArray(); } }
		public void AddEvent(AnimationEvent evt) { m_events.Add(evt); }
	}

	[Serializable]
	public class AnimationState
	{
		public static implicit operator bool(AnimationState s) { return s != null; }
		internal AnimationState(AnimationClip clip, string name) { this.clip = clip; this.name = name; wrapMode = clip.wrapMode; }
		public AnimationClip clip { get; private set; }
		public string name { get; set; }
		public float length { get { return clip.length; } }
		public float time { get; set; }
		public float speed { get; set; } = 1f;
		public bool enabled { get; set; }
		public WrapMode wrapMode { get; set; }
	}

	public class AnimationEvent
	{
		public string functionName { get; set; }
		/// <summary>
		/// The string, float and int parameters are read-only here and keep their defaults, whereas
		/// Unity lets them be set.
		/// </summary>
		public string stringParameter { get; }
		public float floatParameter { get; }
		public int intParameter { get; }
		public Object objectReferenceParameter { get; set; }
		public float time { get; set; }
		public AnimationState animationState { get; internal set; }
	}

	// Legacy Animation: states advance with the loop and stop at the clip's end unless they loop.
	public class Animation : Behaviour, IEnumerable, ITicked
	{
		List<AnimationState> m_states = new List<AnimationState>();
		readonly List<AnimationState> m_queue = new List<AnimationState>();
		public AnimationClip clip { get; set; }
		public WrapMode wrapMode { get; set; }
		public bool isPlaying { get { return m_states.Any(s => s.enabled); } }
		public AnimationState this[string name] { get { return m_states.FirstOrDefault(s => s.name == name); } }
		public IEnumerator GetEnumerator() { return m_states.ToArray().GetEnumerator(); }

		// Stand-in hook as well as engine API: the example/tests give an Animation its clips this way.
		public void AddClip(AnimationClip c, string newName) { m_states.RemoveAll(x => x.name == newName); m_states.Add(new AnimationState(c, newName)); if (clip == null) clip = c; }
		public AnimationClip GetClip(string name) { return this[name]?.clip; }
		public bool IsPlaying(string name) { AnimationState s = this[name]; return s != null && s.enabled; }

		public bool Play() { return clip != null && Play(m_states.FirstOrDefault(s => s.clip == clip)?.name ?? clip.name); }
		public bool Play(string animation, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = this[animation];
			if (s == null) { Debug.LogWarning("The animation state " + animation + " could not be played because it couldn't be found!"); return false; }
			foreach (AnimationState o in m_states) if (o != s) o.enabled = false; // all states share layer 0
			m_queue.Clear();
			s.enabled = true; s.time = 0f;
			if (s.wrapMode == WrapMode.Default) s.wrapMode = wrapMode;
			return true;
		}
		/// <summary>
		/// The switch happens at once with no blend, whereas Unity fades over fadeLength.
		/// </summary>
		public void CrossFade(string animation, float fadeLength = 0.3f, PlayMode mode = PlayMode.StopSameLayer) { Play(animation, mode); }
		public AnimationState PlayQueued(string animation, QueueMode queue = QueueMode.CompleteOthers, PlayMode mode = PlayMode.StopSameLayer)
		{
			AnimationState s = this[animation];
			if (s == null) return null;
			if (queue == QueueMode.PlayNow || !isPlaying) Play(animation, mode);
			else m_queue.Add(s);
			return s;
		}
		public void Stop() { foreach (AnimationState s in m_states) { s.enabled = false; s.time = 0f; } m_queue.Clear(); }

		void ITicked.Tick(float dt)
		{
			if (!enabled) return;
			foreach (AnimationState s in m_states.ToArray())
			{
				if (!s.enabled) continue;
				float from = s.time;
				s.time += dt * s.speed;
				bool looping = s.wrapMode == WrapMode.Loop;
				FireEvents(s, from, looping ? s.time : Mathf.Min(s.time, s.length), looping);
				if (!s.enabled) continue;
				if (s.time >= s.length && !looping)
				{
					s.enabled = false; s.time = 0f;
					if (m_queue.Count > 0) { AnimationState next = m_queue[0]; m_queue.RemoveAt(0); next.enabled = true; next.time = 0f; }
				}
			}
		}

		// Animation events: each event whose time the state passed this frame calls the method by name on the scripts of this object (as a coroutine when it returns one).
		void FireEvents(AnimationState s, float from, float to, bool looping)
		{
			AnimationEvent[] events = s.clip.events;
			if (events.Length == 0 || to <= from) return;
			float len = s.length > 0f ? s.length : 1f;
			for (int cycle = looping ? (int)(from / len) : 0; cycle <= (looping ? (int)(to / len) : 0); cycle++)
				foreach (AnimationEvent e in events)
				{
					float t = e.time + cycle * len;
					bool atEnd = !looping && t == to && to >= s.length;
					if (t < from || (t >= to && !atEnd)) continue;
					e.animationState = s;
					bool any = false;
					foreach (MonoBehaviour mb in gameObject.GetComponents<MonoBehaviour>())
					{
						if (mb.m_destroyed) continue;
						object r = Messages.Call(mb, e.functionName, e, out bool found);
						any |= found;
						if (r is IEnumerator routine) Coroutines.Start(mb, routine, null);
					}
					if (!any) Debug.LogError("AnimationEvent '" + e.functionName + "' on animation '" + s.name + "' has no receiver!");
				}
		}
	}

	// Animator: nothing animates in the stand-in; the calls are accepted.
	public class Animator : Behaviour
	{
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) { }
		public void SetTrigger(string name) { }
		public void StopPlayback() { }
	}

	// Particle system: plays for its duration (or forever when looping) and then stops.
	public class ParticleSystem : Component, ITicked
	{
		bool m_playing;
		/// <summary>
		/// The duration is fixed at 5 seconds here, whereas Unity's is the system's configured
		/// duration.
		/// </summary>
		public float duration { get; } = 5f;
		public bool loop { get; set; } = true;
		public bool playOnAwake { get; set; } = true;
		public float time { get; set; }
		public float startSize { get; set; } = 1f;
		public Color startColor { get; set; } = Color.white;
		public float emissionRate { get; set; } = 10f;
		public bool enableEmission { get; set; } = true;
		public float playbackSpeed { get; set; } = 1f;
		/// <summary>
		/// This is an estimate rather than Unity's count of live particles: emissionRate times the
		/// time played, capped at the duration, and at least 1 while playing and emitting. For
		/// example, rate 10 gives 1 at time 0.05 and 50 at time 7.
		/// </summary>
		public int particleCount { get { return m_playing && enableEmission ? Mathf.Max(1, (int)(emissionRate * Mathf.Min(time, duration))) : 0; } }

		IEnumerable<ParticleSystem> All(bool withChildren) { return withChildren ? GetComponentsInChildren<ParticleSystem>(true) : new[] { this }; }
		public void Play(bool withChildren = true) { foreach (ParticleSystem p in All(withChildren)) { p.m_playing = true; p.time = 0f; } }
		public void Stop(bool withChildren = true) { foreach (ParticleSystem p in All(withChildren)) p.m_playing = false; }
		public void Clear(bool withChildren = true) { foreach (ParticleSystem p in All(withChildren)) p.time = 0f; }
		void ITicked.Tick(float dt)
		{
			if (!m_playing) return;
			time += dt * playbackSpeed;
			if (!loop && time >= duration) m_playing = false;
		}
	}

	public static class LayerMask
	{
		static readonly List<string> s_names = new List<string> { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "" };
		// Project layers are settings the stand-in doesn't have: a new name gets the next free user layer.
		public static int NameToLayer(string layerName)
		{
			if (string.IsNullOrEmpty(layerName)) return -1;
			int i = s_names.IndexOf(layerName);
			if (i >= 0) return i;
			if (s_names.Count >= 32) return -1;
			// Unity answers -1 for any name missing from the project settings. Here the list
			// starts with eight slots, so the first unknown name becomes layer 8.
			s_names.Add(layerName);
			return s_names.Count - 1;
		}
	}

	public struct RaycastHit
	{
		public Vector3 point { get; set; }
		public float distance { get; set; }
	}

	// Colliders are boxes in world space (from center, size and the transform); Raycast tests a ray against that box.
	public class Collider : Component
	{
		public bool enabled { get; set; } = true;
		public bool isTrigger { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position, Vector3.zero); } }
		public bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			Bounds b = bounds;
			// tmin starts at 0, so a ray whose origin lies inside a box hits it at distance 0.
			// Unity's raycasts do not detect a collider that contains the origin.
			float tmin = 0f, tmax = maxDistance;
			for (int i = 0; i < 3; i++)
			{
				float o = ray.origin[i], d = ray.direction[i], lo = b.min[i], hi = b.max[i];
				if (Mathf.Abs(d) < 1e-8f) { if (o < lo || o > hi) return false; continue; }
				float t1 = (lo - o) / d, t2 = (hi - o) / d;
				if (t1 > t2) { float t = t1; t1 = t2; t2 = t; }
				tmin = Mathf.Max(tmin, t1); tmax = Mathf.Min(tmax, t2);
				if (tmin > tmax) return false;
			}
			hitInfo = new RaycastHit { point = ray.GetPoint(tmin), distance = tmin };
			return true;
		}
	}
	public class BoxCollider : Collider
	{
		public Vector3 center { get; set; }
		public Vector3 size { get; set; } = Vector3.one;
		/// <summary>
		/// The box's size is not rotated, so the test box stays axis-aligned while only the center
		/// follows rotation. Unity tests the rotated box.
		/// </summary>
		public override Bounds bounds { get { return new Bounds(transform.TransformPoint(center), Abs(Vector3.Scale(size, transform.lossyScale))); } }
		internal static Vector3 Abs(Vector3 v) { return new Vector3(Mathf.Abs(v.x), Mathf.Abs(v.y), Mathf.Abs(v.z)); }
	}
	// Upright (y axis) capsule around the transform's position.
	public class CapsuleCollider : Collider
	{
		public float radius { get; set; } = 0.5f;
		public float height { get; set; } = 2f;
		public override Bounds bounds
		{
			get
			{
				// The capsule is tested as its bounding box, so the corners beside the rounded
				// ends count as hits. Unity tests the true capsule and lets it lie along any axis.
				Vector3 size = new Vector3(2f * radius, Mathf.Max(height, 2f * radius), 2f * radius);
				return new Bounds(transform.position, BoxCollider.Abs(Vector3.Scale(size, transform.lossyScale)));
			}
		}
	}

	public class Rigidbody : Component
	{
		public bool useGravity = true;
	}

	public static class Physics
	{
		public const int DefaultRaycastLayers = -5;
		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			return Raycast(new Ray(origin, direction), out RaycastHit _, maxDistance, layerMask);
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = float.PositiveInfinity, int layerMask = DefaultRaycastLayers)
		{
			hitInfo = new RaycastHit();
			bool any = false;
			foreach (Collider c in Object.FindObjectsOfType<Collider>())
				if (c.enabled && (layerMask & (1 << c.gameObject.layer)) != 0 && c.Raycast(ray, out RaycastHit h, maxDistance) && (!any || h.distance < hitInfo.distance))
				{ hitInfo = h; any = true; }
			return any;
		}
	}

	// Navigation: the whole world is walkable ground; an agent's path is pending until its next tick computes it, then it walks straight to its destination at its speed.
	public struct NavMeshHit
	{
		public Vector3 position { get; set; }
		public bool hit { get; set; }
	}

	public class NavMeshPath
	{
		public NavMeshPathStatus status { get; internal set; } = NavMeshPathStatus.PathInvalid;
	}

	public static class NavMesh
	{
		public static bool SamplePosition(Vector3 sourcePosition, out NavMeshHit hit, float maxDistance, int areaMask)
		{
			// Every position counts as on the mesh here, whereas Unity returns false when no
			// navmesh lies within maxDistance.
			hit = new NavMeshHit { position = sourcePosition, hit = true };
			return true;
		}
		public static int GetNavMeshLayerFromName(string layerName) { return layerName == "Default" ? 0 : layerName == "Not Walkable" ? 1 : layerName == "Jump" ? 2 : -1; }
	}

	public class NavMeshAgent : Behaviour, ITicked
	{
		Vector3 m_destination;
		bool m_hasPath, m_stopped, m_pending;
		public float speed { get; set; } = 3.5f;
		public float angularSpeed;
		public float stoppingDistance { get; set; }
		public float radius { get; set; } = 0.5f;
		public Vector3 velocity;
		public Vector3 nextPosition { set { transform.position = value; } }
		public bool pathPending { get { return m_pending; } }
		public NavMeshPathStatus pathStatus { get { return m_hasPath ? NavMeshPathStatus.PathComplete : NavMeshPathStatus.PathInvalid; } }
		public float remainingDistance { get { return m_hasPath ? Vector3.Distance(transform.position, m_destination) : 0f; } }
		public Vector3 destination { set { SetDestination(value); } }

		public bool SetDestination(Vector3 target) { m_destination = target; m_hasPath = true; m_stopped = false; m_pending = true; return true; }
		public bool CalculatePath(Vector3 targetPosition, NavMeshPath path) { path.status = NavMeshPathStatus.PathComplete; return true; }
		public void ResetPath() { m_hasPath = false; m_pending = false; }
		public void Stop() { m_stopped = true; }
		public void Resume() { m_stopped = false; }
		public bool Warp(Vector3 newPosition) { transform.position = newPosition; m_hasPath = false; m_pending = false; return true; }

		void ITicked.Tick(float dt)
		{
			m_pending = false;
			if (!enabled || !m_hasPath || m_stopped) return;
			Vector3 to = m_destination - transform.position;
			float dist = to.magnitude;
			if (dist <= Mathf.Max(stoppingDistance, 1e-3f)) return;
			transform.position += to / dist * Mathf.Min(speed * dt, dist);
			if (new Vector3(to.x, 0f, to.z).sqrMagnitude > 1e-6f) transform.rotation = Quaternion.LookRotation(new Vector3(to.x, 0f, to.z));
		}
	}

	public static class Handheld
	{
		// Stand-in: no movie player; the request is printed and counts as played.
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode)
		{
			Console.WriteLine("[movie] " + path);
			return true;
		}
	}

	// Immediate-mode debug GUI and gizmos: nothing is drawn, so no button is ever pressed.
	public static class Gizmos
	{
		public static Color color;
		public static void DrawCube(Vector3 center, Vector3 size) { }
	}

	public class GUILayoutOption { }
	public static class GUILayout
	{
		public static bool Button(string text, params GUILayoutOption[] options) { return false; }
		public static string TextArea(string text, params GUILayoutOption[] options) { return text; }
		public static void Space(float pixels) { }
		public static void BeginHorizontal(params GUILayoutOption[] options) { }
		public static void EndHorizontal() { }
		public static void BeginVertical(params GUILayoutOption[] options) { }
		public static void EndVertical() { }
		public static Vector2 BeginScrollView(Vector2 scrollPosition, params GUILayoutOption[] options) { return scrollPosition; }
		public static void EndScrollView() { }
	}
}
