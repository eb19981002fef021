/*
 * Moves a fired shot upward each frame and sets its damage from the selected weapon and its saved
 * upgrade level. On touching an enemy it sends that damage and plays a short explosion before
 * removing itself. Damage is computed as base * modifier^level: with base 10, modifier 1.5 and
 * level 2 that gives 22.5, and level 0 gives the base.
 */
using System.Collections;
using UnityEngine;

public class Bullet : MonoBehaviour {
	public enum BulletType {
		Left, Middle, Right
	}
	public GameObject sprite;
	public GameObject explosion;
	public BulletType bulletType;
	public int priceToUnlock;
	public float damage;
	public bool ignoreXML;
	void Update() {
		// Destroy takes effect at the end of the frame, so the rest of Update still runs this
		// frame.
		if (transform.position.y > 6 ) {
			Destroy(gameObject);
		}
		if (PlayerPrefs.GetInt (Constants.bulletType) == Constants.singleShotID) {
			int level = PlayerPrefs.GetInt (Constants.singleShotName, 0);
			// With ignoreXML set, the inspector value of damage is kept instead.
			if (!ignoreXML) {
				damage = GameMaster.Instance.damageBaseSingle * Mathf.Pow (GameMaster.Instance.damageModSingle, level);
			}
		}
		if (PlayerPrefs.GetInt (Constants.bulletType) == Constants.tripleShotID) {
			int level = PlayerPrefs.GetInt (Constants.tripleShotName, 0);
			if (!ignoreXML) {
				damage = GameMaster.Instance.damageBaseTriple * Mathf.Pow (GameMaster.Instance.damageModTriple, level);
			}
		}

		// The target is rebuilt from the current position every frame, so the heading stays fixed:
		// Left moves along (-2, 10), which is about -0.196 in x for each unit travelled. z is
		// forced to 0.
		switch (bulletType) {
			case BulletType.Left:
				transform.position = Vector3.MoveTowards (transform.position, new Vector3 (transform.position.x -2, transform.position.y + 10, 0), GameMaster.BULLET_SPEED * Time.deltaTime);
				break;
			case BulletType.Middle:
				transform.position = Vector3.MoveTowards (transform.position, new Vector3 (transform.position.x, transform.position.y + 10, 0), GameMaster.BULLET_SPEED * Time.deltaTime);
				break;
			case BulletType.Right:
				transform.position = Vector3.MoveTowards (transform.position, new Vector3 (transform.position.x + 2, transform.position.y + 10, 0), GameMaster.BULLET_SPEED * Time.deltaTime);
				break;
		}
	}
	void OnTriggerEnter2D(Collider2D coll) {
		if (coll.gameObject.tag == "Enemy") {
			// Disabling the collider first stops the bullet from hitting a second enemy during the
			// explosion delay.
			GetComponent<BoxCollider2D> ().enabled = false;
			StartCoroutine (ExplodeAnimation ());
			if (PlayerPrefs.GetInt (Constants.bulletType) == Constants.singleShotID) {
				int level = PlayerPrefs.GetInt (Constants.singleShotName, 0);
				if (!ignoreXML) {
					damage = GameMaster.Instance.damageBaseSingle * Mathf.Pow (GameMaster.Instance.damageModSingle, level);
				}
			}
			if (PlayerPrefs.GetInt (Constants.bulletType) == Constants.tripleShotID) {
				int level = PlayerPrefs.GetInt (Constants.tripleShotName, 0);
				if (!ignoreXML) {
					damage = GameMaster.Instance.damageBaseTriple * Mathf.Pow (GameMaster.Instance.damageModTriple, level);
				}
			}

			// SendMessage calls ApplyDamage on every component of the hit object, passing the
			// damage recomputed above.
			coll.gameObject.SendMessage ("ApplyDamage", damage);
		
		}
	}

	IEnumerator ExplodeAnimation() {
		sprite.SetActive (false);
		explosion.SetActive (true);
		// This uses scaled time, so the delay stretches while the game runs slower.
		yield return new WaitForSeconds (0.03f);
		Destroy (gameObject);
	}

}
