/*
 * Plays thunder each time the lightning's Spine animation completes, by subscribing to the
 * skeleton state's Complete event in Start.
 */
using UnityEngine;
using Spine;

public class Lightning : MonoBehaviour {

	SkeletonAnimation skeleton = null;
	ThunderSFX thunderSFX = null;

	// Use this for initialization
	void Start () {
		skeleton = GetComponent<SkeletonAnimation>();
		skeleton.state.Complete += AnimCompleteCallback;
		thunderSFX = GameObject.Find("ThunderSFX").GetComponent<ThunderSFX>();
	}

	void AnimCompleteCallback (Spine.AnimationState animState, int trackIndex, int loopCount)
	{
		thunderSFX.PlayThunder();
	}
}
