/// <summary>
/// Covers the main menu, the in-level pause menu, and the player's start-up, movement and sounds.
/// Settings live in PlayerPrefs under continue, msense, minvert, subtitle and collect; tests seed
/// them before the first step and read them back through Saved. Scenes are registered with
/// Host.Level by build index and name and opened with Host.Open, so loads show up in
/// Application.loadedLevel after the next step.
/// </summary>
public class MenuTests : Frames {
	/// <summary>
	/// Reads the five keys in a fixed order, using -9 for any missing key, so an unset key can be
	/// told apart from a saved 0.
	/// </summary>
	static int[] Saved() {
		return new[] { "continue", "msense", "minvert", "subtitle", "collect" }.Select(k => PlayerPrefs.GetInt(k, -9)).ToArray();
	}

	/// <summary>
	/// Active flags of the main, options and continue panels, in that order.
	/// </summary>
	static (bool, bool, bool) Panels(MainMenuScript menu) {
		return (menu.menumain.activeSelf, menu.menuopt.activeSelf, menu.menucont.activeSelf);
	}

	[Fact]
	public void MainMenuWithNothingSavedSeedsSettingsAndLocksLevelSelect() {
		MainMenuScript menu = Scenes.Menu();
		// With no continue point saved, the first step writes the defaults 0, 10, 1, 0 and clears
		// collect from 5 to 0.
		PlayerPrefs.SetInt("collect", 5);
		// timeScale is zeroed beforehand to show that the menu restores it to 1 and frees the
		// cursor.
		Time.timeScale = 0;
		Host.Step(0.02f);
		Assert.Equal(new[] { 0, 10, 1, 0, 0 }, Saved());
		Assert.False(menu.levbutton.interactable);
		Assert.All(menu.contbuttons, b => Assert.True(b.interactable));
		Assert.Equal((10f, false, false), (menu.msense.value, menu.minvert.isOn, menu.ssubt.isOn));
		Assert.Equal((1f, CursorLockMode.None, true), (Time.timeScale, Cursor.lockState, Cursor.visible));
		Host.Run(2);
		Assert.InRange(menu.ambientcam.eulerAngles.y, 9.8f, 10.2f);
		Scenes.PressKey("escape");
		Assert.True(Host.Quitted);
	}

	[Fact]
	public void MainMenuRestoresTheSavedPointAndSettings() {
		MainMenuScript menu = Scenes.Menu();
		PlayerPrefs.SetInt("continue", 10);
		PlayerPrefs.SetInt("msense", 14);
		// Saved minvert -1 shows as the invert toggle on, and continue 10 unlocks level select and
		// exactly the first three of the nine continue buttons.
		PlayerPrefs.SetInt("minvert", -1);
		PlayerPrefs.SetInt("subtitle", 1);
		Host.Step(0.02f);
		Assert.True(menu.levbutton.interactable);
		Assert.Equal(new[] { true, true, true, false, false, false, false, false, false }, menu.contbuttons.Select(b => b.interactable));
		Assert.Equal((14f, true, true), (menu.msense.value, menu.minvert.isOn, menu.ssubt.isOn));
	}

	[Fact]
	public void MainMenuHandlersSwitchPanelsSaveSettingsAndLoad() {
		// Levels 1 and 8 are registered so StartNewGame and ContinueFromLevel(8) have scenes to
		// load.
		Host.Level(1, "level1");
		Host.Level(8, "level8");
		MainMenuScript menu = Scenes.Menu();
		PlayerPrefs.SetInt("continue", 8);
		Host.Step(0.02f);
		menu.OptMen();
		Assert.Equal((false, true, false), Panels(menu));
		menu.msense.value = 17;
		menu.AdjMsense();
		menu.minvert.isOn = menu.ssubt.isOn = true;
		menu.ToggleMinvert();
		menu.ToggleSubtitles();
		// The option handlers save at once: msense 17, and the checked invert and subtitle toggles
		// stored as -1 and 1.
		Assert.Equal(new[] { 8, 17, -1, 1, 0 }, Saved());
		menu.BackToMain();
		Assert.Equal((true, false, false), Panels(menu));
		Host.Click(menu.levbutton, menu.ContinueGame);
		Assert.Equal((false, false, true), Panels(menu));
		Host.Click(menu.contbuttons[1], () => menu.ContinueFromLevel(8));
		Host.Click(menu.contbuttons[2], () => menu.ContinueFromLevel(10));
		// Loading waits for the next step: right after the clicks the loaded level is still 0; one
		// step later it is 8, with the cursor locked and the menu destroyed.
		Assert.Equal(0, Application.loadedLevel);
		Host.Step(0.02f);
		Assert.Equal((8, CursorLockMode.Locked, false), (Application.loadedLevel, Cursor.lockState, Cursor.visible));
		Assert.False(menu);

		Host.Open(0);
		menu = Scenes.Menu();
		menu.StartNewGame();
		Host.Step(0.02f);
		Assert.Equal(1, Application.loadedLevel);
		menu.QuitGame();
		Assert.True(Host.Quitted);
	}

	/// <summary>
	/// Registers the menu as scene 0 and a level 2 built from the example setup, opens level 2 and
	/// returns its player.
	/// </summary>
	static PlayerScript Level2() {
		Host.Level(0, "menu");
		Host.Level(2, "level2", () => Scenes.Example());
		Host.Open(2);
		return Object.FindObjectsOfType<PlayerScript>()[0];
	}

	[Fact]
	public void PauseMenuFreezesAppliesOptionsAndLeaves() {
		PlayerScript ps = Level2();
		Host.Run(1.1f);
		Scenes.PressKey("escape");
		// Escape pauses (timeScale 0, options shown, cursor free, look and movement off), a second
		// Escape resumes, and LeaveOpt after a third does the same.
		Assert.Equal((0f, true, CursorLockMode.None, true), (Time.timeScale, ps.optmenu.activeSelf, Cursor.lockState, Cursor.visible));
		Assert.False(ps.cm.canControl || ps.ml1.enabled || ps.ml2.enabled);
		Scenes.PressKey("escape");
		Assert.Equal((1f, false, CursorLockMode.Locked), (Time.timeScale, ps.optmenu.activeSelf, Cursor.lockState));
		Assert.True(ps.cm.canControl && ps.ml1.enabled && ps.ml2.enabled);
		Scenes.PressKey("escape");
		ps.LeaveOpt();
		Assert.Equal((1f, false, true), (Time.timeScale, ps.optmenu.activeSelf, ps.cm.canControl));

		ps.msense.value = 14;
		ps.AdjMsense();
		// msense 14 gives horizontal look 7 and vertical 14; invert negates only the vertical
		// value and saves -1 when on and 1 when off.
		Assert.Equal((14, 7f, 14f), (PlayerPrefs.GetInt("msense", 0), ps.ml1.sensitivityX, ps.ml2.sensitivityY));
		ps.minvert.isOn = true;
		ps.ToggleMinvert();
		Assert.Equal((-1, -14f), (PlayerPrefs.GetInt("minvert", 0), ps.ml2.sensitivityY));
		ps.minvert.isOn = false;
		ps.ToggleMinvert();
		Assert.Equal((1, 14f), (PlayerPrefs.GetInt("minvert", 0), ps.ml2.sensitivityY));
		ps.ssubt.isOn = true;
		ps.ToggleSubtitle();
		Assert.Equal((1, true), (PlayerPrefs.GetInt("subtitle", 0), ps.vs.willsub));

		PlayerPrefs.SetInt("collect", 3);
		// Restart reloads level 2 on the next step and resets collect from 3 to 0.
		ps.RestartLevel();
		Host.Step(0.02f);
		Assert.False(ps);
		Assert.Equal((2, 0), (Application.loadedLevel, PlayerPrefs.GetInt("collect", -1)));
		// ReturnToMenu is called while paused to show that it loads "menu" and puts timeScale back
		// to 1.
		Time.timeScale = 0;
		Object.FindObjectsOfType<PlayerScript>()[0].ReturnToMenu();
		Host.Step(0.02f);
		Assert.Equal(("menu", 1f), (Application.loadedLevelName, Time.timeScale));
	}

	[Fact]
	public void PlayerStartAppliesSavedSettingsAndRaisesTheContinuePoint() {
		PlayerPrefs.SetInt("msense", 12);
		PlayerPrefs.SetInt("minvert", -1);
		PlayerPrefs.SetInt("continue", 1);
		PlayerScript ps = Level2();
		Host.Run(0.9f);
		// The saved msense 12 and invert -1 are applied before control arrives: look 6 and -12.
		Assert.Equal((6f, -12f, 12f, true), (ps.ml1.sensitivityX, ps.ml2.sensitivityY, ps.msense.value, ps.minvert.isOn));
		// Starting level 2 raises a saved continue of 1 to 2, but reopening it leaves a higher
		// saved 5 alone.
		Assert.Equal(2, PlayerPrefs.GetInt("continue", 0));
		Assert.False(ps.cm.canControl || ps.ml1.enabled || ps.ingame);
		Host.Run(0.2f);
		Assert.True(ps.cm.canControl && ps.ml1.enabled && ps.ml2.enabled && ps.ingame);
		PlayerPrefs.SetInt("continue", 5);
		Host.Open(2);
		Host.Step(0.02f);
		Assert.Equal(5, PlayerPrefs.GetInt("continue", 0));
	}

	[Fact]
	public void WalkingGallopingLandingAndJumpingPlayTheirSounds() {
		PlayerScript ps = Level2();
		// The ledge top is at y 1, and the player starts on it at z -3; walking forward plays
		// footsteps, steps off past z -1.5 and lands.
		Scenes.Box("Ledge", new Vector3(0, 0.5f, -3), new Vector3(2, 1, 2));
		ps.transform.position = new Vector3(0, 2, -3);
		Host.Run(1.1f);
		Input.SetAxis("Vertical", 1);
		Host.Run(0.2f);
		Assert.True(Playing(ps.stepsound[ps.laststep]));
		Assert.True(Scenes.Until(() => Playing(ps.landfall), 2));
		Assert.True(ps.transform.position.z > -1.5f);
		Input.SetButton("Gallop", true);
		Host.Run(1);
		// One second of galloping costs 0.05 stamina; after stopping it stays at 0.95 for 1.9 s
		// and rises above 0.96 within the next second.
		Assert.InRange(ps.stamina, 0.949f, 0.951f);
		Assert.NotEqual(0.5f, ps.cam.transform.localPosition.y);
		Assert.Contains(ps.gallopsound, Playing);
		Input.SetButton("Gallop", false);
		Input.SetAxis("Vertical", 0);
		Host.Run(1.9f);
		Assert.InRange(ps.stamina, 0.949f, 0.951f);
		Host.Run(1);
		Assert.True(ps.stamina > 0.96f);
		float y = ps.transform.position.y;
		Scenes.Press("Jump");
		Assert.True(Playing(ps.jumpsound));
		Host.Run(0.3f);
		// A jump climbs more than 0.5 within 0.3 s and lands back at the starting height, to three
		// decimals.
		Assert.True(ps.transform.position.y > y + 0.5f);
		Assert.True(Scenes.Until(() => Playing(ps.landfall), 1));
		Assert.Equal(y, ps.transform.position.y, 3);
	}
}
