// Stand-in for the Unity engine: objects, components and the transform hierarchy. A destroyed
// object compares equal to null, as in Unity; Destroy takes effect at the end of the frame.
using System;
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		public string name { get; set; }
		internal Object Clone () {
			Object o = (Object)MemberwiseClone();
			MonoBehaviour mb = o as MonoBehaviour;
			if (mb != null) mb.started = mb.awoken = false;
			return o;
		}

		static bool IsNull (Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator == (Object a, Object b) {
			if (IsNull(a) || IsNull(b)) return IsNull(a) && IsNull(b);
			return ReferenceEquals(a, b);
		}
		public static bool operator != (Object a, Object b) { return !(a == b); }
		public static implicit operator bool (Object o) { return !IsNull(o); }

		public static void Destroy (Object o) {
			if (o) Engine.destroyQueue.Add(o);
		}
		public static void DontDestroyOnLoad (Object o) {
			GameObject go = o as GameObject ?? ((Component)o).gameObject;
			go.transform.root.gameObject.keepOnLoad = true;
		}
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			// The cast lets only a GameObject be cloned in this stub, which throws
			// InvalidCastException for a component; Unity also accepts a component and returns the
			// matching component of the copy.
			GameObject copy = Engine.Copy((GameObject)original, null);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			Engine.AwakeAll(copy);
			return copy;
		}
		public static Object FindObjectOfType (Type type) {
			foreach (GameObject go in Engine.Active()) {
				Component c = go.GetComponent(type);
				if (c) return c;
			}
			return null;
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		internal bool activeSelf = true, keepOnLoad;
		internal List<Component> components = new List<Component>();
		public Transform transform { get; private set; }

		public GameObject (string name) {
			this.name = name;
			transform = new Transform { go = this };
			components.Add(transform);
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy {
			get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public void SetActive (bool value) {
			activeSelf = value;
			if (value) Engine.AwakeAll(this);
		}

		public T GetComponent<T> () where T : Component { return (T)GetComponent(typeof(T)); }
		public Component GetComponent (Type type) {
			foreach (Component c in components) if (type.IsInstanceOfType(c) && !c.destroyed) return c;
			return null;
		}
		/// <summary>Fills public fields the way Unity's serializer does: styles, lists, arrays and strings are never null.</summary>
		public T AddComponent<T> () where T : Component, new() {
			T c = new T();
			c.go = this;
			foreach (var f in typeof(T).GetFields()) {
				if (f.IsStatic || f.IsInitOnly || f.GetValue(c) != null) continue;
				Type t = f.FieldType;
				if (t == typeof(string)) f.SetValue(c, string.Empty);
				else if (t == typeof(GUIStyle)) f.SetValue(c, new GUIStyle { name = f.Name });
				else if (t.IsArray) f.SetValue(c, Array.CreateInstance(t.GetElementType(), 0));
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) f.SetValue(c, Activator.CreateInstance(t));
			}
			components.Add(c);
			if (!Engine.building) Engine.AwakeAll(this);
			return c;
		}
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }

		public static GameObject[] FindGameObjectsWithTag (string tag) {
			// A tag that is not defined gives an empty array here, and null from
			// FindGameObjectWithTag, where Unity throws a UnityException.
			return Engine.Active().FindAll(g => g.tag == tag).ToArray();
		}
		public static GameObject FindGameObjectWithTag (string tag) {
			return Engine.Active().Find(g => g.tag == tag);
		}
		public static GameObject FindWithTag (string tag) { return FindGameObjectWithTag(tag); }
	}

	public class Component : Object {
		internal GameObject go;
		public GameObject gameObject { get { return go; } }
		public Transform transform { get { return go.transform; } }
		public T GetComponent<T> () where T : Component { return go.GetComponent<T>(); }
		public Rigidbody rigidbody { get { return GetComponent<Rigidbody>(); } }
		public AudioSource audio { get { return GetComponent<AudioSource>(); } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started, awoken;

		public Coroutine StartCoroutine (IEnumerator routine) {
			if (!go.activeInHierarchy || destroyed) {
				Debug.Log("Coroutine couldn't be started because the game object '" + go.name + "' is inactive!");
				return null;
			}
			Coroutine c = new Coroutine { owner = this, routine = routine };
			if (c.Step()) Engine.coroutines.Add(c);
			return c;
		}
		public static void print (object message) { Debug.Log(message); }
	}

	public class Transform : Component {
		Vector3 localPosition;
		Quaternion localRotation = Quaternion.identity;
		Transform parentT;
		internal List<Transform> children = new List<Transform>();

		public Transform parent {
			get { return parentT; }
			set {
				Vector3 p = position; Quaternion r = rotation;
				if (parentT != null) parentT.children.Remove(this);
				parentT = value;
				if (value != null) value.children.Add(this);
				position = p; rotation = r;
			}
		}
		public Transform root { get { return parentT == null ? this : parentT.root; } }
		/// <summary>
		/// Only a direct child with exactly this name is found; Unity's lookup also takes a
		/// slash-separated path down the hierarchy.
		/// </summary>
		public Transform FindChild (string name) { return children.Find(t => t.go.name == name); }

		public Vector3 position {
			get { return parentT == null ? localPosition : parentT.position + parentT.rotation * localPosition; }
			set { localPosition = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * (value - parentT.position); }
		}
		public Quaternion rotation {
			get { return parentT == null ? localRotation : parentT.rotation * localRotation; }
			set { localRotation = parentT == null ? value : Quaternion.Inverse(parentT.rotation) * value; }
		}
		public Vector3 eulerAngles {
			get { return rotation.eulerAngles; }
			set { rotation = Quaternion.Euler(value.x, value.y, value.z); }
		}
		public Vector3 up { get { return rotation * Vector3.up; } }
		public void LookAt (Transform target) { rotation = Quaternion.LookRotation(target.position - position); }

		internal void CopyFrom (Transform t, Transform parent) {
			localPosition = t.localPosition;
			localRotation = t.localRotation;
			parentT = parent;
			if (parent != null) parent.children.Add(this);
		}
	}
}
