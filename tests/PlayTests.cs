/*
 * xUnit tests that play scenes built by Stage through the static host and check the scripts'
 * fields, what OnGUI drew in Host.screen and what the inspectors listed. Because the host's state
 * is static, the constructor resets it to an empty scene in edit mode before each test. Most tests
 * call Host.Play and then step time with Host.Frame or Stage.Frames, which both use 0.125 s
 * frames, so Stage.Frames(0.375f) is three frames. Expected values are worked from those steps,
 * such as a 0.2 s line being gone after three frames (0.375 s).
 */
using System.Collections.Generic;
using System.Linq;
using StandIn;
using UnityEngine;
using Xunit;

// The host keeps its scene in static state.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class PlayTests {
	public PlayTests () {
		Host.Reset();
	}
	
	[Fact]
	public void ScenesRunInOrder () {
		DialogueManager first = Stage.Scene("First", Stage.Line("One", 0.2f));
		DialogueManager second = Stage.Scene("Second", Stage.Line("Two", 10));
		Theatre theatre = Stage.Theatre(first, second);
		Host.Play();
		Host.Frame(0.125f);
		// The first frame shows the first scene only; four more frames (0.5 s) outlast its 0.2 s
		// line and hand over to the second scene.
		Assert.True(first.showingDlg && !second.showingDlg);
		Stage.Frames(0.5f);
		Assert.True(!first.showingDlg && second.showingDlg);
		theatre.NextDlg(0);
		Assert.True(first.showingDlg && !second.showingDlg);
		// An index past the last scene leaves no scene showing.
		theatre.NextDlg(2);
		Assert.True(!first.showingDlg && !second.showingDlg);
	}
	
	[Fact]
	public void LinesAdvanceOnTimeOrOnAClickOnTheArrow () {
		Dialog hello = Stage.Line("Hello", 0.2f);
		hello.actor = Stage.Actor("Bob", "idle");
		DialogueManager scene = Stage.Scene("Scene", hello, Stage.Line("Bye", 0));
		Stage.Theatre(scene);
		Host.Play();
		Host.Frame(0.125f);
		// A line with an actor gets the actor's name in capitals as a heading, and every line ends
		// with a newline.
		Assert.Equal("BOB:\nHello\n", scene.text);
		Stage.Frames(0.25f);
		Assert.Equal("Bye\n", scene.text);
		// The 0-second line is still up after 20 seconds, and a click at (5, 5) misses the arrow,
		// so only a click on the arrow's own spot advances it.
		Stage.Frames(20);
		Stage.Click(new Vector3(5, 5, 0));
		Assert.Equal(1, scene.lineIndex);
		Stage.Click(Stage.Arrow(scene));
		Assert.Equal(2, scene.lineIndex);
	}
	
	[Fact]
	public void CuesSetTheActorDrapesAndLights () {
		Actor bob = Stage.Actor("Bob", "idle", "walk");
		Transform mark = Stage.Mark("Mark", new Vector3(2, 0, 0));
		Light lightIn = new GameObject("In").AddComponent<Light>();
		Light lightOut = new GameObject("Out").AddComponent<Light>();
		lightIn.gameObject.active = false;
		AnimTrigger cue = Stage.Cue(bob, "walk");
		cue.move = true;
		cue.moveTarget = mark;
		cue.moveTime = 0.5f;
		cue.turn = true;
		cue.changeTabs = 0;
		cue.lightsIn = new[] { lightIn };
		cue.lightsOut = new[] { lightOut };
		Theatre theatre = Stage.Theatre(Stage.Scene("Scene", Stage.Line("Go", 10, cue)));
		Host.Play();
		Host.Frame(0.125f);
		// The cue acts in the first frame of its line: it swaps the lights and starts the tabs,
		// while the curtains stay shut.
		Assert.True(lightIn.gameObject.active && !lightOut.gameObject.active);
		Assert.True(theatre.tabsOpen > 0 && theatre.curtainsOpen == 0);
		Host.Frame(0.125f);
		Assert.Equal("walk 1", bob.renderer.material.mainTexture.name);
		Stage.Frames(0.375f);
		Assert.Equal(mark.position, bob.transform.position);
		// After the 0.5 s move the actor stands exactly on the mark, with its x scale flipped by
		// the turn.
		Assert.Equal(-1, bob.transform.localScale.x);
	}
	
	[Fact]
	public void CuesFireOnceAndADrapeCueWhileTheDrapesMoveIsIgnored () {
		AnimTrigger open = Stage.Cue(), again = Stage.Cue();
		open.changeTabs = 0;
		again.changeTabs = 0;
		Light lamp = new GameObject("Lamp").AddComponent<Light>();
		again.lightsOut = new[] { lamp };
		Theatre theatre = Stage.Theatre(Stage.Scene("Scene", Stage.Line("Up", 0.2f, open), Stage.Line("Again", 10, again)));
		Host.Play();
		Stage.Frames(0.375f);
		// The second line's cue turned the lamp off once; switching it back on shows the cue does
		// not fire again, and the repeated tab cue leaves the tabs fully open.
		Assert.False(lamp.gameObject.active);
		lamp.gameObject.active = true;
		Stage.Frames(2);
		Assert.True(lamp.gameObject.active);
		Assert.Equal(1, theatre.tabsOpen);
	}
	
	[Fact]
	public void TheDialogueBoxIsSizedToTheTextAndCentred () {
		DialogueManager scene = Stage.Scene("Scene", Stage.Line("Hi", 0.2f));
		DialogueManager silent = Stage.Scene("Silent", Stage.Line("", 10));
		Stage.Theatre(scene, silent);
		Host.Play();
		Host.Frame(0.125f);
		// "Hi\n" splits into "Hi" and an empty line, 20 by 40 pixels at 10 by 20 a character, and
		// the box comes out 250 wide, centred at (1024 − 250) / 2 = 387.
		Assert.Equal(new[] {
			new Drawn(new Rect(387, 20, 250, 120), scene.background, null),
			new Drawn(new Rect(387, 20, 250, 120), null, "Hi\n"),
			new Drawn(new Rect(387, 20, 240, 120), scene.topCorner, null),
			new Drawn(new Rect(397, 20, 240, 120), scene.bottomCorner, null),
			new Drawn(new Rect(553, 108, 32, 16), scene.arrow, null)
		}, Host.screen);
		Host.Frame(0.125f);
		Assert.Equal(new Rect(387, 140, 250, 120), Host.screen[0].rect);
		Assert.DoesNotContain(Host.screen, d => d.texture == scene.arrow);
		Stage.Frames(0.25f);
		Assert.True(silent.showingDlg);
		// A scene whose line is empty draws nothing at all while it shows.
		Assert.Empty(Host.screen);
	}
	
	[Fact]
	public void DrapesMoveBetweenClosedAndOpenAndCloseOnLoad () {
		Theatre theatre = Stage.Theatre(Stage.Scene("Scene", Stage.Line("Hi", 10)));
		theatre.curtainsOpen = 1;
		theatre.curtainSpeed = 1;
		Host.Play();
		// Play closes the drapes even though curtainsOpen was set to 1.
		Assert.Equal(0, theatre.curtainsOpen);
		Host.Frame(0.125f);
		theatre.OpenCurtains();
		Stage.Frames(0.375f);
		Assert.Equal(0.5f, theatre.curtainsOpen);
		// Half open puts each curtain halfway from 0 to its open position of ±4, that is at ±2.
		Assert.Equal(new Vector3(-2, 0, 0), theatre.leftCurtain.mesh.transform.position);
		Assert.Equal(new Vector3(2, 0, 0), theatre.rightCurtain.mesh.transform.position);
		Stage.Frames(0.625f);
		Assert.Equal(1, theatre.curtainsOpen);
		theatre.CloseCurtains();
		Stage.Frames(1);
		Assert.Equal(new Vector3(0, 0, 0), theatre.leftCurtain.mesh.transform.position);
		theatre.tabsOpen = 3;
		Host.Frame(0.125f);
		// An out-of-range tabsOpen of 3 is clamped to 1, which puts the tabs at their open height
		// of 2.
		Assert.Equal(1, theatre.tabsOpen);
		Assert.Equal(new Vector3(0, 2, 0), theatre.tabs.mesh.transform.position);
	}
	
	[Fact]
	public void ActorFramesCycleOnItsMaterial () {
		Actor bob = Stage.Actor("Bob", "idle", "walk");
		Host.Play();
		Stage.Frames(0.25f);
		Assert.Equal("idle 1", bob.renderer.material.mainTexture.name);
		Stage.Frames(0.5f);
		Assert.Equal("idle 0", bob.renderer.material.mainTexture.name);
		bob.setCurrentAnim("walk");
		bob.setCurrentAnim("nobody");
		Stage.Frames(0.25f);
		Assert.Equal("walk 1", bob.renderer.material.mainTexture.name);
	}
	
	[Fact]
	public void ActorWalksToItsMarkThenTurnsAndPlaysTheCallBack () {
		Actor bob = Stage.Actor("Bob", "idle", "bow");
		Transform mark = Stage.Mark("Mark", new Vector3(4, 0, 0));
		// This quaternion is a half turn about y, which the actor must copy on arrival.
		mark.rotation = new Quaternion(0, 1, 0, 0);
		Host.Play();
		Host.Frame(0.125f);
		bob.MoveTo(mark, 1, true, "bow");
		Stage.Frames(0.375f);
		// Halfway through the one-second move the actor is at x 2, half of the mark's 4.
		Assert.Equal(new Vector3(2, 0, 0), bob.transform.position);
		Stage.Frames(0.625f);
		Assert.Equal(mark.position, bob.transform.position);
		Assert.Equal(mark.rotation, bob.transform.rotation);
		Assert.Equal(-1, bob.transform.localScale.x);
		Stage.Frames(0.25f);
		Assert.StartsWith("bow", bob.renderer.material.mainTexture.name);
	}
	
	[Fact]
	public void SpotLampFacesItsTarget () {
		SpotLamp spot = new GameObject("Spot").AddComponent<SpotLamp>();
		spot.lamp = Stage.Mark("Lamp", new Vector3(0, 5, 0));
		spot.target = Stage.Mark("Bob", new Vector3(3, 0, 4));
		Host.ContextMenu(spot, "Look At Target");
		AssertFaces(spot);
		Host.Play();
		spot.target.position = new Vector3(-3, 1, -2);
		Host.Frame(0.125f);
		AssertFaces(spot);
	}
	
	static void AssertFaces (SpotLamp spot) {
		Vector3 toTarget = spot.target.position - spot.lamp.position;
		// The forward vector must match the unit vector toward the target within 0.001.
		Assert.Equal(0, (spot.lamp.forward - toTarget * (1 / toTarget.magnitude)).magnitude, 0.001);
	}
	
	[Fact]
	public void LightDeskInspectorDrawsANonEmptyGroupPerSectionAndWritesEdits () {
		LightDesk desk = new GameObject("Desk").AddComponent<LightDesk>();
		Light house = new GameObject("House").AddComponent<Light>();
		GameObject downstage = new GameObject("Downstage");
		Light bulb = new GameObject("Bulb").AddComponent<Light>();
		bulb.transform.parent = downstage.transform;
		SpotLamp spot = new GameObject("Spot").AddComponent<SpotLamp>();
		spot.light = spot.gameObject.AddComponent<Light>();
		desk.houseLights = new[] { house };
		desk.downstageLamps = new[] { downstage };
		desk.onstageSpots = new[] { spot };
		desk.offstageSpots = new SpotLamp[0];
		// The typed key is the downstage lamp's ToString, which the inspector uses as the label of
		// its FloatField.
		List<string> drawn = Host.Draw(Host.Inspect(desk), null, new Dictionary<string, float> { ["Downstage (UnityEngine.GameObject)"] = 0.25f });
		Assert.Equal(new[] {
			"downstageLamps: [Downstage (UnityEngine.GameObject)]", "onstageSpots: [Spot (SpotLamp)]", "offstageSpots: []",
			"houseLights: [House (UnityEngine.Light)]", "box {", "House Lights", "House (UnityEngine.Light): 1",
			"Downstage Lamps", "Downstage (UnityEngine.GameObject): 1", "Onstage Spotlamps", "Spot (SpotLamp): 1", "}"
		}, drawn);
		Assert.Equal(0.25f, bulb.intensity);
		Assert.Equal(1, house.intensity);
		// The value typed for the lamp group lands on its child bulb, so only the bulb shows as
		// modified, while the house light keeps 1.
		Assert.Equal(new Object[] { bulb }, Host.modified);
	}
	
	[Fact]
	public void TheatreInspectorUpdatesCurtainsAndMovesThemOnlyWhilePlaying () {
		Theatre theatre = Stage.Theatre(Stage.Scene("Scene", Stage.Line("Hi", 10)));
		UnityEditor.Editor inspector = Host.Inspect(theatre);
		theatre.curtainsOpen = 0.5f;
		List<string> drawn = Host.Draw(inspector, "Update Curtains");
		Assert.Contains("curtainSpeed: 2", drawn);
		Assert.Equal("[Update Curtains]", drawn.Last());
		Assert.Equal(new Vector3(-2, 0, 0), theatre.leftCurtain.mesh.transform.position);
		Host.Play();
		Host.Frame(0.125f);
		// While playing, the inspector adds the open and close buttons after "Update Curtains", in
		// two rows.
		Assert.Equal(new[] { "[Update Curtains]", "(", "[Open Curtains]", "[Close Curtains]", ")", "(", "[Open Tabs]", "[Close Tabs]", ")" },
			Host.Draw(inspector, "Open Tabs").SkipWhile(d => d != "[Update Curtains]"));
		Stage.Frames(2.125f);
		Assert.Equal(1, theatre.tabsOpen);
	}
	
	[Fact]
	public void DrapeCuesWaitTheirDelayAndOpenOnceAtSpeedZero () {
		AnimTrigger cue = Stage.Cue();
		cue.changeCurtains = 1;
		cue.changeTabs = 0;
		Theatre theatre = Stage.Theatre(Stage.Scene("Scene", Stage.Line("Up", 10, cue)));
		// With a tabs speed of 0 the tabs open in one step, while the curtains cue with
		// changeCurtains 1 still leaves them shut at 0.75 s and starts them by 1.25 s.
		theatre.tabsSpeed = 0;
		Host.Play();
		Stage.Frames(0.75f);
		Assert.Equal(0, theatre.curtainsOpen);
		Assert.Equal(1, theatre.tabsOpen);
		Stage.Frames(0.5f);
		Assert.True(theatre.curtainsOpen > 0);
	}
	
	[Fact]
	public void AnInstantMovePlaysItsOwnCallBack () {
		Actor bob = Stage.Actor("Bob", "idle", "bow");
		Host.Play();
		Host.Frame(0.125f);
		// A move time of 0 still reaches the call-back animation.
		bob.MoveTo(Stage.Mark("Mark", new Vector3(4, 0, 0)), 0, false, "bow");
		Stage.Frames(0.25f);
		Assert.StartsWith("bow", bob.renderer.material.mainTexture.name);
	}
	
	[Fact]
	public void ScenesStartOverAfterTheLast () {
		DialogueManager first = Stage.Scene("First", Stage.Line("One", 10));
		Theatre theatre = Stage.Theatre(first);
		Host.Play();
		Host.Frame(0.125f);
		// After the last scene, NextDlg(0) shows the first scene again.
		theatre.NextDlg(1);
		theatre.NextDlg(0);
		Assert.True(first.showingDlg);
	}
}
