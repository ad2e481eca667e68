/// <summary>
/// Tests doors and locks, levers with their bars, the finale, the white fade at the level's end,
/// and falling to death, each in the example level or a bare room built by Scenes. A lever and bars
/// given the same number (3, 4 or 7 here) move together. Interaction goes through Interact presses,
/// and results are read after fixed Host.Run periods or within Scenes.Until limits.
/// </summary>
public class WorldTests : Frames {
	[Fact]
	public void LockedHandleSpeaksThenTheUnlockedDoorSwingsOpenAndReleasesThePlayer() {
		Scenes.Level level = Scenes.Example();
		DoorScript open = Scenes.Door(new Vector3(5, 1, 5), "Other key");
		open.locked = false;
		Host.Run(1.1f);
		// A door created unlocked, with another key name, has no LockScript child once set up.
		Assert.Null(open.GetComponentInChildren<LockScript>());
		PlayerScript ps = level.player;
		// At z 3.4, in front of the still-locked example door, Interact only speaks a line from 10
		// to 12.
		ps.transform.position = new Vector3(0, 1, 3.4f);
		ps.lightspell.LightToggle();
		Scenes.Press("Interact");
		Assert.InRange(ps.vs.lastsaying, 10, 12);
		ps.vs.lastsaying = 0;
		// The locked line cannot repeat at once: a press 1.8 s later says nothing and starts no
		// interaction, while one at 2.0 s speaks again.
		Host.Run(1.8f);
		Scenes.Press("Interact");
		Assert.Equal((0, false), (ps.vs.lastsaying, ps.interacting));
		Host.Run(0.2f);
		Scenes.Press("Interact");
		Assert.InRange(ps.vs.lastsaying, 10, 12);

		level.door.locked = false;
		Scenes.Press("Interact");
		Assert.True(ps.interacting && ps.intworld && level.door.doorswing);
		// With the light on, opening costs 0.1 magic, leaving 0.9.
		Assert.Equal(0.9f, ps.magic, 3);
		Host.Run(0.48f);
		// Yaw falls from 0 toward 270: between 311 and 319 after 0.48 s, roughly 90 degrees a
		// second, and the door reports open within another 0.6 s.
		Assert.InRange(level.door.transform.localEulerAngles.y, 311, 319);
		Assert.True(Scenes.Until(() => level.door.dooropen, 0.6f));
		Assert.True(ps.levi == null && !ps.interacting && !ps.intworld && !level.door.doorswing);

		Vector3 at = level.door.transform.position;
		foreach (float yaw in new[] { 90f, 180, 270 }) {
			Object.Destroy(level.door.gameObject);
			level.door = Scenes.Door(at, "Key");
			level.door.locked = false;
			level.door.transform.localEulerAngles = new Vector3(0, yaw, 0);
			Host.Step(0.02f);
			Scenes.Press("Interact");
			Assert.True(Scenes.Until(() => level.door.dooropen, 1.1f));
			// Rebuilt at yaws 90, 180 and 270, the door always ends 90 to 92 degrees back from
			// where it started; the +360 and modulo make 270 land at 178 to 180.
			Assert.InRange((level.door.transform.localEulerAngles.y - yaw + 360) % 360, 268, 270);
		}
	}

	[Fact]
	public void SwitchSwingsItsLeverThenMovesOnlyItsBars() {
		PlayerScript ps = Scenes.Room();
		// The lever and the first two bars share 3; the third bars use 4 and must not move.
		SwitchScript lever = Scenes.Switch(new Vector3(0, 1.2f, 1.5f), 3);
		BarsScript[] bars = { Scenes.Bars(new Vector3(3, 0, 3), 3), Scenes.Bars(new Vector3(4, 0, 3), 3), Scenes.Bars(new Vector3(5, 0, 3), 4) };
		Host.Run(1.1f);
		ps.lightspell.LightToggle();
		Scenes.Press("Interact");
		Assert.True(lever.inoperation && ps.interacting);
		Host.Run(0.5f);
		// A press while the lever is still swinging is ignored, so magic shows a single 0.1
		// charge.
		Scenes.Press("Interact");
		Assert.Equal(0.9f, ps.magic, 3);
		Assert.True(Scenes.Until(() => !lever.inoperation, 0.6f));
		Assert.Equal((90f, true, false), (lever.swivel.localEulerAngles.x, lever.isup, ps.interacting));
		Assert.Equal(new[] { true, true, false }, bars.Select(b => b.moving));
		Host.Run(0.5f);
		Assert.Equal(1, bars[0].transform.position.y, 1);
		// A press while the bars are still moving starts nothing and costs nothing.
		Scenes.Press("Interact");
		Assert.Equal((0.9f, false), (ps.magic, lever.inoperation));
		Host.Run(1.5f);
		// Matching bars stop at y 3.75 and report open; the unmatched bars stay at 0.
		Assert.Equal(new[] { 3.75f, 3.75f, 0 }, bars.Select(b => b.transform.position.y));
		Assert.True(bars[0].isopen && !bars[0].moving);

		// Once the bars rest, the next press swings the lever back down for another 0.1 and sinks
		// both matching bars to 0.
		Scenes.Press("Interact");
		Assert.True(Scenes.Until(() => !lever.inoperation, 1.1f));
		Assert.Equal((0f, false, 0.8f), (lever.swivel.localEulerAngles.x, lever.isup, ps.magic), new Near(0.001f));
		Host.Run(2);
		Assert.Equal(new[] { 0f, 0, 0 }, bars.Select(b => b.transform.position.y));
	}

	[Fact]
	public void FinalSwitchSlaysTheEnemyAndTheEndBreaksTheCrystalsAndSwapsTheFloor() {
		PlayerScript ps = Scenes.Room();
		ps.transform.position = new Vector3(0, 1, 8);
		Scenes.Box("Final hall", new Vector3(0, -0.5f, 30), new Vector3(20, 1, 40));
		SwitchScript lever = Scenes.Finale(ps, new Vector3(0, 1.2f, 9.5f), 7);
		BarsScript bars = Scenes.Bars(new Vector3(3, 0, 3), 7);
		MiasmaScript ms = Scenes.Enemy(new Vector3(0, 2, 40), new Vector3(0, 2, 40));
		Host.Run(1.1f);
		ms.StartMiasma();
		Host.Step(0.02f);
		Vector3 where = ms.transform.position;
		// One press does all of this: the bars move, both beam sets show, the lightcover turns
		// transparent, the enemy is parked at y -2000 and cleared from ps.ms, and a single
		// SlainScript starts where the enemy stood.
		Scenes.Press("Interact");
		float spawned = Time.timeSinceLevelLoad;
		Assert.True(bars.moving && lever.beams1.activeSelf && lever.beams2.activeSelf && lever.completedit);
		Assert.Equal(0, lever.lightcover.material.color.a);
		Assert.Equal((0, -2000f), (ms.mstate, ms.transform.position.y));
		Assert.Null(ps.ms);
		Assert.True(Playing(lever.slamsound.clip));
		SlainScript slain = Object.FindObjectsOfType<SlainScript>().Single();
		Assert.Equal(where, slain.startpos);
		Assert.True(ps.theend);
		Assert.Equal((37, 8.5f), (ps.vs.lastsaying, ps.vs.stoptime));
		Host.Run(2);
		// Later presses still swing the lever but move no bars and spawn no second SlainScript.
		Scenes.Press("Interact");
		Assert.True(lever.inoperation && !bars.moving);
		Assert.True(Scenes.Until(() => !lever.inoperation, 1.1f));
		Assert.True(lever.isup && lever.beams1.activeSelf && !bars.moving);
		Assert.Single(Object.FindObjectsOfType<SlainScript>());

		float volume = ps.musicloop.volume;
		Host.Run(1);
		Assert.True(ps.musicloop.volume < volume);
		// The SlainScript is gone about 11 s after the press; by then every final crystal is
		// destroyed, three CrysBreakScript objects exist, and a new floor lies flat at z 17.5.
		Assert.True(Scenes.Until(() => !slain, 9));
		Assert.InRange(Time.timeSinceLevelLoad - spawned, 10.9f, 11.1f);
		Assert.All(ps.finalcrystal, c => Assert.False(c));
		CrysBreakScript[] breaking = Object.FindObjectsOfType<CrysBreakScript>();
		Assert.Equal(3, breaking.Length);
		GameObject floor = GameObject.Find("New floor(Clone)");
		Assert.Equal((90f, new Vector3(0, -0.3f, 17.5f)), (floor.transform.eulerAngles.x, floor.transform.position), new Near(0.01f));
		Host.Run(2.5f);
		// Their lights are near 0.5 at 2.5 s, and all of them are gone 2.6 s later.
		Assert.Equal(0.5f, breaking[0].GetComponent<Light>().intensity, 1);
		Host.Run(2.6f);
		Assert.Empty(Object.FindObjectsOfType<CrysBreakScript>());
	}

	[Fact]
	public void WhiteFadeRisesPastZ56AndTheNextLevelLoadsPast62() {
		Host.Level(5, "level5");
		// Level 4's setup gives the room a white fade renderer, and level 5 is registered as the
		// scene that should load next.
		Host.Level(4, "level4", () => Scenes.Room().whitefade = Scenes.Place("White fade", Vector3.zero).AddComponent<Renderer>());
		Host.Open(4);
		PlayerScript ps = Object.FindObjectsOfType<PlayerScript>()[0];
		Scenes.Box("End hall", new Vector3(0, -0.5f, 60), new Vector3(20, 1, 20));
		Host.Run(1.1f);
		ps.transform.position = new Vector3(0, 1, 59);
		Host.Step(0.02f);
		// At z 59 the fade's alpha is 0.5; moving to z 62.5 loads level 5 on the next step.
		Assert.Equal(0.5f, ps.whitefade.material.color.a, 3);
		ps.transform.position = new Vector3(0, 1, 62.5f);
		Host.Step(0.02f);
		Assert.Equal(5, Application.loadedLevel);
	}

	[Fact]
	public void FallingOffSpeaksTheFallLineThenDeathOpensTheRestMenu() {
		PlayerScript ps = Scenes.Room();
		ps.transform.position = new Vector3(0, 1, 9);
		Host.Run(1.1f);
		Input.SetAxis("Vertical", 1);
		Assert.True(Scenes.Until(() => ps.transform.position.y < 0.5f, 2));
		Host.Step(0.02f);
		Assert.Equal(39, ps.vs.lastsaying);
		Assert.True(Scenes.Until(() => ps.died, 2));
		// Death moves the death camera to y -5 to -4.4 past z 10, turns off the other cameras and
		// controls, and creates exactly one FadeoutScript.
		Assert.InRange(ps.deathcam.transform.position.y, -5, -4.4f);
		Assert.True(ps.deathcam.transform.position.z > 10);
		Assert.True(ps.deathcam.GetComponent<Camera>().enabled);
		Assert.False(ps.cam.enabled || ps.hudcam.enabled || ps.cm.canControl || ps.ml1.enabled || ps.ml2.enabled);
		Assert.Single(Object.FindObjectsOfType<FadeoutScript>());
		Host.Run(3.9f);
		Assert.Equal(1f, Time.timeScale);
		// For 3.9 s timeScale stays 1 while dcredness grows to between 4.8 and 5; by 4.1 s the
		// game pauses, frees the cursor and swaps the death camera for the rest menu and its
		// camera.
		Assert.InRange(ps.dcredness.localScale.x, 4.8f, 5);
		Host.Run(0.2f);
		Assert.Equal((0f, CursorLockMode.None, true), (Time.timeScale, Cursor.lockState, Cursor.visible));
		Assert.True(ps.restmenu.activeSelf && ps.restcam.enabled && !ps.deathcam.GetComponent<Camera>().enabled);
	}
}
