// Stand-in for the Unity engine: the components and assets the game's scripts use. There are no
// assets here: every named animation clip exists, and a sound is one printed line.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class Rigidbody : Component {
		public Vector3 velocity, angularVelocity;
		public bool isKinematic;
		public bool useGravity = true;
		public float mass = 1;
		public RigidbodyConstraints constraints;

		/// <summary>
		/// A force acts over one fixed step; an impulse at once. Both divide by the mass.
		/// </summary>
		public void AddForce(Vector3 force, ForceMode mode = ForceMode.Force) {
			velocity += force / mass * (mode == ForceMode.Impulse ? 1 : Time.fixedDeltaTime);
		}

		public void AddTorque(float x, float y, float z) {
			angularVelocity += new Vector3(x, y, z) / mass * Time.fixedDeltaTime;
		}
	}

	/// <summary>
	/// A world-aligned box: a unit box here, BoxCollider's own box below.
	/// </summary>
	public class Collider : Component {
		public bool enabled = true;
		public bool isTrigger;

		internal virtual Vector3 Center { get { return transform.position; } }
		internal virtual Vector3 Extents { get { return Scale(new Vector3(1, 1, 1)) / 2; } }

		protected Vector3 Scale(Vector3 v) {
			Vector3 s = transform.localScale;
			return new Vector3(Math.Abs(v.x * s.x), Math.Abs(v.y * s.y), Math.Abs(v.z * s.z));
		}
	}

	public class BoxCollider : Collider {
		public Vector3 center;
		public Vector3 size = new Vector3(1, 1, 1);

		internal override Vector3 Center {
			get {
				Vector3 s = transform.localScale;
				return transform.position + new Vector3(center.x * s.x, center.y * s.y, center.z * s.z);
			}
		}

		internal override Vector3 Extents { get { return Scale(size) / 2; } }
	}

	public class CharacterJoint : Component {
		public Rigidbody connectedBody;
	}

	/// <summary>
	/// What the other side of a contact was.
	/// </summary>
	public class Collision {
		public Collider collider { get; private set; }
		public Transform transform { get { return collider.transform; } }
		public GameObject gameObject { get { return collider.gameObject; } }

		internal Collision(Collider other) { collider = other; }
	}

	public class AnimationClip : Object { }

	public class AnimationState {
		public float speed = 1, time;
	}

	public class Animation : Behaviour {
		public AnimationClip clip;
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();
		string playing;

		public AnimationState this[string clipName] {
			get {
				if (!states.ContainsKey(clipName)) states[clipName] = new AnimationState();
				return states[clipName];
			}
		}

		public AnimationClip GetClip(string clipName) { return new AnimationClip { name = clipName }; }
		public void Play() { if (clip != null) playing = clip.name; }
		public void CrossFade(string clipName) { playing = clipName; }
		public bool IsPlaying(string clipName) { return playing == clipName; }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour {
		public AudioClip clip;
		public bool mute;
		public float volume = 1, dopplerLevel = 1, minDistance = 1, maxDistance = 500;
		public AudioRolloffMode rolloffMode;
		int playedFrame = -1;

		/// <summary>
		/// A sound here has no length: it plays during the frame in which Play ran.
		/// </summary>
		public bool isPlaying { get { return playedFrame == Engine.frame; } }

		public void Play() {
			if (clip == null) return;
			playedFrame = Engine.frame;
			if (!mute) Console.WriteLine("[sound " + clip.name + "]");
		}
	}

	/// <summary>
	/// A pinhole camera of 60 degrees looking down its forward axis.
	/// </summary>
	public class Camera : Behaviour {
		public float farClipPlane = 1000;
		public float[] layerCullDistances = new float[32];
		public Rect rect = new Rect(0, 0, 1, 1);
		public float orthographicSize = 5;

		public float far { get { return farClipPlane; } set { farClipPlane = value; } }

		public static Camera main {
			get { return Engine.Components<Camera>(false).FirstOrDefault(c => c.tag == "MainCamera"); }
		}

		static float TanHalf { get { return (float)Math.Tan(Math.PI / 6); } }
		static float Aspect { get { return (float)Screen.width / Screen.height; } }

		public Vector3 WorldToScreenPoint(Vector3 position) {
			Vector3 p = Quaternion.Inverse(transform.rotation) * (position - transform.position);
			return new Vector3((p.x / (p.z * TanHalf * Aspect) + 1) / 2 * Screen.width,
				(p.y / (p.z * TanHalf) + 1) / 2 * Screen.height, p.z);
		}

		public Ray ScreenPointToRay(Vector3 position) {
			Vector3 dir = new Vector3((position.x / Screen.width * 2 - 1) * TanHalf * Aspect,
				(position.y / Screen.height * 2 - 1) * TanHalf, 1);
			return new Ray(transform.position, transform.rotation * dir);
		}
	}

	public class Light : Behaviour {
		public float intensity = 1, range = 10;
	}

	public class ParticleSystem : Component {
		public float startSize = 1, playbackSpeed = 1;
	}

	public class Material : Object {
		public Color color;
	}

	public class GUIText : Behaviour {
		public string text;
		public Material material = new Material();
	}

	public class Texture : Object { }

	public class Texture2D : Texture { }
}
