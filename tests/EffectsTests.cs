/// <summary>
/// Checks small scene effects by placing objects that carry one script each and stepping simulated
/// time, mostly in 0.02 s steps: flickering lights, a spinning object, a turning light cone,
/// self-deleting sparks, a wandering torch, the F12 toggle for light cones, and balls thrown at a
/// breakable block. The checks read back the stub state the scripts write (light intensity, Euler
/// angles, texture offsets, active flags) and whether objects still exist.
/// </summary>
public class EffectsTests : Frames {
	[Fact]
	public void LightsAndPropsFlickerTurnMoveAndGo() {
		GameObject lamp = Scenes.Place("Lamp", Vector3.zero);
		Light light = lamp.AddComponent<Light>();
		AudioSource hum = lamp.AddComponent<AudioSource>();
		lamp.AddComponent<FlickerScript>();
		GameObject spin = Scenes.Place("Spin", Vector3.zero);
		spin.AddComponent<RotateCam>();
		float yaw = Scenes.Place("Cone", Vector3.zero).AddComponent<CLightScript>().transform.eulerAngles.y;
		GameObject sparks = Scenes.Place("Sparks", Vector3.zero);
		sparks.AddComponent<particle_del>().delTime = 0.5f;
		Host.Step(0.02f);
		Assert.InRange(hum.time, 0.01f, 60);
		Assert.NotEqual(yaw, Object.FindObjectsOfType<CLightScript>()[0].transform.eulerAngles.y);
		float last = light.intensity;
		for (int i = 0; i < 100; i++) {
			Host.Step(0.02f);
			Assert.InRange(light.intensity, 0.7f, 1);
			// A change of at most 0.0401 per 0.02 s step bounds the flicker near 2 units per
			// second, and the lower bound of 0.001 means it never stands still.
			Assert.InRange(System.Math.Abs(light.intensity - last), 0.001f, 0.0401f);
			last = light.intensity;
			Assert.True(i < 22 ? sparks : i < 26 || !sparks);
		}
		Assert.Equal(101 * 1.8f, spin.transform.eulerAngles.y, 1);
	}

	[Fact]
	public void LightFlickerLerpsItsIntensityAndWandersWithinItsBounds() {
		LightFlicker flicker = null;
		Host.Level(1, "level1", () => {
			GameObject torch = Scenes.Place("Lamp", Vector3.zero);
			torch.AddComponent<Light>();
			flicker = torch.AddComponent<LightFlicker>();
			(flicker.minX, flicker.maxX, flicker.minY, flicker.maxY, flicker.minZ, flicker.maxZ) = (1, 2, 3, 4, 5, 6);
			(flicker.minLightIntensity, flicker.maxLightIntensity) = (0.2f, 0.8f);
		});
		Host.Open(1);
		GameObject lamp = flicker.gameObject;
		Assert.InRange(flicker.randomizer, 0.2f, 0.8f);
		Host.Step(0.02f);
		Assert.True(flicker.waiting);
		Vector3 target = flicker.randomPosition;
		Assert.True(target.x >= 1 && target.x <= 2 && target.y >= 3 && target.y <= 4 && target.z >= 5 && target.z <= 6);
		Host.Run(0.5f);
		// The lamp starts at the origin, so its distance to the target begins at target.magnitude;
		// after 0.5 s it must be at least 0.1 closer.
		Assert.True(Vector3.Distance(lamp.transform.localPosition, target) < target.magnitude - 0.1f);
		Host.Run(0.6f);
		Assert.NotEqual(target.x, flicker.randomPosition.x);
		float from = flicker.Light_Temp;
		Assert.True(Scenes.Until(() => flicker.Light_Temp != from, 2));
		Assert.InRange(flicker.Light_Temp, 0.2f, 0.8f);
		float[] ends = { flicker.Light_Temp, flicker.randomizer };
		// The intensity lies between the new Light_Temp and randomizer, as a blend of the two
		// would.
		Assert.InRange(lamp.GetComponent<Light>().intensity, ends.Min(), ends.Max());
	}

	[Fact]
	public void F12HidesTheLightCones() {
		Scenes.Room();
		GameObject[] cones = new[] { "lightcone_long", "lightcone_medium", "lightcone_short", "lamp" }.Select(n => Scenes.Place(n, Vector3.zero)).ToArray();
		Host.Step(0.02f);
		Scenes.PressKey("f12");
		Assert.Equal(new[] { false, false, false, true }, cones.Select(c => c.activeSelf));
	}

	[Fact]
	public void ThrownBallsCrackThenBreakABlock() {
		var block = Scenes.Box("Block", new Vector3(0, 1, 10), new Vector3(3, 3, 1)).AddComponent<Block>();
		block.broken = Host.Prefab(Scenes.Place("Broken block", Vector3.zero));
		var tile = Scenes.Place("Tile", Vector3.zero).AddComponent<Set_UVW_toCrack>();
		tile.gameObject.AddComponent<Renderer>().material.SetTextureOffset("_MainTex", new Vector2(0.5f, 0.5f));
		var cracked = Scenes.Place("Cracked tile", Vector3.zero).AddComponent<Set_UVW_toCrack>();
		cracked.gameObject.AddComponent<Renderer>();
		cracked.isCrack = true;
		Scenes.Place("Thrower", new Vector3(0, 1, 0)).AddComponent<fire>();
		Host.Step(0.02f);
		// After one step the plain tile's offset y, set to 0.5 beforehand, reads 0 on both maps,
		// while the cracked tile reads −0.25.
		Assert.Equal((0f, 0f), (tile.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y, tile.GetComponent<Renderer>().material.GetTextureOffset("_BumpMap").y));
		Assert.Equal((-0.25f, -0.25f), (cracked.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y, cracked.GetComponent<Renderer>().material.GetTextureOffset("_BumpMap").y));

		Input.SetKey("space", true);
		Host.Step(0.02f);
		GameObject ball = GameObject.Find("Sphere");
		Assert.Equal((1.5f, 20f), (ball.transform.localScale.x, ball.GetComponent<Rigidbody>().velocity.z));
		Assert.InRange(ball.GetComponent<Rigidbody>().velocity.x, -2, 2);
		Host.Run(0.9f);
		Assert.InRange(block.bHP, 9.4f, 9.6f);
		Assert.Equal((-0.25f, -0.25f), (block.GetComponent<Renderer>().material.GetTextureOffset("_MainTex").y, block.GetComponent<Renderer>().material.GetTextureOffset("_BumpMap").y));
		Assert.Single(Object.FindObjectsOfType<Rigidbody>());
		Host.Run(0.2f);
		Input.SetKey("space", false);
		// The broken-block clone appears within a second, and the original block is destroyed
		// between 0.06 s and 0.12 s after that.
		Assert.True(Scenes.Until(() => GameObject.Find("Broken block(Clone)") != null, 1));
		Assert.True(block);
		Host.Run(0.06f);
		Assert.True(block);
		Assert.True(Scenes.Until(() => !block, 0.06f));
		Assert.Single(Object.FindObjectsOfType<GameObject>(), g => g.name == "Broken block(Clone)");
	}
}
