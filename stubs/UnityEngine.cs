// Stand-in for the Unity engine (UnityEngine): only the types and members the game's scripts call.
// It runs the scripts' life cycle (Awake/OnEnable on AddComponent or when first active, Start on the next frame, Update
// each frame, coroutines), keeps a scene of GameObjects with a Transform hierarchy, reads files and
// http addresses through WWW, and gives blank placeholder objects for scene objects, prefab
// children and assets that are not in the tree. Engine (at the end) runs frames for the host and
// the tests.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor, WindowsEditor, IPhonePlayer, Android, WP8Player }
	public enum KeyCode { None, Escape }
	public enum IMECompositionMode { Auto, On, Off }
	public enum TouchScreenKeyboardType { Default }
	public enum TextureFormat { ARGB32 }
	public enum AudioDataLoadState { Unloaded, Loading, Loaded, Failed }

	[AttributeUsage(AttributeTargets.Class)]
	public sealed class ExecuteInEditMode : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public sealed class SerializeField : Attribute { }

	// ---------------------------------------------------------------- math

	public struct Vector2
	{
		public float x, y;
		public Vector2(float x, float y) { this.x = x; this.y = y; }
		public static implicit operator Vector2(Vector3 v) { return new Vector2(v.x, v.y); }
		public static implicit operator Vector3(Vector2 v) { return new Vector3(v.x, v.y, 0f); }
		public override string ToString() { return "(" + x + ", " + y + ")"; }
	}

	public struct Vector3
	{
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }

		public static Vector3 zero { get { return new Vector3(0f, 0f, 0f); } }
		public static Vector3 up { get { return new Vector3(0f, 1f, 0f); } }
		public static Vector3 forward { get { return new Vector3(0f, 0f, 1f); } }

		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
		internal static Vector3 Mul(Vector3 a, float d) { return new Vector3(a.x * d, a.y * d, a.z * d); }
		internal static Vector3 Scale(Vector3 a, Vector3 b) { return new Vector3(a.x * b.x, a.y * b.y, a.z * b.z); }
		internal static Vector3 Cross(Vector3 a, Vector3 b) { return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x); }
		internal float SqrMagnitude { get { return x * x + y * y + z * z; } }
		internal Vector3 Normalized
		{
			get
			{
				float m = (float)Math.Sqrt(SqrMagnitude);
				return m > 1e-5f ? Mul(this, 1f / m) : zero;
			}
		}

		public static bool operator ==(Vector3 lhs, Vector3 rhs) { return (lhs - rhs).SqrMagnitude < 1e-10f; }
		public static bool operator !=(Vector3 lhs, Vector3 rhs) { return !(lhs == rhs); }
		public override bool Equals(object other) { return other is Vector3 v && x == v.x && y == v.y && z == v.z; }
		public override int GetHashCode() { return HashCode.Combine(x, y, z); }
		public override string ToString() { return "(" + x + ", " + y + ", " + z + ")"; }
	}

	public struct Quaternion
	{
		public float x, y, z, w;
		public Quaternion(float x, float y, float z, float w) { this.x = x; this.y = y; this.z = z; this.w = w; }

		internal static Quaternion identity { get { return new Quaternion(0f, 0f, 0f, 1f); } }

		public static Quaternion operator *(Quaternion a, Quaternion b)
		{
			return new Quaternion(
				a.w * b.x + a.x * b.w + a.y * b.z - a.z * b.y,
				a.w * b.y + a.y * b.w + a.z * b.x - a.x * b.z,
				a.w * b.z + a.z * b.w + a.x * b.y - a.y * b.x,
				a.w * b.w - a.x * b.x - a.y * b.y - a.z * b.z);
		}

		public static Vector3 operator *(Quaternion rotation, Vector3 point)
		{
			// v' = v + 2w(q x v) + 2 q x (q x v)
			Vector3 q = new Vector3(rotation.x, rotation.y, rotation.z);
			Vector3 t = Vector3.Mul(Vector3.Cross(q, point), 2f);
			return point + Vector3.Mul(t, rotation.w) + Vector3.Cross(q, t);
		}

		internal Quaternion Inverse { get { return new Quaternion(-x, -y, -z, w); } }

		// Rotation whose forward (z) axis points along forward and whose up axis is near upwards.
		internal static Quaternion LookRotation(Vector3 forward, Vector3 upwards)
		{
			Vector3 f = forward.Normalized;
			if (f.SqrMagnitude == 0f)
				return identity;
			Vector3 r = Vector3.Cross(upwards, f).Normalized;
			if (r.SqrMagnitude == 0f)
				r = Vector3.Cross(Math.Abs(f.y) < 0.9f ? Vector3.up : new Vector3(1f, 0f, 0f), f).Normalized;
			Vector3 u = Vector3.Cross(f, r);
			// Rotation matrix with columns r, u, f.
			float m00 = r.x, m01 = u.x, m02 = f.x;
			float m10 = r.y, m11 = u.y, m12 = f.y;
			float m20 = r.z, m21 = u.z, m22 = f.z;
			float trace = m00 + m11 + m22;
			Quaternion q;
			if (trace > 0f)
			{
				float s = (float)Math.Sqrt(trace + 1f) * 2f;
				q = new Quaternion((m21 - m12) / s, (m02 - m20) / s, (m10 - m01) / s, 0.25f * s);
			}
			else if (m00 > m11 && m00 > m22)
			{
				float s = (float)Math.Sqrt(1f + m00 - m11 - m22) * 2f;
				q = new Quaternion(0.25f * s, (m01 + m10) / s, (m02 + m20) / s, (m21 - m12) / s);
			}
			else if (m11 > m22)
			{
				float s = (float)Math.Sqrt(1f + m11 - m00 - m22) * 2f;
				q = new Quaternion((m01 + m10) / s, 0.25f * s, (m12 + m21) / s, (m02 - m20) / s);
			}
			else
			{
				float s = (float)Math.Sqrt(1f + m22 - m00 - m11) * 2f;
				q = new Quaternion((m02 + m20) / s, (m12 + m21) / s, 0.25f * s, (m10 - m01) / s);
			}
			return q;
		}
	}

	public struct Color
	{
		public float r, g, b, a;
		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }
	}

	public struct Rect
	{
		public float x, y, width, height;
		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }
	}

	public static class Mathf
	{
		public static float Abs(float f) { return Math.Abs(f); }
	}

	public static class Random
	{
		static readonly System.Random rng = new System.Random();
		public static int Range(int minInclusive, int maxExclusive) { return maxExclusive <= minInclusive ? minInclusive : rng.Next(minInclusive, maxExclusive); }
		public static float Range(float minInclusive, float maxInclusive) { return minInclusive + (float)rng.NextDouble() * (maxInclusive - minInclusive); }
	}

	// ---------------------------------------------------------------- static services

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.Error.WriteLine("Error: " + message); }
	}

	public static class Application
	{
		public static string dataPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets");
		public static string streamingAssetsPath = Path.Combine(Directory.GetCurrentDirectory(), "Assets", "StreamingAssets");
		/// <summary>
		/// The paths are fixed from the working and temporary folders. In Unity they depend on the
		/// platform and the installed application.
		/// </summary>
		public static string persistentDataPath = Path.Combine(Path.GetTempPath(), "persistent");
		/// <summary>
		/// Fixed at WindowsEditor here. In Unity platform reports where the game is actually
		/// running.
		/// </summary>
		public static RuntimePlatform platform = RuntimePlatform.WindowsEditor;
	}

	public static class Time
	{
		static readonly Stopwatch clock = Stopwatch.StartNew();
		public static float time;
		/// <summary>
		/// Fixed here, and Scene.RunFrame adds it to time each frame. Unity measures deltaTime from
		/// real frame time.
		/// </summary>
		public static float deltaTime = 1f / 30f;
		public static float realtimeSinceStartup { get { return (float)clock.Elapsed.TotalSeconds; } }
	}

	public static class Screen
	{
		/// <summary>
		/// A fixed portrait size here that code can assign. In Unity width and height report the
		/// actual screen.
		/// </summary>
		public static int width = 640;
		public static int height = 1136;
	}

	public static class SystemInfo
	{
		/// <summary>
		/// A fixed string in this stub. In Unity deviceUniqueIdentifier is read from the device.
		/// </summary>
		public static string deviceUniqueIdentifier = "0123456789abcdef0123456789abcdef";
	}

	public static class Input
	{
		public static IMECompositionMode imeCompositionMode;
		/// <summary>
		/// Always false here, since the stub has no keyboard input. Unity reports a key pressed
		/// during the frame.
		/// </summary>
		public static bool GetKeyDown(KeyCode key) { return false; }
	}

	public class TouchScreenKeyboard
	{
		public string text;
		public bool active;

		public static TouchScreenKeyboard Open(string text, TouchScreenKeyboardType keyboardType, bool autocorrection, bool multiline, bool secure, bool alert)
		{
			// Shows nothing and is active from the start. Unity opens the on-screen keyboard, and
			// the user's typing fills text.
			return new TouchScreenKeyboard { text = text, active = true };
		}
	}

	// ---------------------------------------------------------------- objects

	public class Object
	{
		string objectName = string.Empty;
		internal bool destroyed;

		public virtual string name { get { return objectName; } set { objectName = value; } }

		public static implicit operator bool(Object exists) { return !IsNull(exists); }
		public static bool operator ==(Object a, Object b)
		{
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn)
				return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return other is Object o ? this == o : other == null && IsNull(this); }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		/// <summary>
		/// Destroys at once here: it runs OnDestroy and marks the object destroyed in the same
		/// call, with no OnDisable first. Unity's Destroy waits until the current frame's Update
		/// loop has ended, and it calls OnDisable before OnDestroy.
		/// </summary>
		public static void Destroy(Object obj)
		{
			if (IsNull(obj))
				return;
			if (obj is GameObject go)
				go.DestroyNow();
			else if (obj is Transform t)
				Debug.LogError("Destroying the Transform of " + t.gameObject.name + " is not allowed");
			else if (obj is Component c)
				c.gameObject.RemoveComponent(c);
			else
				obj.destroyed = true;
		}

		public static void DestroyObject(Object obj) { Destroy(obj); }

		/// <summary>
		/// Does nothing in this stub because it never loads another scene. Unity marks the object
		/// so that it survives the next scene load.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		public static Object FindObjectOfType(Type type)
		{
			// Returns a component from inactive objects as well. Unity's FindObjectOfType skips
			// inactive objects.
			foreach (GameObject go in Scene.Live())
				foreach (Component c in go.components)
					if (type.IsInstanceOfType(c) && !c.destroyed)
						return c;
			return null;
		}

		public static Object Instantiate(Object original)
		{
			if (IsNull(original))
				throw new ArgumentException("The Object you want to instantiate is null.");
			switch (original)
			{
				case GameObject go:
					return go.CloneTree(null);
				case Component c:
					{
						GameObject clone = c.gameObject.CloneTree(null);
						int index = c.gameObject.components.IndexOf(c);
						return clone.components[index];
					}
				case TextAsset ta:
					return new TextAsset(ta.text, ta.bytes) { name = ta.name + "(Clone)" };
				default:
					{
						Object copy = (Object)original.MemberwiseClone();
						copy.name = original.name + "(Clone)";
						return copy;
					}
			}
		}

		public static T Instantiate<T>(T original) where T : Object
		{
			return (T)Instantiate((Object)original);
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool isPlaceholder;
		internal bool isAsset;
		bool active = true;
		Transform cachedTransform;

		public GameObject() : this("New Game Object", false, false) { }

		internal GameObject(string name, bool placeholder, bool asset)
		{
			this.name = name;
			isPlaceholder = placeholder;
			isAsset = asset;
			cachedTransform = new Transform();
			cachedTransform.AttachTo(this);
			components.Add(cachedTransform);
			if (!asset)
				Scene.objects.Add(this);
		}

		public Transform transform { get { return cachedTransform; } }
		public GameObject gameObject { get { return this; } }
		public bool activeSelf { get { return active; } }

		internal bool activeInHierarchy
		{
			get
			{
				for (Transform t = cachedTransform; t != null; t = t.parent)
					if (!t.gameObject.active)
						return false;
				return true;
			}
		}

		public void SetActive(bool value)
		{
			if (active == value)
				return;
			bool wasActive = activeInHierarchy;
			active = value;
			if (!wasActive && activeInHierarchy)
				foreach (Behaviour b in cachedTransform.SelfAndDescendants().SelectMany(t => t.gameObject.components).OfType<Behaviour>().ToList())
					if (b is MonoBehaviour mb && !mb.awoken)
						mb.Awaken();
					else if (b.enabled && b.gameObject.activeInHierarchy)
						b.Call("OnEnable");
			if (wasActive && !value)
				foreach (Behaviour b in cachedTransform.SelfAndDescendants().SelectMany(t => t.gameObject.components).OfType<Behaviour>().ToList())
					if (b.enabled)
						b.Call("OnDisable");
		}

		public Component AddComponent(Type t)
		{
			Component c = (Component)Activator.CreateInstance(t, true);
			c.AttachTo(this);
			components.Add(c);
			// As in Unity, a prefab asset's scripts do not wake; their copies do when instantiated.
			if (!isAsset)
				c.Awaken();
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T found && !c.destroyed)
					return found;
			// On a placeholder object, a missing component is added and returned. Unity's
			// GetComponent returns null when the object has no such component.
			if (isPlaceholder && typeof(Component).IsAssignableFrom(typeof(T)) && !typeof(T).IsAbstract)
				return (T)(object)AddComponent(typeof(T));
			return default(T);
		}

		public static GameObject Find(string name)
		{
			string[] parts = name.Trim('/').Split('/');
			GameObject root = null;
			foreach (GameObject go in Scene.Live())
				if (go.name == parts[0] && go.transform.parent == null && go.activeSelf)
				{
					root = go;
					break;
				}
			if (root == null && parts.Length == 1)
				foreach (GameObject go in Scene.Live())
					if (go.name == name && go.activeInHierarchy)
						return go;
			// When no object matches, this stub makes a placeholder root and caches it by name.
			// Unity's GameObject.Find returns null when nothing matches, and it only finds active
			// objects.
			if (root == null)
			{
				if (!Scene.placeholders.TryGetValue(parts[0], out root) || root == null)
				{
					root = new GameObject(parts[0], true, false);
					Scene.placeholders[parts[0]] = root;
				}
			}
			return parts.Length == 1 ? root : root.transform.Find(string.Join("/", parts, 1, parts.Length - 1)).gameObject;
		}

		internal void RemoveComponent(Component c)
		{
			if (!components.Remove(c))
				return;
			c.Call("OnDestroy");
			c.destroyed = true;
		}

		internal void DestroyNow()
		{
			if (destroyed)
				return;
			foreach (Transform child in cachedTransform.children.ToList())
				child.gameObject.DestroyNow();
			foreach (Component c in components.ToList())
				if (!(c is Transform))
					c.Call("OnDestroy");
			foreach (Component c in components)
				c.destroyed = true;
			destroyed = true;
			cachedTransform.parent = null;
			Scene.objects.Remove(this);
		}

		// Copies this object and its children; fields that point into the copied tree are re-pointed
		// to the copies, then Awake runs on the copies as on newly added components.
		internal GameObject CloneTree(Transform parent)
		{
			Dictionary<Object, Object> map = new Dictionary<Object, Object>(ReferenceEqualityComparer.Instance);
			GameObject clone = CopyTree(map, false);
			clone.name = name + "(Clone)";
			if (parent != null)
				clone.transform.parent = parent;
			foreach (Object copy in map.Values)
				if (copy is Component c && !(c is Transform))
					Scene.RemapFields(c, map);
			foreach (Object copy in map.Values.ToList())
				if (copy is Component c && !(c is Transform))
					c.Awaken();
			return clone;
		}

		GameObject CopyTree(Dictionary<Object, Object> map, bool asset)
		{
			GameObject copy = new GameObject(name, isPlaceholder, asset);
			copy.active = active;
			map[this] = copy;
			map[cachedTransform] = copy.cachedTransform;
			copy.cachedTransform.localPosition = cachedTransform.localPosition;
			copy.cachedTransform.localRotation = cachedTransform.localRotation;
			copy.cachedTransform.localScale = cachedTransform.localScale;
			foreach (Component c in components)
			{
				if (c is Transform)
					continue;
				Component cc = c.CloneComponent();
				cc.AttachTo(copy);
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in cachedTransform.children)
				child.gameObject.CopyTree(map, asset).cachedTransform.SetParentInternal(copy.cachedTransform);
			return copy;
		}
	}

	public class Component : Object
	{
		GameObject owner;

		internal void AttachTo(GameObject go) { owner = go; }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public Renderer renderer { get { return GetComponent<Renderer>(); } }
		public override string name { get { return owner.name; } set { owner.name = value; } }

		public T GetComponent<T>() { return owner.GetComponent<T>(); }

		internal Component CloneComponent()
		{
			Component c = (Component)MemberwiseClone();
			c.ResetForClone();
			return c;
		}

		internal virtual void ResetForClone() { }

		internal virtual void Awaken() { }

		// Calls a message method (Awake, Start, Update, ...) of any visibility if the script has one.
		internal void Call(string method, params object[] args)
		{
			MethodInfo m = Scene.FindMethod(GetType(), method);
			if (m == null || m.GetParameters().Length != args.Length)
				return;
			try
			{
				object result = m.Invoke(this, args);
				if (result is IEnumerator routine && this is MonoBehaviour mb)
					mb.StartCoroutine(routine);
			}
			catch (TargetInvocationException e)
			{
				Scene.LogException(e.InnerException ?? e);
			}
		}
	}

	public class Behaviour : Component
	{
		/// <summary>
		/// Here enabled is a plain field, so changing it never calls OnEnable or OnDisable. In
		/// Unity the enabled property does call them.
		/// </summary>
		public bool enabled = true;
	}

	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1f, 1f, 1f);
		internal Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get { return parentTransform; }
			set { SetParentInternal(value); }
		}

		internal void SetParentInternal(Transform value)
		{
			if (ReferenceEquals(value, null) || value.destroyed)
				value = null;
			if (ReferenceEquals(parentTransform, value))
				return;
			parentTransform?.children.Remove(this);
			parentTransform = value;
			value?.children.Add(this);
		}

		Vector3 LossyScale
		{
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.LossyScale, localScale); }
		}

		public Vector3 position
		{
			get
			{
				if (parentTransform == null)
					return localPosition;
				return parentTransform.position + parentTransform.rotation * Vector3.Scale(parentTransform.LossyScale, localPosition);
			}
			set
			{
				if (parentTransform == null)
				{
					localPosition = value;
					return;
				}
				Vector3 local = parentTransform.rotation.Inverse * (value - parentTransform.position);
				Vector3 s = parentTransform.LossyScale;
				localPosition = new Vector3(s.x != 0f ? local.x / s.x : 0f, s.y != 0f ? local.y / s.y : 0f, s.z != 0f ? local.z / s.z : 0f);
			}
		}

		public Quaternion rotation
		{
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : parentTransform.rotation.Inverse * value; }
		}

		public void LookAt(Vector3 worldPosition) { LookAt(worldPosition, Vector3.up); }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp)
		{
			Vector3 dir = worldPosition - position;
			if (dir.SqrMagnitude < 1e-10f)
				return;
			rotation = Quaternion.LookRotation(dir, worldUp);
		}

		// Child by name or "a/b" path; a missing step is made as a placeholder child.
		public Transform Find(string n)
		{
			Transform t = this;
			foreach (string part in n.Split('/'))
			{
				if (part.Length == 0)
					continue;
				Transform next = null;
				foreach (Transform child in t.children)
					if (child.gameObject.name == part && !child.destroyed)
					{
						next = child;
						break;
					}
				// A missing step becomes a new placeholder child. Unity's Transform.Find returns
				// null when a step of the path is missing.
				if (next == null)
				{
					next = new GameObject(part, true, t.gameObject.isAsset).transform;
					next.SetParentInternal(t);
				}
				t = next;
			}
			return t;
		}

		internal IEnumerable<Transform> SelfAndDescendants()
		{
			yield return this;
			foreach (Transform child in children.ToList())
				foreach (Transform t in child.SelfAndDescendants())
					yield return t;
		}
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool started;
		internal bool awoken;

		// As in Unity, Awake waits until the object is active: a scene's values go in before it.
		internal override void Awaken()
		{
			if (awoken || !gameObject.activeInHierarchy)
				return;
			awoken = true;
			Call("Awake");
			if (enabled)
				Call("OnEnable");
		}

		internal override void ResetForClone() { started = false; awoken = false; }

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			return Scene.Start(this, routine, null);
		}

		public Coroutine StartCoroutine(string methodName) { return StartCoroutine(methodName, null); }

		public Coroutine StartCoroutine(string methodName, object value)
		{
			MethodInfo m = Scene.FindMethod(GetType(), methodName);
			if (m == null)
			{
				Debug.LogError("Coroutine '" + methodName + "' couldn't be started!");
				return null;
			}
			object routine;
			try
			{
				routine = m.Invoke(this, m.GetParameters().Length == 0 ? null : new object[] { value });
			}
			catch (TargetInvocationException e)
			{
				Scene.LogException(e.InnerException ?? e);
				return null;
			}
			return routine is IEnumerator e2 ? Scene.Start(this, e2, methodName) : null;
		}

		public void StopCoroutine(string methodName)
		{
			foreach (Coroutine c in Scene.coroutines)
				if (ReferenceEquals(c.owner, this) && c.methodName == methodName)
					c.done = true;
		}

		public void StopCoroutine(Coroutine routine)
		{
			if (routine != null && ReferenceEquals(routine.owner, this))
				routine.done = true;
		}
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		Material mat;
		public Material material { get { return mat ?? (mat = new Material()); } set { mat = value; } }
		internal override void ResetForClone() { mat = mat == null ? null : (Material)mat.MemberwiseCloneMaterial(); }
	}

	public class MeshRenderer : Renderer { }

	public class Collider : Component
	{
		public bool enabled = true;
	}

	public class BoxCollider : Collider
	{
		public Vector3 size = new Vector3(1f, 1f, 1f);
	}

	public class TextMesh : Component
	{
		public string text = string.Empty;
		public float characterSize = 1f;
		public float lineSpacing = 1f;
		public Color color = new Color(1f, 1f, 1f, 1f);
	}

	public class AudioSource : Behaviour
	{
		public float volume = 1f;
		public bool loop;
		public AudioClip lastPlayedClip;
		/// <summary>
		/// Plays no sound here and only keeps the clip for tests to inspect. Unity plays the clip.
		/// </summary>
		public void PlayOneShot(AudioClip clip) { lastPlayedClip = clip; }
	}

	public struct AnimatorStateInfo
	{
		public float length;
	}

	public class Animator : Behaviour
	{
		/// <summary>
		/// Play ignores the state name and changes nothing in this stub.
		/// </summary>
		public void Play(string stateName) { }
		/// <summary>
		/// Every state has a length of 1 here. In Unity the length is that of the state currently
		/// playing.
		/// </summary>
		public AnimatorStateInfo GetCurrentAnimatorStateInfo(int layerIndex) { return new AnimatorStateInfo { length = 1f }; }
	}

	public class ParticleSystem : Component
	{
		public struct MainModule
		{
			public float duration;
		}

		/// <summary>
		/// Duration is always 1 in this stub. In Unity main is a property, and its duration comes
		/// from the particle system.
		/// </summary>
		public MainModule main = new MainModule { duration = 1f };
	}

	// ---------------------------------------------------------------- assets

	public class TextAsset : Object
	{
		readonly string content;
		readonly byte[] data;

		internal TextAsset(string text, byte[] bytes)
		{
			content = text;
			data = bytes;
		}

		public string text { get { return content; } }
		internal byte[] bytes { get { return data; } }
	}

	public class Texture : Object
	{
		/// <summary>
		/// Every texture starts at 512 by 512 here. In Unity the size comes from the texture asset.
		/// </summary>
		public int width = 512;
		public int height = 512;
	}

	public class Texture2D : Texture
	{
		// A 1x1 transparent PNG.
		static readonly byte[] BlankPng = Convert.FromBase64String(
			"iVBORw0KGgoAAAANSUhEUgAAAAEAAAABCAYAAAAfFcSJAAAADUlEQVR42mNkYPhfDwAChwGA60e6kgAAAABJRU5ErkJggg==");

		public Texture2D(int width, int height, TextureFormat format, bool mipChain)
		{
			this.width = width;
			this.height = height;
		}

		/// <summary>
		/// ReadPixels and Apply do nothing here. In Unity they copy screen pixels into the texture
		/// and upload them.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) { }
		public void Apply() { }
		/// <summary>
		/// Always returns the same fixed image, whatever the texture holds. In Unity the result
		/// encodes the texture's own pixels.
		/// </summary>
		public byte[] EncodeToPNG() { return (byte[])BlankPng.Clone(); }
	}

	public class Shader : Object
	{
		/// <summary>
		/// Always returns a new shader under the given name. Unity's Shader.Find returns null when
		/// no shader has that name.
		/// </summary>
		public static Shader Find(string name) { return new Shader { name = name }; }
	}

	public class Material : Object
	{
		public Texture mainTexture;
		public Color color = new Color(1f, 1f, 1f, 1f);
		public Shader shader;
		public Vector2 mainTextureOffset;

		/// <summary>
		/// Any property name sets mainTextureOffset here. In Unity only the main texture's property
		/// name does that; other names set other textures.
		/// </summary>
		public void SetTextureOffset(string name, Vector2 value) { mainTextureOffset = value; }

		internal object MemberwiseCloneMaterial() { return MemberwiseClone(); }
	}

	public class AudioClip : Object
	{
		public AudioDataLoadState loadState = AudioDataLoadState.Loaded;
	}

	public class AssetBundle : Object
	{
		public Object mainAsset;

		/// <summary>
		/// Does nothing in this stub.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { }

		public T LoadAsset<T>(string name) where T : Object
		{
			// Ignores the name and returns only a blank texture, clip, material or shader, or null
			// for any other type. Unity loads the named asset from the bundle.
			return Resources.BlankAsset(typeof(T)) as T;
		}

		public static AssetBundle CreateFromFile(string path) { return LoadFromFile(path); }

		public static AssetBundle LoadFromFile(string path)
		{
			return File.Exists(path) ? FromBytes(File.ReadAllBytes(path), Path.GetFileNameWithoutExtension(path)) : null;
		}

		internal static AssetBundle FromBytes(byte[] bytes, string name)
		{
			// The bundle's mainAsset is a TextAsset holding the whole file as text. In Unity
			// mainAsset is the object stored as the bundle's main asset.
			return new AssetBundle { name = name, mainAsset = new TextAsset(WWW.Decode(bytes), bytes) { name = name } };
		}
	}

	public static class Resources
	{
		static readonly string[] TextExtensions = { ".txt", ".json", ".bytes" };

		public static Object Load(string path) { return Load(path, null); }

		// A text file under Assets/Resources gives a TextAsset; a missing GameObject gives a blank
		// placeholder prefab (not in the scene); a missing plain asset gives a blank one.
		public static Object Load(string path, Type systemTypeInstance)
		{
			Type type = systemTypeInstance ?? typeof(Object);
			if (type.IsAssignableFrom(typeof(TextAsset)))
				foreach (string ext in TextExtensions)
				{
					string file = Path.Combine(Application.dataPath, "Resources", path + ext);
					if (File.Exists(file))
					{
						byte[] bytes = File.ReadAllBytes(file);
						return new TextAsset(WWW.Decode(bytes), bytes) { name = Path.GetFileName(path) };
					}
				}
			// Unity's Resources.Load returns null for a path that has no asset. This stub returns
			// a placeholder prefab or a blank asset instead.
			if (type == typeof(GameObject))
			{
				if (!Scene.prefabs.TryGetValue(path, out GameObject prefab))
				{
					prefab = new GameObject(Path.GetFileName(path), true, true);
					Scene.prefabs[path] = prefab;
				}
				return prefab;
			}
			return BlankAsset(type);
		}

		internal static Object BlankAsset(Type type)
		{
			if (type == typeof(Texture) || type == typeof(AudioClip) || type == typeof(Material) || type == typeof(Shader))
				return (Object)Activator.CreateInstance(type);
			return null;
		}

		/// <summary>
		/// Does nothing in this stub.
		/// </summary>
		public static void UnloadUnusedAssets() { }
	}

	// ---------------------------------------------------------------- coroutines and waiting

	public class YieldInstruction { }

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public sealed class WaitForEndOfFrame : YieldInstruction { }

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string methodName;
		internal IEnumerator routine;
		internal bool done;
		internal Func<bool> waitUntil;
		internal int resumeFrame;
	}

	// ---------------------------------------------------------------- WWW

	public class WWWForm
	{
		/// <summary>
		/// Both methods drop what they are given, so a form carries no data in this stub. Unity's
		/// WWWForm collects fields and files into the request body.
		/// </summary>
		public void AddField(string fieldName, string value) { }

		public void AddBinaryData(string fieldName, byte[] contents, string fileName) { }
	}

	// Reads file:// and plain paths at once; http(s) addresses are fetched in the background and
	// isDone turns true when the reply has arrived.
	public class WWW : IDisposable
	{
		static readonly HttpClient http = new HttpClient();
		internal static int inFlight;

		readonly string url;
		Task<(byte[] body, string error)> request;
		bool finished;
		byte[] body = new byte[0];
		string failure;
		AssetBundle bundle;

		public WWW(string url) : this(url, null, null) { }

		public WWW(string url, byte[] postData) : this(url, postData, null) { }

		public WWW(string url, byte[] postData, Dictionary<string, string> headers)
		{
			this.url = url;
			if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
			{
				Interlocked.Increment(ref inFlight);
				request = Fetch(url, postData, headers);
			}
			else
			{
				string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? Uri.UnescapeDataString(url.Substring(7)) : url;
				try
				{
					body = File.ReadAllBytes(path);
				}
				catch (Exception e)
				{
					failure = "Couldn't open file " + path + ": " + e.Message;
				}
				finished = true;
			}
		}

		static async Task<(byte[], string)> Fetch(string url, byte[] postData, Dictionary<string, string> headers)
		{
			try
			{
				HttpRequestMessage msg = new HttpRequestMessage(postData == null ? System.Net.Http.HttpMethod.Get : System.Net.Http.HttpMethod.Post, url);
				if (postData != null)
				{
					msg.Content = new ByteArrayContent(postData);
					string contentType = "application/x-www-form-urlencoded";
					if (headers != null)
						foreach (KeyValuePair<string, string> h in headers)
						{
							if (h.Key.Equals("Content-Type", StringComparison.OrdinalIgnoreCase))
								contentType = h.Value;
							else
								msg.Headers.TryAddWithoutValidation(h.Key, h.Value);
						}
					msg.Content.Headers.TryAddWithoutValidation("Content-Type", contentType);
				}
				using HttpResponseMessage reply = await http.SendAsync(msg).ConfigureAwait(false);
				byte[] bytes = await reply.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
				return (bytes, reply.IsSuccessStatusCode ? null : (int)reply.StatusCode + " " + reply.ReasonPhrase);
			}
			catch (Exception e)
			{
				return (new byte[0], e.Message);
			}
			finally
			{
				Interlocked.Decrement(ref inFlight);
			}
		}

		public bool isDone
		{
			get
			{
				if (!finished && request != null && request.IsCompleted)
				{
					(body, failure) = request.Result;
					finished = true;
				}
				return finished;
			}
		}

		public string error { get { return isDone ? failure : null; } }
		public byte[] bytes { get { return isDone ? body : new byte[0]; } }
		public string text { get { return isDone ? Decode(body) : string.Empty; } }

		public AssetBundle assetBundle
		{
			get
			{
				// A bundle is made only when the address ends in .unity3d, and it wraps the raw
				// bytes as text. Unity reads the downloaded bytes as an asset bundle.
				if (bundle == null && isDone && failure == null && url.EndsWith(".unity3d", StringComparison.OrdinalIgnoreCase))
					bundle = AssetBundle.FromBytes(body, Path.GetFileNameWithoutExtension(url));
				return bundle;
			}
		}

		public void Dispose() { }

		internal static string Decode(byte[] bytes)
		{
			return new UTF8Encoding(false).GetString(bytes).TrimStart('\uFEFF');
		}
	}

	// ---------------------------------------------------------------- the scene and frames

	static class Scene
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly Dictionary<string, GameObject> placeholders = new Dictionary<string, GameObject>();
		internal static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		internal static int frame;
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

		internal static List<GameObject> Live() { return objects.Where(o => !o.destroyed).ToList(); }

		internal static MethodInfo FindMethod(Type type, string name)
		{
			lock (methods)
			{
				if (!methods.TryGetValue((type, name), out MethodInfo m))
				{
					for (Type t = type; t != null && m == null; t = t.BaseType)
						m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
							.Where(x => x.Name == name && x.GetParameters().Length <= 1)
							.OrderBy(x => x.GetParameters().Length)
							.FirstOrDefault();
					methods[(type, name)] = m;
				}
				return m;
			}
		}

		internal static void LogException(Exception e)
		{
			Console.Error.WriteLine("Exception: " + e);
		}

		// As in Unity, a copy holds its own arrays and lists; the objects in them are re-pointed too.
		internal static void RemapFields(Component c, Dictionary<Object, Object> map)
		{
			for (Type t = c.GetType(); t != typeof(Component) && t != null; t = t.BaseType)
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					object value = f.GetValue(c);
					if (value is Array array)
						f.SetValue(c, value = array.Clone());
					else if (value is IList && f.FieldType.IsGenericType && f.FieldType.GetGenericTypeDefinition() == typeof(List<>))
						f.SetValue(c, value = Activator.CreateInstance(f.FieldType, value));
					if (value is IList items && !(value is Array { Rank: > 1 }))
						for (int i = 0; i < items.Count; i++)
							if (items[i] is Object item && map.TryGetValue(item, out Object itemCopy))
								items[i] = itemCopy;
					if (typeof(Object).IsAssignableFrom(f.FieldType) && value is Object o && map.TryGetValue(o, out Object copy))
						f.SetValue(c, copy);
				}
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string methodName)
		{
			Coroutine co = new Coroutine { owner = owner, methodName = methodName };
			if (routine == null)
			{
				co.done = true;
				return co;
			}
			co.routine = routine;
			coroutines.Add(co);
			Step(co);
			return co;
		}

		// Runs the coroutine to its next yield and records what it waits for.
		static void Step(Coroutine co)
		{
			co.waitUntil = null;
			while (!co.done)
			{
				if (co.owner.destroyed)
				{
					co.done = true;
					return;
				}
				IEnumerator top = co.routine;
				bool more;
				try
				{
					more = top.MoveNext();
				}
				catch (Exception e)
				{
					LogException(e);
					co.done = true;
					return;
				}
				if (!more)
				{
					co.done = true;
					return;
				}
				switch (top.Current)
				{
					case WaitForSeconds w:
						{
							float until = Time.time + w.seconds;
							co.waitUntil = () => Time.time >= until;
							co.resumeFrame = frame + 1;
							return;
						}
					case WaitForEndOfFrame _:
						co.resumeFrame = frame;
						return;
					case WWW www:
						co.waitUntil = () => www.isDone;
						co.resumeFrame = frame + 1;
						return;
					case Coroutine other:
						co.waitUntil = () => other.done;
						co.resumeFrame = other.done ? frame : frame + 1;
						return;
					case IEnumerator nested:
						{
							Coroutine child = Start(co.owner, nested, null);
							if (child.done)
								continue;
							co.waitUntil = () => child.done;
							co.resumeFrame = frame + 1;
							return;
						}
					default:
						co.resumeFrame = frame + 1;
						return;
				}
			}
		}

		internal static void RunFrame()
		{
			frame++;
			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject go in Live())
				if (go.activeInHierarchy)
					foreach (Component c in go.components)
						if (c is MonoBehaviour mb)
							behaviours.Add(mb);
			foreach (MonoBehaviour mb in behaviours)
				if (!mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
				{
					mb.started = true;
					mb.Call("Start");
				}
			foreach (MonoBehaviour mb in behaviours)
				if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.activeInHierarchy)
					mb.Call("Update");
			foreach (Coroutine co in coroutines.ToList())
			{
				if (co.done || co.owner.destroyed)
				{
					co.done = true;
					continue;
				}
				if (co.resumeFrame > frame || (co.waitUntil != null && !co.waitUntil()))
					continue;
				Step(co);
			}
			coroutines.RemoveAll(c => c.done);
			Time.time += Time.deltaTime;
		}

		internal static void Clear()
		{
			foreach (GameObject go in objects.ToList())
			{
				foreach (Component c in go.components)
					c.destroyed = true;
				go.destroyed = true;
			}
			objects.Clear();
			placeholders.Clear();
			prefabs.Clear();
			foreach (Coroutine co in coroutines)
				co.done = true;
			coroutines.Clear();
			frame = 0;
			Time.time = 0f;
		}

		internal static void Broadcast(string method, params object[] args)
		{
			foreach (GameObject go in Live())
				foreach (Component c in go.components.ToList())
					if (c is MonoBehaviour && !c.destroyed)
						c.Call(method, args);
		}
	}

	// The host's and the tests' handle on the engine stand-in.
	public static class Engine
	{
		// Runs n frames: Start for components not started yet, Update, then the coroutines.
		public static void RunFrames(int n)
		{
			for (int i = 0; i < n; i++)
				Scene.RunFrame();
		}

		// Runs frames until done() or maxFrames; while a download is out each frame waits 10 ms of real
		// time, so a 10 s timeout of frame time leaves a loopback server 3 s to answer.
		public static bool RunUntil(Func<bool> done, int maxFrames = 20000)
		{
			for (int i = 0; i < maxFrames && !done(); i++)
			{
				Scene.RunFrame();
				if (Volatile.Read(ref WWW.inFlight) > 0)
					Thread.Sleep(10);
			}
			return done();
		}

		// Destroys every object, drops every coroutine and puts Time.time back to 0.
		public static void Reset() { Scene.Clear(); }

		// Quitting: OnApplicationQuit on every live component.
		public static void Quit() { Scene.Broadcast("OnApplicationQuit"); }

		public static void Pause(bool paused) { Scene.Broadcast("OnApplicationPause", paused); }
	}
}
