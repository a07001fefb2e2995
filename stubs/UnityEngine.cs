// A stand-in for Unity's UnityEngine, not Unity: only the members that the scripts call, doing
// what the scripts expect of them. The scene, the frame loop and coroutines are in Host.cs.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;

namespace UnityEngine {
	public class Object {
		public virtual string name { get; set; }
		
		public override string ToString () {
			return name + " (" + GetType().FullName + ")";
		}
		
		public static Object FindObjectOfType (Type type) {
			return Host.Live().SelectMany(o => o.components).FirstOrDefault(type.IsInstanceOfType);
		}
	}
	
	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();
		public readonly Transform transform;
		public bool active = true;
		
		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			Host.objects.Add(this);
		}
		
		/// <summary>
		/// Adding a component calls none of its messages here, whereas Unity runs Awake at once on
		/// an active object.
		/// </summary>
		public T AddComponent<T> () where T : Component, new() {
			T component = new T { gameObject = this };
			components.Add(component);
			return component;
		}
		
		public T GetComponent<T> () where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}
		
		/// <summary>
		/// Inactive children are searched here too, whereas Unity skips them by default.
		/// </summary>
		public T GetComponentInChildren<T> () where T : Component {
			return GetComponent<T>() ?? transform.children.Select(c => c.gameObject.GetComponentInChildren<T>()).FirstOrDefault(c => c != null);
		}
	}
	
	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public Renderer renderer { get { return gameObject.GetComponent<Renderer>(); } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
	}
	
	public class Transform : Component {
		/// <summary>
		/// Position is a plain field: a parent's movement never carries its children here, unlike
		/// Unity's world position.
		/// </summary>
		public Vector3 position;
		public Quaternion rotation = new Quaternion(0, 0, 0, 1);
		public Vector3 localScale = new Vector3(1, 1, 1);
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		
		public Transform parent {
			get { return parentTransform; }
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}
		
		public Vector3 forward { get { return rotation * new Vector3(0, 0, 1); } }
		
		public void LookAt (Vector3 worldPosition) {
			rotation = Quaternion.LookRotation(worldPosition - position);
		}
	}
	
	public class MonoBehaviour : Component {
		public void StartCoroutine (string methodName, object value) {
			Host.StartCoroutine(this, methodName, value);
		}
		
		public void StopCoroutine (string methodName) {
			Host.StopCoroutine(this, methodName);
		}
	}
	
	public class Renderer : Component {
		public Material material = new Material();
	}
	
	public class Material {
		public Texture2D mainTexture;
	}
	
	public class Light : Component {
		public float intensity = 1;
	}
	
	public class Texture2D : Object {
		public readonly int width, height;
		
		public Texture2D (int width, int height) {
			this.width = width;
			this.height = height;
		}
	}
	
	public class Font : Object { }
	
	public record struct Vector2 (float x, float y);
	
	public record struct Color (float r, float g, float b, float a);
	
	/// <summary>
	/// Equality is exact per component here, whereas Unity's == also treats nearly equal vectors as
	/// equal.
	/// </summary>
	public record struct Vector3 (float x, float y, float z) {
		public float magnitude { get { return MathF.Sqrt(x * x + y * y + z * z); } }
		
		public static Vector3 Lerp (Vector3 a, Vector3 b, float t) {
			return a + (b - a) * Mathf.Clamp01(t);
		}
		
		public static Vector3 Cross (Vector3 a, Vector3 b) {
			return new Vector3(a.y * b.z - a.z * b.y, a.z * b.x - a.x * b.z, a.x * b.y - a.y * b.x);
		}
		
		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}
		
		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return a + b * -1;
		}
		
		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}
		
		public override string ToString () {
			return $"({x:0.00}, {y:0.00}, {z:0.00})";
		}
	}
	
	public record struct Quaternion (float x, float y, float z, float w) {
		// Faces forward with y up: a pitch about x, then a yaw about y, as Unity orders them.
		public static Quaternion LookRotation (Vector3 forward) {
			float yaw = MathF.Atan2(forward.x, forward.z) / 2;
			float pitch = -MathF.Asin(forward.y / forward.magnitude) / 2;
			return new Quaternion(MathF.Cos(yaw) * MathF.Sin(pitch), MathF.Sin(yaw) * MathF.Cos(pitch),
				-MathF.Sin(yaw) * MathF.Sin(pitch), MathF.Cos(yaw) * MathF.Cos(pitch));
		}
		
		public static Vector3 operator * (Quaternion q, Vector3 v) {
			Vector3 u = new Vector3(q.x, q.y, q.z);
			Vector3 t = Vector3.Cross(u, v) * 2;
			return v + t * q.w + Vector3.Cross(u, t);
		}
	}
	
	public record struct Rect (float x, float y, float width, float height) {
		public bool Contains (Vector2 point) {
			return point.x >= x && point.x < x + width && point.y >= y && point.y < y + height;
		}
	}
	
	public static class Mathf {
		public static float Clamp01 (float value) {
			return Math.Clamp(value, 0f, 1f);
		}
		
		public static float Lerp (float a, float b, float t) {
			return a + (b - a) * Clamp01(t);
		}
	}
	
	public static class Time {
		public static float deltaTime { get; internal set; }
	}
	
	public static class Input {
		internal static bool pressed;
		public static Vector3 mousePosition { get; internal set; }
		
		/// <summary>
		/// Only button 0 can report a press here; Unity also reports buttons 1 and 2.
		/// </summary>
		public static bool GetMouseButtonDown (int button) {
			return button == 0 && pressed;
		}
	}
	
	public static class Screen {
		/// <summary>
		/// The size is fixed and writable here, whereas Unity reads it from the window.
		/// </summary>
		public static int width = 1024, height = 768;
	}
	
	public static class Application {
		public static bool isPlaying { get; internal set; }
	}
	
	public class WaitForSeconds {
		internal readonly float seconds;
		
		public WaitForSeconds (float seconds) {
			this.seconds = seconds;
		}
	}
	
	public class ContextMenu : Attribute {
		public readonly string menuItem;
		
		public ContextMenu (string itemName) {
			menuItem = itemName;
		}
	}
	
	public enum TextAnchor { UpperLeft, MiddleCenter }
	
	public class RectOffset {
		public RectOffset (int left, int right, int top, int bottom) { }
	}
	
	public class GUIStyleState {
		public Color textColor;
	}
	
	public class GUIContent {
		public readonly string text;
		
		public GUIContent (string text) {
			this.text = text;
		}
	}
	
	public class GUIStyle {
		public Font font;
		public GUIStyleState normal = new GUIStyleState();
		public TextAnchor alignment;
		public RectOffset border;
		
		public GUIStyle () { }
		
		public GUIStyle (string styleName) { }
		
		// A fixed glyph of 10 by 20 pixels a character: no font rendering.
		public Vector2 CalcSize (GUIContent content) {
			string[] lines = content.text.Split('\n');
			return new Vector2(lines.Max(l => l.Length) * 10, lines.Length * 20);
		}
	}
	
	public static class GUI {
		public static void DrawTexture (Rect position, Texture2D image) {
			Host.screen.Add(new Drawn(position, image, null));
		}
		
		public static void Label (Rect position, string text, GUIStyle style) {
			Host.screen.Add(new Drawn(position, null, text));
		}
	}
	
	public static class GUILayout {
		public static bool Button (string text) {
			Host.inspector.Add("[" + text + "]");
			return text == Host.clicked;
		}
	}
}
