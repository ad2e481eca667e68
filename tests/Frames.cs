// Every test starts from a fresh engine; the engine is one, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Frames {
	protected Frames() {
		Host.Reset();
	}

	// The example's level, once control is handed over.
	protected static Scenes.Level Ready() {
		Scenes.Level level = Scenes.Example();
		Host.Run(1.1f);
		return level;
	}

	// Whether a sound with this clip is playing now.
	protected static bool Playing(AudioClip clip) {
		return Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip == clip);
	}
}
