// Stand-in for the Unity engine's object model (Unity is a host, not rebuilt): objects that compare
// equal to null once destroyed, game objects with their components and transform hierarchy, and
// Instantiate and Destroy, as the scripts in src/ and the example use them. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static bool operator ==(Object a, Object b) {
			bool aNull = (object)a == null || a.destroyed;
			bool bNull = (object)b == null || b.destroyed;
			return aNull || bNull ? aNull && bNull : (object)a == (object)b;
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public override bool Equals(object other) { return ReferenceEquals(this, other); }
		public override int GetHashCode() { return base.GetHashCode(); }

		// Copies a game object with its children and components; fields that point into the copied
		// hierarchy, arrays included, are pointed at the copies. The copy has no parent.
		public static Object Instantiate(Object original) {
			var map = new Dictionary<Object, Object>();
			GameObject copy = Copy((GameObject)original, map);
			foreach (Object made in map.Values) {
				if (made is Component) Relink((Component)made, map);
			}
			return copy;
		}

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = (GameObject)Instantiate(original);
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static GameObject Copy(GameObject from, Dictionary<Object, Object> map) {
			var to = new GameObject(from.name);
			to.tag = from.tag;
			to.SetActive(from.activeSelf);
			map[from] = to;
			map[from.transform] = to.transform;
			to.transform.localPosition = from.transform.localPosition;
			to.transform.rotation = from.transform.rotation;
			to.transform.localScale = from.transform.localScale;
			foreach (Component c in from.components) {
				if (c is Transform) continue;
				var k = (Component)c.MemberwiseClone();
				k.gameObject = to;
				if (k is MonoBehaviour) ((MonoBehaviour)k).started = false;
				to.components.Add(k);
				map[c] = k;
			}
			foreach (Transform child in from.transform.children) Copy(child.gameObject, map).transform.parent = to.transform;
			return to;
		}

		static void Relink(Component c, Dictionary<Object, Object> map) {
			for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue(c);
					Object copy;
					if (value is Array) {
						var array = (Array)((Array)value).Clone();
						for (int i = 0; i < array.Length; i++) {
							if (array.GetValue(i) is Object && map.TryGetValue((Object)array.GetValue(i), out copy)) array.SetValue(copy, i);
						}
						f.SetValue(c, array);
					} else if (value is Object && map.TryGetValue((Object)value, out copy)) {
						f.SetValue(c, copy);
					}
				}
			}
		}

		public static void Destroy(Object obj) {
			Destroy(obj, 0);
		}

		// A delay counts in scaled time; Destroy(component) removes only that component.
		public static void Destroy(Object obj, float t) {
			if (t > 0) {
				Engine.later.Add(new Engine.Later(Time.time + t, obj, () => Destroy(obj)));
				return;
			}
			if (obj == null) return;
			obj.destroyed = true;
			var go = obj as GameObject;
			if ((object)go == null) {
				((Component)obj).gameObject.components.Remove((Component)obj);
				return;
			}
			Engine.objects.Remove(go);
			foreach (Component c in go.components) c.destroyed = true;
			foreach (Transform child in go.transform.children.ToArray()) Destroy(child.gameObject);
			go.transform.parent = null;
		}
	}

	public sealed class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		bool active = true;
		public string tag = "Untagged";
		public readonly Transform transform;

		public GameObject(string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Engine.objects.Add(this);
		}

		// Host-side: the example builds its scenes with it.
		public T AddComponent<T>() where T : Component, new() {
			var c = new T();
			c.gameObject = this;
			components.Add(c);
			return c;
		}

		public T GetComponent<T>() where T : Component {
			foreach (Component c in components) {
				if (c is T) return (T)c;
			}
			return null;
		}

		public void SetActive(bool value) { active = value; }
		public bool activeSelf { get { return active; } }
		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}
		public ParticleSystem particleSystem { get { return GetComponent<ParticleSystem>(); } }

		// Host-side: buttons and animation events call the scripts' methods by name, of any visibility.
		public void SendMessage(string methodName, object value = null) {
			foreach (Component c in components.ToArray()) Engine.Send(c, methodName, value);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }
		public Camera camera { get { return GetComponent<Camera>(); } }
		public T GetComponent<T>() where T : Component { return gameObject.GetComponent<T>(); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		internal bool started;

		public void Invoke(string methodName, float time) {
			Engine.later.Add(new Engine.Later(Time.time + time, this, () => Engine.Send(this, methodName, null)));
		}
	}

	// World position is the parent's position plus localPosition; a parent's rotation and scale are
	// not passed on.
	public class Transform : Component {
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;
		Quaternion turn = Quaternion.identity;
		public Vector3 localPosition;
		public Vector3 localScale = new Vector3(1, 1, 1);

		public Transform parent {
			get { return parentTransform; }
			set {
				if ((object)parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if ((object)value != null) value.children.Add(this);
			}
		}

		public Vector3 position {
			get { return (object)parentTransform == null ? localPosition : parentTransform.position + localPosition; }
			set { localPosition = (object)parentTransform == null ? value : value - parentTransform.position; }
		}

		// What is set is normalised; a zero quaternion becomes the identity.
		public Quaternion rotation {
			get { return turn; }
			set {
				float n = (float)Math.Sqrt(value.x * value.x + value.y * value.y + value.z * value.z + value.w * value.w);
				turn = n == 0 ? Quaternion.identity : new Quaternion(value.x / n, value.y / n, value.z / n, value.w / n);
			}
		}

		public Transform GetChild(int index) { return children[index]; }

		// Moves in local space: the translation is turned by the rotation first.
		public void Translate(Vector3 translation) {
			position = position + turn * translation;
		}

		// Turns about z only, the one axis the 2D scripts turn about.
		public void Rotate(float xAngle, float yAngle, float zAngle) {
			double half = zAngle * Math.PI / 360;
			rotation = turn * new Quaternion(0, 0, (float)Math.Sin(half), (float)Math.Cos(half));
		}
	}
}
