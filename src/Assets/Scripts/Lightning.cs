using UnityEngine;
using Spine;

public class Lightning : MonoBehaviour {

	SkeletonAnimation skeleton = null;
	ThunderSFX thunderSFX = null;

	// Use this for initialization
	void Start () {
		skeleton = GetComponent<SkeletonAnimation>();
		skeleton.state.Complete += onStart;
		thunderSFX = GameObject.Find("ThunderSFX").GetComponent<ThunderSFX>();
	}

	void onStart (Spine.AnimationState animState, int trackIndex, int loopCount)
	{
		thunderSFX.PlayThunder();
	}
}
