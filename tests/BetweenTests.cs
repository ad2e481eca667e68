/// <summary>
/// Plays the scenes between levels (storybook, credits, epilogue, time shield, warning, wake-up,
/// fader and fadeout) on simulated time and checks their state at set moments. Tests register the
/// levels a scene may move to with Host.Level, open or build the scene through Host and Scenes,
/// then advance time with Host.Run and Host.Step. Checks sit just before and just after each
/// expected change, e.g. at 3.9 s and 4.1 s around a 4 s event. Level changes are asserted through
/// Application.loadedLevel or loadedLevelName inside Scenes.Until, with a time bound.
/// </summary>
public class BetweenTests : Frames {
	static float[] Alphas(TextMesh[] lines, int group) {
		return lines.Skip(4 * group).Take(4).Select(l => l.color.a).ToArray();
	}

	/// <summary>
	/// Sparkles start between 2.4 s and 2.6 s, before the narration, which is playing by 3.1 s.
	/// Each group then fades in from its start time, and the book begins to advance between 38.9 s
	/// and 39.1 s.
	/// </summary>
	[Fact]
	public void StorybookRevealsItsFourGroupsOnTheNarrationsTimingThenFadesOut() {
		Host.Level(1, "level1");
		StorybookScript story = Scenes.Storybook(false);
		Host.Run(2.4f);
		Assert.False(story.sparkles.isPlaying);
		Host.Run(0.2f);
		Assert.True(story.sparkles.isPlaying && !story.storyteller.isPlaying);
		Host.Run(0.5f);
		Assert.True(story.storyteller.isPlaying);
		// Start times of the four groups in seconds after load; the fifth entry only bounds the
		// wait after the last group.
		float[] starts = { 3, 11.5f, 20.5f, 29.5f, 39 };
		for (int group = 0; group < 4; group++) {
			// Subtracting timeSinceLevelLoad turns each wait into an absolute time, so group 1 is
			// checked at 11.5 + 0.5 = 12 s however long earlier steps took.
			Host.Run(starts[group] + 0.5f - Time.timeSinceLevelLoad);
			Assert.All(Alphas(story.storylines, group), a => Assert.InRange(a, 0.4f, 0.55f));
			Assert.All(Alphas(story.runelines, group), a => Assert.InRange(a, 0.2f, 0.35f));
			Host.Run(0.5f);
			Assert.Equal(new[] { 0.75f, 0.75f, 0.75f, 0.75f }, Alphas(story.storylines, group));
			Assert.Equal(new[] { 0f, 0, 0, 0 }, Alphas(story.runelines, group));
			Host.Run(starts[group + 1] - 0.1f - Time.timeSinceLevelLoad);
			// Later groups must still be fully transparent 0.1 s before the next start, e.g. at
			// 11.4 s for groups 1 to 3.
			Assert.All(story.storylines.Skip(4 * group + 4), l => Assert.Equal(0, l.color.a));
		}
		// The loop ends at 39 − 0.1 = 38.9 s; the fadeout clone must appear only within the next
		// 0.2 s.
		Assert.Empty(Object.FindObjectsOfType<FadeoutScript>());
		Host.Run(0.2f);
		Assert.True(story.advancing);
		Assert.Single(Object.FindObjectsOfType<FadeoutScript>());
		Host.Run(1);
		// One second after the fadeout appears, the two volumes stand at about 0.27 and 0.56,
		// within 0.02.
		Assert.Equal((0.27f, 0.56f), (story.cutscenemusic.volume, story.storyteller.volume), new Near(0.02f));
		Assert.True(Scenes.Until(() => Application.loadedLevel == 1, 1.1f));
	}

	/// <summary>
	/// Escape at 5 s and a mouse button held for 0.9 s do not advance the book; after a release and
	/// a fresh press at about 6.1 s, it advances within one 0.02 s step.
	/// </summary>
	[Fact]
	public void StorybookSkipsOnAClickOnlyOnceTheMusicHasRisen() {
		Host.Level(1, "level1");
		StorybookScript story = Scenes.Storybook(false);
		Host.Run(5);
		Scenes.PressKey("escape");
		Input.SetMouseButton(0, true);
		Host.Run(0.9f);
		Assert.False(story.advancing);
		// Releasing first matters: the input stub reports a button as down only on a frame where
		// it is held and was not held the frame before, so a button kept held gives no new click.
		Input.SetMouseButton(0, false);
		Host.Run(0.2f);
		Input.SetMouseButton(0, true);
		Host.Step(0.02f);
		Assert.True(story.advancing);
		Assert.Single(Object.FindObjectsOfType<FadeoutScript>());
		Assert.True(Scenes.Until(() => Application.loadedLevel == 1, 2.1f));
	}

	/// <summary>
	/// Runs the credits twice from a freshly opened level 23, with 14 and then 13 collected; the
	/// count chooses between the epilogue and the warning.
	/// </summary>
	[Fact]
	public void CreditsTurnTheCameraScrollWithTheImagesTakingTurnsAndLoadTheEpilogueOrWarning() {
		Host.Level(24, "epilogue");
		Host.Level(26, "warning");
		foreach (var (collect, next) in new[] { (14, "epilogue"), (13, "warning") }) {
			Host.Open(23);
			StorybookScript story = Scenes.Storybook(true);
			PlayerPrefs.SetInt("collect", collect);
			Host.Run(10, 0.1f);
			Scenes.PressKey("escape");
			Assert.False(story.advancing);
			// Escape at 10 s does not advance; advancing is expected by 39.2 s, and 2.1 s later
			// the camera faces the other way, at yaw 180.
			Host.Run(29.2f, 0.1f);
			Assert.True(story.advancing);
			Host.Run(2.1f);
			Assert.Equal(180, story.transform.eulerAngles.y, 1);
			// With 16/9 ≈ 1.778, 1.778 × −3.5 + 3.625 ≈ −2.60, so the right image sits at x ≈
			// −2.60, z = −30, and the left image at the mirrored x ≈ 2.60.
			Assert.Equal((16f / 9 * -3.5f + 3.625f, -30f), (story.rightimage.position.x, story.rightimage.position.z), new Near(0.01f));
			Assert.Equal(16f / 9 * 3.5f - 3.625f, story.leftimage.position.x, 3);
			Assert.Empty(Object.FindObjectsOfType<FadeoutScript>());
			float y = story.credits.position.y;
			Host.Run(1);
			// The credits climb 0.195 units in one second.
			Assert.Equal(y + 0.195f, story.credits.position.y, 3);
			Assert.True(Scenes.Until(() => story.imagecount == 3, 30));
			// When the third image shows, the right image is opaque and the left transparent, and
			// each renderer holds the very material instance stored in extraimg.
			Assert.Equal((1f, 0f), (story.rightimage.GetComponent<Renderer>().material.color.a, story.leftimage.GetComponent<Renderer>().material.color.a), new Near(0.01f));
			Assert.Same(story.extraimg[0], story.rightimage.GetComponent<Renderer>().material);
			Assert.Same(story.extraimg[1], story.leftimage.GetComponent<Renderer>().material);
			// The scene object is destroyed within 120 s after showing 11 images, and the level
			// chosen by the collect count is loaded.
			Assert.True(Scenes.Until(() => !story, 120));
			Assert.Equal((11, next), (story.imagecount, Application.loadedLevelName));
		}
	}

	/// <summary>
	/// The epilogue object moves about 1 unit per second along z, reaching z = 6 at 6 s. At 13 s
	/// the body size, miasma scale and final sound are at half their 16.1 s values (1 of 2, 0.5 of
	/// 1, 0.5 of 1). The eyes start by 16.1 s, the fade object turns on by 18.1 s, and the warning
	/// loads within 2.1 s after that.
	/// </summary>
	[Fact]
	public void EpilogueDriftsGrowsTheEnemyStartsItsEyesAndFadesToTheWarning() {
		Host.Level(24, "epilogue");
		Host.Level(26, "warning");
		Host.Open(24);
		EpilogueScript epilogue = Scenes.Epilogue();
		Host.Run(6);
		Assert.Equal(6, epilogue.transform.position.z, 1);
		Host.Run(7);
		Assert.Equal((1f, 0.5f, 0.5f), (epilogue.body.startSize, epilogue.miasma.localScale.x, epilogue.finalsound.volume), new Near(0.03f));
		Assert.True(epilogue.GetComponent<AudioSource>().isPlaying);
		Assert.False(epilogue.eye1.isPlaying);
		Host.Run(3.1f);
		Assert.Equal((2f, 1f, 1f), (epilogue.body.startSize, epilogue.miasma.localScale.x, epilogue.finalsound.volume));
		Assert.True(epilogue.eye1.isPlaying && epilogue.eye2.isPlaying && !epilogue.fadeitout.activeSelf);
		Host.Run(2);
		Assert.True(epilogue.fadeitout.activeSelf);
		Assert.True(Scenes.Until(() => Application.loadedLevelName == "warning", 2.1f));
	}

	/// <summary>
	/// Runs once waiting the scene out and once pressing space. By 5.5 s the collect count of 9
	/// must be reset to 0, and the shield must have slid from x = −11 to 0, turned to yaw 345 and
	/// reached full volume; the volume falls to 0.5 by 8.25 s.
	/// </summary>
	[Fact]
	public void TimeShieldSlidesAndTurnsWithItsSoundAndLoadsTheWarning() {
		Host.Level(26, "warning");
		foreach (string key in new[] { null, "space" }) {
			Host.Open(25);
			PlayerPrefs.SetInt("collect", 9);
			GameObject shield = Scenes.Place("Time shield", new Vector3(-11, 0, 0));
			shield.AddComponent<AudioSource>();
			shield.AddComponent<TimeShieldScript>();
			Host.Run(5.5f);
			Assert.Equal(0, PlayerPrefs.GetInt("collect", -1));
			Assert.Equal((0f, 345f, 1f), (shield.transform.position.x, shield.transform.eulerAngles.y, shield.GetComponent<AudioSource>().volume), new Near(0.05f));
			Host.Run(2.75f);
			Assert.Equal(0.5f, shield.GetComponent<AudioSource>().volume, 1);
			if (key != null) {
				Scenes.PressKey(key);
			} else {
				Assert.True(Scenes.Until(() => !shield, 3));
			}
			// With space pressed, the warning is checked right after PressKey with no further run.
			Assert.Equal("warning", Application.loadedLevelName);
		}
	}

	/// <summary>
	/// The fadeout clone must appear between 3.9 s and 4.1 s, and level 4 loads within 2.1 s after
	/// that.
	/// </summary>
	[Fact]
	public void WarningClonesItsFadeoutAfterFourSecondsWhichLoadsTheNextLevel() {
		Host.Level(4, "level4");
		Host.Open(3);
		Scenes.Place("Warning", Vector3.zero).AddComponent<WarningScript>().fadeout = Scenes.Fadeout();
		Host.Run(3.9f);
		Assert.Empty(Object.FindObjectsOfType<FadeoutScript>());
		Host.Run(0.2f);
		Assert.Single(Object.FindObjectsOfType<FadeoutScript>());
		Assert.True(Scenes.Until(() => Application.loadedLevel == 4, 2.1f));
	}

	/// <summary>
	/// Wake-up timeline: at 0.5 s the groan subtitle and the wake-up sound; at 2.0 s eyelid scale
	/// 0.03 and upper black bar 0.08; at 3.3 s blur still on with 0 iterations, and off by 4.3 s.
	/// The view rises over 0.5 units by 6.55 s with step sound 2 playing. At 7.55 s step sound 0
	/// plays, the subtitle is empty and control is still off; control returns once the wake-up
	/// object is gone, within 1 s.
	/// </summary>
	[Fact]
	public void WakeupOpensTheEyesRisesWithHoofStepsAndHandsOverControl() {
		PlayerPrefs.SetInt("subtitle", 1);
		PlayerScript ps = Scenes.Room();
		WakeupScript wakeup = Scenes.Wakeup(ps);
		Host.Run(0.5f);
		Assert.Equal("*groans*  H-huh...?", ps.vs.subtitle.text);
		Assert.Equal(wakeup.wakeupsound, Object.FindObjectsOfType<AudioSource>().Last(s => s.isPlaying).clip);
		Host.Run(1.5f);
		Assert.Equal((0.03f, 0.08f), (wakeup.eyelid.localScale.y, wakeup.blackupper.localPosition.y), new Near(0.002f));
		Host.Run(1.3f);
		Assert.Equal((0, true), (wakeup.blurred.iterations, wakeup.blurred.enabled));
		Host.Run(1);
		Assert.False(wakeup.blurred.enabled);
		float y = wakeup.transform.position.y;
		Host.Run(2.25f);
		Assert.True(wakeup.transform.position.y > y + 0.5f);
		Assert.True(Playing(ps.stepsound[2]) && !Playing(ps.stepsound[4]));
		Host.Run(1);
		Assert.True(Playing(ps.stepsound[0]));
		Assert.Equal("", ps.vs.subtitle.text);
		Assert.False(ps.cm.canControl || ps.ml1.enabled || ps.ingame);
		Assert.True(Scenes.Until(() => !wakeup, 1));
		Assert.Equal(0.2f, wakeup.eyelid.localScale.y, 2);
		Assert.False(wakeup.wakeupcam.enabled);
		Assert.True(ps.cm.canControl && ps.ml1.enabled && ps.ml2.enabled && ps.ingame);
	}

	/// <summary>
	/// The fader starts black at alpha 1, is at 0.5 after 1 s and is gone within 1.1 s more. A
	/// fadeout spawned from the player's fadeoutcam is half dark after 0.5 s, has lowered the music
	/// below 1, and loads level 6 within 0.6 s more.
	/// </summary>
	[Fact]
	public void FaderFadesInTheLevelAndTheFadeoutLoadsTheNextOneExceptInLevel23() {
		Host.Level(6, "level6");
		Host.Open(5);
		PlayerScript ps = Scenes.Room();
		GameObject fader = Scenes.Place("Fader", Vector3.zero);
		var script = fader.AddComponent<FaderScript>();
		script.fader = fader.AddComponent<Renderer>();
		script.fader.material.color = new Color(0, 0, 0, 1);
		Host.Run(1);
		Assert.Equal(0.5f, script.fader.material.color.a, 2);
		Assert.True(Scenes.Until(() => !fader, 1.1f));
		Object.Instantiate(ps.fadeoutcam, Vector3.zero, Quaternion.identity);
		Host.Run(0.5f);
		FadeoutScript fadeout = Object.FindObjectsOfType<FadeoutScript>().Single();
		Assert.Equal(0.5f, fadeout.fader.material.color.a, 1);
		Assert.True(ps.musicloop.volume < 1);
		Assert.True(Scenes.Until(() => Application.loadedLevel == 6, 0.6f));

		// In level 23 the fadeout removes itself within 1.2 s without loading another level.
		Host.Open(23);
		ps = Scenes.Room();
		Object.Instantiate(ps.fadeoutcam, Vector3.zero, Quaternion.identity);
		Assert.True(Scenes.Until(() => !Object.FindObjectsOfType<FadeoutScript>().Any(), 1.2f));
		Assert.Equal(23, Application.loadedLevel);
	}
}
