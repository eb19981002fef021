using UnityEngine;

/// <summary>
/// The beam on Player.laser and laser2: an Enemy that stays in it takes the saved laser level's
/// damage per second, a physics step at a time.
/// </summary>
public class Laser : MonoBehaviour {
	void OnTriggerStay2D(Collider2D coll) {
		if (coll.gameObject.tag == "Enemy") {
			int level = PlayerPrefs.GetInt (Constants.laserName, 0);
			coll.gameObject.SendMessage ("ApplyDamage", GameMaster.Instance.damageBaseLaser * Mathf.Pow (GameMaster.Instance.damageModLaser, level) * Time.fixedDeltaTime);
		}
	}
}
