// Stand-in for spine-unity's SkeletonAnimation component and SkeletonDataAsset: no mesh is drawn; the component
// builds its skeleton and state from the data asset when it wakes, starts AnimationName if set, and moves the state on
// each frame so its callbacks drive the game.
using UnityEngine;

public class SkeletonDataAsset {
	Spine.SkeletonData mData;

	public SkeletonDataAsset(Spine.SkeletonData data) {
		mData = data;
	}

	/// <summary>
	/// The quiet flag is ignored; in spine-unity it silences load errors.
	/// </summary>
	public Spine.SkeletonData GetSkeletonData(bool quiet) {
		return mData;
	}
}

public class SkeletonAnimation : MonoBehaviour {
	public SkeletonDataAsset skeletonDataAsset;
	public string AnimationName;
	public bool loop;

	public Spine.Skeleton skeleton { get; private set; }
	public Spine.AnimationState state { get; private set; }

	void Awake() {
		if (skeletonDataAsset == null) {
			return;
		}
		Spine.SkeletonData data = skeletonDataAsset.GetSkeletonData(false);
		skeleton = new Spine.Skeleton(data);
		state = new Spine.AnimationState(data, this);
		if (!string.IsNullOrEmpty(AnimationName)) {
			state.SetAnimation(0, AnimationName, loop);
		}
	}

	void Update() {
		if (state != null) {
			state.Update(Time.deltaTime * state.TimeScale);
		}
	}
}
