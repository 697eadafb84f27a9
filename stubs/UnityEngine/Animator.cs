// Stand-in for Unity's Animator (UnityEngine), not the engine: host-given states whose animation events send messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public class AnimationEvent {
		public float time;
		public string functionName;
		public string stringParameter;
	}

	public class Animator : Behaviour {
		class State {
			public string name;
			public float length;
			public AnimationEvent[] events;
		}

		List<State> mStates = new List<State>();
		State mCurrent;
		float mTime;
		int mNextEvent;

		public float playbackTime { get; set; }

		// Stand-in only: the host adds the states; the first one is the default state, playing from the start.
		public void AddState(string name, float length, params AnimationEvent[] events) {
			mStates.Add(new State { name = name, length = length, events = events.OrderBy(e => e.time).ToArray() });
			if (mCurrent is null) {
				Begin(mStates[0], 0);
			}
		}

		// Without a normalized time the state starts from the beginning unless it is the current one and still running.
		// Records "anim <object> <state>"; Play(0, layer, time) only moves the current state's time.
		public void Play(string stateName, int layer = -1, float normalizedTime = float.NegativeInfinity) {
			State state = mStates.Find(s => s.name == stateName) ?? new State { name = stateName, events = new AnimationEvent[0] };
			EngineHost.Record("anim " + name + " " + stateName);
			Begin(state, normalizedTime);
		}

		public void Play(int stateNameHash, int layer = -1, float normalizedTime = float.NegativeInfinity) {
			if (stateNameHash != 0 || mCurrent is null) {
				return;
			}
			if (float.IsNegativeInfinity(normalizedTime)) {
				EngineHost.Record("anim " + name + " " + mCurrent.name);
			}
			Begin(mCurrent, normalizedTime);
		}

		public void StopPlayback() { }

		void Begin(State state, float normalizedTime) {
			if (state == mCurrent && mTime < state.length && float.IsNegativeInfinity(normalizedTime)) {
				return;
			}
			mCurrent = state;
			mTime = float.IsNegativeInfinity(normalizedTime) ? 0 : Math.Max(0, normalizedTime) * state.length;
			mNextEvent = 0;
			while (mNextEvent < state.events.Length && state.events[mNextEvent].time < mTime) {
				mNextEvent++;
			}
		}

		// Run by EngineHost each frame with the scaled delta time.
		internal void Advance(float deltaTime) {
			State state = mCurrent;
			if (state is null || !isActiveAndEnabled) {
				return;
			}
			mTime = Math.Min(mTime + deltaTime, state.length);
			while (mCurrent == state && mNextEvent < state.events.Length && (state.events[mNextEvent].time < mTime || mTime >= state.length)) {
				AnimationEvent e = state.events[mNextEvent++];
				EngineHost.Send(gameObject, e.functionName, e.stringParameter, SendMessageOptions.RequireReceiver);
			}
		}
	}
}
