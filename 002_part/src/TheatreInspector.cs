/*
 * Adds buttons under the default Theatre inspector. "Update Curtains" is always shown. Open and
 * close buttons for curtains and tabs appear only in play mode, and each passes 0 to its Theatre
 * method.
 */
using UnityEngine;
using UnityEditor;
[CustomEditor(typeof(Theatre))]
public class TheatreInspector : Editor
{
	private Theatre Target;
    private void OnEnable(){
        Target=target as Theatre;
    }
    public override void OnInspectorGUI(){
        DrawDefaultInspector();
        serializedObject.Update();
        if (GUILayout.Button("Update Curtains"))
        {
            Target.UpdateCurtainsAndTabs();
        }
        
        // These runtime controls are hidden in edit mode and only drawn while the game is playing.
        if (Application.isPlaying)
		{
			EditorGUILayout.BeginHorizontal();
			if (GUILayout.Button("Open Curtains"))
			{
				Target.OpenCurtains(0);
			}
			if (GUILayout.Button("Close Curtains"))
			{
				Target.CloseCurtains(0);
			}
			EditorGUILayout.EndHorizontal();
			EditorGUILayout.BeginHorizontal();
			if (GUILayout.Button("Open Tabs"))
			{
				Target.OpenTabs(0);
			}
			if (GUILayout.Button("Close Tabs"))
			{
				Target.CloseTabs(0);
			}
			EditorGUILayout.EndHorizontal();
		}
        serializedObject.ApplyModifiedProperties();
    }
}
