/*
 * Destroys its object when its Spine animation completes; OnDestroy unsubscribes the handler from
 * the animation state.
 */
using UnityEngine;

public class DestroyOnAnimEnd : MonoBehaviour {

	private SkeletonAnimation skelAnim;


	void Start () {
		skelAnim = GetComponent<SkeletonAnimation>();
		if (skelAnim != null) {
			skelAnim.state.Complete += AnimCompleteCallback;	
		}
	}
	
	void OnDestroy() {
		if (skelAnim != null) {
			skelAnim.state.Complete -= AnimCompleteCallback;	
		}
	}

	void AnimCompleteCallback (Spine.AnimationState state, int trackIndex, int loopCount) {
		Destroy(gameObject);

	}
}
