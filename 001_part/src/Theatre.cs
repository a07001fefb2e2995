/*
 * Drives the stage: two curtains and the tabs each follow an openness from 0 (closed) to 1 (open),
 * and cCurtain turns that into a mesh position along an axis. Open and Close restart a named
 * coroutine that eases the value over curtainSpeed or tabsSpeed seconds, and Update reapplies the
 * values every frame. NextDlg steps through the DialogueManagers and shows one at a time; Start
 * shows the first, if present.
 */
using UnityEngine;
using System.Collections;

public class Theatre : MonoBehaviour {
	
	public cCurtain 	leftCurtain;
	public cCurtain 	rightCurtain;
	public cCurtain 	tabs;
	
	public float curtainsOpen = 0f;
	public float tabsOpen = 0f;
	
	public DialogueManager[] dialogs;
	
	private int dlgIndex = -1;
	
	private float tabsDelay;
	private float curtainDelay;
	
	public float curtainSpeed = 2;
	public float tabsSpeed = 2.0f;
	
	
	void Start () {
		NextDlg();
	}
	
	/// <summary>
	/// An index of -1 advances and any other index jumps. An out-of-range result shows nothing, and
	/// later -1 calls keep counting up from there.
	/// </summary>
	public void NextDlg(int index = -1){
		if ( dlgIndex > -1 && dlgIndex < dialogs.Length && dialogs[dlgIndex] != null){
			dialogs[dlgIndex].showingDlg = false;
		}
		
		if (index == -1){
			dlgIndex ++;
		} else {
			dlgIndex = index;
		}
		
		if (dlgIndex > -1 && dlgIndex < dialogs.Length && dialogs[dlgIndex] != null){
			dialogs[dlgIndex].showingDlg = true;
		}
	}
	
	public void UpdateCurtainsAndTabs(){
		
		curtainsOpen = Mathf.Clamp01( curtainsOpen );
		tabsOpen = Mathf.Clamp01( tabsOpen );
		
		leftCurtain.SetCurtains( curtainsOpen );
		rightCurtain.SetCurtains( curtainsOpen );
		tabs.SetCurtains( tabsOpen );
	}
	
	public void OpenCurtains (float delay = 0){
		curtainDelay = delay;
		// Stopping first keeps one curtain coroutine running at a time, and the new one starts
		// from the current openness.
		StopCoroutine( "toggleCurtains" );
		StartCoroutine( "toggleCurtains", true );
	}
	
	public void CloseCurtains (float delay = 0) {
		curtainDelay = delay;
		StopCoroutine( "toggleCurtains" );
		StartCoroutine( "toggleCurtains", false);
	}
	
	IEnumerator toggleCurtains( bool open = true ) {		
		
		// The speed fields are durations: with curtainSpeed 2 the full span takes 2 s whatever the
		// start, so from 0.5 the curtains reach 0.75 after 1 s.
		float start = curtainsOpen;
		float timeLerped = 0;
		
		if (curtainDelay > 0){
			yield return new WaitForSeconds( curtainDelay);
		}
		
		if (open){
			// Lerp clamps its t, so the value reaches exactly 1 and the loop ends. A start already
			// at 1 skips the loop.
			while (curtainsOpen < 1){
				timeLerped += Time.deltaTime;
				
				curtainsOpen = Mathf.Lerp( start, 1, timeLerped/curtainSpeed );
				
				UpdateCurtainsAndTabs();
				
				yield return null;
			}
			
			curtainsOpen = 1;
			UpdateCurtainsAndTabs();
		} else {
			while (curtainsOpen > 0){
				timeLerped += Time.deltaTime;
				curtainsOpen = Mathf.Lerp( start, 0, timeLerped/curtainSpeed);
				
				UpdateCurtainsAndTabs();
				
				yield return null ;
			}
			
			curtainsOpen = 0;
			UpdateCurtainsAndTabs();
		} 
	}
	
	public void OpenTabs (float delay = 0){
		// Like the curtains, the tabs honour the delay, waiting before they move.
		tabsDelay = delay;
		StopCoroutine( "toggleTabs" );
		StartCoroutine( "toggleTabs", true );
	}
	
	public void CloseTabs (float delay = 0) {
		tabsDelay = delay;
		StopCoroutine( "toggleTabs" );
		StartCoroutine( "toggleTabs", false);
	}
	
	IEnumerator toggleTabs( bool open = true ) {		
		
		float start = tabsOpen;
		float timeLerped = 0;
		
		if (tabsDelay > 0){
			yield return new WaitForSeconds( tabsDelay);
		}
		
		if (open){
			while (tabsOpen < 1){
				timeLerped += Time.deltaTime;
				
				tabsOpen = Mathf.Lerp( start, 1, timeLerped/tabsSpeed );
				
				UpdateCurtainsAndTabs();
				
				yield return null;
			}
			
			tabsOpen = 1;
			UpdateCurtainsAndTabs();
		} else {
			while (tabsOpen > 0){
				timeLerped += Time.deltaTime;
				tabsOpen = Mathf.Lerp( start, 0, timeLerped/tabsSpeed);
				
				UpdateCurtainsAndTabs();
				
				yield return null ;
			}
			
			tabsOpen = 0;
			UpdateCurtainsAndTabs();
		} 
	}
	
	
	
	/// <summary>
	/// Reapplying each frame keeps the meshes in step with values changed elsewhere, such as in the
	/// inspector.
	/// </summary>
	void Update () {
		UpdateCurtainsAndTabs();
				
		
	}
}

[System.Serializable]
public class cCurtain {
	public GameObject mesh;
	public Vector3	axis;
	public float 	openPos;
	public float	closedPos;
	public float	amount;
	
	public void SetCurtains(float a){
		amount = a;
		
		Vector3 pos = mesh.transform.position;
		
		// The offset scales the closed-to-open span: closedPos 0, openPos 4 and amount 0.25 put
		// the mesh at 1.
		float offset = (openPos - closedPos) * amount;
		
		// Only axis components exactly equal to 1 are moved, all to the same world-space value;
		// other coordinates keep their current position.
		if (axis.x == 1){
			pos.x = closedPos + offset;
		}
		
		if (axis.y == 1){
			pos.y = closedPos + offset;
		}
		
		if (axis.z == 1){
			pos.z = closedPos + offset;
		}
		
		mesh.transform.position = pos;
	}
}
