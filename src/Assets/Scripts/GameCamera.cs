/*
 * Drives the game camera through a static followMode that other code sets. FixedUpdate tracks the
 * narwhal during Gameplay. LateUpdate handles the Direct, Soft, sinking, store and wrap-up modes,
 * then sets the orthographic size from a shared zoom factor. Sinking ends by switching to Anim and
 * flagging the narwhal to launch.
 */
using UnityEngine;

public class GameCamera : MonoBehaviour {


	public enum FollowMode
	{
		None,
		SinkIntoOcean,
		Store,
		StoreFollow,
		Direct,
		Gameplay,
		Anim,
		Soft,
		WrapUp,
	};

	public Vector3 offset;
	public float vOffsetScaleY = 1;

	public Transform targetObj;
	public Narwhal narwhal;

	public float lerpSpeed = 2f;
	public float lerpSpeedUp = 2f;
	public float zoomBoost;
	public float yMin = -10f;
	public float yMinUnderwater = -80f;
	public float startX = -40.7f;
	public float sinkDepth = -41.3f;
	public float mStoreMinDepth = -15.1f;
	public float mStoreMaxDepth = 18f;
	public float sinkSpeed = 5f;
	public float sinkAccel = 20f;
	public float orthoMin = 5.0f;
	public float orthoNormal = 14.0f;
	public float zoomSpeed = 1.0f;
	public float mXWrapOffset = 1.0f;
	private float orthoNormalLerp;
	private Vector3 landingPos = Vector3.zero;

	static public bool useZoom;
	static public bool pause;

	public bool useParallax;

	private Vector3 startingPos;
	private float currentSinkSpeed;

	static public FollowMode followMode = FollowMode.Anim;

	public static bool isChangingClothes;
	public static float mStoreCameraPercent = 0f;

	private bool fixedFrame;
	
	private float clothesLerp;
	public float zoomTimer;


	// Wrap Variables
	public float mYWrapOffset = 0f;
	public float mOrthoMin;


	//camera starts up and sits at the right place

	void Awake () {
		// Static fields outlive this instance, so the mode is reset to None here, overriding its
		// Anim initializer.
		followMode = FollowMode.None;

		startingPos = transform.position;

		currentSinkSpeed = sinkSpeed;

		SkyObj.centerTgt = transform;
	}

	void ResetGameCamera () {
		transform.position = startingPos;

		useZoom = false;

		orthoNormalLerp = 0;

		currentSinkSpeed = sinkSpeed;

		SkyObj.centerTgt = transform;
	}

	void Start()
	{
	}

	void FixedUpdate() {

		// Marks that a physics step ran, so LateUpdate calls FixedLateUpdate once for this frame.
		fixedFrame = true;
		if (followMode == FollowMode.Gameplay) {
			
			
			Vector3 velocityOffset = Vector3.zero;
			velocityOffset.y = (narwhal.GetVelocity().y * vOffsetScaleY);
			
			bool isRising = (narwhal.GetVelocity().y > 0);
			
			
			Vector3 target = targetObj.position + offset + velocityOffset;
			Vector3 actual = transform.position;
			
			
			// X snaps to the target, and only y is eased. The remaining gap is multiplied by
			// lerpSpeedUp while rising and by lerpSpeed otherwise, on each physics step.
			actual.x = target.x;
			
			if (isRising) {
				actual.y += (target.y - actual.y) * lerpSpeedUp;
			}
			else {
				actual.y += (target.y - actual.y) * lerpSpeed;	
			}
			
			// While falling without the snorkel, the floor is yMin; when rising or snorkelled,
			// only the deeper yMinUnderwater floor applies.
			if (actual.y < yMin && !isRising && !narwhal.IsWearing("snorkel")) {
				actual.y = yMin;
			}
			
			else if (actual.y < yMinUnderwater) {
				
				
				actual.y = yMinUnderwater;
			}
			
			if (useParallax) {
				// Adds old minus new position, so parallax scrolls opposite to the camera's
				// movement.
				Parallax.globalScroll += transform.position - actual;
			}
			
			transform.position = actual;
			
			orthoNormalLerp += Time.deltaTime;
		}		
	}

	void FixedLateUpdate() {


	}
	
	// Update is called once per frame
	void LateUpdate () {
		if (fixedFrame) {
			FixedLateUpdate();
			fixedFrame = false;
		}

		// Clearing landingPos outside WrapUp makes the next WrapUp capture a fresh start point on
		// its first frame.
		if(followMode != FollowMode.WrapUp)
		{
			landingPos = Vector3.zero;
		}

		if(followMode == FollowMode.Direct)
		{
			Vector3 target = targetObj.position+offset;
			transform.position = target;
		}else if (followMode == FollowMode.Soft) {
			if(!pause)
			{
				Vector3 actual = transform.position;
				actual = Vector3.Lerp(actual, targetObj.position + offset + Vector3.right * 3f + Vector3.up * 5f, 8f * Time.deltaTime);
				
				transform.position = actual;
				
				orthoNormalLerp += Time.deltaTime;
			}
		}
		else if (followMode == FollowMode.SinkIntoOcean) {

			SkeletonAnimation anim = GameObject.Find("Level").transform.FindChild("waterAtmosphere").GetComponent<SkeletonAnimation>();
			anim.skeleton.a = 0;
			
			Vector3 pos = transform.position;
			
			// Sinks faster each second by sinkAccel. On reaching sinkDepth it snaps to startX,
			// hands over to Anim and tells the narwhal to launch.
			if (pos.y > sinkDepth) {
				pos.y -= Time.deltaTime * currentSinkSpeed;
				
				currentSinkSpeed += Time.deltaTime * sinkAccel;
			}
			else {
				pos.y = sinkDepth;
				pos.x = startX;
				
				followMode = FollowMode.Anim;
				narwhal.timeToLaunch = true;
			}
			transform.position = pos;
			
		}
		else if (followMode == FollowMode.Store) {

			SkeletonAnimation anim = GameObject.Find("Level").transform.FindChild("waterAtmosphere").GetComponent<SkeletonAnimation>();
			anim.skeleton.a = 0;
			
			// The percent is forced to 0 every frame here, so the target is always mStoreMinDepth.
			// The camera closes 10% of the gap per frame and switches to StoreFollow once within
			// 0.1.
			SetStoreCameraPercent(0);

			float targetDepth = mStoreMinDepth - ((mStoreMaxDepth - mStoreMinDepth) * (1.0f * mStoreCameraPercent));
			
			Vector3 pos = transform.position;
			pos.y += (targetDepth - pos.y) * 0.1f;
			transform.position = pos;
			
			if(Mathf.Abs(targetDepth - pos.y) < 0.1f)
			{
				pos.y = targetDepth;
				transform.position = pos;
				followMode = FollowMode.StoreFollow;
				SetStoreCameraPercent(0);
			}
		}
		else if(followMode == FollowMode.StoreFollow) {
			// Keep moving the camera down...
			Vector3 pos = transform.position;
			// A higher percent means deeper. With the defaults, 0.5 gives -15.1 - 33.1 * 0.5 =
			// -31.65, and 1 gives -48.2, which is clamped to sinkDepth -41.3.
			float targetDepth = mStoreMinDepth - ((mStoreMaxDepth - mStoreMinDepth) * (1.0f * mStoreCameraPercent));
			
			if(targetDepth < sinkDepth)
			{
				targetDepth = sinkDepth;
			}
			
			pos.y = targetDepth;
			transform.position = pos;
		}
		else if(followMode == FollowMode.WrapUp) {
			if(landingPos == Vector3.zero)
			{
				landingPos = transform.position;
			}
			orthoNormalLerp-=Time.deltaTime;
			
			Vector3 actual = transform.position;
			
			// t = 1 - orthoNormalLerp rises as the zoom factor falls. The camera moves from
			// landingPos toward the narwhal's x plus mXWrapOffset, at the starting height less
			// mYWrapOffset; Lerp clamps t to [0, 1].
			actual = Vector3.Lerp(landingPos, new Vector3(narwhal.transform.position.x+mXWrapOffset,startingPos.y-mYWrapOffset,startingPos.z), 1-orthoNormalLerp);
			
			transform.position = actual;
			GameObject.Find("UI").transform.FindChild("UI Debug").GetComponent<UnityEngine.UI.Text>().text = (1f-orthoNormalLerp+mOrthoMin).ToString();
		}
		
		// The upper bound exceeds 1 while zoomBoost is positive. With the defaults, a factor of
		// 0.5 gives 5 + 9 * 0.5 = 9.5 and 1.2 gives 15.8.
		orthoNormalLerp = Mathf.Clamp(orthoNormalLerp, 0.0f, 1f+zoomBoost);
		
		camera.orthographicSize = orthoMin + (orthoNormal - orthoMin) * orthoNormalLerp;
		
		zoomTimer -= Time.deltaTime;
		
		// After zoomTimer runs out, zoomBoost decays by one per second until it is no longer
		// positive.
		if (zoomTimer <= 0 && zoomBoost > 0) {
			zoomBoost -= Time.deltaTime;
		}
	}

	public void SetStoreCameraPercent(float percent)
	{
		mStoreCameraPercent = percent;
	}

	void StartFollowing()
	{
		followMode = FollowMode.Soft;
	}
}
