// A stand-in for Unity's UnityEditor, not Unity: only the members that the Editor scripts call.
// Host.Inspect creates the inspector for an object and Host.Draw runs its pass.
using System;
using System.Collections;
using System.Linq;
using StandIn;
using UnityEngine;
using Object = UnityEngine.Object;

namespace UnityEditor {
	public class CustomEditor : Attribute {
		public readonly Type inspectedType;
		
		public CustomEditor (Type inspectedType) {
			this.inspectedType = inspectedType;
		}
	}
	
	// Nothing is serialized here: the inspectors edit the objects' fields in place.
	public class SerializedObject {
		public void Update () { }
		
		public bool ApplyModifiedProperties () {
			return false;
		}
	}
	
	public class Editor : Object {
		public Object target { get; internal set; }
		public SerializedObject serializedObject { get; } = new SerializedObject();
		
		public virtual void OnInspectorGUI () { }
		
		// Each public field of the target with its value.
		public bool DrawDefaultInspector () {
			foreach (var field in target.GetType().GetFields()) {
				object value = field.GetValue(target);
				Host.inspector.Add(field.Name + ": " + (value is IEnumerable list && value is not string ? "[" + string.Join(", ", list.Cast<object>()) + "]" : value));
			}
			return false;
		}
	}
	
	public static class Undo {
		// Keeps the object's state; Host.Draw flags the object modified when the pass changes it.
		public static void RecordObject (Object objectToUndo, string name) {
			Host.recorded.Add((objectToUndo, Host.State(objectToUndo)));
		}
	}
	
	public static class EditorGUILayout {
		public static void BeginVertical (string style) {
			Host.inspector.Add(style + " {");
		}
		
		public static void EndVertical () {
			Host.inspector.Add("}");
		}
		
		public static void BeginHorizontal () {
			Host.inspector.Add("(");
		}
		
		public static void EndHorizontal () {
			Host.inspector.Add(")");
		}
		
		public static void LabelField (string label, GUIStyle style) {
			Host.inspector.Add(label);
		}
		
		public static float FloatField (string label, float value) {
			Host.inspector.Add(label + ": " + value);
			return Host.typed.TryGetValue(label, out float typed) ? typed : value;
		}
	}
}
