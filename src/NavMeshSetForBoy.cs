/*
 * Moves a bull through its targetPoint waypoints with a NavMeshAgent while EnemyBullHealth.death
 * is false. It plays Run, or Run Attack within 2.5 units of the Player-tagged object, and sets
 * enemyAttackBool for playerHealthManager's damage check. GameManager rewrites speed, which is
 * copied to the agent each frame. Death stops the bull and destroys it after 5 s.
 */
using UnityEngine;
using UnityEngine.AI;

public class NavMeshSetForBoy : MonoBehaviour {

	public static NavMeshSetForBoy instance;

	public GameObject target;
	public GameObject[] targetPoint;

	public	int currentPoint;
	public	bool onceFlagAttack,onceFlagRun,onceFlagWalk;
	public	bool enemyAttackBool;
	public	GameObject player;

	public float speed = 10f;
	void Awake () {
		instance = this;
	}
	void Start () {
		onceFlagWalk = onceFlagRun = onceFlagAttack = true;
		currentPoint = 0;
		target = targetPoint[currentPoint];

		player = GameObject.FindWithTag ("Player");
	}
	void Update () {
		if (GetComponent<EnemyBullHealth> ().death == false) {
			float distanceToPlayer = Vector3.Distance (gameObject.transform.position, player.transform.position);
			float distanceToTarget = Vector3.Distance (gameObject.transform.position, target.transform.position);
			GetComponent<NavMeshAgent> ().SetDestination (target.transform.position);
			// Within 20 units of a waypoint it moves to the next one; at the last entry of
			// targetPoint it keeps that one.
			if (distanceToTarget <= 20 && onceFlagAttack == true && currentPoint < targetPoint.Length) {
				// Post-increment means the first advance reassigns targetPoint[0] and sets
				// currentPoint to 1, so leaving the first waypoint takes two frames in range. On
				// an advancing frame, speed and animation stay as they were.
				target = targetPoint[currentPoint++];
			} else {
				GetComponent <NavMeshAgent> ().speed = speed;
				if (distanceToPlayer <= 2.5f) {
					GetComponent<Animator> ().Play ("Run Attack");
					enemyAttackBool = true;
				} else {
					GetComponent<Animator> ().Play ("Run");
					gameObject.transform.LookAt (target.transform);
					enemyAttackBool = false;
				}
			}
		}
	}
	public void Death()
	{
		GetComponent<EnemyBullHealth> ().death = true;
		GetComponent<Rigidbody> ().constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionY |RigidbodyConstraints.FreezePositionZ|RigidbodyConstraints.FreezePositionX;
		gameObject.GetComponent<NavMeshAgent> ().enabled = false;
		GetComponent<Animator> ().Play ("Death");
		Destroy (gameObject, 5f);
	}
}
