/*
 * Sets up the race scene from the prefs the menu wrote. Awake keeps one of four bulls by gunNo: 1
 * to 3 pick that index, and any other value, unset included, picks 0. Start turns on the finish
 * trigger and line for tournament rounds 21 to 24, or the quick race trigger otherwise.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {

	public GameObject qucikRaceComTriger;
	public GameObject [] tournamentComTrigger;
	public GameObject [] finishLine;

	public GameObject [] bull;

	void Awake()
	{
		if (PlayerPrefs.GetInt ("gunNo") == 1) {
			bull [1].SetActive (true);
			bull [2].SetActive (false);
			bull [0].SetActive (false);
			bull [3].SetActive (false);
		} else if (PlayerPrefs.GetInt ("gunNo") == 2) {
			bull [2].SetActive (true);
			bull [1].SetActive (false);
			bull [0].SetActive (false);
			bull [3].SetActive (false);
		} else if (PlayerPrefs.GetInt ("gunNo") == 3) {
			bull [3].SetActive (true);
			bull [1].SetActive (false);
			bull [0].SetActive (false);
			bull [2].SetActive (false);
		} else {
			bull [0].SetActive (true);
			bull [2].SetActive (false);
			bull [1].SetActive (false);
			bull [3].SetActive (false);
		}
	}
	// Use this for initialization
	void Start () {
		// Each round maps to index level minus 21, so 21 uses 0 and 24 uses 3; level 1 and any
		// other value fall through to the quick race trigger.
		if (PlayerPrefs.GetInt ("levelSelection") == 24) {

			tournamentComTrigger [3].SetActive (true);
			finishLine [3].SetActive (true);

		} else if (PlayerPrefs.GetInt ("levelSelection") == 21) {
			
			tournamentComTrigger [0].SetActive (true);
			finishLine [0].SetActive (true);

		} else if (PlayerPrefs.GetInt ("levelSelection") == 22) {
			
			tournamentComTrigger [1].SetActive (true);
			finishLine [1].SetActive (true);

		} else if (PlayerPrefs.GetInt ("levelSelection") == 23) {
			
			tournamentComTrigger [2].SetActive (true);
			finishLine [2].SetActive (true);

		} else {

			qucikRaceComTriger.SetActive (true);
		}
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
