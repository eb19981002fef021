/*
 * Each time the profile view is enabled, it reads saved stats from PlayerPrefs into GameMaster,
 * writes them to the labels, and shows the current single-shot weapon's icon and level.
 */
using UnityEngine;

public class Profile : MonoBehaviour {
	public GameController gameController;
	public tk2dTextMesh weaponLevelLabel;
	public tk2dTextMesh flyDistanceLabel;
	public tk2dTextMesh coinEarnedLabel;
	public tk2dTextMesh bestScoreLabel;
	public tk2dTextMesh goldLabel;
	public tk2dTextMesh flightCountLabel;
	public tk2dTextMesh userIdLabel;
	public tk2dSprite weaponSprite;

	void OnEnable() {
		GameMaster.Instance.moneyStored = PlayerPrefs.GetInt("MoneyStored", 0);
		goldLabel.text = GameMaster.Instance.moneyStored.ToString();
		GameMaster.Instance.bestScore = PlayerPrefs.GetFloat("BestScore", 0);
		// "N0" formats with group separators and no decimals, so 12345.6 shows as 12,346.
		bestScoreLabel.text = GameMaster.Instance.bestScore.ToString("N0");
		GameMaster.Instance.bestFlyDistance = PlayerPrefs.GetFloat("BestFlyDistance", 0);
		flyDistanceLabel.text = GameMaster.Instance.bestFlyDistance.ToString("N0") + "m";
		GameMaster.Instance.bestCoinEarned = PlayerPrefs.GetInt("BestCoinEarned", 0);
		coinEarnedLabel.text = GameMaster.Instance.bestCoinEarned.ToString();
		GameMaster.Instance.flightCount = PlayerPrefs.GetInt("FlightCount", 0);
		flightCountLabel.text = GameMaster.Instance.flightCount.ToString();
		GameMaster.Instance.playerBulletLevel = PlayerPrefs.GetInt(Constants.singleShotName, 0);
		// Saved levels start at 0, so level 0 shows as "LV. 1".
		weaponLevelLabel.text = "LV. " + (GameMaster.Instance.playerBulletLevel + 1).ToString();
		// The saved level is used as the index into the player's bullets array, and that prefab's
		// sprite id and scale are copied onto the icon.
		weaponSprite.spriteId = gameController.player.bullets[GameMaster.Instance.playerBulletLevel].GetComponent<Bullet>().sprite.GetComponent<tk2dSprite>().spriteId;
		weaponSprite.scale = gameController.player.bullets[GameMaster.Instance.playerBulletLevel].GetComponent<Bullet>().sprite.GetComponent<tk2dSprite>().scale;
		userIdLabel.text = PlayerPrefs.GetString("uuid");
	}
}
