/*
 * Runs one race: counts down the time read from the RaceTime pref and fails the race at zero. Each
 * frame it also records whether the runner is ahead of or behind bull[3], and that decides the
 * four bulls' NavMeshSetForBoy speeds during a boost (NOSEnter, then stopBost and NOSExit 2 s
 * later) and during double speed (DoubleSpeedCheck, then ResetSpeed 3.5 s later). Result, revive
 * and pause panels freeze play with timeScale 0, and every scene-loading button sets it back to 1.
 * Coins live in the TotalCash pref, which the menu and shop share.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class GameManager : MonoBehaviour {

	public static GameManager instance;

	public GameObject bloodImage;
	public GameObject [] bull;
	public GameObject cameraShakeTest;

	public GameObject pausePanel;
	public GameObject failPanel;
	public GameObject completePanel;
	public GameObject inGamePanel;

	public GameObject RevivePanel;

	public GameObject completeNextBtn;

	private	GameObject player;

	public Text misComMissionReward;
	public Text misComDoubleReward;
	public Text missComTotalReward;

	public Text misFailMissionReward;
	public Text misFailDoubleReward;
	public Text missFailTotalReward;

	/// <summary>
	/// Written each Update from bull[3]: front while the runner is behind that bull along its
	/// facing, back while the runner is ahead; at exactly zero both keep their last values.
	/// </summary>
	public Vector3 distance ;
	public bool front;
	public bool back;

	public Text coinText;
	/// <summary>
	/// Stops DoubleSpeedCheck from rerunning every frame while doubleSped stays true; ResetSpeed
	/// clears it.
	/// </summary>
	bool once;
	public GameObject  tutsImage;

	public Text raceTime;
	/// <summary>
	/// Start replaces this 1200 with the RaceTime pref, which the menu or OnNext writes before the
	/// scene loads.
	/// </summary>
	public float raceTimeRemains = 1200f;

	public GameObject circleImage;

	public GameObject CostTextAnimation;

	public int countNosUse = 1;

	public Button btnNOS;

	void Awake () {
		instance = this;

		// Shows the tutorial on each race until TutorialImageClose, 1.75 s in, saves TUTS as 1.
		if (PlayerPrefs.GetInt ("TUTS") != 1)
		{
			tutsImage.SetActive (true);
			Invoke ("TutorialImageClose", 1.75f);
		}
	}
	void TutorialImageClose()
	{
		tutsImage.SetActive (false);
		PlayerPrefs.SetInt ("TUTS", 1);
	}
	void Start () {

		Invoke ("cameraShakeChk", 0.5f);

		// NavMeshSetForBoy sets player in its own Start by tag lookup; until then it is null.
		player = NavMeshSetForBoy.instance.player;
		Time.timeScale = 1f;
		PlayerPrefs.SetInt ("played" ,PlayerPrefs.GetInt("played") + 1);
		// With no RaceTime saved, GetFloat yields 0, so the first Update fails the race.
		raceTimeRemains = PlayerPrefs.GetFloat ("RaceTime");
	}

	public void cameraShakeChk()
	{
		cameraShakeTest.GetComponent<EZCameraShake.CameraShaker> ().enabled = false;
	}
	void Update () {

		distance = bull[3].transform.InverseTransformPoint (player.transform.position);

		if (distance.z < 0) {
			front = true;
			back = false;
		} else if (distance.z > 0) {
			front = false;
			back = true;
		}

		if (UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl.instance.doubleSped && !once) {
			once = true;
			DoubleSpeedCheck ();
		}

		// Time.deltaTime is 0 at timeScale 0, so the clock stops behind the pause and result
		// panels; Max keeps it from going negative.
		raceTimeRemains = Mathf.Max (raceTimeRemains - Time.deltaTime, 0);

		// Example: 125.6 s left gives minutes 2 and seconds Floor(5.6) = 5, shown as "2 : 05".
		float minutes = Mathf.Floor (raceTimeRemains / 60);
		float seconds = Mathf.Floor (raceTimeRemains % 60);

		raceTime.text = "时间   " + minutes + " : " + seconds.ToString ("00");


		// The open fail panel keeps the race from failing again on every later frame.
		if (raceTimeRemains <= 0 && !failPanel.activeInHierarchy)
			missionFailFun ();
	}

	public void NormalRun()
	{
		UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl.instance.VerticalVal ();
	}
	public void StopRun()
	{
		UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl.instance.VerticalVal2 ();
	}
	/// <summary>
	/// FixedUpdate does not run at timeScale 0, so the coin label holds still while a panel has
	/// paused play.
	/// </summary>
	void FixedUpdate()
	{
		// Called every physics step so the coin label follows any change to TotalCash made
		// elsewhere.
		UpdatingCoinsTxt ();
	}
	/// <summary>
	/// Adds a flat 200 to TotalCash, shows the complete panel and freezes play. Next is hidden for
	/// levelSelection 1, the value the menu writes for a quick race. The 400 text is display only.
	/// </summary>
	public void missionCompleteFun()
	{
		UIData._Instance.ShowAd("noshow");
		completePanel.SetActive (true);
		inGamePanel.SetActive (false);
		if (PlayerPrefs.GetInt ("levelSelection") == 1) {
			completeNextBtn.SetActive (false);
		} else {
			completeNextBtn.SetActive (true);
		}
		int TotalCash = PlayerPrefs.GetInt ("TotalCash");
		TotalCash = TotalCash + 200;
		PlayerPrefs.SetInt ("TotalCash", TotalCash);
		misComMissionReward.text = "200";
		misComDoubleReward.text = "400";
		missComTotalReward.text = PlayerPrefs.GetInt ("TotalCash").ToString ();
		Invoke ("ShowAdsAfterTime", 0.3f);
		if (AnalyticsManager.instance) {
			AnalyticsManager.instance.SendAnalyticsHit ("complete");
		}
		Time.timeScale = 0f;
	}
	/// <summary>
	/// Reached from the Update timer and from MissionComplete when an enemy enters the finish
	/// trigger. Writing CompleteLevel 0 relocks every tournament round when MainMenuManager.Start
	/// next runs.
	/// </summary>
	public void missionFailFun()
	{
		UIData._Instance.ShowAd("noshow");
		failPanel.SetActive (true);
		inGamePanel.SetActive (false);
		PlayerPrefs.SetInt ("CompleteLevel", 0);
		misFailMissionReward.text = "0";
		misFailDoubleReward.text = "0";
		missFailTotalReward.text = PlayerPrefs.GetInt ("TotalCash").ToString ();
		Invoke ("ShowAdsAfterTime", 0.3f);
		if (AnalyticsManager.instance) {
			AnalyticsManager.instance.SendAnalyticsHit ("fail");
		}
		Time.timeScale = 0f;

	}

	void ShowAdsAfterTime()
	{
	}
	public void RevivePanelActivation()
	{	
		RevivePanel.SetActive (true);
		Time.timeScale = 0f;
	}
	public void OnPause()
	{
		UIData._Instance.ShowAd("noshow");
		pausePanel.SetActive (true);
		inGamePanel.SetActive (false);
		if (AnalyticsManager.instance) {
			AnalyticsManager.instance.SendAnalyticsHit ("pause");
		}
		Time.timeScale = 0f;
	}
	public void OnResume()
	{
		UIData._Instance.ShowAd("noshow");
		Time.timeScale = 1f;
		pausePanel.SetActive (false);
		inGamePanel.SetActive (true);
	}
	public void OnRestart()
	{
		UIData._Instance.ShowAd("noshow");
		Time.timeScale = 1f;
		SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
	}
	public void OnMainMenu()
	{
		UIData._Instance.ShowAd("noshow");
		Time.timeScale = 1f;
		SceneManager.LoadScene ("MainMenu");
	}
	public void OnNext()
	{
		UIData._Instance.ShowAd("noshow");
		Time.timeScale = 1f;
		int level = PlayerPrefs.GetInt ("levelSelection");
		level = level + 1;
		PlayerPrefs.SetInt ("levelSelection", level);
		// Rounds 22 to 24 get 70, 80 and 90 s, as in roundSelection; any other round gets 180 s.
		PlayerPrefs.SetFloat ("RaceTime", level >= 22 && level <= 24 ? level * 10 - 150 : 180);
		SceneManager.LoadScene (SceneManager.GetActiveScene ().name);
	}

	/// <summary>
	/// The first press is free and later ones cost 10 coins. With the runner ahead (back), the
	/// bulls jump to 18 to 19. With the runner behind (front), they drop to 11.75 to 13.5. If
	/// neither flag is set, speeds are left alone.
	/// </summary>
	public void NOSEnter()
	{
		// The first boost of a race is free; each later one costs 10 from the wallet, and a balance
		// of exactly 10 pays for it.
		if (countNosUse >= 2) {
			int coin = PlayerPrefs.GetInt ("TotalCash");

			if (coin >= 10) {
				coin -= 10;
				PlayerPrefs.SetInt ("TotalCash", coin);
				coinText.text = "" + coin;
				CostTextAnimation.SetActive (true);
			} else {
				// Too few coins: no boost, and countNosUse is unchanged.
				return;
			}
		}
		UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl.instance.NOSPress ();
		cameraShakeTest.GetComponent<EZCameraShake.CameraShaker> ().enabled = true;

		if (back) {
			bull [0].GetComponent<NavMeshSetForBoy> ().speed = 19f;
			bull [1].GetComponent<NavMeshSetForBoy> ().speed = 18f;
			bull [2].GetComponent<NavMeshSetForBoy> ().speed = 18.5f;
			bull [3].GetComponent<NavMeshSetForBoy> ().speed = 18.5f;
		}
		if (front) {
			bull [0].GetComponent<NavMeshSetForBoy> ().speed = 12.5f;
			bull [1].GetComponent<NavMeshSetForBoy> ().speed = 13.5f;
			bull [2].GetComponent<NavMeshSetForBoy> ().speed = 12f;
			bull [3].GetComponent<NavMeshSetForBoy> ().speed = 11.75f;
		}
		// Each press queues its own stopBost, so presses within 2 s leave several pending and the
		// earliest one ends the boost.
		Invoke ("stopBost", 2f);
		countNosUse++;
	}

	/// <summary>
	/// Toggling the button object off and on re-runs OnDisable and OnEnable on its components.
	/// </summary>
	void stopBost()
	{
		NOSExit ();
		circleImage.SetActive (true);
		btnNOS.gameObject.SetActive (false);
		btnNOS.gameObject.SetActive (true);
	}

	/// <summary>
	/// These bases (14, 13.5, 13, 14.3) differ from ResetSpeed's (13, 12.5, 12, 13.3), so whichever
	/// of the two ran last sets the speed the bulls keep afterward.
	/// </summary>
	public void NOSExit()
	{
		UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl.instance.NOSExit ();
		cameraShakeTest.GetComponent<EZCameraShake.CameraShaker> ().enabled = false;
		bull [0].GetComponent<NavMeshSetForBoy> ().speed = 14f;
		bull [1].GetComponent<NavMeshSetForBoy> ().speed = 13.5f;
		bull [2].GetComponent<NavMeshSetForBoy> ().speed = 13f;
		bull [3].GetComponent<NavMeshSetForBoy> ().speed = 14.3f;
	}

	public void bloodFun()
	{	
		Handheld.Vibrate ();
		bloodImage.SetActive (true);
		Invoke ("bloodFunDis", 0.3f);
	}
	public void bloodFunDis()
	{
		bloodImage.SetActive (false);
	}
	/// <summary>
	/// Speeds the bulls up only when the runner is ahead. Either way, ResetSpeed runs 3.5 s later,
	/// sets its bases, clears once and turns motion blur off.
	/// </summary>
	public void DoubleSpeedCheck()
	{
		if (UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl.instance.doubleSped) {
			cameraShakeTest.GetComponent<MotionBlur> ().enabled = true;

			if (back) {
				bull [0].GetComponent<NavMeshSetForBoy> ().speed = 19f;
				bull [1].GetComponent<NavMeshSetForBoy> ().speed = 18.5f;
				bull [2].GetComponent<NavMeshSetForBoy> ().speed = 18.5f;
				bull [3].GetComponent<NavMeshSetForBoy> ().speed = 18f;
			}

			Invoke ("ResetSpeed", 3.5f);
		}
	}
	public void ResetSpeed()
	{
		cameraShakeTest.GetComponent<MotionBlur> ().enabled = false;
		bull [0].GetComponent<NavMeshSetForBoy> ().speed = 13f;
		bull [1].GetComponent<NavMeshSetForBoy> ().speed = 12.5f;
		bull [2].GetComponent<NavMeshSetForBoy> ().speed = 12f;
		bull [3].GetComponent<NavMeshSetForBoy> ().speed = 13.3f;
		once = false;
	}
	public void UpdatingCoinsTxt(){
		int coin = PlayerPrefs.GetInt ("TotalCash");
		coinText.text = "" + coin;
	}
}
