/// <summary>
/// Checks the enemy, its waypoints and what feeds it: patrol order; seeing, chasing, losing and
/// searching for the player; forced and slow chases; kill waypoints; sunbeams; the voice that
/// speaks lines by importance; and triggers that start the enemy or speak. The enemy tests build a
/// room and an enemy with waypoints through Scenes and wait 1.1 s before StartMiasma. They then
/// move the player or place walls and follow mstate, awareness and the voice's lastsaying over
/// simulated time. mstate reads 0 both before StartMiasma and after the enemy ends.
/// </summary>
public class EnemyTests : Frames {
	[Fact]
	public void StartedEnemyPatrolsItsWaypointsInOrderAndWraps() {
		PlayerScript ps = Scenes.Room();
		MiasmaScript ms = Scenes.Enemy(new Vector3(0, 5, 50), new Vector3(30, 2, 0), new Vector3(36, 2, 0), new Vector3(36, 2, 6));
		Host.Run(1.1f);
		Assert.Equal(0, ms.mstate);
		ms.StartMiasma();
		Host.Step(0.02f);
		Assert.Equal((1, 1, new Vector3(30, 2, 0)), (ms.mstate, ms.currentwp, ms.transform.position), new Near(0.1f));
		Host.Run(1);
		Assert.Equal(new Vector3(33, 2, 0), ms.transform.position, new Near(0.1f));
		Assert.True(Scenes.Until(() => ms.currentwp == 2, 2));
		Assert.True(Scenes.Until(() => ms.currentwp == 0, 3));
		Assert.True(Scenes.Until(() => ms.currentwp == 1, 4));
		Assert.Equal(new Vector3(30, 2, 0), ms.transform.position, new Near(0.25f));
	}

	[Fact]
	public void SeenPlayerIsChasedThenLostSearchedForAndKilledWhenClose() {
		PlayerScript ps = Scenes.Room(0.5f);
		MiasmaScript ms = Scenes.Enemy(new Vector3(0, 5, 50), new Vector3(0, 2, 15));
		Host.Run(1.1f);
		ms.StartMiasma();
		Host.Run(0.5f);
		Assert.Equal(1, ms.mstate);
		ps.lightspell.LightToggle();
		ps.insunlight = true;
		Host.Run(0.5f);
		Assert.Equal(1, ms.mstate);
		ps.insunlight = false;
		Host.Step(0.02f);
		Assert.Equal((2, 0.5f), (ms.mstate, ms.awareness), new Near(0.02f));
		Host.Step(0.02f);
		Assert.True(ms.eye1.isPlaying && ms.eye2.isPlaying);
		Assert.True(Scenes.Until(() => ms.mstate == 4, 1.1f));
		Assert.InRange(ps.vs.lastsaying, 30, 32);
		Assert.True(Playing(ps.miasmachase));
		Vector3 seen = ms.transform.position;
		Host.Run(0.5f);
		Assert.Equal(3, Vector3.Distance(seen, ms.transform.position), 1);
		Assert.True(ms.chasemusic.isPlaying && ms.chasemusic.volume > 0.4f && ms.miasmasound.isPlaying);

		// The wall spans x 3.5 to 4.5 and z −10 to 10, and the player moves to x = 8 beyond it.
		// One step gives state 3, and within 2 s state 2 at awareness 0.5.
		ps.transform.position = new Vector3(8, 1.5f, 0);
		Scenes.Box("Wall", new Vector3(4, 2, 0), new Vector3(1, 3, 20));
		Host.Step(0.02f);
		Assert.Equal(3, ms.mstate);
		Assert.True(Scenes.Until(() => ms.mstate == 2, 2));
		Assert.Equal((0.5f, 9), (ms.awareness, ps.vs.lastsaying));
		Host.Run(3);
		// Awareness falls from 0.5 to about 0.275 in 3 s, about 0.075 per second.
		Assert.InRange(ms.awareness, 0.27f, 0.28f);
		Assert.True(Scenes.Until(() => ms.mstate == 1, 4));
		// The search line, 27 or 28, must not come within 4.9 s after state 1 is reached, but must
		// come within the next 0.2 s.
		Assert.False(Scenes.Until(() => ps.vs.lastsaying == 27 || ps.vs.lastsaying == 28, 4.9f));
		Assert.True(Scenes.Until(() => ps.vs.lastsaying == 27 || ps.vs.lastsaying == 28, 0.2f));

		// Placed 2.4 units to the side and 0.5 lower, √6.01 ≈ 2.45 units away, the player dies on
		// the next step and the enemy returns to state 0.
		ps.transform.position = ms.transform.position + new Vector3(2.4f, -0.5f, 0);
		Host.Step(0.02f);
		Assert.True(ps.died);
		Assert.Equal(0, ms.mstate);
	}

	[Fact]
	public void ChaseWaypointsForceSlowEndAndHoldTheChase() {
		PlayerScript ps = Scenes.Room(0.5f);
		MiasmaScript ms = Scenes.Enemy(new Vector3(0, 5, 50), new Vector3(20, 2, 0), new Vector3(20, 2, 10), new Vector3(20, 2, 20));
		WaypointScript[] wps = Object.FindObjectsOfType<WaypointScript>();
		wps[0].chasestart = wps[1].slowchase = wps[2].chaseend = wps[2].waittobeseen = true;
		ms.finalbars = Scenes.Bars(new Vector3(-5, 0, 0), 9);
		GameObject wall = Scenes.Box("Wall", new Vector3(10, 2, 10), new Vector3(1, 3, 60));
		Host.Run(1.1f);
		ms.StartMiasma();
		Host.Step(0.02f);
		Assert.True(ms.forcedchase);
		Assert.True(Scenes.Until(() => ms.mstate == 4, 2.1f));
		Host.Step(0.02f);
		Assert.Equal(3, ms.mstate);
		Assert.True(Scenes.Until(() => ms.movingslow, 2));
		// On the slow waypoint the chase speed is 2.5, the final bars are moving and the next
		// target is waypoint 2.
		Assert.Equal((2.5f, true, 2), (ms.chasespeed, ms.finalbars.moving, ms.currentwp));
		Assert.True(Scenes.Until(() => ms.mstate == 2, 3));
		Assert.True(ms.waittobeseen && !ms.forcedchase);
		Host.Run(2);
		Assert.Equal((2, 0.5f), (ms.mstate, ms.awareness));
		Object.Destroy(wall);
		ps.transform.eulerAngles = new Vector3(0, 45, 0);
		Assert.True(Scenes.Until(() => !ms.waittobeseen, 0.5f));
		Assert.Equal(36, ps.vs.lastsaying);
	}

	[Fact]
	public void KillhereWaypointEndsTheEnemyWithTheLevelsLine() {
		foreach (var (level, line) in new[] { ("level3", 33), ("level8", 37) }) {
			Host.Level(3, level);
			Host.Open(3);
			Scenes.Room();
			MiasmaScript ms = Scenes.Enemy(new Vector3(0, 5, 50), new Vector3(30, 2, 0), new Vector3(33, 2, 0));
			Object.FindObjectsOfType<WaypointScript>()[1].killhere = true;
			Host.Run(1.1f);
			ms.StartMiasma();
			Assert.True(Scenes.Until(() => ms.mstate == 0, 1.5f));
			Assert.False(ms.GetComponent<Renderer>().enabled);
			Assert.Equal(line, Object.FindObjectsOfType<VoiceScript>()[0].lastsaying);
		}
	}

	[Fact]
	public void SunbeamSetsSunlightInsideItsSquareAndOnlyItClearsIt() {
		PlayerScript ps = Scenes.Room();
		SunbeamScript a = Scenes.Place("Sunbeam A", new Vector3(5, 5, 0)).AddComponent<SunbeamScript>();
		SunbeamScript b = Scenes.Place("Sunbeam B", new Vector3(-5, 5, 0)).AddComponent<SunbeamScript>();
		Host.Step(0.02f);
		Assert.False(ps.insunlight);
		ps.transform.position = new Vector3(7, 1, -2);
		Host.Step(0.02f);
		Assert.True(ps.insunlight && a.playerishere && !b.playerishere);
		Host.Run(0.5f);
		Assert.True(ps.insunlight);
		ps.transform.position = new Vector3(7.1f, 1, -2);
		Host.Step(0.02f);
		Assert.False(ps.insunlight || a.playerishere);
	}

	[Fact]
	public void VoiceSpeaksByImportanceAfterItsDelayWithTheLevelsSubtitle() {
		Host.Open(4);
		PlayerPrefs.SetInt("subtitle", 1);
		VoiceScript vs = Scenes.Voice();
		AudioSource source = vs.GetComponent<AudioSource>();
		Host.Step(0.02f);
		vs.Speak(33, 2, false, 0.5f, 0.8f);
		Host.Run(0.4f);
		Assert.False(source.isPlaying);
		Assert.Equal("", vs.subtitle.text);
		Host.Run(0.2f);
		Assert.True(source.isPlaying);
		Assert.Equal((vs.voices[33], 0.8f), (source.clip, source.volume));
		Assert.Equal("Where am I?  How... how did I get here?", vs.subtitle.text);
		vs.Speak(10, 1, false, 0, 1);
		Assert.Equal(33, vs.lastsaying);
		Host.Run(0.8f);
		Assert.Equal("Where am I?  How... how did I get here?", vs.subtitle.text);
		Host.Run(0.2f);
		Assert.Equal("", vs.subtitle.text);

		vs.Speak(9, 2, true, 0, 1);
		vs.Speak(6, 1, false, 0, 1);
		Host.Step(0.02f);
		Assert.Equal((9, true), (vs.lastsaying, source.loop));
		vs.Speak(6, 2, false, 0, 1);
		Host.Step(0.02f);
		Assert.Equal(("*gasp*", 6), (vs.subtitle.text, vs.lastsaying));
		vs.voices[12] = Scenes.Clip("locked", 2);
		Host.Run(1);
		vs.Speak(12, 1, false, 0, 1);
		Host.Step(0.02f);
		Assert.Equal("It's locked!", vs.subtitle.text);
		Host.Run(0.6f);
		Assert.Equal(("", true), (vs.subtitle.text, source.isPlaying));
	}

	[Fact]
	public void TriggersFireOnceInRangeWhileThePlayerHasControl() {
		Host.Level(1, "level1", () => Scenes.Room());
		Host.Level(2, "level2");
		Host.Open(1);
		PlayerScript ps = Object.FindObjectsOfType<PlayerScript>()[0];
		MiasmaScript ms = Scenes.Enemy(new Vector3(0, 5, 50), new Vector3(0, 2, 50));
		var trigger = Scenes.Place("Trigger", new Vector3(0, 1, 1.5f)).AddComponent<EventTrigger>();
		(trigger.miasmatrigger, trigger.voicetrigger, trigger.whattosay, trigger.vimp, trigger.vloop, trigger.vdelay) = (true, true, 34, 2, true, 0.5f);
		Host.Run(0.9f);
		Assert.True(trigger && ms.mstate == 0);
		Host.Run(0.2f);
		Assert.False(trigger);
		Assert.Equal((1, 34, 2, true, 0.5f), (ms.mstate, ps.vs.lastsaying, ps.vs.importance, ps.vs.GetComponent<AudioSource>().loop, ps.vs.stoptime));

		SwitchScript lever = Scenes.Switch(new Vector3(0, 1.2f, 1.5f), 2);
		Scenes.Bars(new Vector3(5, 0, 5), 2);
		var gated = Scenes.Place("Exit stairs", new Vector3(0, 1, 0)).AddComponent<EventTrigger>();
		(gated.switchenabled, gated.exitstairs) = (2, true);
		Host.Run(0.5f);
		Assert.True(gated);
		Scenes.Press("Interact");
		Assert.False(gated);
		Assert.True(Scenes.Until(() => Application.loadedLevel == 2, 1.1f));
	}

	[Fact]
	public void FinalAreaTriggersFollowTheSwitchAndGoOnceTheEnemyIsActive() {
		PlayerScript ps = Scenes.Room();
		MiasmaScript ms = Scenes.Enemy(new Vector3(0, 5, 50), new Vector3(0, 2, 50));
		SwitchScript lever = Scenes.Switch(new Vector3(0, 1.2f, 1.5f), 5);
		Scenes.Bars(new Vector3(5, 0, 5), 5);
		lever.isup = true;
		lever.transform.parent.localEulerAngles = new Vector3(90, 0, 0);
		var area = Scenes.Place("Final area", new Vector3(0, 1, 0)).AddComponent<EventTrigger>();
		(area.finalarea, area.switchenabled, area.voicetrigger, area.whattosay, area.vimp) = (true, 5, true, 35, 3);
		Host.Run(1.5f);
		Assert.True(area);
		Scenes.Press("Interact");
		Assert.False(area);
		Assert.Equal(35, ps.vs.lastsaying);
		var later = Scenes.Place("Final area 2", new Vector3(0, 1, 30)).AddComponent<EventTrigger>();
		(later.finalarea, later.switchenabled) = (true, 5);
		Host.Run(0.5f);
		Assert.True(later);
		ms.StartMiasma();
		Host.Step(0.02f);
		Assert.False(later);
	}
}
