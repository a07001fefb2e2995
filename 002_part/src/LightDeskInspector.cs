/*
 * Extends the default LightDesk inspector with a boxed panel that has one float field per light
 * intensity, in four groups: house lights, downstage lamps, onstage spots and offstage spots. A
 * group that is null or empty is skipped, and so is its header. Each field reads and writes the
 * Light component's intensity directly on every repaint. An undo record is taken before each
 * write.
 */
using UnityEngine;
using UnityEditor;
[CustomEditor(typeof(LightDesk))]
public class LightDeskInspector : Editor
{
	/// <summary>
	/// Cast once in OnEnable and reused on every repaint of OnInspectorGUI.
	/// </summary>
	private LightDesk Target;
    private void OnEnable(){
        Target=target as LightDesk;
    }
    public override void OnInspectorGUI(){
        DrawDefaultInspector();
        serializedObject.Update();
        EditorGUILayout.BeginVertical("box");
        // The null and length checks keep the "House Lights" header from appearing when there is
        // nothing to list.
        if (Target.houseLights!=null && Target.houseLights.Length>0){
            EditorGUILayout.LabelField("House Lights",new GUIStyle("box"));
            for (int i=0;i<Target.houseLights.Length;i++){
                // Intensity is written straight to the Light component on every repaint, so these
                // edits bypass the serializedObject Update/Apply pair; Undo.RecordObject keeps an
                // undo step and flags the scene modified when a value changes.
                Undo.RecordObject(Target.houseLights[i],"Light Intensity");
                Target.houseLights[i].intensity=EditorGUILayout.FloatField(Target.houseLights[i].ToString(),Target.houseLights[i].intensity);
            }
        }
        if (Target.downstageLamps!=null && Target.downstageLamps.Length>0){
            EditorGUILayout.LabelField("Downstage Lamps",new GUIStyle("box"));
            for (int i=0;i<Target.downstageLamps.Length;i++){
                // For downstage lamps, the intensity lives on the first Light found by
                // GetComponentInChildren, which checks the lamp itself before its children. The
                // lookup runs three times per entry, and all three calls resolve to the same
                // Light.
                Undo.RecordObject(Target.downstageLamps[i].GetComponentInChildren<Light>(),"Light Intensity");
                Target.downstageLamps[i].GetComponentInChildren<Light>().intensity=EditorGUILayout.FloatField(Target.downstageLamps[i].ToString(),Target.downstageLamps[i].GetComponentInChildren<Light>().intensity);
            }
        }
        if (Target.onstageSpots!=null && Target.onstageSpots.Length>0){
            EditorGUILayout.LabelField("Onstage Spotlamps",new GUIStyle("box"));
            for (int i=0;i<Target.onstageSpots.Length;i++){
                // Onstage and offstage spots expose their Light through a light member, so they
                // skip the child search that downstage lamps need.
                Undo.RecordObject(Target.onstageSpots[i].light,"Light Intensity");
                Target.onstageSpots[i].light.intensity=EditorGUILayout.FloatField(Target.onstageSpots[i].ToString(),Target.onstageSpots[i].light.intensity);
            }
        }
        if (Target.offstageSpots!=null && Target.offstageSpots.Length>0){
            EditorGUILayout.LabelField("Offstage Spotlamps",new GUIStyle("box"));
            for (int i=0;i<Target.offstageSpots.Length;i++){
                Undo.RecordObject(Target.offstageSpots[i].light,"Light Intensity");
                Target.offstageSpots[i].light.intensity=EditorGUILayout.FloatField(Target.offstageSpots[i].ToString(),Target.offstageSpots[i].light.intensity);
            }
        }
        
        EditorGUILayout.EndVertical();
        // This only commits changes made through serializedObject, and none are made here. The
        // intensity edits above already went straight to the Light components.
        serializedObject.ApplyModifiedProperties();
    }
}
