/*
 * Each time the object is enabled, it spawns one hatchling per slot, slides each into place and
 * then tweens the whole line to the world origin. isAnimating stays true for the whole sequence.
 */
using UnityEngine;
using System.Collections;

public class BossShieldLine : MonoBehaviour {

	public Transform[] hatchlingPositions;
	public GameObject bossHatchling;
	public GameObject spawnPosition;
	public bool isAnimating;

	void OnEnable () {
		StartCoroutine(ShieldLineAnimation());
	}

	IEnumerator ShieldLineAnimation() {

		isAnimating = true;

		int i;

		int max = hatchlingPositions.Length;

		// Spawns start every 0.08s while each tween lasts 0.18s, so they overlap. With 5 slots the
		// sequence lasts 5*0.08 + 0.3 + 2 = 2.7s.
		for( i = 0; i < max; i ++){
			GameObject hatchling = Instantiate(bossHatchling);
			hatchling.transform.position = spawnPosition.transform.position;
			iTween.MoveTo(hatchling, iTween.Hash("position", hatchlingPositions[i].transform.position, "time", 0.18f, "easeType", iTween.EaseType.linear));
			// Parenting to the slot makes each hatchling ride along when the whole line moves
			// later.
			hatchling.transform.parent = hatchlingPositions[i];

			yield return new WaitForSeconds(0.08f);
		}

		yield return new WaitForSeconds(0.3f);

		iTween.MoveTo(this.gameObject, iTween.Hash("position", new Vector3(0, 0, 0), "time", 2f, "easeType", iTween.EaseType.linear));

		yield return new WaitForSeconds(2f);

		isAnimating = false;

	}

}
