/*
 * Stand-in for the game engine's sound: clips have a length, sources play through it in real time
 * and stop at its end unless they loop. No sound is made.
 */
namespace UnityEngine {
	public class AudioClip : Object {
		public float length { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, length = (float)lengthSamples / frequency };
		}
	}

	public class AudioSource : Behaviour {
		float vol = 1;
		internal bool oneShot;
		public AudioClip clip;
		public bool loop;
		public float time;
		public float spatialBlend;

		public bool isPlaying { get; private set; }
		public float volume { get { return vol; } set { vol = Mathf.Clamp01(value); } }

		public void Play() {
			isPlaying = clip != null;
		}

		public void Stop() {
			isPlaying = false;
			time = 0;
		}

		internal void Advance(float dt) {
			time += dt;
			if (time >= clip.length) {
				if (loop) {
					time = clip.length > 0 ? time % clip.length : 0;
				} else {
					Stop();
					if (oneShot) {
						Destroy(gameObject);
					}
				}
			}
		}

		// A temporary object named "One shot audio" plays the clip and goes when it ends.
		public static void PlayClipAtPoint(AudioClip clip, Vector3 position) {
			var go = new GameObject("One shot audio");
			go.transform.position = position;
			AudioSource source = go.AddComponent<AudioSource>();
			source.clip = clip;
			source.oneShot = true;
			source.Play();
		}
	}

	public enum AudioReverbPreset { Cave }

	public class AudioReverbFilter : Behaviour {
		public AudioReverbPreset reverbPreset;
	}
}
