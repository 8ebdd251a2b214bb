/*
 * Drives the example game through Program.Play and checks scene objects, UI texts, camera yaw and
 * the console lines printed for sounds and animations. Engine keeps its scene, clock and input in
 * static fields, and the console is redirected for each test, so each instance resets them first
 * and parallel test runs are turned off. Times in the asserts follow from the fixed 1/64 s frame:
 * a line runs one frame, and "wait t" about t × 64 more.
 */
using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test loads the example's scenes and plays typed lines through the stand-in's frames.
public class GameTests {
	/// <summary>
	/// Sounds, animation plays and logs show up only as lines written here.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	/// <summary>
	/// Grows by .01 per Place, so no two placements click the same point.
	/// </summary>
	float mouse;

	/// <summary>
	/// xUnit makes a new instance per test, so this reset runs before every test.
	/// </summary>
	public GameTests() {
		Engine.Clear();
		Console.SetOut(output);
		Program.Scenes();
		Application.LoadLevel(0);
	}

	static ItemPlacer P => GameObject.Find("ItemPlacer").GetComponent<ItemPlacer>();
	static Transform Sculpture => GameObject.Find("sculpture").transform;
	static float Yaw(string name) => Program.Yaw(GameObject.Find(name));

	void Play(params string[] lines) {
		foreach (var line in lines) Assert.True(Program.Play(line), line);
	}

	// Chooses the item, then clicks a little further on: near the last one, it stacks on it.
	void Place(string item, float x = 0) {
		while (P.currentObject.text != item) Play("press NextItem");
		// An item name not in the cycle never ends the loop above; the clicked point lies at world
		// x = x + mouse, z = mouse.
		mouse += .01f;
		Play($"move {x + mouse} {mouse}", "click");
	}

	[Fact]
	public void MenuClickFlashesAndLoadsTheBuilderAfterOneSecond() {
		// The click plus "wait 0.98" is 1 + 62 + 1 = 64 frames, one second (0.98 × 64 = 62.72);
		// "wait 0.02" adds two (1.28 allows one loop pass).
		Play("click");
		Assert.Contains("Flash plays MenuFlash", output.ToString());
		Assert.Contains("sound startNoise", output.ToString());
		Play("wait 0.98");
		Assert.Null(GameObject.Find("Pedestal"));
		Play("wait 0.02");
		Assert.NotNull(GameObject.Find("Pedestal"));
	}

	[Fact]
	public void KeysAndRightButtonCycleTheItemsWrappingAtBothEnds() {
		Play("load 1");
		Assert.Equal("Gold Bar", P.currentObject.text);
		Play("key W");
		Assert.Equal("Fishbowl", P.currentObject.text);
		Play("key S");
		Assert.Equal("Gold Bar", P.currentObject.text);
		Play("rclick", "key DownArrow", "key UpArrow");
		Assert.Equal("Neon Sign", P.currentObject.text);
		Assert.Contains("sound cycle", output.ToString());
	}

	[Fact]
	public void ClicksPlaceCopiesOnThePedestalAndUnderPlacedItemsWithAPuff() {
		Play("load 1", "move 1 1");
		var preview = GameObject.Find("Gold Bar(Clone)").transform.position;
		// The camera is 10 up, so screen (1, 1) casts down at x 1, z 1 and meets the pedestal top
		// at y 1.
		Assert.Equal((1f, 1f, 1f), (preview.x, preview.y, preview.z));
		Play("click", "move 1.2 1.2", "click");
		// 2 is the top of the first copy's body: the copy sits at 1 and its body .5 higher with a
		// unit box, so 1.5 + .5.
		var top = Sculpture.GetChild(0).GetChild(0).GetChild(0);
		Assert.Equal("Gold Bar(Clone)(Clone)", top.gameObject.name);
		Assert.Equal(2f, top.position.y);
		Assert.NotNull(GameObject.Find("Pof(Clone)"));
		Play("wait 3");
		Assert.NotNull(GameObject.Find("Pof(Clone)"));
		Play("wait 0.1");
		Assert.Null(GameObject.Find("Pof(Clone)"));
	}

	[Fact]
	public void ValueShockAndEmotionFollowTheTags() {
		Play("load 1");
		Place("Dead Fish");
		Place("Dead Fish");
		// Twice one Dead Fish's $84 and 10%, from the theory below; 20% lies past the 15% step to
		// curious.
		Assert.Equal("$168", P.valueText.text);
		Assert.Equal("Shock Value <color='red'>20%</color>", P.shockText.text);
		Assert.Equal("curious", P.emotion.sprite.name);
	}

	[Fact]
	public void NothingIsPlacedBetweenDisableAndEnablePlacer() {
		Play("load 1", "press DisablePlacer");
		Place("Gold Bar");
		Assert.Equal(0, Sculpture.childCount);
		Play("press EnablePlacer", "click");
		Assert.Equal(1, Sculpture.childCount);
	}

	[Fact]
	public void HorizontalAxisAndWheelTurnTheView() {
		// Horizontal stays set until changed, while Frame drops the wheel after one frame, so
		// "turn 1" then "wait 1" turns for 65 frames.
		Play("turn 1", "wait 1");
		Assert.Equal(101.6f, Yaw("Main Camera"));
		Play("turn 0", "load 1", "wheel 1");
		Assert.Equal(2.3f, Yaw("CameraContainer"));
		Play("turn 1", "wait 1");
		Assert.Equal(103.9f, Yaw("CameraContainer"));
	}

	[Fact]
	public void TheTimeSliderSetsTheGameSpeed() {
		Play("load 1", "slider 0.5");
		Assert.Equal(0.5f, Time.timeScale);
	}

	[Fact]
	public void FinishNamesAndPresentsTheSculpture() {
		Play("load 1");
		Place("Beret");
		Play("press Finish", "wait 0.5");
		Assert.Matches($@"^(\S+ ){{3,}}\({DateTime.Now.Year}\)$", P.sculptureNameText.text);
		Assert.DoesNotContain("Lazy", P.sculptureNameText.text);
		Assert.False(P.canvases[0].enabled);
		Assert.True(P.canvases[1].enabled);
		Assert.Equal(0f, GameObject.Find("Beret(Clone)").transform.localScale.x);
		Assert.Equal(66f, Yaw("CameraHolder"));
	}

	[Fact]
	public void ScreenshotIsAPngNamedAfterTheTitleOnTheDesktop() {
		var home = Directory.CreateTempSubdirectory().FullName;
		Directory.CreateDirectory(home + "/Desktop");
		Environment.SetEnvironmentVariable("HOME", home);
		Play("load 1", "press Finish", "press CaptureScreenshot");
		var png = File.ReadAllBytes($"{home}/Desktop/{P.sculptureNameText.text}.png");
		// Bytes 1 to 3 of the PNG file signature are the letters PNG.
		Assert.Equal("PNG", System.Text.Encoding.ASCII.GetString(png, 1, 3));
	}

	[Fact]
	public void ResetErasesThePartsOneByOneWhileTheViewSpins() {
		Play("load 1");
		Place("Gold Bar", -1);
		Place("Old Boot", 1);
		Play("press Finish", "slider 2", "press Reset");
		Assert.Equal(1, Sculpture.childCount);
		Assert.Equal(20f, Yaw("CameraContainer"));
		Play("wait 0.1");
		Assert.Equal(0, Sculpture.childCount);
		Assert.Equal("$0", P.valueText.text);
		Assert.True(P.canvases[0].enabled);
		Assert.False(P.canvases[1].enabled);
		Assert.Equal("Gold Bar", P.currentObject.text);
		Assert.Equal(1f, P.timeSlider.value);
	}

	[Fact]
	public void AnItemPlacedOnTheTrampolineBouncesIntoItsBounceBox() {
		Play("load 1");
		Place("Trampoline");
		Place("Gold Bar");
		Assert.Contains("Trampoline(Clone)(Clone) plays Bounce", output.ToString());
		var box = Sculpture.GetChild(0).GetChild(0);
		Assert.Equal("Gold Bar(Clone)(Clone)", box.GetChild(0).gameObject.name);
		Assert.Equal(box.position.y, box.GetChild(0).position.y);
	}

	[Fact]
	public void TheFishbowlKeepsItsFixedRotation() {
		// W from Gold Bar wraps to the Fishbowl; (0, 1, 0, 0) is a half turn about y.
		Play("load 1", "key W", "wait 0.1");
		var r = GameObject.Find("Fishbowl(Clone)").transform.rotation;
		Assert.Equal((0f, 1f, 0f, 0f), (r.x, r.y, r.z, r.w));
	}

	[Fact]
	public void PresentationSceneKeepsTheSculptureLogsItAndTurnsTheCamera() {
		Play("load 1");
		Place("Gold Bar");
		Play("load 2", "wait 0.5");
		Assert.Null(GameObject.Find("Pedestal"));
		Assert.Equal(1, Sculpture.childCount);
		Assert.Contains("1", output.ToString().Split('\n'));
		Assert.Equal(99f, Yaw("CameraHolder"));
	}

	[Theory]
	[InlineData("Gold Bar", "$1500", 0)]
	[InlineData("Neon Sign", "$10", 1)]
	[InlineData("Empty Frame", "$120", 3)]
	[InlineData("Old Boot", "$3", 0)]
	[InlineData("Burnt Flag", "$215", 3)]
	[InlineData("Dead Fish", "$84", 10)]
	[InlineData("Beret", "$-5", 0)]
	public void EachTagAddsItsValueAndShockHeldAtZero(string item, string value, int shock) {
		Play("load 1");
		Place(item);
		Assert.Equal(value, P.valueText.text);
		Assert.Equal($"Shock Value <color='red'>{shock}%</color>", P.shockText.text);
	}

	/// <summary>
	/// Shock carries over between rows: Dead Fish adds 10, Empty Frame 3 and Neon Sign 1, so the
	/// first row gives 14 and the last 80 + 30 = 110, held at 100.
	/// </summary>
	[Fact]
	public void EmotionThresholdsAt15_30_60_80AndShockHeldAt100() {
		Play("load 1");
		foreach (var (items, shock, emotion) in new[] {
			("Dead Fish,Empty Frame,Neon Sign", 14, "calm"), ("Neon Sign", 15, "curious"),
			("Dead Fish,Empty Frame,Neon Sign", 29, "curious"), ("Neon Sign", 30, "surprised"),
			("Dead Fish,Dead Fish,Empty Frame,Empty Frame,Empty Frame", 59, "surprised"), ("Neon Sign", 60, "shocked"),
			("Dead Fish,Empty Frame,Empty Frame,Empty Frame", 79, "shocked"), ("Neon Sign", 80, "outraged"),
			("Dead Fish,Dead Fish,Dead Fish", 100, "outraged") }) {
			foreach (var item in items.Split(',')) Place(item);
			Assert.Equal($"Shock Value <color='red'>{shock}%</color>", P.shockText.text);
			Assert.Equal(emotion, P.emotion.sprite.name);
		}
	}

	[Fact]
	public void AnEmptySculptureIsAPortraitOfALazyArtist() {
		Play("load 1", "press Finish");
		Assert.Equal($"Portrait of a Lazy Artist ({DateTime.Now.Year})", P.sculptureNameText.text);
	}
}
