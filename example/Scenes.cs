/*
 * Builds in code what a level file would hold, and gives input the way a player does; the example
 * and the tests share it.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.UI;

public static class Scenes {
	// A silent clip of the given length.
	public static AudioClip Clip(string name, float seconds = 1) {
		return AudioClip.Create(name, (int)(seconds * 1000), 1, 1000, false);
	}

	// Fills every clip field of a script, as the level file would.
	static void Sounds(object script) {
		foreach (FieldInfo f in script.GetType().GetFields()) {
			if (f.FieldType == typeof(AudioClip)) {
				f.SetValue(script, Clip(f.Name));
			} else if (f.FieldType == typeof(AudioClip[])) {
				f.SetValue(script, ((AudioClip[])f.GetValue(script)).Select((c, i) => Clip(f.Name + i, 0.5f)).ToArray());
			}
		}
	}

	// A sound that loops from the level's load, silent until a script raises it.
	static AudioSource Loop(GameObject go, string name) {
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = Clip(name, 30);
		source.loop = true;
		source.volume = 0;
		source.Play();
		return source;
	}

	public static GameObject Place(string name, Vector3 at, string tag = "Untagged") {
		var go = new GameObject(name) { tag = tag };
		go.transform.position = at;
		return go;
	}

	public static GameObject Child(string name, GameObject parent, Vector3 local, string tag = "Untagged") {
		GameObject go = Place(name, Vector3.zero, tag);
		go.transform.parent = parent.transform;
		go.transform.localPosition = local;
		go.transform.localRotation = Quaternion.identity;
		return go;
	}

	// A solid, seen box.
	public static GameObject Box(string name, Vector3 at, Vector3 size, string tag = "Untagged") {
		GameObject go = Place(name, at, tag);
		go.transform.localScale = size;
		go.AddComponent<Collider>();
		go.AddComponent<Renderer>();
		return go;
	}

	// The voice with its lines, and the subtitle line.
	public static VoiceScript Voice() {
		GameObject voice = Place("Voice", Vector3.zero, "Voice");
		voice.AddComponent<AudioSource>();
		Place("Subtitle", Vector3.zero, "Subtitle").AddComponent<TextMesh>();
		var vs = voice.AddComponent<VoiceScript>();
		Sounds(vs);
		return vs;
	}

	// The player with everything its script is handed, the voice and the subtitle line, and the read
	// camera with its twelve reading lines.
	public static PlayerScript Player(Vector3 at) {
		Voice();
		GameObject player = Place("Player", at, "Player");
		player.transform.localScale = new Vector3(1, 2, 1);
		player.AddComponent<Collider>();
		player.AddComponent<AudioSource>();
		var ps = player.AddComponent<PlayerScript>();
		Sounds(ps);
		ps.cm = player.AddComponent<CharacterMotor>();
		ps.ml1 = player.AddComponent<MouseLook>();
		GameObject cam = Child("Camera", player, new Vector3(0, 0.5f, 0));
		cam.transform.localEulerAngles = new Vector3(25, 0, 0);
		ps.cam = cam.AddComponent<Camera>();
		ps.ml2 = cam.AddComponent<MouseLook>();
		ps.levpoint = Child("Levpoint", cam, new Vector3(0, 0, 1.5f)).transform;
		Child("HudCam", cam, Vector3.zero, "HudCam").AddComponent<Camera>().enabled = false;
		GameObject readcam = Place("Parchcam", new Vector3(0, -100, 0), "Parchcam");
		readcam.AddComponent<Camera>().enabled = false;
		for (int i = 1; i <= 12; i++) {
			Child("Line" + i, readcam, new Vector3(0, -0.1f * i, 1), "Parchline").AddComponent<TextMesh>();
		}
		GameObject spell = Child("Light spell", cam, new Vector3(0, 0, 0.5f));
		Light light = spell.AddComponent<Light>();
		light.enabled = false;
		light.color = new Color(0.8f, 0.6f, 1);
		ps.lightspell = spell.AddComponent<LightSpellScript>();
		ps.spellloop = Child("Spell loop", cam, Vector3.zero).AddComponent<AudioSource>();
		ps.spellloop.clip = Clip("spell loop");
		ps.spellloop.loop = true;
		ps.magicmeter = Child("Magic meter", cam, Vector3.zero).transform;
		ps.staminameter = Child("Stamina meter", cam, Vector3.zero).transform;
		ps.popuptext = Child("Popup", cam, Vector3.zero).AddComponent<TextMesh>();

		GameObject guide = Box("Teleguide", new Vector3(0, -50, 0), Vector3.one);
		ps.teleguide = guide.transform;
		ps.teleview = guide.AddComponent<ParticleSystem>();
		ps.teleburst = Child("Teleburst", guide, Vector3.zero).AddComponent<ParticleSystem>();
		ps.telecharge = Child("Telecharge", player, Vector3.zero).AddComponent<ParticleSystem>();

		ps.deathcam = Place("Deathcam", Vector3.zero);
		ps.deathcam.AddComponent<Camera>().enabled = false;
		ps.deathcam.AddComponent<Rigidbody>().isKinematic = true;
		ps.dcredness = Child("Redness", ps.deathcam, Vector3.zero).transform;
		ps.fadeoutcam = Fadeout();

		ps.optmenu = Place("Options menu", Vector3.zero);
		ps.msense = Child("Sensitivity", ps.optmenu, Vector3.zero).AddComponent<Slider>();
		ps.minvert = Child("Invert", ps.optmenu, Vector3.zero).AddComponent<Toggle>();
		ps.ssubt = Child("Subtitles", ps.optmenu, Vector3.zero).AddComponent<Toggle>();
		ps.optmenu.SetActive(false);
		ps.restmenu = Place("Rest menu", Vector3.zero);
		ps.restmenu.SetActive(false);
		ps.restcam = Place("Restcam", Vector3.zero).AddComponent<Camera>();
		ps.restcam.enabled = false;
		return ps;
	}

	// The fade-out prefab, or an inactive fade-out in the scene: a black overlay that starts clear.
	public static GameObject Fadeout(bool prefab = true) {
		GameObject fade = Place("Fadeout", Vector3.zero);
		var fs = fade.AddComponent<FadeoutScript>();
		fs.fader = Child("Fader", fade, Vector3.zero).AddComponent<Renderer>();
		fs.fader.material.color = new Color(0, 0, 0, 0);
		fade.SetActive(prefab);
		return prefab ? Host.Prefab(fade) : fade;
	}

	// A locked door with its lock (taking the key named keyname) and its handle.
	public static DoorScript Door(Vector3 at, string keyname) {
		GameObject door = Place("Door", at);
		GameObject lockobj = Child("Lock", door, Vector3.zero);
		lockobj.transform.localScale = new Vector3(0.4f, 0.4f, 0.2f);
		lockobj.AddComponent<Collider>();
		lockobj.AddComponent<LockScript>().keyname = keyname;
		GameObject handle = Child("Handle", door, new Vector3(0.5f, 0, 0), "DoorHandle");
		handle.AddComponent<Renderer>();
		handle.AddComponent<ParticleSystem>();
		return door.AddComponent<DoorScript>();
	}

	// A body the player can lift.
	public static GameObject Liftable(string name, Vector3 at) {
		GameObject body = Box(name, at, Vector3.one * 0.3f, "Interactable");
		body.AddComponent<Rigidbody>();
		body.AddComponent<ParticleSystem>();
		return body;
	}

	// A parchment with its twelve rune lines.
	public static ParchmentScript Parchment(Vector3 at, int pickupquote) {
		GameObject parchment = Box("Parchment", at, new Vector3(0.3f, 0.05f, 0.3f), "Interactable");
		var script = parchment.AddComponent<ParchmentScript>();
		script.pickupquote = pickupquote;
		for (int i = 1; i <= 12; i++) {
			Child("Line" + i, parchment, Vector3.zero, "Runeline").AddComponent<TextMesh>().text = "rune line " + i;
		}
		return script;
	}

	// The enemy with its music, its eyes with the chase music, its sound, and its waypoints in order.
	public static MiasmaScript Enemy(Vector3 at, params Vector3[] waypoints) {
		GameObject enemy = Place("Miasma", at, "Miasma");
		enemy.AddComponent<Renderer>();
		enemy.AddComponent<ParticleSystem>();
		Loop(enemy, "main music");
		var ms = enemy.AddComponent<MiasmaScript>();
		GameObject eyes = Child("Fiery eyes", enemy, Vector3.zero);
		Loop(eyes, "chase music");
		ms.fieryeyes = eyes.transform;
		ms.eye1 = Child("Eye 1", eyes, Vector3.zero).AddComponent<ParticleSystem>();
		ms.eye2 = Child("Eye 2", eyes, Vector3.zero).AddComponent<ParticleSystem>();
		ms.miasmasound = Loop(Child("Miasma sound", enemy, Vector3.zero), "miasma sound");
		for (int i = 0; i < waypoints.Length; i++) {
			Place("Waypoint " + i, waypoints[i], "Waypoint").AddComponent<WaypointScript>().wpid = i;
		}
		return ms;
	}

	// A lever: SwitchScript on the handle, a child of its swivel.
	public static SwitchScript Switch(Vector3 at, int barsid) {
		GameObject swivel = Place("Swivel", at);
		GameObject handle = Child("Switch handle", swivel, new Vector3(0, 0.3f, 0), "SwitchHandle");
		handle.AddComponent<Renderer>();
		handle.AddComponent<ParticleSystem>();
		var lever = handle.AddComponent<SwitchScript>();
		lever.barsid = barsid;
		return lever;
	}

	public static BarsScript Bars(Vector3 at, int barsid) {
		GameObject bars = Place("Bars", at, "SlidingBars");
		bars.AddComponent<AudioSource>().clip = Clip("bars");
		var script = bars.AddComponent<BarsScript>();
		script.barsid = barsid;
		return script;
	}

	// The final area: the final switch (up) with its beams, light cover and slam, the slay sphere,
	// the three final crystals and their breaking light, and the final floor with its new one.
	public static SwitchScript Finale(PlayerScript ps, Vector3 at, int barsid) {
		SwitchScript lever = Switch(at, barsid);
		lever.finalswitch = lever.isup = true;
		lever.transform.parent.localEulerAngles = new Vector3(90, 0, 0);
		lever.beams1 = Place("Beams 1", at);
		lever.beams2 = Place("Beams 2", at);
		lever.beams1.SetActive(false);
		lever.beams2.SetActive(false);
		lever.lightcover = Place("Light cover", at).AddComponent<Renderer>();
		lever.slamsound = lever.gameObject.AddComponent<AudioSource>();
		lever.slamsound.clip = Clip("slam");
		GameObject sphere = Place("Slay sphere", Vector3.zero);
		sphere.AddComponent<SlainScript>();
		ps.slaysphere = Host.Prefab(sphere);
		GameObject breaking = Place("Crystal break", Vector3.zero);
		breaking.AddComponent<Light>();
		breaking.AddComponent<CrysBreakScript>();
		ps.crysbreak = Host.Prefab(breaking);
		for (int i = 0; i < 3; i++) {
			ps.finalcrystal[i] = Box("Final crystal " + i, at + new Vector3(2 * i - 2, 1, 6), Vector3.one);
		}
		ps.finalfloor = Box("Final floor", at + new Vector3(0, -1.5f, 8), new Vector3(4, 1, 4));
		ps.newfloor = Host.Prefab(Box("New floor", Vector3.zero, new Vector3(4, 1, 4)));
		return lever;
	}

	// The storybook (or, with finalstory, the credits) on its camera with the music, the narration
	// on Spotlight, sixteen story and rune lines, the sparkles, the credits and the side images.
	public static StorybookScript Storybook(bool finalstory) {
		GameObject cam = Place("Story camera", new Vector3(0, 0, -10));
		cam.AddComponent<Camera>();
		AudioSource music = cam.AddComponent<AudioSource>();
		music.clip = Clip("story music", 200);
		music.volume = 0;
		music.Play();
		var story = cam.AddComponent<StorybookScript>();
		story.finalstory = finalstory;
		story.fadeout = Fadeout();
		Place("Spotlight", Vector3.zero).AddComponent<AudioSource>().clip = Clip("narration", 60);
		for (int i = 1; i <= 16; i++) {
			Place("Text Line " + i, Vector3.zero).AddComponent<TextMesh>();
			Place("Rune Line " + i, Vector3.zero).AddComponent<TextMesh>();
		}
		Place("Sparkles", Vector3.zero).AddComponent<ParticleSystem>();
		story.credits = Place("Credits", new Vector3(0, -3, 0)).transform;
		story.rightimage = Place("Right image", Vector3.zero).transform;
		story.leftimage = Place("Left image", Vector3.zero).transform;
		foreach (Transform image in new[] { story.rightimage, story.leftimage }) {
			image.gameObject.AddComponent<Renderer>().material.color = new Color(0.25f, 0.25f, 0.25f, 0);
		}
		for (int i = 0; i < 9; i++) {
			story.extraimg[i] = new Material { name = "Image " + i, color = new Color(0.25f, 0.25f, 0.25f, 0) };
		}
		return story;
	}

	// The epilogue: the drifting view with its sound, the enemy with its eyes, body and sound, and
	// the inactive fade-out.
	public static EpilogueScript Epilogue() {
		GameObject view = Place("Epilogue", Vector3.zero);
		view.AddComponent<AudioSource>().clip = Clip("epilogue", 30);
		var epilogue = view.AddComponent<EpilogueScript>();
		epilogue.miasma = Place("Miasma", new Vector3(0, 0, 20)).transform;
		epilogue.miasma.localScale = Vector3.zero;
		epilogue.eye1 = Child("Eye 1", epilogue.miasma.gameObject, Vector3.zero).AddComponent<ParticleSystem>();
		epilogue.eye2 = Child("Eye 2", epilogue.miasma.gameObject, Vector3.zero).AddComponent<ParticleSystem>();
		epilogue.body = epilogue.miasma.gameObject.AddComponent<ParticleSystem>();
		epilogue.finalsound = epilogue.miasma.gameObject.AddComponent<AudioSource>();
		epilogue.finalsound.volume = 0;
		epilogue.fadeitout = Fadeout(false);
		return epilogue;
	}

	// The wake-up over the player: its camera with eyelid, black bars and blur. The level hands
	// control over through the wake-up, not after menabletime.
	public static WakeupScript Wakeup(PlayerScript ps) {
		ps.menabletime = 0;
		var wakeup = Place("Wake-up", ps.transform.position).AddComponent<WakeupScript>();
		GameObject cam = Child("Wake-up camera", wakeup.gameObject, new Vector3(0, 0.5f, 0));
		wakeup.wakeupcam = cam.AddComponent<Camera>();
		wakeup.blurred = cam.AddComponent<BlurEffect>();
		wakeup.eyelid = Child("Eyelid", cam, new Vector3(0, 0, 0.3f)).transform;
		wakeup.eyelid.localScale = new Vector3(1, 0, 1);
		wakeup.blackupper = Child("Black upper", cam, Vector3.zero).transform;
		wakeup.blacklower = Child("Black lower", cam, Vector3.zero).transform;
		wakeup.wakeupsound = Clip("wake up", 3);
		return wakeup;
	}

	public class Level {
		public PlayerScript player;
		public DoorScript door;
		public GameObject key;
	}

	// A floor, 20 by 20 with its top at the given height, and the player standing in its middle.
	public static PlayerScript Room(float top = 0) {
		Box("Floor", new Vector3(0, top - 0.5f, 0), new Vector3(20, 1, 20));
		return Player(new Vector3(0, top + 1, 0));
	}

	// The example's level: a room, a locked door and its key on the floor.
	public static Level Example() {
		var level = new Level { player = Room() };
		level.door = Door(new Vector3(0, level.player.levpoint.position.y, 5), "Key");
		level.key = Liftable("Key", new Vector3(0, 0.15f, 1.5f));
		level.key.AddComponent<ImpactScript>();
		return level;
	}

	// The main menu: its three panels, the level-select and nine continue buttons, the settings
	// controls and the ambient camera.
	public static MainMenuScript Menu() {
		var menu = Place("Menu", Vector3.zero).AddComponent<MainMenuScript>();
		menu.menumain = Place("Main panel", Vector3.zero);
		menu.menuopt = Place("Options panel", Vector3.zero);
		menu.menucont = Place("Continue panel", Vector3.zero);
		menu.levbutton = Child("Level select", menu.menumain, Vector3.zero).AddComponent<Button>();
		menu.msense = Child("Sensitivity", menu.menuopt, Vector3.zero).AddComponent<Slider>();
		menu.minvert = Child("Invert", menu.menuopt, Vector3.zero).AddComponent<Toggle>();
		menu.ssubt = Child("Subtitles", menu.menuopt, Vector3.zero).AddComponent<Toggle>();
		for (int i = 0; i < 9; i++) {
			menu.contbuttons[i] = Child("Level " + (6 + 2 * i), menu.menucont, Vector3.zero).AddComponent<Button>();
		}
		menu.menuopt.SetActive(false);
		menu.menucont.SetActive(false);
		menu.ambientcam = Place("Ambient camera", Vector3.zero).transform;
		menu.ambientcam.gameObject.AddComponent<Camera>();
		return menu;
	}

	// Holds a button through one frame, then lets go for one.
	public static void Press(string button) {
		Input.SetButton(button, true);
		Host.Step(0.02f);
		Input.SetButton(button, false);
		Host.Step(0.02f);
	}

	// The same with a key.
	public static void PressKey(string key) {
		Input.SetKey(key, true);
		Host.Step(0.02f);
		Input.SetKey(key, false);
		Host.Step(0.02f);
	}

	// Steps frames until the condition holds, for at most the given seconds.
	public static bool Until(System.Func<bool> done, float seconds = 10) {
		for (float t = 0; t < seconds; t += 0.02f) {
			Host.Step(0.02f);
			if (done()) {
				return true;
			}
		}
		return false;
	}
}
