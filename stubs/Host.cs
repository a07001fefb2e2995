// A stand-in for the Unity host, not Unity: it holds the scene and plays it frame by frame as
// Unity does for the scripts (Awake, Start, Update, coroutines, OnGUI), and runs the Editor's
// inspector pass and context menu. The example and the tests play the host's part through it.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEditor;
using UnityEngine;
using Object = UnityEngine.Object;

namespace StandIn {
	// What one GUI call drew: a texture or a label's text, in GUI coordinates (y from the top).
	public record Drawn (Rect rect, Texture2D texture, string text);
	
	public static class Host {
		class Routine {
			public MonoBehaviour owner;
			public string name;
			public IEnumerator body;
			public float wait;
			public int frame;
		}
		
		const BindingFlags Members = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static readonly HashSet<MonoBehaviour> started = new HashSet<MonoBehaviour>();
		static int frame;
		// What the last OnGUI pass drew, and what the last inspector pass drew.
		public static readonly List<Drawn> screen = new List<Drawn>();
		public static readonly List<string> inspector = new List<string>();
		internal static string clicked;
		internal static Dictionary<string, float> typed;
		// The states that Undo.RecordObject kept in this inspector pass, and the objects whose
		// recorded changes leave the scene modified.
		internal static readonly List<(Object target, object[] before)> recorded = new List<(Object, object[])>();
		public static readonly HashSet<Object> modified = new HashSet<Object>();
		
		// An empty scene, in edit mode.
		public static void Reset () {
			objects.Clear();
			routines.Clear();
			started.Clear();
			screen.Clear();
			modified.Clear();
			Application.isPlaying = false;
			Mouse(default, false);
		}
		
		internal static IEnumerable<GameObject> Live () {
			return objects.Where(o => o.active);
		}
		
		static List<MonoBehaviour> Behaviours () {
			return Live().SelectMany(o => o.components).OfType<MonoBehaviour>().ToList();
		}
		
		static void Call (object target, string method) {
			target.GetType().GetMethod(method, Members)?.Invoke(target, null);
		}
		
		public static void Play () {
			Application.isPlaying = true;
			foreach (MonoBehaviour behaviour in Behaviours()) Call(behaviour, "Awake");
		}
		
		public static void Frame (float deltaTime) {
			frame++;
			Time.deltaTime = deltaTime;
			foreach (MonoBehaviour behaviour in Behaviours()) {
				if (started.Add(behaviour)) Call(behaviour, "Start");
			}
			foreach (MonoBehaviour behaviour in Behaviours()) Call(behaviour, "Update");
			// Coroutines started in this frame's Updates first resume in the next frame.
			foreach (Routine routine in routines.ToList()) {
				if (routines.Contains(routine) && routine.frame < frame && (routine.wait -= deltaTime) <= 0) Step(routine);
			}
			screen.Clear();
			foreach (MonoBehaviour behaviour in Behaviours()) Call(behaviour, "OnGUI");
			Input.pressed = false;
		}
		
		// Moves the mouse (y from the bottom of the Screen), pressing its button in the next frame.
		public static void Mouse (Vector3 position, bool press) {
			Input.mousePosition = position;
			Input.pressed = press;
		}
		
		internal static void StartCoroutine (MonoBehaviour owner, string name, object value) {
			object body = owner.GetType().GetMethod(name, Members).Invoke(owner, new[] { value });
			Routine routine = new Routine { owner = owner, name = name, body = (IEnumerator)body, frame = frame };
			routines.Add(routine);
			Step(routine);
		}
		
		internal static void StopCoroutine (MonoBehaviour owner, string name) {
			routines.RemoveAll(r => r.owner == owner && r.name == name);
		}
		
		static void Step (Routine routine) {
			if (!routine.body.MoveNext()) {
				routines.Remove(routine);
			} else {
				routine.wait = (routine.body.Current as WaitForSeconds)?.seconds ?? 0;
			}
		}
		
		// Creates the inspector marked for the object's type; Unity builds the Editor scripts into
		// Assembly-CSharp-Editor.
		public static Editor Inspect (Object target) {
			Type type = Assembly.Load("Assembly-CSharp-Editor").GetTypes()
				.First(t => t.GetCustomAttribute<CustomEditor>()?.inspectedType == target.GetType());
			Editor editor = (Editor)Activator.CreateInstance(type);
			editor.target = target;
			Call(editor, "OnEnable");
			return editor;
		}
		
		// One inspector pass: a Button is true when its label is the one clicked, and a FloatField
		// returns what was typed for its label.
		public static List<string> Draw (Editor editor, string click = null, Dictionary<string, float> typing = null) {
			inspector.Clear();
			clicked = click;
			typed = typing ?? new Dictionary<string, float>();
			recorded.Clear();
			editor.OnInspectorGUI();
			foreach ((Object target, object[] before) in recorded) {
				if (!before.SequenceEqual(State(target))) modified.Add(target);
			}
			return inspector;
		}
		
		internal static object[] State (Object target) {
			return target.GetType().GetFields().Select(f => f.GetValue(target)).ToArray();
		}
		
		public static void ContextMenu (MonoBehaviour target, string item) {
			target.GetType().GetMethods(Members).First(m => m.GetCustomAttribute<UnityEngine.ContextMenu>()?.menuItem == item).Invoke(target, null);
		}
	}
}
