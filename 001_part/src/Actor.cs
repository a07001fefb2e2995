/*
 * Plays flip-book animations by swapping the renderer's main texture at a fixed interval, and
 * glides the object to a target over a set time. setCurrentAnim picks a clip by name and
 * UpdateAnim steps its frames each frame. MoveTo starts a coroutine that, on arrival, may mirror
 * the object and then switches to a follow-up clip.
 */
using UnityEngine;
using System.Collections;

public class Actor : MonoBehaviour {
	public string Name;
	
	public Anim[] anims;
	public string currentAnimName;
	
	private Anim currentAnim;
	private int animIndex;
	 
	private float intervalTimer = 0f;
	
	private float moveTime = 0;
	private bool turn;
	
	private string callBackAnim;
	
	private bool allowedToMove = true;
	
	
	void Update () {
		UpdateAnim();
	}
	
	void Start () {
		setCurrentAnim( currentAnimName );
	}
	
	/// <summary>
	/// Linear search, so the last clip with a matching name wins, and an unknown name leaves the
	/// current clip playing.
	/// </summary>
	public void setCurrentAnim( string animName ){
		if (anims.Length == 0) {
			return;
		}
		for (int x = 0; x < anims.Length; x++){
			if (anims[x].Name == animName ){
				currentAnim = anims[x];
			}
		}
	}
	
	/// <summary>
	/// animIndex is not reset on a clip change, but the wrap check keeps it in range. Starting from
	/// 0, the first step shows frame 1.
	/// </summary>
	void UpdateAnim () {
		if (currentAnim == null || currentAnim.frame.Length == 0){
			return;
		}
		
		intervalTimer += Time.deltaTime;
		if (intervalTimer > currentAnim.interval){
			intervalTimer = 0;
			animIndex++;
			if (animIndex >= currentAnim.frame.Length){
				animIndex = 0;
			}
			ChangeImage();
		}
	}
	
	void ChangeImage () {
		if (currentAnim.frame[animIndex] != null){
			renderer.material.mainTexture = currentAnim.frame[animIndex];
		}
	}
	
	public void MoveTo( Transform target, float time, bool Turn, string callBack ){
		moveTime = time;
		turn = Turn;
		callBackAnim = callBack;
		// Started by string name, so the coroutine name must match the method name exactly. A move
		// still under way stops first, as both would share moveTime.
		StopCoroutine( "moveTo" );
		StartCoroutine( "moveTo", target );
	}
	
	IEnumerator moveTo( Transform target ){
		Vector3 startPos = transform.position;
		
		float timeTaken = 0f;
		// Lerp clamps its t, so the final frame's overshoot lands exactly on the target. A
		// moveTime of 0 skips the loop and snaps straight there.
		while (timeTaken < moveTime){
			timeTaken += Time.deltaTime;
			transform.position = Vector3.Lerp( startPos, target.position, timeTaken/moveTime );
			yield return null;
		}
		
		transform.position = target.position;
		transform.rotation = target.rotation;
		
		if (turn){
			Vector3 newScale = transform.localScale;
			newScale.x *= -1;
			transform.localScale = newScale;
		}
		
		moveTime = 0;
		setCurrentAnim(callBackAnim);
	}
}
