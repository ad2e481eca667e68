// Every test starts from a fresh engine; the engine is one, so tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public abstract class Frames {
	protected Frames() {
		Host.Reset();
	}
}
