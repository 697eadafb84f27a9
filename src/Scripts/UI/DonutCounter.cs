/*
 * Shows the donut count, hidden until the player has any donuts. When the visible count is one or
 * less it pulses, alternating every half second between a white state at scale 2.5 using sprites 0
 * and 2 and a red, enlarged state at scale 3.5 using sprites 1 and 3. Otherwise it holds the white
 * state every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class DonutCounter : MonoBehaviour
{

	
	private Text textObj;

	public CanvasRenderer[] renderers;

	private float mPulseTimer; 
	private float mPulseTimerDuration = 0.5f;
	private bool mTimerState;
	
	/// <summary>
	/// Needs at least four sprites: 0 and 2 for the normal state, 1 and 3 for the pulsed one.
	/// </summary>
	public Sprite[] mSpriteList;
	public GameObject mDonutRef;
	public GameObject mCountXRef;

	/// <summary>
	/// Captured in Start and restored on each pulse toggle; a zero value is treated as never
	/// captured.
	/// </summary>
	private Vector3 mTextTransformLocalPosition = Vector3.zero;


	void Start ()
	{
		for (var i = 0; i < renderers.Length; i++) 
		{
			renderers[i].SetAlpha(0.0f);
		}
		
		textObj = this.GetComponent<Text>();

		mTextTransformLocalPosition = textObj.transform.localPosition; // store initial transform position (from prefab), used when pulsing text.
	}
	
	void Update ()
	{
		if (PlayerProfile.currentDonuts > 0) 
		{
			for (var j = 0; j < renderers.Length; j++) 
			{
				renderers [j].SetAlpha (1.0f);
			}
		}

		if (PlayerProfile.sVisibleDonuts <= 1)
		{
			UpdatePulse();
		}
		else
		{
			textObj.color = new Color(1f,1f,1f);
			textObj.gameObject.transform.localScale = new Vector3(2.5f,2.5f,0f);
			mDonutRef.GetComponent<Image>().sprite = mSpriteList[0];
			mCountXRef.GetComponent<Image>().sprite = mSpriteList[2];
		}
			textObj.text = PlayerProfile.sVisibleDonuts.ToString();
	}

	/// <summary>
	/// Because mPulseTimer starts at zero, the first call switches straight into white, and red
	/// follows half a second later. The red state also disables the HUD Animator, which HUDScript
	/// re-enables when a donut is collected or used, and hides the DonutIcon_motion object under
	/// the text's parent.
	/// </summary>
	private void UpdatePulse() // the states of the sprites. 
		{
		if (mPulseTimer > 0)
		{
			mPulseTimer -= Time.deltaTime;
		}
		else
		{
		    PlayerProfile.UpdateVisuals();
			PositionText(); 
			mPulseTimer = mPulseTimerDuration;

			if(mTimerState)
			{
				textObj.color = new Color(1f,0f,0f); // red
				GameObject.Find("HUD(Clone)").GetComponent<Animator>().enabled = false;
				
				textObj.gameObject.transform.localScale = new Vector3(3.5f,3.5f,0f);
				textObj.transform.parent.Find("DonutIcon_motion").gameObject.SetActive(false);

				mDonutRef.gameObject.transform.localScale = new Vector3(1.4f,1.4f,0f);
				mDonutRef.GetComponent<Image>().sprite = mSpriteList[1];
				mCountXRef.GetComponent<Image>().sprite = mSpriteList[3];
			}
			else if(!mTimerState)
			{
				textObj.color = new Color(1f,1f,1f); // white
				textObj.gameObject.transform.localScale = new Vector3(2.5f,2.5f,0f);

				mDonutRef.gameObject.transform.localScale = new Vector3(1f,1f,0f);
				mDonutRef.GetComponent<Image>().sprite = mSpriteList[0];
				mCountXRef.GetComponent<Image>().sprite = mSpriteList[2];
			}
			mTimerState = !mTimerState;
		}
	}

	private void PositionText()
	{
		if(mTextTransformLocalPosition != Vector3.zero)
			textObj.transform.localPosition = mTextTransformLocalPosition;
		else
			Debug.LogError("mTextTransformLocalPosition is Vector3.Zero, this shouldn't happen");
	}
}
