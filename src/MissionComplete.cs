/*
 * Acts as a finish trigger: any entering collider first records CompleteLevel for rounds 21 to 23,
 * then a Player tag completes the race and an enemy tag fails it.
 */
using UnityEngine;

public class MissionComplete : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
	}
	void OnTriggerEnter (Collider col)
	{
		if (PlayerPrefs.GetInt ("levelSelection") == 21) {	
			PlayerPrefs.SetInt ("CompleteLevel", 1);		
		} else if (PlayerPrefs.GetInt ("levelSelection") == 22) {
			PlayerPrefs.SetInt ("CompleteLevel", 2);
		} else if (PlayerPrefs.GetInt ("levelSelection") == 23) {
			PlayerPrefs.SetInt ("CompleteLevel", 3);
		}
		if (col.tag == "Player") {
			GameManager.instance.missionCompleteFun ();
		} 
		// missionFailFun then overwrites the CompleteLevel written above with 0.
		if (col.tag == "enemy") {
			GameManager.instance.missionFailFun ();
		} 

	}
}
