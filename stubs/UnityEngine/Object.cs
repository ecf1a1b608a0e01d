// Stand-in for the Unity engine's object model: Object, GameObject, Component, Behaviour, MonoBehaviour and Transform.
// Objects live in the running scene (Engine.objects) unless the host made them prefab assets; a destroyed
// object is false and == null, as in Unity.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;
		internal Object Copy () => (Object)MemberwiseClone ();

		public static implicit operator bool (Object o) => !ReferenceEquals (o, null) && !o.destroyed;
		public static bool operator == (Object a, Object b) => a ? ReferenceEquals (a, b) : !b;
		public static bool operator != (Object a, Object b) => !(a == b);

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			// The cast makes a Component passed here throw; Unity's Instantiate also copies
			// components.
			GameObject copy = Engine.Copy ((GameObject)original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static void Destroy (Object obj) => Destroy (obj, 0);
		public static void Destroy (Object obj, float t) => Engine.doomed.Add ((obj, Time.time + t));

		public static T FindObjectOfType<T> () where T : Component =>
			Engine.objects.Where (g => g.activeInHierarchy).Select (g => g.GetComponent<T> ()).FirstOrDefault (c => c);
	}

	public class GameObject : Object {
		public string tag = "Untagged";
		public int layer;
		public Transform transform;
		internal bool active = true;
		internal List<Component> components = new List<Component> ();

		public GameObject (string name = "GameObject") {
			this.name = name;
			transform = AddComponent<Transform> ();
			Engine.objects.Add (this);
		}

		public GameObject gameObject => this;
		public bool activeSelf => active;
		public bool activeInHierarchy => active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		/// <summary>
		/// This only sets the flag; Unity also runs OnEnable or OnDisable on the object's scripts.
		/// </summary>
		public void SetActive (bool value) => active = value;

		public T AddComponent<T> () where T : Component, new() {
			T c = new T { gameObject = this, name = name };
			if (c is Transform t && transform != null) {
				Transform old = transform, p = old.parent;
				old.parent = null;
				components.Remove (old);
				transform = t;
				t.parent = p;
			}
			components.Add (c);
			return c;
		}

		public T GetComponent<T> () => components.OfType<T> ().FirstOrDefault ();

		/// <summary>
		/// A tag that is not defined gives null in this stub, unlike Unity, which throws.
		/// </summary>
		public static GameObject FindGameObjectWithTag (string tag) =>
			Engine.objects.FirstOrDefault (g => g.tag == tag && g.activeInHierarchy);

		public void SendMessage (string methodName, object value = null) {
			foreach (MonoBehaviour b in components.OfType<MonoBehaviour> ().ToList ()) {
				Engine.Call (b, methodName, value);
			}
		}
	}

	public class Component : Object {
		public GameObject gameObject;
		public Transform transform => gameObject.transform;
		public string tag => gameObject.tag;
		public T GetComponent<T> () => gameObject.GetComponent<T> ();
		public void SendMessage (string methodName) => gameObject.SendMessage (methodName);
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool awoken, started;
	}

	public class Transform : Component {
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal Transform parentTransform;
		internal List<Transform> children = new List<Transform> ();

		// Setting the parent keeps the world position and rotation.
		public Transform parent {
			get => parentTransform;
			// localScale is left as it is, so the world scale can change under a scaled parent;
			// Unity also adjusts the scale to keep it.
			set {
				Vector3 p = position;
				Quaternion r = rotation;
				parentTransform?.children.Remove (this);
				parentTransform = value;
				value?.children.Add (this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position {
			get => parentTransform == null ? localPosition : parentTransform.TransformPoint (localPosition);
			set => localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint (value);
		}

		public Quaternion rotation {
			get => parentTransform == null ? localRotation : parentTransform.rotation * localRotation;
			set => localRotation = parentTransform == null ? value.Normalized () : Quaternion.Inverse (parentTransform.rotation) * value.Normalized ();
		}

		public Vector3 eulerAngles {
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler (value.x, value.y, value.z);
		}

		public Vector3 up => rotation * Vector3.up;
		public Vector3 forward => rotation * Vector3.forward;

		public Vector3 TransformPoint (Vector3 p) {
			Vector3 inParent = localPosition + localRotation * Vector3.Scale (localScale, p);
			return parentTransform == null ? inParent : parentTransform.TransformPoint (inParent);
		}

		public Vector3 InverseTransformPoint (Vector3 p) {
			Vector3 inParent = parentTransform == null ? p : parentTransform.InverseTransformPoint (p);
			Vector3 v = Quaternion.Inverse (localRotation) * (inParent - localPosition);
			return new Vector3 (v.x / localScale.x, v.y / localScale.y, v.z / localScale.z);
		}

		public void LookAt (Vector3 target) => rotation = Quaternion.LookRotation (target - position, Vector3.up);

		public Transform FindChild (string childName) => children.FirstOrDefault (c => c.gameObject.name == childName);
	}

	public class RectTransform : Transform {
		public Vector2 sizeDelta;
	}
}
