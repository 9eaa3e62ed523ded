// Stand-in for the Unity engine's components (Unity is a host, not rebuilt): cameras, animators,
// sound, sprites, particles and 2D box colliders keep what the scripts set; nothing is drawn or
// heard, and the only physics is the box overlap that Engine.Step reports as triggers.
using System;
using System.Collections.Generic;

namespace UnityEngine {
	public class Camera : Behaviour {
		public Color backgroundColor;
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;

		// The enabled camera on an active object tagged "MainCamera".
		public static Camera main {
			get {
				foreach (GameObject o in Engine.objects) {
					Camera c = o.GetComponent<Camera>();
					if (o.tag == "MainCamera" && o.activeInHierarchy && c != null && c.enabled) return c;
				}
				return null;
			}
		}

		// Orthographic: the camera's view is 2 x orthographicSize high, the screen's aspect wide.
		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 p = position - transform.position;
			float high = 2 * orthographicSize;
			float wide = high * Screen.width / Screen.height;
			return new Vector3((p.x / wide + 0.5f) * Screen.width, (p.y / high + 0.5f) * Screen.height, p.z);
		}
	}

	public class Animator : Behaviour {
		readonly Dictionary<string, int> integers = new Dictionary<string, int>();
		// Host-side: the state last asked for by Play.
		public string stateName;

		public void SetInteger(string name, int value) { integers[name] = value; }
		// Host-side: the example fires the ninja's clip events from "status".
		public int GetInteger(string name) {
			int value;
			integers.TryGetValue(name, out value);
			return value;
		}
		public void Play(string stateName) { this.stateName = stateName; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) { }
	}

	public class SpriteRenderer : Component {
		public Color color = new Color(1, 1, 1, 1);
	}

	public class ParticleSystem : Component {
		public float startSize = 1;
		public bool enableEmission = true;
	}

	public class Collider2D : Behaviour { }

	public class BoxCollider2D : Collider2D {
		// Host-side: the box is the object's position plus or minus size / 2.
		public Vector2 size = new Vector2(1, 1);
	}

	public enum TextAnchor { UpperCenter }

	public sealed class ExecuteInEditMode : Attribute { }

	public sealed class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}

	public sealed class RequireComponent : Attribute {
		public RequireComponent(Type requiredComponent) { }
	}
}
