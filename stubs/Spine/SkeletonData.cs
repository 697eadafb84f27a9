// Stand-in for the Spine runtime's setup data and skeleton (Spine.SkeletonData, Animation, Event, Skeleton, Slot):
// the art is not here, so the host builds the data in code: slot names, and animations with a duration and timed events.
using System.Collections.Generic;
using System.Linq;

namespace Spine {
	public class SkeletonData {
		internal List<SlotData> mSlots = new List<SlotData>();
		List<Animation> mAnimations = new List<Animation>();

		public void AddSlot(string name) {
			mSlots.Add(new SlotData { mName = name });
		}

		public void AddAnimation(string name, float duration, params (float time, string name)[] events) {
			mAnimations.Add(new Animation { mName = name, duration = duration,
				mEvents = events.OrderBy(e => e.time).Select(e => (e.time, new Event(e.name))).ToArray() });
		}

		public Animation FindAnimation(string animationName) {
			return mAnimations.Find(a => a.mName == animationName);
		}
	}

	public class Animation {
		internal string mName;
		internal (float time, Event e)[] mEvents;
		public float duration;
	}

	public class EventData {
		public string Name { get; }
		internal EventData(string name) { Name = name; }
	}

	public class Event {
		public EventData Data { get; }
		internal Event(string name) { Data = new EventData(name); }
	}

	public class SlotData {
		internal string mName;
		public float a = 1;
	}

	public class Slot {
		public SlotData data;
		public float a;
		public bool visible = true;

		internal Slot(SlotData slotData) {
			data = slotData;
			a = slotData.a;
		}

		public override string ToString() {
			return data.mName;
		}
	}

	public class Skeleton {
		public List<Slot> Slots { get; } = new List<Slot>();
		public float a = 1;

		public Skeleton(SkeletonData data) {
			foreach (SlotData s in data.mSlots) {
				Slots.Add(new Slot(s));
			}
		}

		public Slot FindSlot(string slotName) {
			return Slots.Find(s => s.data.mName == slotName);
		}
	}
}
