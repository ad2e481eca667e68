/// <summary>
/// Plays the example level through: holding Interact levitates the key, walking forward carries it
/// into the Lock until the door unlocks with no key sound, then a fresh Interact press swings the
/// door to about 270 degrees.
/// </summary>
public class ExampleTests : Frames {
	[Fact]
	public void KeyCarriedIntoTheLockUnlocksTheDoorAndTheHandleSwingsItOpen() {
		Scenes.Level level = Ready();
		Input.SetButton("Interact", true);
		Host.Run(0.5f);
		Assert.Same(level.key, level.player.levi);
		Input.SetAxis("Vertical", 1);
		Assert.True(Scenes.Until(() => !level.door.locked, 5));
		Assert.Equal("Lock", level.key.transform.parent.name);
		Assert.DoesNotContain(level.player.keysound, Playing);
		Input.SetAxis("Vertical", 0);
		Input.SetButton("Interact", false);
		Host.Step(0.02f);
		Scenes.Press("Interact");
		Assert.True(level.door.doorswing);
		Assert.True(Scenes.Until(() => level.door.dooropen, 1.1f));
		Assert.InRange(level.door.transform.localEulerAngles.y, 268, 270);
		Assert.False(level.player.interacting);
	}
}
