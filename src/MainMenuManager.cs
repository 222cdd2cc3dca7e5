/*
 * Runs the main menu by showing one entry of pannels at a time through panelEnable, which also
 * picks camera 1 for panel 4 and camera 0 otherwise. A quick race writes levelSelection 1 and 240
 * s, then loads the next scene in build order. A tournament goes through panel 5 to
 * roundSelection, which writes the round and its time first. Start hides levelLock entries
 * according to CompleteLevel, and a cross-promotion prompt appears once played reaches 3.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;


public class MainMenuManager : MonoBehaviour {
  
	public static MainMenuManager instance;

	public GameObject [] pannels;
	public GameObject [] soundsBtn;
	public GameObject [] stars;
	public GameObject [] cameraNo;
	public GameObject [] levelLock;
	public Text totalCashText;
	public GameObject [] greenBar;
	public int Selection;
	public GameObject crossPormo;
	public GameObject laterBTN;
	public GameObject playBTN;
	public bool unityAdsOnce;

	void Awake()
	{	
		instance = this;
	}
	void Start () 
	{	
		crossPormo.SetActive (false);
		panelEnable(0);
		// CompleteLevel n unlocks the first n of three rounds: 2 clears levelLock[0] and [1] and
		// stops at [2]. A failed race writes 0, which leaves all of them locked.
		for (int i = 0; i < 3; i++) {
			if (PlayerPrefs.GetInt ("CompleteLevel") > i) {
				levelLock [i].SetActive (false);
			} else {
				break;
			}
		}
		totalCashText.text = PlayerPrefs.GetInt ("TotalCash").ToString ();

		Time.timeScale = 1f;

		// GameManager adds 1 per race start; crossPromotion and crossPromotionPanelClose push the
		// count negative to delay this prompt.
		if (PlayerPrefs.GetInt ("played") >= 3) {
			crossPormo.SetActive (true);
			Invoke ("ShowBTNSPRO",0.3f);
		}
	}

	void Update () {
		
	}
	public void play()
	{	UIData._Instance.ShowAd("noshow");
		panelEnable (3);
	}
	/// <summary>
	/// From the home panel this opens panel 7; from any other panel it returns home.
	/// </summary>
	public void exit()
	{	UIData._Instance.ShowAd("noshow");
		if(pannels[0].activeInHierarchy)
			panelEnable (7);
		else
		{
			panelEnable(0);		
		}
	}
	public void setting()
	{	UIData._Instance.ShowAd("noshow");
		if (AnalyticsManager.instance) {
			AnalyticsManager.instance.SendAnalyticsHit ("setting");
		}
		panelEnable (1);
	}
	public void settingClose()
	{
		panelEnable (0);
	}
	public void more()
	{
		Application.OpenURL ("https://play.google.com/store/apps/dev?id=YOUR_DEVELOPER_ID");
	}
	public void rateUs()
	{
		Application.OpenURL ("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
	}
	public void rewardSystem()
	{
		panelEnable (6);
	}
	public void bullSelection()
	{
		UIData._Instance.ShowAd("noshow");
		panelEnable (4);
	}

	public void aboutPanel()
	{
		panelEnable (2);
	}

	/// <summary>
	/// 0 unpauses all audio and shows the second button; any other value pauses audio.
	/// </summary>
	public void soundonOffFun(int val)
	{
		if (val == 0)
		{
			soundsBtn [0].SetActive (false);
			soundsBtn [1].SetActive (true);
			AudioListener.pause = false;
		}
		else
		{	
			soundsBtn [1].SetActive (false);
			soundsBtn [0].SetActive (true);		
			AudioListener.pause = true;
		}	
	}

	public void tournamentBtnFun()
	{	
		Selection = 1;
		greenBar [0].SetActive (true);
		greenBar [1].SetActive (false);
	}
	/// <summary>
	/// Writes levelSelection at tap time; tournamentBtnFun leaves it for roundSelection.
	/// </summary>
	public void quickRaceBtnFun()
	{
		PlayerPrefs.SetInt ("levelSelection", 1);
		greenBar [0].SetActive (false);
		greenBar [1].SetActive (true);
		Selection = 0;
	}
	public void playSelectionMode()
	{	UIData._Instance.ShowAd("noshow");
		if (Selection == 1) {
			panelEnable (5);
		} else {
			// The quick race always gets levelSelection 1 and 240 s; the race scene must be next in
			// build order after this one.
			PlayerPrefs.SetInt ("levelSelection", 1);
			PlayerPrefs.SetFloat ("RaceTime", 240);
			SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex + 1);
		}
	}

	public void CrossPromotionAds(string Link)
	{
		Application.OpenURL (Link);
	}

	/// <summary>
	/// The round number and race time must be saved before loading, because GameManager.Start and
	/// LevelManager read them when the race scene starts.
	/// </summary>
	public void roundSelection(int roundNo)
	{	
		PlayerPrefs.SetInt ("levelSelection", roundNo);
		if (roundNo == 21) {
			PlayerPrefs.SetFloat ("RaceTime", 60);
		} else if (roundNo == 22) {
			PlayerPrefs.SetFloat ("RaceTime", 70);
		} else if (roundNo == 23) {
			PlayerPrefs.SetFloat ("RaceTime", 80);
		} else if (roundNo == 24) {
			PlayerPrefs.SetFloat ("RaceTime", 90);
		}else {
			PlayerPrefs.SetFloat ("RaceTime", 180);
		}
		SceneManager.LoadScene (SceneManager.GetActiveScene ().buildIndex + 1);
	}


		
	/// <summary>
	/// val must be a valid index into pannels; every panel is hidden first, so only pannels[val]
	/// stays on.
	/// </summary>
	public void panelEnable(int val)
	{
		for (int i = 0; i < pannels.Length; i++) {
			pannels[i].SetActive(false);
		}
		pannels [val].SetActive (true);

		if (val == 4) {
			
			cameraNo [0].SetActive (false);
			cameraNo [1].SetActive (true);
		} else {
			cameraNo [1].SetActive (false);
			cameraNo [0].SetActive (true);
		}
	}
	/// <summary>
	/// starNo is zero-based and stars needs five entries: starNo 2 lights three stars and dims two.
	/// A starNo of 0 or 1 opens the contact page; higher values open the store page.
	/// </summary>
	public void StarBtn(int starNo)
	{
		for (int i = 0; i <= starNo; i++) {

			stars [i].SetActive (true);

		}
		for (int i = starNo + 1; i < 5; i++) {

			stars [i].SetActive (false);

		}
		if (starNo <= 1) {

			Application.OpenURL ("https://valretro.wordpress.com/contact/");

		} else {

			Application.OpenURL ("https://play.google.com/store/apps/details?id=YOUR_APP_ID");
		}

	}

	public void ShowRewardedVideo()
	{
		print ("看视频");
		UIData._Instance.ShowAdXX(AfterEffectofAd);
	}
	/// <summary>
	/// The callback ShowRewardedVideo hands to UIData.ShowAdXX; each invocation adds 20 coins.
	/// </summary>
	public void AfterEffectofAd()
	{
		int totalCash = PlayerPrefs.GetInt ("TotalCash");
		totalCash = totalCash + 20;
		PlayerPrefs.SetInt ("TotalCash", totalCash);
		totalCashText.text = PlayerPrefs.GetInt ("TotalCash").ToString ();
	}

	/// <summary>
	/// A count of -5000 needs 5003 more race starts before the prompt returns;
	/// crossPromotionPanelClose sets -1, which needs four.
	/// </summary>
	public void crossPromotion(){
		Application.OpenURL ("https://play.google.com/store/apps/details?id=YOUR_CROSS_PROMO_APP_ID");
		PlayerPrefs.SetInt ("played" , -5000);
		crossPormo.SetActive (false);
	}
	public void crossPromotionPanelClose()
	{
		PlayerPrefs.SetInt ("played" , -1);
		crossPormo.SetActive (false);
	}
	void ShowBTNSPRO()
	{
		laterBTN.SetActive (true);
		playBTN.SetActive (true);
	}
}
