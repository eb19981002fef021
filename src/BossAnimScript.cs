/*
 * Relays three parameterless calls straight to the matching methods on the assigned boss
 * component.
 */
using UnityEngine;

public class BossAnimScript : MonoBehaviour {

	public Boss boss;

	public void noWings() {
		boss.NoWings();
	}

	public void reWings() {
		boss.ReWings();
	}

	public void AttackProper(){
		boss.AttackProper();
	}

}
