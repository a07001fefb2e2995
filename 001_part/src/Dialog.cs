/*
 * Holds one line of dialogue, its speaker, and the stage cues fired when it appears.
 */
using UnityEngine;

[System.Serializable]
public class Dialog {
	public string Label;
	public Actor actor;
	public string text;
	public AnimTrigger[] animTriggers;
	public float displayTime = 10.0f;
	
	/// <summary>
	/// An actor named Wolf with text Hi gives "WOLF:\nHi\n". Empty text stays empty, so nothing is
	/// drawn.
	/// </summary>
	public string dialogue { 
		get{ 
			if (text == string.Empty){
				return text;
			}
			if (actor != null){
				return actor.Name.ToUpper() + ":\n" + text + "\n";
			}
			
			return text + "\n";
		} 
	}
}

[System.Serializable]
public class AnimTrigger {
	public string Label;
	public Actor actor;
	public string animName;
	public bool move;
	public Transform moveTarget;
	public float moveTime;
	public bool turn;
	public string callBackAnim;
	
	/// <summary>
	/// Values of -1 or below leave these alone; any other value is the delay in seconds before the
	/// toggle.
	/// </summary>
	public float changeTabs = -1;
	public float changeCurtains = -1;
	public Light[] lightsIn;
	public Light[] lightsOut;
}
