// Stand-in for the Unity engine: Color, Rect, Ray, RaycastHit, LayerMask, Mathf, Random and the
// small structs, enums and attributes the game's scripts name.
using System;

namespace UnityEngine {
	public struct Color {
		public float r, g, b, a;

		public Color(float r, float g, float b, float a) { this.r = r; this.g = g; this.b = b; this.a = a; }

		public static Color red { get { return new Color(1, 0, 0, 1); } }
		public static Color yellow { get { return new Color(1, 0.92f, 0.016f, 1); } }
		public static Color green { get { return new Color(0, 1, 0, 1); } }
	}

	public struct Rect {
		public float x, y, width, height;

		public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

		public static bool operator ==(Rect a, Rect b) { return a.x == b.x && a.y == b.y && a.width == b.width && a.height == b.height; }
		public static bool operator !=(Rect a, Rect b) { return !(a == b); }
		public override bool Equals(object o) { return o is Rect && this == (Rect)o; }
		public override int GetHashCode() { return x.GetHashCode() ^ y.GetHashCode() ^ width.GetHashCode() ^ height.GetHashCode(); }
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; this.direction = direction.normalized; }
	}

	public struct RaycastHit {
		public Vector3 point, normal;
		public Transform transform;
	}

	public struct LayerMask {
		public int value;

		public static implicit operator int(LayerMask mask) { return mask.value; }
		public static implicit operator LayerMask(int value) { return new LayerMask { value = value }; }
	}

	public struct Resolution {
		public int width, height;
	}

	public struct Touch {
		public Vector2 position;
	}

	public static class Mathf {
		public const float Infinity = float.PositiveInfinity;

		public static float Abs(float f) { return Math.Abs(f); }
		public static float Sqrt(float f) { return (float)Math.Sqrt(f); }
		public static float Pow(float f, float p) { return (float)Math.Pow(f, p); }
	}

	/// <summary>
	/// Seeded anew by Engine.Reset, so a run repeats.
	/// </summary>
	public static class Random {
		internal static System.Random rng = new System.Random(0);

		public static int Range(int min, int max) { return max <= min ? min : rng.Next(min, max); }
		/// <summary>
		/// This gives min up to but not including max, while Unity's float Range can also return
		/// max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)rng.NextDouble() * (max - min); }
		public static float RandomRange(float min, float max) { return Range(min, max); }
		public static float value { get { return (float)rng.NextDouble(); } }

		public static Vector2 insideUnitCircle {
			get {
				double angle = rng.NextDouble() * Math.PI * 2, r = Math.Sqrt(rng.NextDouble());
				return new Vector2((float)(Math.Cos(angle) * r), (float)(Math.Sin(angle) * r));
			}
		}
	}

	public static class Debug {
		/// <summary>
		/// Both methods are empty, so nothing is drawn, while Unity draws these lines in the
		/// editor's scene view.
		/// </summary>
		public static void DrawLine(Vector3 start, Vector3 end, Color color) { }
		public static void DrawRay(Vector3 start, Vector3 dir, Color color) { }
	}

	public class WaitForSeconds {
		internal float seconds;

		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public class WaitForEndOfFrame { }

	public enum RigidbodyConstraints { None = 0, FreezeAll = 126 }
	public enum ForceMode { Force = 0, Impulse = 1 }
	public enum RuntimePlatform { WindowsPlayer = 2, LinuxPlayer = 13, Android = 11 }
	public enum AudioRolloffMode { Logarithmic, Linear }
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public class RequireComponent : Attribute {
		/// <summary>
		/// The type is not kept, so nothing here can add the required component as Unity does when
		/// the script is added.
		/// </summary>
		public RequireComponent(Type type) { }
	}

	public class ExecuteInEditMode : Attribute { }

	public class AddComponentMenu : Attribute {
		public AddComponentMenu(string menuName) { }
	}
}
