/*
 * Shows a list of dialogue lines one at a time in a box at the top of the screen and fires each
 * line's stage cues when it appears. Update advances on a click over the arrow or after the line's
 * display time, and calls the Theatre's NextDlg once past the last line. OnGUI lays out the box
 * and records whether the mouse is over the arrow, which the next Update reads.
 */
using UnityEngine;
using System.Collections.Generic;
	
public class DialogueManager : MonoBehaviour {
	
	public Texture2D background;
	public Texture2D topCorner;
	public Texture2D bottomCorner;
	public Texture2D arrow;
	
	public Font font;
	public Color textColor;
	
	public string text;
	public bool showingDlg;
	
	private GUIStyle textStyle;
	
	public int lineIndex = 0;
	public List<Dialog> lines;
	private float displayTimer = 0f;
	
	private bool mouseIsOverButton;
	
	private int oldIndex = -1;
	
	private Theatre theatre;
	
	
	/// <summary>
	/// Closes the curtains and tabs at once, so the scene starts hidden whatever the inspector
	/// holds.
	/// </summary>
	void Awake(){
		textStyle = new GUIStyle();
		UpdateTextStyle();
		
		theatre = FindObjectOfType(typeof(Theatre)) as Theatre;
		theatre.curtainsOpen = 0f;
		theatre.tabsOpen = 0f;
		theatre.UpdateCurtainsAndTabs();
	}
	
	
	
	void Update () {
		if (showingDlg == false){
			return;
		}
		
		if ( mouseIsOverButton && Input.GetMouseButtonDown(0) ){
			displayTimer = 0f;
			lineIndex++;
		}
		
		// oldIndex makes a line's cues fire once, on its first frame as current line, whether it
		// was reached by click or by timer.
		if (lineIndex != oldIndex && lineIndex < lines.Count ){
			oldIndex = lineIndex;
				if (lineIndex < lines.Count && lines[lineIndex].animTriggers.Length > 0){
					for (int x = 0; x < lines[lineIndex].animTriggers.Length; x++){
						// A trigger without an actor still drives the tabs, curtains and lights.
						if (lines[lineIndex].animTriggers[x].actor != null){
							lines[lineIndex].animTriggers[x].actor.setCurrentAnim( lines[lineIndex].animTriggers[x].animName );
							
							if (lines[lineIndex].animTriggers[x].move){
								lines[lineIndex].animTriggers[x].actor.MoveTo( 
									lines[lineIndex].animTriggers[x].moveTarget, 
									lines[lineIndex].animTriggers[x].moveTime, 
									lines[lineIndex].animTriggers[x].turn,
									lines[lineIndex].animTriggers[x].callBackAnim
								);
							}
						}
						
						if (lines[lineIndex].animTriggers[x].changeTabs > -1){
							// Only a fully open or fully closed state toggles; a cue that arrives
							// mid-move is ignored.
							if (theatre.tabsOpen == 0){
								theatre.OpenTabs( lines[lineIndex].animTriggers[x].changeTabs);
							} else if (theatre.tabsOpen == 1) {
								theatre.CloseTabs( lines[lineIndex].animTriggers[x].changeTabs);
							}
						}
						
						
						if (lines[lineIndex].animTriggers[x].changeCurtains > -1){
							if (theatre.curtainsOpen == 0){
								theatre.OpenCurtains( lines[lineIndex].animTriggers[x].changeCurtains);
							} else if (theatre.curtainsOpen == 1) {
								theatre.CloseCurtains( lines[lineIndex].animTriggers[x].changeCurtains);
							}
						}
						
						if (lines[lineIndex].animTriggers[x].lightsIn.Length > 0){
							for(int z = 0; z < lines[lineIndex].animTriggers[x].lightsIn.Length; z++ ){
								lines[lineIndex].animTriggers[x].lightsIn[z].gameObject.active = true;
							}
						}
				
						if (lines[lineIndex].animTriggers[x].lightsOut.Length > 0){
							for(int z = 0; z < lines[lineIndex].animTriggers[x].lightsOut.Length; z++ ){
								lines[lineIndex].animTriggers[x].lightsOut[z].gameObject.active = false;
							}
						}
					}
			}
		}
		
		UpdateTextStyle();
	
		// Past the last line the Theatre takes over, and its NextDlg clears showingDlg on the
		// dialogue it is showing.
		if (lineIndex >= lines.Count){
			theatre.NextDlg();
			return;
		}
		
		text = lines[lineIndex].dialogue;
		
		// A displayTime of 0 or less waits for a click; the default of 10 advances after ten
		// seconds.
		if (lines[lineIndex].displayTime > 0){
			displayTimer += Time.deltaTime;
			if (displayTimer > lines[lineIndex].displayTime){
				displayTimer = 0f;
				lineIndex++;
			}
		}	
	}
	
	
	
	void OnGUI(){
		
		if (showingDlg == false){
			return;
		}
		
		if (text == string.Empty){
			return;
		}
		
		Vector2 dlgSize = textStyle.CalcSize( new GUIContent(text));
		
		// The box is the text size plus 230 by 80 pixels, centred horizontally and 20 pixels from
		// the top. Text 400 wide on a 1280 screen gives width 630 at x 325.
		Rect dlgPosition = new Rect((Screen.width - dlgSize.x - 230)* 0.5f, 20, dlgSize.x + 230, dlgSize.y + 80);
		
		if (lineIndex >= lines.Count){
			dlgPosition.y += 120;
		}
		
		GUI.DrawTexture( dlgPosition, background );
		GUI.Label(dlgPosition, text, textStyle);
		
		Rect cornerPosition = dlgPosition;
		
		float scale;	
		// Corners fit the box's shorter side and keep the texture's aspect. A 630 by 140 box with
		// a 100 by 200 corner gets scale 0.7, giving 70 by 140 pieces at the left and right ends.
		if (dlgPosition.width > dlgPosition.height){
			scale = dlgPosition.height/topCorner.height;
			if (cornerPosition.width > topCorner.width * scale){
				cornerPosition.width = topCorner.width * scale;
			}
		} else {
			scale = dlgPosition.width/topCorner.width;
			if (cornerPosition.height > topCorner.height * scale){
				cornerPosition.height = topCorner.height * scale;
			}
		}
	
		GUI.DrawTexture( cornerPosition, topCorner );		
	
		if (dlgPosition.width > dlgPosition.height){
			cornerPosition.x = dlgPosition.x + dlgPosition.width - cornerPosition.width;
		} else {
			cornerPosition.y = dlgPosition.y + dlgPosition.height- cornerPosition.height;
		}
		
		GUI.DrawTexture( cornerPosition, bottomCorner );
	
		if (lineIndex < lines.Count){
			Rect arrowPosition = dlgPosition;
			// The arrow is drawn at half its texture size but placed by its full size, so it sits
			// up and left of the bottom-right corner.
			arrowPosition.width = arrow.width * 0.5f;
			arrowPosition.height = arrow.height * 0.5f;
			arrowPosition.y = dlgPosition.y + dlgPosition.height - arrow.height;
			arrowPosition.x = dlgPosition.x + dlgPosition.width - arrow.width - 20;
			GUI.DrawTexture(arrowPosition , arrow);
			
			// Input.mousePosition counts from the bottom and GUI from the top, hence the flip.
			if (arrowPosition.Contains( new Vector2( Input.mousePosition.x, Screen.height - Input.mousePosition.y))){
				mouseIsOverButton = true;
			} else {
				mouseIsOverButton = false;
			}
		}
	}
				
	/// <summary>
	/// Runs every frame, so inspector changes to font or colour show at once.
	/// </summary>
	void UpdateTextStyle () {
		if (textStyle.font != font)
			textStyle.font = font;	
		
		if (textStyle.normal.textColor != textColor)
			textStyle.normal.textColor = textColor;
		
		if (textStyle.alignment != TextAnchor.MiddleCenter){
			textStyle.alignment = TextAnchor.MiddleCenter;
		}
		textStyle.border = new RectOffset(75, 75, 1200, 600);
	}
}
