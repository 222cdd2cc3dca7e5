using UnityEngine;

public class playerHealthManager : MonoBehaviour {
	public static playerHealthManager instance;
	public GameObject playerHealthBar;
	public float playerHealth = 100f;
	public bool revu;
	// Use this for initialization
	void Start () {
		instance = this;
	}
	
	// Update is called once per frame
	void Update () {

		// The bar is full width at the runner's 100 health.
		playerHealthBar.transform.localScale = new Vector3 (playerHealth / 100, playerHealthBar.transform.localScale.y, playerHealthBar.transform.localScale.z); 

	}
	public void missionFailed()
	{	if (!revu) {
			GameManager.instance.RevivePanelActivation ();
			revu = true;
		}
	}
	public void OnCollisionEnter(Collision col)
	{
		
		// Damage depends on the attack flag of the bull that collided.
		if (col.transform.tag == "enemy" &&col.transform.GetComponent<NavMeshSetForBoy> ().enemyAttackBool==true) {

			// Each hit takes 10; the hit that takes the last of the health kills, so 100 health
			// survives nine hits.
			if (playerHealth > 10) {
				playerHealth = playerHealth - 10;
				GameManager.instance.bloodFun ();
			} else {
				playerHealth = 0;

				UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl.instance.playerDeath = true;

				this.gameObject.GetComponent<Animator> ().Play ("Death");
				Invoke ("missionFailed", 2f);
				Debug.Log ("death");
			}
		}
		if (col.transform.tag == "Wall") {
			// Wall contact costs 1.75, down to no less than 0, and never triggers death directly.
			playerHealth = Mathf.Max (playerHealth - 1.75f, 0);
			GameManager.instance.bloodFun ();
		}
	}
	public void DeathPlayer()
	{
		this.gameObject.GetComponent<Animator> ().Play ("Death");
		this.gameObject.GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY |RigidbodyConstraints.FreezePositionZ|RigidbodyConstraints.FreezePositionX;

	}
	public void RESURECTION()
	{
		UnityStandardAssets.Characters.ThirdPerson.ThirdPersonUserControl.instance.playerDeath = false;
	}
}
