// The host's part, which the Unity editor and player did: builds the game's three scenes in code,
// loads level 0 and turns each typed line into one frame of input (the lines: README.md).
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class Program {
	/// <summary>
	/// Number of the scene builder that ran last; Show prints level 1 in full and the others by
	/// camera yaw only.
	/// </summary>
	static int level;
	/// <summary>
	/// Looked up on each use because every LoadLevel replaces the scene's objects; null in scenes
	/// without an ItemPlacer.
	/// </summary>
	static ItemPlacer Placer => GameObject.Find("ItemPlacer")?.GetComponent<ItemPlacer>();

	public static void Main() {
		Scenes();
		Application.LoadLevel(0);
		string line;
		// A line Play rejects runs no frame and is echoed back.
		while ((line = Console.ReadLine()) != null)
			Console.WriteLine(Play(line) ? Show() : "can't read: " + line);
	}

	public static void Scenes() {
		Engine.levels[0] = () => {
			level = 0;
			Camera(Make("Main Camera", 0, 0)).AddComponent<CameraControl>();
			var menu = Make("Menu", 0, 0);
			menu.AddComponent<AudioSource>();
			var m = menu.AddComponent<Menu>();
			m.flashAnim = Make("Flash", 0, 0).AddComponent<Animator>();
			m.startNoise = new AudioClip { name = "startNoise" };
		};
		Engine.levels[1] = () => {
			level = 1;
			// Main Camera sits under CameraHolder, which sits under CameraContainer, all 10 up;
			// looking straight down, screen point (x, y) lands on world x and z = y.
			var container = Make("CameraContainer", 10, 0);
			Camera(Make("Main Camera", 10, 0, Make("CameraHolder", 10, 0, container)));
			// A 4 by 2 by 4 box on the origin: its top face is at y 1 and it spans -2 to 2 in x
			// and z, so "move 1 1" hits it at (1, 1, 1).
			Make("Pedestal", 0, 0).AddComponent<Collider>().size = new Vector3(4, 2, 4);
			var g = Make("ItemPlacer", 0, 0);
			g.AddComponent<AudioSource>();
			var p = g.AddComponent<ItemPlacer>();
			p.cameraContainer = container;
			// This order is the cycling order.
			p.items = new[] {
				Item("Gold Bar", "expensive"), Item("Neon Sign", "bright"), Item("Empty Frame", "conceptual"), Item("Old Boot", "rustic"),
				Item("Burnt Flag", "controversial"), Item("Dead Fish", "shocking"), Item("Beret", "pretentious"), Trampoline(),
				Item("Fishbowl", "Untagged").AddComponent<Fishbowl>().gameObject };
			p.pof = Engine.Prefab(Make("Pof", 0, 0));
			p.pof.AddComponent<SmokePof>();
			p.cycleSound = Clip("cycle"); p.placeSound = Clip("place"); p.clearSound = Clip("clear");
			p.clap = Clip("clap"); p.screenshotnoise = Clip("shutter"); p.lightConfirm = Clip("confirm");
			p.placementSounds = new[] { Clip("thud"), Clip("clunk") };
			p.emotions = new[] { "calm", "curious", "surprised", "shocked", "outraged" }.Select(n => new Sprite { name = n }).ToArray();
			p.canvases = new[] { Make("Build UI", 0, 0).AddComponent<Canvas>(), Make("Presentation UI", 0, 0).AddComponent<Canvas>() };
			p.canvases[1].enabled = false;
			p.valueText = UI<Text>("Value"); p.shockText = UI<Text>("Shock"); p.currentObject = UI<Text>("Current Object");
			p.booster = UI<Text>("Booster"); p.boosterAnim = UI<Animator>("Booster Anim"); p.emotion = UI<Image>("Emotion");
			p.timeSlider = UI<Slider>("Time"); p.timeSlider.value = 1;
			p.sculptureNameText = UI<Text>("Sculpture Name"); p.valueText2 = UI<Text>("Value 2"); p.emotion2 = UI<Image>("Emotion 2");
		};
		Engine.levels[2] = () => {
			level = 2;
			Make("CameraHolder", 10, 0);
			Make("Presentation", 0, 0).AddComponent<PresentationMode>();
		};
	}

	static GameObject Make(string name, float y, int layer, GameObject parent = null) {
		var g = new GameObject(name) { layer = layer };
		g.transform.position = new Vector3(0, y, 0);
		g.transform.SetParent(parent?.transform);
		return g;
	}

	static GameObject Camera(GameObject g) {
		g.tag = "MainCamera";
		g.AddComponent<Camera>();
		return g;
	}

	static AudioClip Clip(string name) => new AudioClip { name = name };

	static T UI<T>(string name) where T : Component, new() => Make(name, 0, 0).AddComponent<T>();

	// A prefab on layer 2 whose child holds its Collider.
	static GameObject Item(string name, string tag) {
		var g = Make(name, 0, 2);
		g.tag = tag;
		Make(name + " Body", .5f, 2, g).AddComponent<Collider>();
		return Engine.Prefab(g);
	}

	static GameObject Trampoline() {
		var g = Make("Trampoline", 0, 2);
		g.AddComponent<Tramp>();
		g.AddComponent<Animator>();
		// Its collider is on the root, unlike Item's: a flat 2 by .2 by 2 pad.
		g.AddComponent<Collider>().size = new Vector3(2, .2f, 2);
		Make("Bounce Box", 1.5f, 2, g);
		Make("Springs", 0, 2, g);
		return Engine.Prefab(g);
	}

	/// <summary>
	/// Sets this line's input, then runs the frame at the end; a missing word, bad number, unknown
	/// method name or absent ItemPlacer throws and returns false before any frame.
	/// </summary>
	public static bool Play(string line) {
		var w = line.Split(' ');
		try {
			switch (w[0]) {
				case "click": Input.buttons.Add(0); break;
				case "rclick": Input.buttons.Add(1); break;
				case "key": Input.keys.Add(Enum.Parse<KeyCode>(w[1])); break;
				case "move": Input.mousePosition = new Vector3(float.Parse(w[1]), float.Parse(w[2]), 0); break;
				case "turn": Input.axes["Horizontal"] = float.Parse(w[1]); break;
				case "wheel": Input.axes["Mouse ScrollWheel"] = float.Parse(w[1]); break;
				case "press": typeof(ItemPlacer).GetMethod(w[1]).Invoke(Placer, null); break;
				case "slider": Placer.timeSlider.value = float.Parse(w[1]); break;
				// Runs every frame but the one after the switch: "wait 1" gives 1 / (1/64) = 64,
				// so i runs 1 to 63, and the closing frame makes 64.
				case "wait": for (var i = 1; i < float.Parse(w[1]) / Engine.step; i++) Engine.Frame(); break;
				case "load": Application.LoadLevel(int.Parse(w[1])); break;
				default: return false;
			}
		} catch (Exception) {
			return false;
		}
		Engine.Frame();
		return true;
	}

	static string Show() {
		var p = Placer;
		// Level 0 has no CameraHolder, hence the fallback to the Main Camera.
		if (level != 1) return $"level {level}, camera yaw {Yaw(GameObject.Find("CameraHolder") ?? GameObject.Find("Main Camera"))}";
		var texts = p.canvases[0].enabled ? $"{p.currentObject.text} | {p.valueText.text} | {p.shockText.text} | {p.emotion.sprite?.name}"
			: $"\"{p.sculptureNameText.text}\" | {p.valueText2.text} | {p.emotion2.sprite?.name}";
		return $"{texts} | {Tree(GameObject.Find("sculpture")?.transform)} | yaw {Yaw(GameObject.Find("CameraContainer"))} {Yaw(GameObject.Find("CameraHolder"))}";
	}

	/// <summary>
	/// Uses only y and w, the turn about the vertical: a turn of a has q.y = sin(a/2) and q.w =
	/// cos(a/2), so atan2 × 360/π gives a in degrees; -90 becomes 270, rounded to a tenth.
	/// </summary>
	public static float Yaw(GameObject g) {
		var q = g.transform.rotation;
		return (float)Math.Round((Math.Atan2(q.y, q.w) * 360 / Math.PI + 360) % 360, 1);
	}

	/// <summary>
	/// A name, then its children in brackets, depth first: a holding b and c, with c holding d,
	/// gives "a(b, c(d))"; null gives an empty string.
	/// </summary>
	static string Tree(Transform t) => t == null ? "" :
		t.gameObject.name + (t.childCount == 0 ? "" : "(" + string.Join(", ", Enumerable.Range(0, t.childCount).Select(i => Tree(t.GetChild(i)))) + ")");
}
