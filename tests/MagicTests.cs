/// <summary>
/// Checks the player's spells and pickups in the example level: light, levitation, parchment
/// reading, teleport, focus, the power crystal and tutorial hints. Each test builds the level,
/// feeds buttons and axes through Input, advances time with Host.Run or Host.Step, and asserts on
/// PlayerScript fields and on which clips are playing. Most tests set magic to a known value first,
/// so the amount spent or regained can be read off directly.
/// </summary>
public class MagicTests : Frames {
	[Fact]
	public void LightSpellTogglesCyclesItsColourAndHoldsMagicWhileOn() {
		PlayerScript ps = Ready().player;
		Light light = ps.lightspell.GetComponent<Light>();
		ps.magic = 0.5f;
		Scenes.Press("Light");
		Assert.True(light.enabled && Playing(ps.spellstart));
		// low starts at 1 and high at 0, so the first sampled red replaces both.
		float magic = ps.magic, red = light.color.r, low = 1, high = 0;
		for (int i = 0; i < 100; i++) {
			Host.Step(0.02f);
			// Each 0.02 s step must move red by between 0.0015 and 0.05, so the colour neither
			// stalls nor jumps, and green stays tied to red as 2r - 1; for example, r 0.8 gives g
			// 0.6.
			Assert.InRange(System.Math.Abs(light.color.r - red), 0.0015f, 0.05f);
			Assert.Equal(1 - 2 * (1 - light.color.r), light.color.g, 4);
			Assert.InRange(light.intensity, 0.85f, 1);
			red = light.color.r;
			(low, high) = (System.Math.Min(low, red), System.Math.Max(high, red));
		}
		// Over the 100 sampled steps, red has to reach both ends of its range, 0.75 and 0.85, and
		// the intensity ends near 0.9.
		Assert.Equal((0.75f, 0.85f, 0.9f), (low, high, light.intensity), new Near(0.002f));
		Assert.Equal(magic, ps.magic);
		Scenes.Press("Light");
		Assert.True(!light.enabled && Playing(ps.spellstop));
		Host.Run(2);
		// With the light off, two seconds add about 0.05, compared to two decimal places, while
		// the same time with it on added nothing.
		Assert.Equal(magic + 0.05f, ps.magic, 2);
	}

	[Fact]
	public void LevitationLiftsTowardTheLevpointDrainsMagicAndDrops() {
		Scenes.Level level = Ready();
		PlayerScript ps = level.player;
		Rigidbody key = level.key.GetComponent<Rigidbody>();
		Assert.DoesNotContain(ps.keysound, Playing);
		// With the light on, magic does not change on its own, as the light test shows, so the
		// 0.95 below is the levitation drain alone.
		ps.lightspell.LightToggle();
		Input.SetButton("Interact", true);
		Host.Run(1);
		Assert.Same(level.key, ps.levi);
		Assert.False(key.useGravity);
		Assert.True(level.key.GetComponent<ParticleSystem>().isPlaying);
		Assert.True(level.key.transform.position.y > 0.5f);
		// The key's velocity aims at levpoint with a gain of 10; for example, a gap of 0.1
		// straight up expects 1 unit per second upward, within 0.2.
		Assert.Equal((ps.levpoint.position - level.key.transform.position) * 10, key.velocity, new Near(0.2f));
		Assert.Equal(0.95f, ps.magic, 3);
		Input.SetButton("Interact", false);
		Host.Step(0.02f);
		// Releasing Interact drops the key on the next step: levi cleared, gravity back, particles
		// stopped and the interaction over.
		Assert.True(ps.levi == null && key.useGravity && !ps.interacting);
		Assert.False(level.key.GetComponent<ParticleSystem>().isPlaying);
		Assert.True(Scenes.Until(() => ps.keysound.Any(Playing), 1));

		// At the same 0.05 a second, 0.12 magic lasts about 2.4 s, so the hold must end by itself
		// while Interact is still down, leaving magic at exactly 0.
		ps.magic = 0.12f;
		Input.SetButton("Interact", true);
		Host.Run(1);
		Assert.Same(level.key, ps.levi);
		Assert.True(Scenes.Until(() => ps.levi == null, 3));
		Assert.Equal((0f, true, false), (ps.magic, key.useGravity, ps.interacting));
	}

	[Fact]
	public void ParchmentOpensTheReadCameraWithItsLinesAndCountsTheFirstRead() {
		PlayerScript ps = Ready().player;
		// The second argument shows up as lastsaying, so reading 34 proves only the parchment at x
		// 0 was read, not the one at x 5.
		Scenes.Parchment(new Vector3(0, 1.2f, 1), 34);
		Scenes.Parchment(new Vector3(5, 1.2f, 1), 35);
		Host.Step(0.02f);
		Scenes.Press("Interact");
		Assert.True(ps.reading && ps.readcam.enabled && !ps.cm.canControl);
		Assert.Equal(Enumerable.Range(1, 12).Select(i => "rune line " + i), GameObject.FindGameObjectsWithTag("Parchline").Select(l => l.GetComponent<TextMesh>().text));
		Assert.Equal((1, 34), (PlayerPrefs.GetInt("collect", 0), ps.vs.lastsaying));
		Scenes.Press("Interact");
		Assert.False(ps.reading || ps.readcam.enabled);
		Assert.True(ps.cm.canControl && ps.ml1.enabled);
		// Clearing lastsaying before the reread shows that a second read neither raises collect
		// again nor speaks.
		ps.vs.lastsaying = 0;
		Scenes.Press("Interact");
		Assert.True(ps.reading);
		Assert.Equal((1, 0), (PlayerPrefs.GetInt("collect", 0), ps.vs.lastsaying));
	}

	[Fact]
	public void TeleportMovesThePlayerToTheTileItLooksAtAfterItsCharge() {
		// Uses Example rather than Ready so the tile and a distant enemy exist before the 1.1 s
		// handover.
		PlayerScript ps = Scenes.Example().player;
		GameObject tile = Scenes.Box("Tile", new Vector3(0, 0.05f, 4.3f), new Vector3(2, 0.1f, 2), "Floor");
		MiasmaScript ms = Scenes.Enemy(new Vector3(30, 2, 0), new Vector3(30, 2, 0));
		Host.Run(1.1f);
		Input.SetButton("Teleport", true);
		Host.Run(1);
		Assert.True(ps.hudcam.enabled);
		// Holding Teleport switches on the HUD camera and puts teleguide 1.2 above the tile's
		// centre.
		Assert.Equal(tile.transform.position + new Vector3(0, 1.2f, 0), ps.teleguide.position);
		// Any horizontal input cancels the charge: teletime resets to 0, the guide is parked at y
		// -50, and it stays cancelled while the button is still held.
		Input.SetAxis("Horizontal", 1);
		Host.Step(0.02f);
		Input.SetAxis("Horizontal", 0);
		Assert.Equal((0f, -50f, false), (ps.teletime, ps.teleguide.position.y, ps.hudcam.enabled));
		Host.Run(1.5f);
		Input.SetButton("Teleport", false);
		Host.Step(0.02f);
		Assert.Equal((0f, -50f), (ps.teletime, ps.teleguide.position.y));
		Vector3 from = ps.transform.position;
		ms.mstate = 4;
		Input.SetButton("Teleport", true);
		// The jump has to wait out the charge: there is no move within 2.4 s, then a move within
		// the next 0.2 s, landing on the tile's x and z.
		Assert.False(Scenes.Until(() => ps.transform.position.z != from.z, 2.4f));
		Assert.True(Scenes.Until(() => ps.transform.position.z != from.z, 0.2f));
		Assert.Equal((tile.transform.position.x, tile.transform.position.z), (ps.transform.position.x, ps.transform.position.z));
		Assert.Equal(0.25f, ps.magic, 2);
		Assert.Equal((2, -50f), (ms.mstate, ps.teleguide.position.y));
		Assert.InRange(ms.awareness, 0.25f, 0.26f);
	}

	[Fact]
	public void FocusTurnsStaminaIntoMagicUntilFullOrSpent() {
		PlayerScript ps = Ready().player;
		// Light on holds magic steady, so every change below comes from focus.
		ps.lightspell.LightToggle();
		ps.magic = 0.5f;
		Input.SetButton("Focus", true);
		Host.Run(1);
		// One second moves 0.25 from stamina to magic, 0.5 to 0.75 and 1 to 0.75; a second second
		// fills magic to 1 and focus stops with stamina at 0.5.
		Assert.Equal((0.75f, 0.75f), (ps.magic, ps.stamina), new Near(0.01f));
		Assert.InRange(ps.vs.lastsaying, 0, 4);
		Assert.True(Scenes.Until(() => !ps.isfocusing, 1.1f));
		Assert.Equal((1f, 0.5f), (ps.magic, ps.stamina), new Near(0.01f));
		Assert.InRange(ps.vs.lastsaying, 23, 26);
		Input.SetButton("Focus", false);
		Host.Run(1.1f);

		(ps.magic, ps.stamina) = (0, 0.1f);
		// Stamina 0.1 runs out in about 0.4 s at 0.25 a second, so focus ends within 0.5 s with
		// magic at 0.1 and stamina at 0.
		Input.SetButton("Focus", true);
		Host.Step(0.02f);
		Assert.True(ps.isfocusing);
		Assert.True(Scenes.Until(() => !ps.isfocusing, 0.5f));
		Assert.Equal((0.1f, 0f), (ps.magic, ps.stamina), new Near(0.01f));
		Assert.InRange(ps.vs.lastsaying, 23, 26);
		Input.SetButton("Focus", false);
		Assert.True(Scenes.Until(() => ps.vs.lastsaying >= 13 && ps.vs.lastsaying <= 17, 3));
	}

	[Fact]
	public void PowerCrystalRefillsMagicWithinTenUnits() {
		PlayerScript ps = Ready().player;
		// At z 9.5 the crystal lifts magic from 0.5 to 0.75 in one second; moved to z 10.5, it
		// adds nothing more.
		GameObject crystal = Scenes.Place("Crystal", new Vector3(0, 1, 9.5f));
		crystal.AddComponent<PowerCrystalScript>();
		ps.lightspell.LightToggle();
		ps.magic = 0.5f;
		Host.Run(1);
		Assert.Equal(0.75f, ps.magic, 2);
		crystal.transform.position = new Vector3(0, 1, 10.5f);
		Host.Run(1);
		Assert.Equal(0.75f, ps.magic, 2);
	}

	[Fact]
	public void TutorialHintShowsItsTwoLinesOnceThePlayerHasControl() {
		Scenes.Level level = Scenes.Example();
		GameObject hint = Scenes.Place("Hint", new Vector3(0, 1, 1.9f));
		var tutorial = hint.AddComponent<TutorialScript>();
		(tutorial.tuttext, tutorial.tuttext2) = ("first", "second");
		// The hint still exists at 0.9 s and is destroyed by 1.1 s, when control is handed over,
		// putting "first" in the popup.
		Host.Run(0.9f);
		Assert.True(hint);
		Host.Run(0.2f);
		Assert.False(hint);
		Assert.Equal("first", level.player.popuptext.text);
		// "first" stays until about 5 s, "second" follows by 5.2 s, and the popup is empty again
		// by 9.2 s.
		Host.Run(3.9f);
		Assert.Equal("first", level.player.popuptext.text);
		Host.Run(0.2f);
		Assert.Equal("second", level.player.popuptext.text);
		Host.Run(4);
		Assert.Equal("", level.player.popuptext.text);
	}
}
