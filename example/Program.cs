/*
 * The start: the example level, stepped frame by frame with a scripted input; each step prints what
 * the game objects hold.
 */
using UnityEngine;

// level is filled in by the build callback that Host.Level registers, so it is only set once
// Host.Open has run that callback; Show reads it and must come after.
Scenes.Level level = null;
Host.Level(1, "level1", () => level = Scenes.Example());
Host.Open(1);

void Show(string step) {
	PlayerScript ps = level.player;
	System.Console.WriteLine($"{Time.timeSinceLevelLoad,6:0.00}s  {step,-34} light {(ps.lightspell.GetComponent<Light>().enabled ? "on " : "off")}"
		+ $"  magic {ps.magic:0.000}  key {(ps.levi == level.key ? "held" : "free")}"
		+ $"  door {(level.door.locked ? "locked" : "unlocked")}, {(level.door.dooropen ? "open" : "closed")}");
}

Show("start");
// Start turns ingame off, and Update turns it back on once menabletime (1 s by default) runs out;
// Until steps frames for up to 10 s waiting for that.
Scenes.Until(() => level.player.ingame);
Show("control handed over");
Scenes.Press("Light");
Show("Light pressed");
Input.SetButton("Interact", true);
Host.Run(0.5f);
Show("Interact held on the key");
Input.SetAxis("Vertical", 1);
// Walking forward with Interact held carries the lifted key along; stepping stops as soon as the
// door reports unlocked, or after 5 s.
Scenes.Until(() => !level.door.locked, 5);
Input.SetAxis("Vertical", 0);
Input.SetButton("Interact", false);
// One more frame lets Update see Interact released, so the key is dropped.
Host.Step(0.02f);
Show("walked the key into the lock");
Scenes.Press("Interact");
Show("Interact on the handle");
Scenes.Until(() => level.door.dooropen, 3);
Show("door swung");
