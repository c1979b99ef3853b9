// Stand-in for the Unity engine's objects and components (Object, GameObject, Component, Behaviour,
// MonoBehaviour, Transform), with only what the game's scripts and the example call.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Object {
		internal bool destroyed;
		internal virtual bool Gone => destroyed;
		static bool Null(Object o) => o is null || o.Gone;
		/// A destroyed object equals null and reads as false.
		public static bool operator ==(Object a, Object b) => Null(a) || Null(b) ? Null(a) && Null(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object o) => !Null(o);
		public override bool Equals(object o) => ReferenceEquals(this, o);
		public override int GetHashCode() => base.GetHashCode();

		/// <summary>
		/// Without a delay the object is gone at once; Unity destroys it after the current update
		/// loop.
		/// </summary>
		public static void Destroy(Object o, float delay = 0) {
			if (delay > 0) Engine.delayed.Add((o, Engine.time + delay));
			else if (o is GameObject g) Engine.Drop(g, true);
			else o.destroyed = true;
		}

		/// Clones a prefab's hierarchy with its components; the clone starts on the next frame.
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object {
			// Only a GameObject works here; Unity also clones from a component and returns the
			// copy's component.
			var g = Engine.Clone((GameObject)(Object)original, null);
			g.transform.position = position;
			g.transform.rotation = rotation;
			return (T)(Object)g;
		}

		public static T FindObjectOfType<T>() where T : Object => Engine.Live().SelectMany(g => g.comps).OfType<T>().FirstOrDefault();
	}

	public class GameObject : Object {
		/// <summary>
		/// Any string is taken as a tag here; Unity throws for a tag not defined in its tag
		/// manager.
		/// </summary>
		public string name, tag = "Untagged";
		public readonly Transform transform;
		internal bool active = true, visible;
		internal readonly List<Component> comps = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			Engine.objects.Add(this);
		}

		public bool activeInHierarchy => active && (transform.parent is null || transform.parent.gameObject.activeInHierarchy);
		public void SetActive(bool value) => active = value;
		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));

		Component AddComponent(Type type) {
			foreach (RequireComponent r in type.GetCustomAttributes(typeof(RequireComponent), true))
				if (!comps.Any(r.type.IsInstanceOfType)) AddComponent(r.type);
			var c = (Component)Activator.CreateInstance(type);
			c.gameObject = this;
			comps.Add(c);
			return c;
		}

		public T GetComponent<T>() => comps.OfType<T>().FirstOrDefault();
		public static GameObject Find(string name) => Engine.Live().FirstOrDefault(g => g.name == name);
		public static GameObject FindGameObjectWithTag(string tag) => FindGameObjectsWithTag(tag).FirstOrDefault();
		public static GameObject[] FindGameObjectsWithTag(string tag) => Engine.Live().Where(g => g.tag == tag).ToArray();
	}

	public class Component : Object {
		public GameObject gameObject;
		internal override bool Gone => destroyed || gameObject.Gone;
		public Transform transform => gameObject.transform;
		public T GetComponent<T>() => gameObject.GetComponent<T>();
		/// <summary>
		/// A shallow copy: fields pointing into the original hierarchy still point there, where
		/// Unity remaps them to the clone.
		/// </summary>
		internal Component CopyTo(GameObject g) {
			var c = (Component)MemberwiseClone();
			c.gameObject = g;
			return c;
		}
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;
		public void StartCoroutine(IEnumerator routine) => Engine.StartCoroutine(this, routine);
	}

	public class Transform : Component {
		Transform up;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent {
			get => up;
			set { up?.children.Remove(this); up = value; up?.children.Add(this); }
		}
		public Vector3 position {
			get => up is null ? localPosition : up.position + up.rotation * localPosition;
			set => localPosition = up is null ? value : Quaternion.Inverse(up.rotation) * (value - up.position);
		}
		public Quaternion rotation {
			get => up is null ? localRotation : up.rotation * localRotation;
			set => localRotation = up is null ? value : Quaternion.Inverse(up.rotation) * value;
		}
		public Vector3 eulerAngles {
			get => rotation.eulerAngles;
			set => rotation = Quaternion.Euler(value.x, value.y, value.z);
		}
		/// Moves along the object's own axes.
		public void Translate(Vector3 v) => position += rotation * v;
	}

	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute {
		internal readonly Type type;
		public RequireComponent(Type type) => this.type = type;
	}

	public class WaitForSeconds {
		internal readonly float seconds;
		public WaitForSeconds(float seconds) => this.seconds = seconds;
	}
}
