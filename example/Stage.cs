using System.Linq;
using StandIn;
using UnityEngine;

// Builds in code what a scene would hold, with blank placeholder art, and plays it on the host.
public static class Stage {
	public static Texture2D Art (string name) {
		return new Texture2D(64, 32) { name = name };
	}
	
	public static AnimTrigger Cue (Actor actor = null, string animName = "") {
		return new AnimTrigger { actor = actor, animName = animName, lightsIn = new Light[0], lightsOut = new Light[0] };
	}
	
	public static Dialog Line (string text, float displayTime, params AnimTrigger[] cues) {
		return new Dialog { text = text, displayTime = displayTime, animTriggers = cues };
	}
	
	public static DialogueManager Scene (string name, params Dialog[] lines) {
		DialogueManager scene = new GameObject(name).AddComponent<DialogueManager>();
		scene.background = Art("background");
		scene.topCorner = Art("topCorner");
		scene.bottomCorner = Art("bottomCorner");
		scene.arrow = Art("arrow");
		scene.text = "";
		scene.lines = lines.ToList();
		return scene;
	}
	
	// The curtains part along x, the tabs rise along y.
	public static Theatre Theatre (params DialogueManager[] scenes) {
		Theatre theatre = new GameObject("Theatre").AddComponent<Theatre>();
		theatre.leftCurtain = Drape("Left Curtain", new Vector3(1, 0, 0), -4);
		theatre.rightCurtain = Drape("Right Curtain", new Vector3(1, 0, 0), 4);
		theatre.tabs = Drape("Tabs", new Vector3(0, 1, 0), 2);
		theatre.dialogs = scenes;
		return theatre;
	}
	
	static cCurtain Drape (string name, Vector3 axis, float openPos) {
		return new cCurtain { mesh = new GameObject(name), axis = axis, openPos = openPos };
	}
	
	// Each Anim has three frames, named after it.
	public static Actor Actor (string name, params string[] anims) {
		GameObject body = new GameObject(name);
		body.AddComponent<Renderer>();
		Actor actor = body.AddComponent<Actor>();
		actor.Name = name;
		actor.anims = anims.Select(a => new Anim { Name = a, frame = new[] { Art(a + " 0"), Art(a + " 1"), Art(a + " 2") }, interval = 0.2f }).ToArray();
		actor.currentAnimName = anims[0];
		return actor;
	}
	
	public static Transform Mark (string name, Vector3 position) {
		Transform mark = new GameObject(name).transform;
		mark.position = position;
		return mark;
	}
	
	public static void Frames (float seconds) {
		for (float t = 0; t < seconds; t += 0.125f) Host.Frame(0.125f);
	}
	
	// Where the arrow was last drawn, as the mouse counts it: y from the bottom of the Screen.
	public static Vector3 Arrow (DialogueManager scene) {
		Rect arrow = Host.screen.Last(d => d.texture == scene.arrow).rect;
		return new Vector3(arrow.x + arrow.width / 2, Screen.height - arrow.y - arrow.height / 2, 0);
	}
	
	// Hovers over a point for a frame, which arms the click, then clicks there.
	public static void Click (Vector3 position) {
		Host.Mouse(position, false);
		Host.Frame(0.125f);
		Host.Mouse(position, true);
		Host.Frame(0.125f);
	}
}
