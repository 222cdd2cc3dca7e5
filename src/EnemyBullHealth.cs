/*
 * Holds one public flag, death, on each herd bull.
 */
using UnityEngine;

public class EnemyBullHealth : MonoBehaviour {

	public bool death;
}
