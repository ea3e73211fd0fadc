// Stand-in for the Unity engine's scene part: objects, components and their messages, transforms, the camera,
// and plain box physics. It renders nothing; a host builds the scene in code and calls Engine.Frame.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute {}

	[AttributeUsage(AttributeTargets.Class)]
	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu(string menuName) {}
	}

	public class Object
	{
		internal bool m_destroyed;

		/// <summary>
		/// Each component keeps its own name here, null unless set; in Unity a component's name is
		/// its GameObject's name.
		/// </summary>
		public string name { get; set; }

		static bool IsNull(Object o) { return (object)o == null || o.m_destroyed; }

		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : !IsNull(b) && ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return this == o as Object; }
		public override int GetHashCode() { return base.GetHashCode(); }
		public override string ToString() { return name + " (" + GetType().FullName + ")"; }

		/// <summary>Runs OnDisable and OnDestroy on the object and its children, then removes them at once.</summary>
		public static void Destroy(Object obj)
		{
			// Only a GameObject can be destroyed here, since a component fails this cast; Unity
			// removes just that component, and it waits until the end of the frame to destroy.
			var go = (GameObject)obj;
			if (go.activeSelf)
				go.SetActive(false);
			foreach (GameObject g in go.Tree())
			{
				foreach (var b in g.m_components.OfType<MonoBehaviour>().Where(b => b.m_awoken))
					b.Call("OnDestroy");
				foreach (Object o in g.m_components.Append<Object>(g))
					o.m_destroyed = true;
				Engine.s_objects.Remove(g);
			}
			go.transform.parent = null;
		}

		/// <summary>
		/// Copies a hierarchy as Unity's serialisation does: new components through their constructors, given the
		/// original's public fields of value, string and Object types, references into the hierarchy mapped to the copy.
		/// </summary>
		public static T Instantiate<T>(T original) where T : Object
		{
			var go = original as GameObject ?? ((Component)(Object)original).gameObject;
			var map = new Dictionary<Object, Object>();
			GameObject copy = Copy(go, map);
			copy.name = go.name + "(Clone)";
			foreach (var pair in map.Where(p => p.Key is Component))
			{
				if (pair.Key is Behaviour b)
					((Behaviour)pair.Value).m_enabled = b.m_enabled;
				foreach (FieldInfo f in pair.Key.GetType().GetFields(BindingFlags.Public | BindingFlags.Instance))
				{
					object v = f.GetValue(pair.Key);
					if (v is Object o && map.ContainsKey(o))
						v = map[o];
					// A list or array field keeps what the copy's constructor gave it; Unity also
					// copies serialised lists, arrays and private [SerializeField] fields.
					if (f.FieldType.IsValueType || f.FieldType == typeof(string) || typeof(Object).IsAssignableFrom(f.FieldType))
						f.SetValue(pair.Value, v);
				}
			}
			foreach (GameObject g in copy.Tree().Where(g => g.activeInHierarchy).ToList())
				g.Activate(true);
			return (T)map[original];
		}

		static GameObject Copy(GameObject go, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(go.name) { tag = go.tag, activeSelf = go.activeSelf };
			map[go] = copy;
			map[go.transform] = copy.transform;
			foreach (Component c in go.m_components.Skip(1))
				map[c] = copy.Attach(c.GetType());
			foreach (Transform child in go.transform.m_children)
				Copy(child.gameObject, map).transform.SetParent(copy.transform, false);
			return copy;
		}

		public static Object FindObjectOfType(Type type) { return FindObjectsOfType(type).FirstOrDefault(); }

		public static Object[] FindObjectsOfType(Type type)
		{
			return Engine.s_objects.Where(g => g.activeInHierarchy).SelectMany(g => g.m_components).Where(type.IsInstanceOfType).ToArray();
		}
	}

	public sealed class GameObject : Object
	{
		internal readonly List<Component> m_components = new List<Component>();

		public string tag = "Untagged";
		public bool activeSelf { get; internal set; } = true;
		public Transform transform { get; }

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			transform = (Transform)Attach(typeof(Transform));
			Engine.s_objects.Add(this);
		}

		public bool activeInHierarchy
		{
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		internal IEnumerable<GameObject> Tree()
		{
			return new[] { this }.Concat(transform.m_children.ToList().SelectMany(c => c.gameObject.Tree()));
		}

		internal Component Attach(Type type)
		{
			var c = (Component)Activator.CreateInstance(type, true);
			c.gameObject = this;
			m_components.Add(c);
			return c;
		}

		public T AddComponent<T>() where T : Component
		{
			var c = (T)Attach(typeof(T));
			if (activeInHierarchy && c is MonoBehaviour b)
				b.Wake();
			return c;
		}

		public T GetComponent<T>() { return m_components.OfType<T>().FirstOrDefault(); }

		/// <summary>Awake (once) and OnEnable, or OnDisable, on each object whose activity in the hierarchy changes.</summary>
		public void SetActive(bool value)
		{
			var tree = Tree().ToList();
			var was = tree.Select(g => g.activeInHierarchy).ToList();
			activeSelf = value;
			for (int i = 0; i < tree.Count; i++)
				if (was[i] != tree[i].activeInHierarchy)
					tree[i].Activate(value);
		}

		internal void Activate(bool value)
		{
			foreach (var b in m_components.OfType<MonoBehaviour>().ToList())
			{
				if (value)
					b.Wake();
				else if (b.m_enabled)
					b.Call("OnDisable");
			}
		}

		/// <summary>
		/// The options are ignored: with RequireReceiver Unity logs an error when no behaviour has
		/// the method, and this stub does not.
		/// </summary>
		public void SendMessage(string methodName, SendMessageOptions options) { Send(methodName); }

		internal void Send(string methodName, params object[] args)
		{
			foreach (var b in m_components.OfType<MonoBehaviour>().ToList())
				b.Call(methodName, args);
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }

		public Transform transform { get { return gameObject.transform; } }

		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		public T GetComponentInChildren<T>()
		{
			return gameObject.Tree().Where(g => g.activeInHierarchy).Select(g => g.GetComponent<T>()).FirstOrDefault(c => c != null);
		}

		public bool CompareTag(string tag) { return gameObject.tag == tag; }
	}

	public class Behaviour : Component
	{
		internal bool m_enabled = true;

		public bool enabled
		{
			get { return m_enabled; }
			set
			{
				if (m_enabled == value)
					return;
				m_enabled = value;
				if (this is MonoBehaviour b && b.m_awoken && gameObject.activeInHierarchy)
					b.Call(value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		static readonly Dictionary<(Type, string), MethodInfo> s_methods = new Dictionary<(Type, string), MethodInfo>();

		internal bool m_awoken, m_started;

		/// <summary>Calls the message's method whatever its access, if this behaviour's class or a base of it has one.</summary>
		internal void Call(string message, params object[] args)
		{
			var key = (GetType(), message);
			if (!s_methods.TryGetValue(key, out MethodInfo method))
			{
				for (Type t = GetType(); method == null && t != typeof(MonoBehaviour); t = t.BaseType)
					method = t.GetMethod(message, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.DeclaredOnly, null, args.Select(a => a.GetType()).ToArray(), null);
				s_methods[key] = method;
			}
			method?.Invoke(this, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		internal void Wake()
		{
			if (!m_awoken)
			{
				m_awoken = true;
				Call("Awake");
			}
			if (m_enabled)
				Call("OnEnable");
		}
	}

	public class Transform : Component
	{
		Transform m_parent;
		internal readonly List<Transform> m_children = new List<Transform>();

		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;

		/// <summary>Setting the parent keeps the world position and rotation.</summary>
		public Transform parent
		{
			get { return m_parent; }
			set { SetParent(value, true); }
		}

		internal void SetParent(Transform value, bool worldPositionStays)
		{
			Vector3 p = position;
			Quaternion r = rotation;
			m_parent?.m_children.Remove(this);
			m_parent = value;
			m_parent?.m_children.Add(this);
			if (worldPositionStays)
			{
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get { return m_parent == null ? localPosition : m_parent.TransformPoint(localPosition); }
			set { localPosition = m_parent == null ? value : m_parent.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return m_parent == null ? localRotation : m_parent.rotation * localRotation; }
			set { localRotation = m_parent == null ? value : Quaternion.Inverse(m_parent.rotation) * value; }
		}

		public Vector3 localEulerAngles
		{
			get { return localRotation.eulerAngles; }
			set { localRotation = Quaternion.Euler(value); }
		}

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 p)
		{
			Vector3 local = localPosition + localRotation * Vector3.Scale(localScale, p);
			return m_parent == null ? local : m_parent.TransformPoint(local);
		}

		public Vector3 InverseTransformPoint(Vector3 p)
		{
			Vector3 local = Quaternion.Inverse(localRotation) * ((m_parent == null ? p : m_parent.InverseTransformPoint(p)) - localPosition);
			return Vector3.Scale(local, new Vector3(1f / localScale.x, 1f / localScale.y, 1f / localScale.z));
		}

		public Vector3 InverseTransformDirection(Vector3 d) { return Quaternion.Inverse(rotation) * d; }

		public void LookAt(Vector3 worldPosition, Vector3 worldUp) { rotation = Quaternion.LookRotation(worldPosition - position, worldUp); }
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;
		public int pixelWidth, pixelHeight;

		/// <summary>The enabled camera of an active object tagged "MainCamera".</summary>
		public static Camera main
		{
			get { return FindObjectsOfType(typeof(Camera)).Cast<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera")); }
		}

		/// <summary>Perspective projection: pixels from the bottom left, z the depth in front of the camera.</summary>
		public Vector3 WorldToScreenPoint(Vector3 p)
		{
			Vector3 v = transform.InverseTransformDirection(p - transform.position);
			float focal = pixelHeight * 0.5f / (float)Math.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad);
			return new Vector3(pixelWidth * 0.5f + v.x * focal / v.z, pixelHeight * 0.5f + v.y * focal / v.z, v.z);
		}
	}

	/// <summary>An axis-aligned box in its transform's space, for the plain physics of Engine.Frame.</summary>
	public class BoxCollider : Component
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal bool Contains(Vector3 worldPoint)
		{
			Vector3 p = transform.InverseTransformPoint(worldPoint) - center;
			return Mathf.Abs(p.x) <= size.x * 0.5f && Mathf.Abs(p.y) <= size.y * 0.5f && Mathf.Abs(p.z) <= size.z * 0.5f;
		}
	}

	public class Rigidbody : Component
	{
		/// <summary>
		/// This is only a marker that holds the boxes it is in: neither gravity nor velocity moves
		/// it, unlike Unity's Rigidbody.
		/// </summary>
		internal readonly HashSet<BoxCollider> m_inside = new HashSet<BoxCollider>();
	}

	public struct ContactPoint
	{
		public Vector3 point;
	}

	public class Collision
	{
		public Transform transform;
		public ContactPoint[] contacts;
	}

	/// <summary>The host's part of the engine: the frame step and clearing the scene.</summary>
	public static class Engine
	{
		internal static readonly List<GameObject> s_objects = new List<GameObject>();

		/// <summary>Holds the keys, advances time, starts pending behaviours, runs the updates, then the collisions.</summary>
		public static void Frame(float step, params KeyCode[] held)
		{
			Input.Hold(held);
			Time.Advance(step);
			var behaviours = Object.FindObjectsOfType(typeof(MonoBehaviour)).Cast<MonoBehaviour>().Where(b => b.enabled).ToList();
			foreach (var b in behaviours.Where(b => !b.m_started))
			{
				b.m_started = true;
				b.Call("Start");
			}
			foreach (var b in behaviours)
				if (b.enabled && b.gameObject.activeInHierarchy)
					b.Call("Update");
			Collide();
		}

		/// <summary>Sends OnCollisionEnter to a Rigidbody's object when its position has just entered an active box.</summary>
		static void Collide()
		{
			var boxes = Object.FindObjectsOfType(typeof(BoxCollider)).Cast<BoxCollider>().ToList();
			foreach (Rigidbody body in Object.FindObjectsOfType(typeof(Rigidbody)))
			{
				Vector3 p = body.transform.position;
				var touching = boxes.Where(box => box.Contains(p)).ToList();
				body.m_inside.IntersectWith(touching);
				// Only the body's object gets the message; Unity also sends OnCollisionEnter to
				// the other collider's object.
				foreach (BoxCollider box in touching.Where(body.m_inside.Add))
					body.gameObject.Send("OnCollisionEnter", new Collision { transform = box.transform, contacts = new[] { new ContactPoint { point = p } } });
			}
		}

		/// <summary>Destroys every object and sets time and input back to their start.</summary>
		public static void Clear()
		{
			foreach (GameObject go in s_objects.Where(g => g.transform.parent == null).ToList())
				Object.Destroy(go);
			Time.Reset();
			Input.Hold();
		}
	}
}
