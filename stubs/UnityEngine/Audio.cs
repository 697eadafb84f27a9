// Stand-in for Unity's AudioSource and AudioClip (UnityEngine), not the engine: what the speakers would play goes to the transcript.
using System;

namespace UnityEngine {
	public class AudioClip : Object { }

	// Records "sound <clip> on <object>" (Play, PlayOneShot), "music stop <object>" (Stop of a playing source) and
	// "mute <object>" / "unmute <object>" (a playing source falls silent or is heard again);
	// a muted, disabled or inactive source is silent and records nothing.
	public class AudioSource : Behaviour {
		[NonSerialized] bool mPlaying;
		bool mMute;
		float mVolume = 1;

		public AudioClip clip { get; set; }
		public bool mute {
			get { return mMute; }
			set {
				if (value != mMute && mPlaying && isActiveAndEnabled) {
					EngineHost.Record((value ? "mute " : "unmute ") + name);
				}
				mMute = value;
			}
		}
		public float volume {
			get { return mVolume; }
			set { mVolume = Mathf.Clamp(value, 0f, 1f); }
		}
		public float pitch { get; set; } = 1;
		public bool isPlaying { get { return mPlaying; } }

		public void Play() {
			if (isActiveAndEnabled) {
				mPlaying = true;
				Sound(clip);
			}
		}

		public void Stop() {
			if (mPlaying && !mute && isActiveAndEnabled) {
				EngineHost.Record("music stop " + name);
			}
			mPlaying = false;
		}

		public void PlayOneShot(AudioClip clip) { Sound(clip); }

		void Sound(AudioClip clip) {
			if (clip is not null && !mute && isActiveAndEnabled) {
				EngineHost.Record("sound " + clip.name + " on " + name);
			}
		}
	}
}
