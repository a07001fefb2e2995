// Plays the host's part on the stand-in for Unity: builds the stage that a scene would hold, then
// opens the inspectors in edit mode, plays the two scenes frame by frame and prints what happens.
using System;
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;

// Bob has a "walk" animation for the crossing cue and Alice a "wave" one for the lighting cue;
// they start six units apart, either side of the origin.
Actor bob = Stage.Actor("Bob", "idle", "walk"), alice = Stage.Actor("Alice", "idle", "wave");
bob.transform.position = new Vector3(-3, 0, 0);
alice.transform.position = new Vector3(3, 0, 0);

Light house = new GameObject("House Light").AddComponent<Light>();
GameObject downstage = new GameObject("Downstage Lamp");
Light bulb = new GameObject("Downstage Bulb").AddComponent<Light>();
bulb.transform.parent = downstage.transform;
// The spot's light starts switched off, so the lighting cue's lightsIn is what brings it on; its
// lamp is the light's own transform, which "Look At Target" aims at Bob.
SpotLamp spot = new GameObject("Onstage Spot").AddComponent<SpotLamp>();
spot.light = new GameObject("Spot Light").AddComponent<Light>();
spot.light.gameObject.active = false;
spot.lamp = spot.light.transform;
spot.lamp.position = new Vector3(0, 6, -2);
spot.target = bob.transform;
LightDesk desk = new GameObject("Light Desk").AddComponent<LightDesk>();
desk.houseLights = new[] { house };
desk.downstageLamps = new[] { downstage };
desk.onstageSpots = new[] { spot };
// The offstage section gets an empty array rather than being left null.
desk.offstageSpots = new SpotLamp[0];
// Only the printout below reads this list, to report which lights are on and at what intensity.
Light[] lights = { house, bulb, spot.light };

AnimTrigger raise = Stage.Cue(), walk = Stage.Cue(bob, "walk"), lighting = Stage.Cue(alice, "wave");
raise.changeCurtains = 0;
raise.changeTabs = 1;
walk.move = true;
walk.moveTarget = Stage.Mark("Mark", new Vector3(2, 0, 0));
walk.moveTime = 2;
walk.turn = true;
walk.callBackAnim = "idle";
lighting.changeTabs = 0;
lighting.lightsIn = new[] { spot.light };
lighting.lightsOut = new[] { house };
// The last line has a display time of 0, so, as the tests show, it stays up until the arrow is
// clicked.
Dialog[] one = {
	Stage.Line("The curtain rises.", 2, raise),
	Stage.Line("I shall cross the stage.", 3, walk),
	Stage.Line("Lights!", 2, lighting),
	Stage.Line("Click the arrow to go on.", 0)
};
// Only lines with an actor get the name heading, such as "BOB:", above their text.
one[1].actor = bob;
one[2].actor = alice;
Dialog bye = Stage.Line("Good night.", 1.5f);
bye.actor = alice;
DialogueManager[] scenes = { Stage.Scene("Scene One", one), Stage.Scene("Scene Two", bye) };
Theatre theatre = Stage.Theatre(scenes);

void Print (string title, IEnumerable<string> lines) {
	Console.WriteLine(title);
	foreach (string line in lines) Console.WriteLine("   " + line);
}

string Drapes () {
	return $"curtains {theatre.curtainsOpen:0.00} (left at {theatre.leftCurtain.mesh.transform.position}, right at "
		+ $"{theatre.rightCurtain.mesh.transform.position}), tabs {theatre.tabsOpen:0.00} (at {theatre.tabs.mesh.transform.position})";
}

// Play has not been called yet, so both inspectors are drawn in edit mode.
UnityEditor.Editor theatreInspector = Host.Inspect(theatre), deskInspector = Host.Inspect(desk);
theatre.curtainsOpen = 0.5f;
Print("Edit mode: the theatre inspector, with curtainsOpen 0.5 and \"Update Curtains\" pressed:", Host.Draw(theatreInspector, "Update Curtains"));
Console.WriteLine("   now " + Drapes());
Host.ContextMenu(spot, "Look At Target");
Console.WriteLine($"Edit mode: \"Look At Target\" on the spot: it points {spot.lamp.forward} from {spot.lamp.position} at Bob, {bob.transform.position}");

// Play runs Awake on every live behaviour, which closes the curtains and tabs whatever they were
// set to above.
Host.Play();
Console.WriteLine("Playing; every scene load closes the drapes: " + Drapes());
// shown holds the last scene-and-text key that was printed, and pressed makes the inspector step
// run only once.
string shown = null;
bool pressed = false;
// The loop stops once no scene is showing and every scene has passed its last line; the cap of
// 1000 frames is 125 seconds at 0.125 s a frame.
for (int frame = 1; frame < 1000 && !scenes.All(s => !s.showingDlg && s.lineIndex >= s.lines.Count); frame++) {
	Host.Frame(0.125f);
	DialogueManager scene = scenes.FirstOrDefault(s => s.showingDlg);
	string now = scene == null ? "no scene" : $"{scene.name}, {scene.lineIndex} of {scene.lines.Count} lines done";
	string key = now + scene?.text;
	// A frame is printed when the scene or its text changes, and otherwise every fourth frame,
	// which is every half second.
	if (key != shown || frame % 4 == 0) {
		Print($"{frame * 0.125f:0.00}s: {now}", Host.screen.Select(d => (d.text == null ? d.texture.name : $"\"{d.text.Replace("\n", "\\n")}\"") + " at " + d.rect)
			.Append(Drapes())
			.Concat(new[] { bob, alice }.Select(a => $"{a.Name}: {a.renderer.material.mainTexture?.name} at {a.transform.position}, facing {(a.transform.localScale.x < 0 ? "left" : "right")}"))
			.Append("lights on: " + string.Join(", ", lights.Where(l => l.gameObject.active).Select(l => $"{l.name} ({l.intensity})")))
			.Append($"the spot points {spot.lamp.forward}"));
		shown = key;
	}
	// The click-only line: press "Open Tabs" and type a house light intensity in the inspectors, then
	// once the tabs are open, hover over the arrow where it was drawn and click.
	if (scene == scenes[0] && scene.lineIndex == 3 && !pressed) {
		pressed = true;
		Print("Playing: the theatre inspector, \"Open Tabs\" pressed:", Host.Draw(theatreInspector, "Open Tabs"));
		Print("Playing: the light desk inspector, 0.5 typed for the house light:",
			Host.Draw(deskInspector, null, new Dictionary<string, float> { [house.ToString()] = 0.5f }));
		Console.WriteLine($"   the house light's intensity is now {house.intensity}");
	} else if (pressed && scene == scenes[0] && theatre.tabsOpen == 1) {
		Console.WriteLine("The tabs are open: the host clicks the arrow.");
		// Click runs two frames of its own, and the frame counter below is advanced by the same
		// two so the printed times stay right.
		Stage.Click(Stage.Arrow(scene));
		frame += 2;
	}
}
Console.WriteLine("Both scenes are done.");
