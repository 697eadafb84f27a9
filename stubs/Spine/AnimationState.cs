// Stand-in for the Spine runtime's Spine.AnimationState: tracks play the data's animations in time, raising Complete
// each time a track passes its animation's end (a looping track goes round again, another stops there) and Event
// each time it passes an event's time. No mixing and no pose: nothing is drawn.
using System;
using System.Collections.Generic;

namespace Spine {
	public delegate void CompleteDelegate(AnimationState state, int trackIndex, int loopCount);
	public delegate void EventDelegate(AnimationState state, int trackIndex, Event e);

	public class AnimationStateData {
		public float DefaultMix;
	}

	public class TrackEntry {
		internal Animation mAnimation;
		internal bool mLoop, mEnded;
		public float time, endTime;
	}

	public class AnimationState {
		SkeletonData mData;
		UnityEngine.Component mOwner;
		List<TrackEntry> mTracks = new List<TrackEntry>();

		public AnimationStateData Data { get; } = new AnimationStateData();
		public float TimeScale { get; set; } = 1;
		public event CompleteDelegate Complete;
		public event EventDelegate Event;

		internal AnimationState(SkeletonData data, UnityEngine.Component owner) {
			mData = data;
			mOwner = owner;
		}

		TrackEntry GetTrack(int i) {
			return i >= 0 && i < mTracks.Count ? mTracks[i] : null;
		}

		public TrackEntry SetAnimation(int trackIndex, string animationName, bool loop) {
			Animation anim = mData.FindAnimation(animationName);
			if (anim == null) {
				throw new ArgumentException("Animation not found: " + animationName);
			}
			while (mTracks.Count <= trackIndex) {
				mTracks.Add(null);
			}
			var entry = new TrackEntry { mAnimation = anim, mLoop = loop, endTime = anim.duration };
			mTracks[trackIndex] = entry;
			UnityEngine.EngineHost.Record("spine " + mOwner.name + " " + animationName + (loop ? " loop" : ""));
			return entry;
		}

		public void ClearTracks() {
			mTracks.Clear();
		}

		public void ClearTrack(int trackIndex) {
			if (GetTrack(trackIndex) != null) {
				mTracks[trackIndex] = null;
			}
		}

		public float GetTimeOnTrack(int trackIndex) {
			TrackEntry entry = GetTrack(trackIndex);
			return entry != null ? entry.time : 0;
		}

		public void SetTimeOnTrack(int trackIndex, float time) {
			TrackEntry entry = GetTrack(trackIndex);
			if (entry != null) {
				entry.time = time;
			}
		}

		public override string ToString() {
			TrackEntry entry = GetTrack(0);
			return entry != null ? entry.mAnimation.mName : "";
		}

		// Moves every track on by delta seconds; a callback that changes a track stops that track's pass.
		public void Update(float delta) {
			for (int i = 0; i < mTracks.Count; i++) {
				TrackEntry entry = mTracks[i];
				if (entry == null || entry.mEnded) {
					continue;
				}
				float length = entry.endTime, to = entry.time + delta;
				int lap = entry.mLoop && length > 0 ? (int)(entry.time / length) : 0;
				float from = entry.time - lap * length;
				entry.time = entry.mLoop ? to : Math.Min(to, length);
				while (GetTrack(i) == entry) {
					float end = to - lap * length;
					bool lapDone = end >= length;
					foreach (var (t, e) in entry.mAnimation.mEvents) {
						if (t >= from && (lapDone ? t <= length : t < end) && GetTrack(i) == entry) {
							Event?.Invoke(this, i, e);
						}
					}
					if (!lapDone || GetTrack(i) != entry) {
						break;
					}
					entry.mEnded = !entry.mLoop;
					Complete?.Invoke(this, i, lap + 1);
					if (entry.mEnded || length <= 0) {
						break;
					}
					lap++;
					from = 0;
				}
			}
		}
	}
}
