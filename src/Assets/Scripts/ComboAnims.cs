/*
 * Detects bounce combos. RegisterBounce keeps the last four bounced object names, and when their
 * space-joined string contains a known sequence it plays that combo's state on this object's
 * Animator and queues a voice clip. Update plays the queued clip after a short delay through the
 * object named SFXPlayer, and only when the system language is English. ResetCombos clears the
 * history between games.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class ComboData
{
	public string id;
	public List<string> comboList;

	public ComboData(string id, List<string> comboList)
	{
		this.id = id;
		this.comboList = comboList;
	}
}

public class ComboAnims : MonoBehaviour {

	private List<string> bounceHistory;

	public AudioClip vo_DMMT;
	public AudioClip vo_RDCD;
	public AudioClip vo_TBMW;
	public AudioClip vo_TSP;
	public AudioClip vo_BMB;
	public AudioClip vo_DSPN;
	public AudioClip vo_MCB;
	public AudioClip vo_ABP;
	public AudioClip vo_SBS;
	public AudioClip vo_MTS;
	public AudioClip vo_DEM;
	public AudioClip vo_ST;


	/// <summary>
	/// Seconds left before queuedVOLine plays; it counts down every frame even when nothing is
	/// queued.
	/// </summary>
	private float queuedVOTimer;

	private AudioClip queuedVOLine;

	// Use this for initialization
	void Start () {
		bounceHistory = new List<string>();
	}

	// Call this at the start of each game so we don't get cross-game combos
	public void ResetCombos()
	{
		bounceHistory = new List<string>();
	}

	// Update is called once per frame
	void Update () {
		queuedVOTimer -= Time.deltaTime;
		if(queuedVOTimer <= 0 && queuedVOLine != null && Application.systemLanguage == SystemLanguage.English)
		{
			GameObject.Find("SFXPlayer").audio.PlayOneShot(queuedVOLine);
			queuedVOLine = null;
		}
	}

	public void RegisterBounce(string bounceObj)
	{
		// Get any recent objs together
		bounceHistory.Add(bounceObj);

		// The oldest entry drops once a fifth arrives, so the history holds at most four names,
		// enough for the four-name sequences.
		if(bounceHistory.Count > 4)
		{
			bounceHistory.RemoveAt(0);//always keep it to 4.
		}

		// Each name gets a trailing space, so [toilet, soda, pig] gives "toilet soda pig ", which
		// contains the "toilet soda pig" sequence.
		string historyString = string.Empty;
		foreach (string historyItem in bounceHistory)
		{
			historyString+=historyItem + " ";
		}

		
		// Every check tests the same historyString built above, so clearing the list doesn't stop
		// later checks in this call from matching. If several sequences match, the last one's clip
		// is the one left queued.
		if (historyString.Contains("dollar dollar monkey toilet")) {
			TriggerAnim("combo_DMMT");
			queuedVOLine = vo_DMMT;
			queuedVOTimer = 0.6f;
			bounceHistory.Clear();
		}
		
		if (historyString.Contains("ducky corn teeth")) {
			TriggerAnim("combo_RDCD");
			queuedVOLine = vo_RDCD;
			queuedVOTimer = 0.6f;
			bounceHistory.Clear();
		}

		if (historyString.Contains("toilet burger monkey wig")) {
			TriggerAnim("combo_TBMW");
			queuedVOLine = vo_TBMW;
			queuedVOTimer = 0.6f;
			bounceHistory.Clear();
		}
		
		if (historyString.Contains("toilet soda pig")) {
			TriggerAnim("combo_TSP");
			queuedVOLine = vo_TSP;
			queuedVOTimer = 0.6f;
			bounceHistory.Clear();
		}
		
		if (historyString.Contains("bowtie monkey hotAirBalloon")) {
			TriggerAnim("combo_BMB");
			queuedVOLine = vo_BMB;
			queuedVOTimer = 0.6f;
			bounceHistory.Clear();
		}
		
		if (historyString.Contains("sushi sushi pig nose")) {
			TriggerAnim("combo_DSPN");
			queuedVOLine = vo_DSPN;
			queuedVOTimer = 0.6f;
			bounceHistory.Clear();
		}
		
		if (historyString.Contains("monkey chicken boot")) {
			TriggerAnim("combo_MCB");
			queuedVOLine = vo_MCB;
			queuedVOTimer = 0.6f;
			bounceHistory.Clear();
		}
		
		if (historyString.Contains("ufo bat pizza")) {
			TriggerAnim("combo_ABP");
			queuedVOLine = vo_ABP;
			queuedVOTimer = 0.6f;
			bounceHistory.Clear();
		}
		
		if (historyString.Contains("snorkel baby stiletto")) {
			TriggerAnim("combo_SBS");
			queuedVOLine = vo_SBS;
			queuedVOTimer = 0.6f;
			bounceHistory.Clear();
		}
		
		if (historyString.Contains("monkey toilet stiletto")) {
			TriggerAnim("combo_MTS");
			queuedVOLine = vo_MTS;
			queuedVOTimer = 0.6f;
			bounceHistory.Clear();
		}
	

		if (historyString.Contains("underwater_eel underwater_eel motorcycle")) {
			TriggerAnim("combo_DEM");
			queuedVOLine = vo_DEM;
			queuedVOTimer = 0.6f;
			bounceHistory.Clear();
		}	

	}

	/// <summary>
	/// Switches the Animator straight to the named state, without a transition.
	/// </summary>
	private void TriggerAnim(string animName)
	{
		GetComponent<Animator>().Play(animName);
	}
}
