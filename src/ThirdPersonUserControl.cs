using UnityEngine;

namespace UnityStandardAssets.Characters.ThirdPerson
{
	/// <summary>
	/// The runner: the run button holds the forward input at 1, NOS doubles the pace, and a dead
	/// runner stands.
	/// </summary>
	public class ThirdPersonUserControl : MonoBehaviour {

		public static ThirdPersonUserControl instance;

		public float runSpeed = 15f;
		public bool doubleSped;
		public bool playerDeath;

		float vertical;

		void Awake () {
			instance = this;
		}
		void Update () {
			if (!playerDeath) {
				transform.position += transform.forward * runSpeed * vertical * (doubleSped ? 2 : 1) * Time.deltaTime;
			}
		}
		public void VerticalVal()
		{
			vertical = 1;
		}
		public void VerticalVal2()
		{
			vertical = 0;
		}
		public void NOSPress()
		{
			doubleSped = true;
		}
		public void NOSExit()
		{
			doubleSped = false;
		}
	}
}
