/*
 * Fires a stream of Middle-type bullets from gunSpot while a run is active, and stops once endGame
 * is set or start is cleared.
 */
using UnityEngine;
using System.Collections;

public class Hatchling : MonoBehaviour {

	public GameObject[] bullets;
	public GameController gameController;
	public GameObject gunSpot;

	public void SpawnBullet()
	{
		StartCoroutine(IE_SpawnOneLineBullet());
	}

	IEnumerator IE_SpawnOneLineBullet()
	{
        while(!GameMaster.Instance.endGame && GameMaster.Instance.start) {
            GameObject newBullet = Instantiate(bullets[0]);
            newBullet.GetComponent<Bullet>().bulletType = Bullet.BulletType.Middle;
            newBullet.GetComponent<Bullet>().ignoreXML = true;
            // The level key is chosen by GameObject name. Damage is damageBaseRabbit times
            // damageModRabbit to the power (level - 1), so base 10, mod 1.2 and level 3 give 14.4.
            if (this.name == "HatchlingLeft")
            {
                newBullet.GetComponent<Bullet>().damage = GameMaster.Instance.damageBaseRabbit * Mathf.Pow(GameMaster.Instance.damageModRabbit, PlayerPrefs.GetInt("LeftHatchlingLevel", 1) - 1);
            }
            else
            {
                newBullet.GetComponent<Bullet>().damage = GameMaster.Instance.damageBaseRabbit * Mathf.Pow(GameMaster.Instance.damageModRabbit, PlayerPrefs.GetInt("RightHatchlingLevel", 1) - 1);
            }
            newBullet.transform.position = gunSpot.transform.position;
            // WaitForSeconds uses scaled time, so multiplying by timeScale keeps 0.1 s of real
            // time between shots: at timeScale 0.5 it waits 0.05 scaled seconds.
            yield return new WaitForSeconds(GameMaster.HATCHLING_DELAY_SPAWN_BULLET * Time.timeScale);
        }
	}
}
