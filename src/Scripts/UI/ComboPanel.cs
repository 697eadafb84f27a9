/*
 * Shows an on-screen combo when the recent sequence of bounced objects matches a pattern.
 * RegisterBounce keeps a rolling history of the last four bounce names, matches it against fixed
 * phrases, and calls TriggerAnim, which fills up to four ComboTextController labels with localized
 * words from CopyMachine. A label's width only changes after layout, so Update waits until every
 * filled label reports a new width before buildCombo centres the labels, starts the Animator and
 * sets the star targets. Update also eases the two stars toward their targets while comboShowing
 * is set, and plays a queued voice line after a short delay.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class ComboPanel : MonoBehaviour
{
		/// <summary>
		/// Voice clips assigned in the inspector; RegisterBounce queues the matching one when its
		/// combo fires.
		/// </summary>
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
		/// Combo definitions: each pairs an id string with the copy ids of its words, in display
		/// order.
		/// </summary>
		private ComboData combo_DMMT;
		private ComboData combo_RDCD;
		private ComboData combo_TBMW;
		private ComboData combo_TSP;
		private ComboData combo_BMB;
		private ComboData combo_DSPN;
		private ComboData combo_MCB;
		private ComboData combo_ABP;
		private ComboData combo_SBS;
		private ComboData combo_MTS;
		private ComboData combo_DEM;
		private ComboData combo_ST;

		private List<ComboData> comboDataList;

		/// <summary>
		/// Seconds until queuedVOLine plays; RegisterBounce sets it to 0.6 and Update counts it
		/// down every frame.
		/// </summary>
		private float queuedVOTimer = 0;
		private AudioClip queuedVOLine = null;

		public GameObject text0GameObj;
		public GameObject text1GameObj;
		public GameObject text2GameObj;
		public GameObject text3GameObj;

		private ComboTextController text0;
		private ComboTextController text1;
		private ComboTextController text2;
		private ComboTextController text3;

		public GameObject starLeft;
		public GameObject starRight;
		public CanvasScaler canvasScaler;

		/// <summary>
		/// All four label controllers in fixed order; setComboText fills them from index 0, so
		/// currComboList always holds the first entries of this list.
		/// </summary>
		private List<ComboTextController> comboList;
		private List<ComboTextController> currComboList;
		/// <summary>
		/// Rolling window of the latest four bounce names, oldest first.
		/// </summary>
		private List<string> bounceHistory;
	
		public CopyMachine copyMachine;
	
		/// <summary>
		/// Layout values in screen pixels, recomputed by buildCombo; showStars reads comboLeft,
		/// comboRight and spacing to place the stars.
		/// </summary>
		private float comboLeft;
		private float comboRight;
		private float scale;
		private float middle;
		private float spacing;

		private Animator anim;

		/// <summary>
		/// Set when a new combo's text was just assigned and layout must be awaited before
		/// buildCombo; lastAnim lets a repeat of the same combo skip that wait.
		/// </summary>
		private bool doRefresh;
		private string lastAnim;

		private bool comboShowing = false;
		private float targetStarLeftX;
		private float targetStarRightX;

		/// <summary>
		/// Builds the combo word lists when the component is instantiated, so they exist before
		/// Start adds them to comboDataList. Each id string equals its field name, and getComboData
		/// finds combos by that id.
		/// </summary>
		public ComboPanel(){
				string comboName = "combo_DMMT";
				List<string> tempDMMT = new List<string>();
				tempDMMT.Add("double");
				tempDMMT.Add("money");
				tempDMMT.Add("monkey");
				tempDMMT.Add("toilet");
				combo_DMMT = new ComboData(comboName,tempDMMT);

				comboName = "combo_RDCD";
				List<string> tempRDCD = new List<string>();
				tempRDCD.Add("rubber");
				tempRDCD.Add("ducky");
				tempRDCD.Add("corn");
				tempRDCD.Add("dentures");
				combo_RDCD = new ComboData(comboName,tempRDCD);

				comboName = "combo_TBMW";
				List<string> tempTBMW = new List<string>();
				tempTBMW.Add("toilet");
				tempTBMW.Add("burger");
				tempTBMW.Add("monkey");
				tempTBMW.Add("wig");
				combo_TBMW = new ComboData(comboName,tempTBMW);

				comboName = "combo_TSP";
				List<string> tempTSP = new List<string>();
				tempTSP.Add("toilet");
				tempTSP.Add("soda");
				tempTSP.Add("pig");
				combo_TSP = new ComboData(comboName,tempTSP);
				
				comboName = "combo_BMB";
				List<string> tempBMB = new List<string>();
				tempBMB.Add("bowtie");
				tempBMB.Add("monkey");
				tempBMB.Add("balloon");
				combo_BMB = new ComboData(comboName,tempBMB);

				comboName = "combo_DSPN";
				List<string> tempDSPN = new List<string>();
				tempDSPN.Add("double");
				tempDSPN.Add("sushi");
				tempDSPN.Add("pig");
				tempDSPN.Add("nose");
				combo_DSPN = new ComboData(comboName,tempDSPN);

				comboName = "combo_MCB";
				List<string> tempMCB = new List<string>();
				tempMCB.Add("monkey");
				tempMCB.Add("chicken");
				tempMCB.Add("boot");
				combo_MCB = new ComboData(comboName,tempMCB);

				comboName = "combo_ABP";
				List<string> tempABP = new List<string>();
				tempABP.Add("alien");
				tempABP.Add("bat");
				tempABP.Add("pizza");
				combo_ABP = new ComboData(comboName,tempABP);

				comboName = "combo_SBS";
				List<string> tempSBS = new List<string>();
				tempSBS.Add("snorkel");
				tempSBS.Add("baby");
				tempSBS.Add("lady");
				tempSBS.Add("shoe");
				combo_SBS = new ComboData(comboName,tempSBS);

				comboName = "combo_MTS";
				List<string> tempMTS = new List<string>();
				tempMTS.Add("monkey");
				tempMTS.Add("toilet");
				tempMTS.Add("lady");
				tempMTS.Add("shoe");
				combo_MTS = new ComboData(comboName,tempMTS);

				comboName = "combo_DEM";
				List<string> tempDEM = new List<string>();
				tempDEM.Add("double");
				tempDEM.Add("eel");
				tempDEM.Add("motorcycle");
				combo_DEM = new ComboData(comboName,tempDEM);

				comboName = "combo_ST";
				List<string> tempST = new List<string>();
				tempST.Add("snorkel");
				combo_ST = new ComboData(comboName,tempST);

		}

		/// <summary>
		/// Rewinds the Animator to time zero, registers all twelve combos and wraps the four label
		/// objects. The stars start 250 pixels beyond each screen edge and stay inactive until
		/// showStars enables them.
		/// </summary>
		void Start ()
		{
				
				anim = gameObject.GetComponent<Animator>();
				anim.StopPlayback();
				anim.playbackTime = 0;
				
				comboDataList = new List<ComboData>();
				comboDataList.Add(combo_DMMT);
				comboDataList.Add(combo_RDCD);
				comboDataList.Add(combo_TBMW);
				comboDataList.Add(combo_TSP);
				comboDataList.Add(combo_BMB);
				comboDataList.Add(combo_DSPN);
				comboDataList.Add(combo_MCB);
				comboDataList.Add(combo_ABP);
				comboDataList.Add(combo_SBS);
				comboDataList.Add(combo_MTS);
				comboDataList.Add(combo_DEM);
				comboDataList.Add(combo_ST);

				bounceHistory = new List<string>();
				text0 = new ComboTextController(text0GameObj,copyMachine);
				text1 = new ComboTextController(text1GameObj,copyMachine);
				text2 = new ComboTextController(text2GameObj,copyMachine);
				text3 = new ComboTextController(text3GameObj,copyMachine);

				comboList = new List<ComboTextController>();
				comboList.Add(text0);
				comboList.Add(text1);
				comboList.Add(text2);
				comboList.Add(text3);

				targetStarLeftX = -250;
				targetStarRightX = Screen.width + 250;

				starLeft.transform.position = new Vector3(targetStarLeftX,80 * scale);
				starRight.transform.position = new Vector3(targetStarRightX,80 * scale);

				starLeft.SetActive(false);
				starRight.SetActive(false);
		}

		void Update ()
		{

				// Labels need a per-frame tick to pick up the localized font and font size once
				// CopyMachine provides them.
				foreach(ComboTextController c in comboList){
						c.Update();
				}

				// handle queued VO
				queuedVOTimer -= Time.deltaTime;
				// The voice line only plays when the system language is English; otherwise it
				// stays queued until the next combo overwrites it.
				if( queuedVOTimer <= 0 && queuedVOLine != null && Application.systemLanguage == SystemLanguage.English)
				{
						GameObject.Find("SFXPlayer").audio.PlayOneShot(queuedVOLine);
						queuedVOLine = null;
				}


				// Lays out only after every label in the current combo reports a width change,
				// because the width from before the text change would give wrong positions.
				if( doRefresh ){

						bool goodToRefresh = true;
					
						foreach(ComboTextController f in currComboList){
								if(!f.getWidthUpdated()){
										goodToRefresh = false;
								}
						}

						if(goodToRefresh == true){
								buildCombo();
								doRefresh = false;
						}
				}

				// Each frame moves each star 30% of the remaining distance to its target: from x =
				// -250 toward 100 it goes to -145, then -71.5, slowing as it approaches.
				if(comboShowing){
						Vector3 pos = starLeft.transform.position;
						pos.x += (targetStarLeftX - pos.x) * 0.3f;

						Vector3 pos2 = starRight.transform.position;
						pos2.x += (targetStarRightX - pos2.x) * 0.3f;

						starLeft.transform.position = new Vector3(pos.x,80 * scale);
						starRight.transform.position = new Vector3(pos2.x,80 * scale);
				}else{
						
				}

		}

		/// <summary>
		/// Rewinds the Animator, empties the bounce history and parks every label at its reset
		/// position; TriggerAnim calls this before filling new text.
		/// </summary>
		public void ResetCombos(){

		
				anim.StopPlayback();
				anim.playbackTime = 0;
		
				bounceHistory = new List<string>();
				comboShowing = false;
				foreach(ComboTextController c in comboList){
						c.resetPos();
						c.SetVisible(false);

				}

		}

		/// <summary>
		/// Appends one bounce name, keeps only the latest four, then joins them with trailing
		/// spaces and searches each combo phrase as a substring; history toilet, soda, pig gives
		/// "toilet soda pig ", which matches the TSP phrase. The joined string is built once, so
		/// clearing the history does not stop later checks in the same call; if several phrases
		/// match, each triggers in turn and the last one's animation and voice line remain.
		/// </summary>
		public void RegisterBounce(string bounceObj){

				bounceHistory.Add(bounceObj);

				if(bounceHistory.Count > 4)
				{
						bounceHistory.RemoveAt(0);
				}

				string combo = string.Empty;

				foreach(string log in bounceHistory){
						combo = combo+log+" ";
				}
				

				if(combo.Contains("dollar dollar monkey toilet"))
				{
						TriggerAnim(combo_DMMT.id);
						queuedVOLine = vo_DMMT;
						queuedVOTimer = 0.6f;
						bounceHistory.Clear();
				}

				if(combo.Contains("ducky corn teeth"))
				{
						TriggerAnim(combo_RDCD.id);
						queuedVOLine = vo_RDCD;
						queuedVOTimer = 0.6f;
						bounceHistory.Clear();
				}

				if(combo.Contains("toilet burger monkey wig"))
				{
						TriggerAnim(combo_TBMW.id);
						queuedVOLine = vo_TBMW;
						queuedVOTimer = 0.6f;
						bounceHistory.Clear();
				}

				if(combo.Contains("toilet soda pig"))
				{
						TriggerAnim(combo_TSP.id);
						queuedVOLine = vo_TSP;
						queuedVOTimer = 0.6f;
						bounceHistory.Clear();
				}

				if(combo.Contains("bowtie monkey hotAirBalloon"))
				{
						TriggerAnim(combo_BMB.id);
						queuedVOLine = vo_BMB;
						queuedVOTimer = 0.6f;
						bounceHistory.Clear();
				}

				if(combo.Contains("sushi sushi pig nose"))
				{
						TriggerAnim(combo_DSPN.id);
						queuedVOLine = vo_DSPN;
						queuedVOTimer = 0.6f;
						bounceHistory.Clear();
				}

				if(combo.Contains("monkey chicken boot"))
				{
						TriggerAnim(combo_MCB.id);
						queuedVOLine = vo_MCB;
						queuedVOTimer = 0.6f;
						bounceHistory.Clear();
				}

				if(combo.Contains("ufo bat pizza"))
				{
						TriggerAnim(combo_ABP.id);
						queuedVOLine = vo_ABP;
						queuedVOTimer = 0.6f;
						bounceHistory.Clear();
				}

				if(combo.Contains("snorkel baby stiletto"))
				{
						TriggerAnim(combo_SBS.id);
						queuedVOLine = vo_SBS;
						queuedVOTimer = 0.6f;
						bounceHistory.Clear();
				}

				else if(combo.Contains("snorkel"))
				{
						TriggerAnim(combo_ST.id);
						queuedVOLine = vo_ST;
						queuedVOTimer = 0.6f;
						bounceHistory.Clear();
				}

				if(combo.Contains("monkey toilet stiletto"))
				{
						TriggerAnim(combo_MTS.id);
						queuedVOLine = vo_MTS;
						queuedVOTimer = 0.6f;
						bounceHistory.Clear();
				}

				if(combo.Contains("underwater_eel underwater_eel motorcycle"))
				{
						TriggerAnim(combo_DEM.id);
						queuedVOLine = vo_DEM;
						queuedVOTimer = 0.6f;
						bounceHistory.Clear();
				}
		}
	
		/// <summary>
		/// Resets the panel and assigns the combo's words to the first labels. If the same combo
		/// ran last, the label texts are unchanged and their widths are already final, so layout
		/// happens now; otherwise Update performs it once the widths have changed.
		/// </summary>
		private void TriggerAnim(string animName)
		{
				currComboList = new List<ComboTextController>();

				ComboData template = getComboData(animName);

				ResetCombos();

				setComboText(template);

				if(lastAnim == animName){
						buildCombo();
				}else{
						doRefresh = true;
				}

				lastAnim = animName;
		}

		/// <summary>
		/// Linear search over comboDataList; returns the last entry with a matching id, or null
		/// when none matches.
		/// </summary>
		private ComboData getComboData(string id){
				ComboData returnCombo = null;
				foreach(ComboData c in comboDataList)
				{
						if(c.id == id)
						{
								returnCombo = c;
						}
				}

				return returnCombo;
		}

		/// <summary>
		/// Lays the current labels out in a row centred on the panel's x position, with widths
		/// scaled by screen height over the canvas reference height and 10 scaled pixels between
		/// labels. Example: scale 2 and widths 100 and 60 give a total of 200 + 20 + 120 = 320;
		/// with middle 500 the row spans 340 to 660 and the centres land at 440 and 620.
		/// </summary>
		private void buildCombo(){

				scale = Screen.height / canvasScaler.referenceResolution.y;
				middle = gameObject.GetComponent<RectTransform>().position.x;
				spacing = 10 * scale;

				float totalWidth = 0;

				foreach(ComboTextController v in currComboList){
						v.SetVisible(true);
						totalWidth += v.getWidth()*scale;
						totalWidth += spacing;
				}

				// Removes the gap added after the last label, so spacing only sits between labels.
				totalWidth -= spacing;

				comboLeft = middle - (totalWidth/2);
				comboRight = middle + (totalWidth/2);

				float runningX = comboLeft;

				for(int i=0;i<currComboList.Count;i++){

						runningX += (currComboList[i].getWidth()/2) * scale;

						currComboList[i].view.transform.position = new Vector3(runningX,-Screen.height * 0.2f);

						runningX += (currComboList[i].getWidth()/2) * scale;

						runningX += spacing;
				}
				anim.Play(0);

				showStars();
		}

		/// <summary>
		/// Triggers a combo chosen at random from comboDataList without any bounces.
		/// </summary>
		public void TestCombo()
		{
				int ranIndex = Random.Range(0,comboDataList.Count);
				ComboData testData = comboDataList[ranIndex];

				TriggerAnim(testData.id);
		}

		/// <summary>
		/// Requires the combo to have at most four words, one per label, and each word to be an id
		/// CopyMachine knows, since the looked-up Copy is read directly.
		/// </summary>
		private void setComboText(ComboData comboData){

				for(int i=0;i<comboData.comboList.Count;i++)
				{
						ComboTextController currCombo = comboList[i];
						currCombo.setText(copyMachine.getTextByID(comboData.comboList[i]).value);
						currComboList.Add(currCombo);
				}
		}

		/// <summary>
		/// Sends the stars toward their off-screen targets and drops the current labels to the same
		/// low y that buildCombo uses, keeping their x.
		/// </summary>
		private void hideCombo(){
				hideStars();
				for(int i=0;i<currComboList.Count;i++){
						currComboList[i].view.transform.position = new Vector2(currComboList[i].view.transform.position.x,-Screen.height*0.2f);
				}
		}

		/// <summary>
		/// Stars only move while comboShowing is true; OnAnimBegin sets it and onAnimEnd clears it.
		/// </summary>
		public void OnAnimBegin()
		{
				comboShowing = true;
		}

		public void onAnimEnd()
		{
				comboShowing = false;
		}

		/// <summary>
		/// Only changes the targets; the stars glide there in Update only while comboShowing is
		/// still set.
		/// </summary>
		public void hideStars()
		{
				targetStarLeftX = -250;
				targetStarRightX = Screen.width + 250;
		}

		/// <summary>
		/// Places each star one spacing gap plus half its scaled width outside the row's edges, so
		/// its centre sits just clear of the outer label.
		/// </summary>
		private void showStars()
		{
				starLeft.SetActive(true);
				starRight.SetActive(true);

				targetStarLeftX = comboLeft - spacing - (starLeft.GetComponent<RectTransform>().rect.width/2) * scale;
				targetStarRightX = comboRight + spacing + (starRight.GetComponent<RectTransform>().rect.width/2) * scale;
		}
}

/// <summary>
/// Wraps one label's Text and RectTransform: applies the localized font once, scales its font size
/// once, and tracks whether a text change has reached the layout width.
/// </summary>
public class ComboTextController{

		public GameObject view;
		public Text textField;

		RectTransform rectTrans;
		float preUpdateWidth;
		string currText;
		bool textUpdated = false;

		private CopyMachine copyMachine;
		private bool gameFontLoaded = false;
		private bool fontSizeSet = false;

		public ComboTextController(GameObject view,CopyMachine copyMachine){
				this.view = view;
				this.copyMachine = copyMachine;
				textField = view.GetComponent<Text>();
				rectTrans = view.GetComponent<RectTransform>();
				preUpdateWidth = rectTrans.rect.width;
		}

		public void SetVisible(bool val){
				float a;
				if(val){
						a = 1.0f;
				}else{
						a = 0.0f;
				}
		}

		/// <summary>
		/// Retries every frame until CopyMachine has a font, then applies it and its style once.
		/// The font size is multiplied once, on the first frame it is nonzero; 40 at a 0.65
		/// multiplier becomes 26.
		/// </summary>
		public void Update(){
				if(!gameFontLoaded){

						if(copyMachine.gameFont != null){
								textField.font = copyMachine.gameFont;
								textField.fontStyle = copyMachine.fontStyle;
								gameFontLoaded = true;
						}
				}

				int currFontSize = textField.fontSize;

				// load custom font size ratio
				if(!fontSizeSet && currFontSize != 0){
						textField.fontSize = (int)(currFontSize * copyMachine.fontSizeMultiplier);
						fontSizeSet = true;
				}
		}

		/// <summary>
		/// Records the width before the new text takes effect; textUpdated is set only when the
		/// text actually differs, so repeating the same text needs no width wait.
		/// </summary>
		public void setText(string comboText){

				if(currText != comboText){
						textUpdated = true;
						currText = comboText;
				}else{
						textUpdated = false;
				}

				preUpdateWidth = rectTrans.rect.width;
				textField.text = comboText;
		}

		/// <summary>
		/// True when the text was unchanged, or once the layout width differs from the width
		/// recorded in setText.
		/// </summary>
		public bool getWidthUpdated(){

				if(!textUpdated)
				{
						return true;
				}

				if(rectTrans.rect.width == preUpdateWidth)
				{
						return false;
				}else
				{
						return true;
				}
		}

		public float getWidth(){

				return rectTrans.rect.width;
		}

		/// <summary>
		/// Parks the label at a fixed world position left of the screen.
		/// </summary>
		public void resetPos(){
				view.transform.position = new Vector2(-1000,-175);
		}
}
