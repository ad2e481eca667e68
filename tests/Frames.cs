// Every test starts from a fresh engine; the engine is one, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Frames {
	protected Frames() {
		Host.Reset();
	}

	// Whether a sound with this clip is playing now.
	protected static bool Playing(AudioClip clip) {
		return Object.FindObjectsOfType<AudioSource>().Any(s => s.isPlaying && s.clip == clip);
	}
}
