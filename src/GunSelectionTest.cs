/*
 * Drives the gun shop. forward and backword step gunNo around 0 to 3 and show the matching gun and
 * sniperBar. They switch between the buy and next controls by comparing gunNo with the
 * totalgunUnlock pref, the highest owned index; it reads 0 when unset, so the first gun starts
 * owned. Guns unlock strictly in order, and startFun saves gunNo, which LevelManager reads to
 * choose the bull.
 */
using UnityEngine;
using UnityEngine.UI;

public class GunSelectionTest : MonoBehaviour {

	public static GunSelectionTest instance;
	public int gunNo;
	public int [] gunPrice;

	public GameObject nextBtn;
	public GameObject buyBtn;
	public GameObject gunLock;
	public GameObject notenoughMoney;
	public GameObject priceBack;

	public GameObject[] guns;

	public Text gunPriceText;
	public Text totalCashGunText;


	public GameObject [] sniperBar;
	void Awake () {
		instance = this;
	}
	void Start () {

	}
	
	void Update () {

	}

	/// <summary>
	/// Saves whichever gun is shown now, then switches MainMenuManager to panel 3.
	/// </summary>
	public void startFun()
	{	
		UIData._Instance.ShowAd("noshow");
		totalCashGunText.text = PlayerPrefs.GetInt ("TotalCash").ToString ();
		MainMenuManager.instance.panelEnable (3);
		Debug.Log ("2222*********");
		PlayerPrefs.SetInt ("gunNo", gunNo);
	}
	void moneyTextClose()
	{
		notenoughMoney.SetActive (false);
	}
	/// <summary>
	/// Only the gun right after the highest owned one can be bought; any other index does nothing.
	/// Example: with totalgunUnlock 1, gunNo 2, a gunPrice[2] of 300 and 500 cash, the purchase
	/// leaves 200 and sets totalgunUnlock to 2.
	/// </summary>
	public void buy()
	{	UIData._Instance.ShowAd("noshow");
		if (PlayerPrefs.GetInt ("totalgunUnlock") == gunNo - 1) {
			if (PlayerPrefs.GetInt ("TotalCash") >= gunPrice [gunNo]) {
				nextBtn.SetActive (true);
				buyBtn.SetActive (false);
				priceBack.SetActive (false);
				int TotalCash = PlayerPrefs.GetInt ("TotalCash");
				TotalCash = TotalCash - gunPrice [gunNo];
				PlayerPrefs.SetInt ("TotalCash", TotalCash);
				totalCashGunText.text = PlayerPrefs.GetInt ("TotalCash").ToString ();
				PlayerPrefs.SetInt ("totalgunUnlock", gunNo);
				gunLock.SetActive (false);
			} else {
				notenoughMoney.SetActive (true);
				Invoke ("moneyTextClose", 2f);
			}
		}
	}
	/// <summary>
	/// Wraps 3 back to 0, so guns, sniperBar and gunPrice each need at least four entries; every
	/// gun is hidden before the new one is shown.
	/// </summary>
	public void forward()
	{
		gunNo++;
		if (gunNo > 3) {
			gunNo = 0;
		}
		for (int i = 0; i < guns.Length; i++) {
			guns [i].SetActive (false);
		}
		guns [gunNo].SetActive (true);

		for (int i = 0; i < sniperBar.Length; i++) {
			sniperBar [i].SetActive (false);
		}
		sniperBar [gunNo].SetActive (true);

		if (PlayerPrefs.GetInt ("totalgunUnlock") >= gunNo) {
			buyBtn.SetActive (false);
			priceBack.SetActive (false);
			nextBtn.SetActive (true);
			gunLock.SetActive (false);
		} else {
			buyBtn.SetActive (true);
			priceBack.SetActive (true);
			nextBtn.SetActive (false);
			gunLock.SetActive (true);
		}
		gunPriceText.text = gunPrice[gunNo].ToString ();
	}
	/// <summary>
	/// Wraps 0 around to 3; otherwise it mirrors forward.
	/// </summary>
	public void backword()
	{
		gunNo--;
		if (gunNo < 0) {
			gunNo = 3;
		}
		for (int i = 0; i < guns.Length; i++) {
			guns [i].SetActive (false);
		}
		guns [gunNo].SetActive (true);

		for (int i = 0; i < sniperBar.Length; i++) {
			sniperBar [i].SetActive (false);
		}
		sniperBar [gunNo].SetActive (true);

		if (PlayerPrefs.GetInt ("totalgunUnlock") >= gunNo) {
			buyBtn.SetActive (false);
			priceBack.SetActive (false);
			nextBtn.SetActive (true);
			gunLock.SetActive (false);
		} else {
			buyBtn.SetActive (true);
			priceBack.SetActive (true);
			nextBtn.SetActive (false);
			gunLock.SetActive (true);
		}
		gunPriceText.text = gunPrice[gunNo].ToString ();

	}
	public void mainMenuGun()
	{
		MainMenuManager.instance.panelEnable (0);
	}
		
}
