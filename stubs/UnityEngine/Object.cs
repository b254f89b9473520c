// Stand-in for the Unity engine: Object, GameObject, Component, Transform, Behaviour and
// MonoBehaviour, with components, messages sent by name, coroutines and invokes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;

		public virtual string name { get; set; }

		static bool Alive(Object o) { return !ReferenceEquals(o, null) && !o.destroyed; }

		public static implicit operator bool(Object o) { return Alive(o); }

		/// <summary>
		/// A destroyed object equals null, as in Unity.
		/// </summary>
		public static bool operator ==(Object a, Object b) {
			if (!Alive(a) || !Alive(b)) return !Alive(a) && !Alive(b);
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return System.Runtime.CompilerServices.RuntimeHelpers.GetHashCode(this); }

		/// <summary>
		/// Destruction happens at once in this stub: the object leaves the scene and compares equal
		/// to null before the call returns, whereas Unity defers it to the end of the current
		/// frame's update.
		/// </summary>
		public static void Destroy(Object obj) {
			GameObject go = obj as GameObject;
			if (go != null) {
				foreach (GameObject child in Engine.objects.Where(o => o.transform.parent == go.transform).ToList())
					Destroy(child);
				foreach (Component c in go.components) c.destroyed = true;
				Engine.objects.Remove(go);
			} else if (obj is Component) {
				((Component)obj).gameObject.components.Remove((Component)obj);
			}
			obj.destroyed = true;
		}

		/// <summary>
		/// The components of that type on active objects, in an array of that element type.
		/// </summary>
		public static Object[] FindObjectsOfType(Type type) {
			List<Component> found = Engine.Components<Component>(false).Where(c => type.IsInstanceOfType(c)).ToList();
			Array array = Array.CreateInstance(type, found.Count);
			for (int i = 0; i < found.Count; i++) array.SetValue(found[i], i);
			return (Object[])array;
		}
	}

	public sealed class GameObject : Object {
		internal List<Component> components = new List<Component>();
		bool activeSelf = true;

		public string tag = "Untagged";
		public int layer;
		public Transform transform { get; private set; }

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		public bool active { get { return activeSelf; } set { activeSelf = value; } }
		public void SetActive(bool value) { activeSelf = value; }

		internal bool activeInHierarchy {
			get { return !destroyed && activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }

		public T AddComponent<T>() where T : Component, new() {
			T c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component { return components.OfType<T>().FirstOrDefault(); }

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour>().ToList())
				received |= b.Receive(methodName, value);
			if (!received && options == SendMessageOptions.RequireReceiver)
				Console.WriteLine("SendMessage " + methodName + " has no receiver!");
		}

		/// <summary>
		/// A name containing slashes is matched whole in this stub, whereas Unity reads it as a
		/// path through the hierarchy.
		/// </summary>
		public static GameObject Find(string name) {
			return Engine.objects.FirstOrDefault(o => o.name == name && o.activeInHierarchy);
		}

		public static GameObject FindGameObjectWithTag(string tag) {
			return Engine.objects.FirstOrDefault(o => o.tag == tag && o.activeInHierarchy);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public bool active { get { return gameObject.active; } set { gameObject.active = value; } }

		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public Animation animation { get { return GetComponent<Animation>(); } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public GUIText guiText { get { return GetComponent<GUIText>(); } }

		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	/// <summary>
	/// World position, rotation and scale; parent is a link only, nothing follows it.
	/// </summary>
	public class Transform : Component {
		public Vector3 position;
		public Quaternion rotation = Quaternion.identity;
		public Vector3 localScale = new Vector3(1, 1, 1);
		public Transform parent;

		public Vector3 forward {
			get { return rotation * new Vector3(0, 0, 1); }
			set { rotation = Quaternion.LookRotation(value); }
		}

		public Vector3 up {
			get { return rotation * Vector3.up; }
			set { rotation = Quaternion.FromToRotation(Vector3.up, value); }
		}

		public Vector3 right { get { return rotation * new Vector3(1, 0, 0); } }

		public void Rotate(Vector3 axis, float angle) { rotation = rotation * Quaternion.AngleAxis(angle, axis); }

		public void RotateAround(Vector3 point, Vector3 axis, float angle) {
			Quaternion q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
		static Dictionary<(Type, string), MethodInfo[]> methods = new Dictionary<(Type, string), MethodInfo[]>();

		/// <summary>
		/// Calls the named method, private too, with the value where it takes one argument.
		/// </summary>
		internal bool Receive(string methodName, object value) {
			Type type = GetType();
			MethodInfo[] found;
			if (!methods.TryGetValue((type, methodName), out found)) {
				found = type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic)
					.Where(m => m.Name == methodName && m.GetParameters().Length <= 1).ToArray();
				methods[(type, methodName)] = found;
			}
			MethodInfo one = found.FirstOrDefault(m => m.GetParameters().Length == 1
				&& (value == null || m.GetParameters()[0].ParameterType.IsInstanceOfType(value)));
			MethodInfo none = found.FirstOrDefault(m => m.GetParameters().Length == 0);
			if (one != null && (value != null || none == null)) {
				Engine.Call(this, one, new object[] { value });
			} else if (none != null) {
				Engine.Call(this, none, null);
			} else {
				return false;
			}
			return true;
		}

		public static void print(object message) { Console.WriteLine(message); }

		public void StartCoroutine(IEnumerator routine) { Engine.StartCoroutine(this, routine, null); }

		/// <summary>
		/// Starts the named coroutine method with its one argument; only one started by name can be
		/// stopped by name.
		/// </summary>
		public void StartCoroutine(string methodName, object value) {
			MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
			Engine.StartCoroutine(this, (IEnumerator)method.Invoke(this, new[] { value }), methodName);
		}

		public void StopCoroutine(string methodName) {
			Engine.routines.RemoveAll(r => r.owner == this && r.method == methodName);
		}

		public void Invoke(string methodName, float time) {
			Engine.invokes.Add(new Engine.Invoked { owner = this, method = methodName, due = Engine.clock + time, repeat = -1 });
		}

		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			Engine.invokes.Add(new Engine.Invoked { owner = this, method = methodName, due = Engine.clock + time, repeat = repeatRate });
		}

		public void CancelInvoke() {
			Engine.invokes.RemoveAll(c => c.owner == this);
		}
	}
}
