/*
 * Runs each time the result screen is enabled after a flight. It updates persisted counters and
 * records in PlayerPrefs, mirrors them into GameMaster.Instance, and fills the result labels. The
 * flight count and stored money are read, changed and written back, while best distance, coins and
 * score are replaced only when beaten. The total score is then inserted into a ten-slot ranking
 * saved as Rank0 to Rank9 with a time string. The best score is posted when a social session is
 * valid, and a coroutine shows which hatchlings are unlocked.
 */
using UnityEngine;
using System.Collections;
using Prime31;
using System.Collections.Generic;

public class ResultController : MonoBehaviour
{
	public tk2dTextMesh flyDistanceLabel;
	public tk2dTextMesh coinEarnedLabel;
	public tk2dTextMesh scoreLabel;
	public tk2dTextMesh totalScoreLabel;
	public tk2dTextMesh bestScoreLabel;

	public GameObject leftHatchling;
	public tk2dTextMesh LH_Level;
	public tk2dUIProgressBar LH_LevelBar;

	public GameObject rightHatchling;
	public tk2dTextMesh RH_Level;
	public tk2dUIProgressBar RH_LevelBar;

	public GameObject leftHatchlingLocked;
	public GameObject rightHatchlingLocked;

	private void OnEnable ()
	{
		GameMaster.Instance.flightCount = PlayerPrefs.GetInt ("FlightCount", 0);
		GameMaster.Instance.flightCount++;
		PlayerPrefs.SetInt ("FlightCount", GameMaster.Instance.flightCount);

		GameMaster.Instance.bestFlyDistance = PlayerPrefs.GetFloat ("BestFlyDistance", 0);
		GameMaster.Instance.bestCoinEarned = PlayerPrefs.GetInt ("BestCoinEarned", 0);
		GameMaster.Instance.bestScore = PlayerPrefs.GetFloat ("BestScore", 0);
		GameMaster.Instance.moneyStored = PlayerPrefs.GetInt ("MoneyStored", 0);
		// Coins from this flight are added to the saved wallet every time this screen is enabled.
		GameMaster.Instance.moneyStored = GameMaster.Instance.moneyStored + GameMaster.Instance.coinEarned;
		PlayerPrefs.SetInt ("MoneyStored", GameMaster.Instance.moneyStored);

		// Total is distance plus score, for example 1200 + 350 = 1550; it drives the best score,
		// the ranking and its own label.
		float totalScore = GameMaster.Instance.GM_FlyDistance + GameMaster.Instance.score;

		if (GameMaster.Instance.GM_FlyDistance > GameMaster.Instance.bestFlyDistance) {
			GameMaster.Instance.bestFlyDistance = GameMaster.Instance.GM_FlyDistance;
			PlayerPrefs.SetFloat ("BestFlyDistance", GameMaster.Instance.bestFlyDistance);
		}

		if (GameMaster.Instance.coinEarned > GameMaster.Instance.bestCoinEarned) {
			GameMaster.Instance.bestCoinEarned = GameMaster.Instance.coinEarned;
			PlayerPrefs.SetInt ("BestCoinEarned", GameMaster.Instance.bestCoinEarned);
		}

		if (totalScore > GameMaster.Instance.bestScore) {
			GameMaster.Instance.bestScore = totalScore;
			PlayerPrefs.SetFloat ("BestScore", GameMaster.Instance.bestScore);
		}

		if (FacebookCombo.isSessionValid ()) {
			// The profile request must succeed before anything is posted, and the posted value is
			// the best score rounded to an integer, not this flight's total.
			Facebook.instance.getMe ((error, result) => {
				if (error != null)
					return;
				if (result == null)
					return;

				Facebook.instance.postScore (Mathf.RoundToInt(GameMaster.Instance.bestScore), (bool didPost) => {
					Debug.Log ("score did post: " + didPost + GameMaster.Instance.bestScore);
				});
			});
		}
		// Loads all ten saved slots first so the insertion below compares against persisted values
		// rather than whatever GameMaster held before.
		for (int i = 0; i < 10; ++i) {
			GameMaster.Instance.topRank [i].point = PlayerPrefs.GetFloat ("Rank" + i, 0);
			GameMaster.Instance.topRank [i].dateTime = PlayerPrefs.GetString ("Rank" + i + "Time", "dd/mm/yyyy");
		}
		// Keeps the ranking sorted descending. For points 500, 300, 100 and a total of 400, slots
		// 9 down to 2 copy from the slot above, leaving 300 in slot 2 and 100 in slot 3, and then
		// slot 1 takes 400.
		for (int i = 0; i < 10; ++i) {
			if (totalScore > GameMaster.Instance.topRank [i].point) {
				if (i < 9) {
					for (int j = 9; j > i; --j) {
						GameMaster.Instance.topRank [j].point = GameMaster.Instance.topRank [j - 1].point;
						GameMaster.Instance.topRank [j].dateTime = GameMaster.Instance.topRank [j - 1].dateTime;
						// Only shifted slots holding a positive point are written, so empty slots
						// get no saved entry.
						if (GameMaster.Instance.topRank [j].point > 0) {
							PlayerPrefs.SetFloat ("Rank" + j, GameMaster.Instance.topRank [j].point);
							PlayerPrefs.SetString ("Rank" + j + "Time", GameMaster.Instance.topRank [j].dateTime);
						}
					}
				}

				GameMaster.Instance.topRank [i].point = totalScore;
				GameMaster.Instance.topRank [i].dateTime = System.DateTime.Now.ToString (); 

				PlayerPrefs.SetFloat ("Rank" + i, GameMaster.Instance.topRank [i].point);
				PlayerPrefs.SetString ("Rank" + i + "Time", GameMaster.Instance.topRank [i].dateTime);
				// The break inserts the total once, at the first slot it strictly beats. A tie
				// ranks below the older entry, and a total that beats none of the ten changes
				// nothing.
				break;
			}
		}

		// Unity runs the coroutine up to its first yield immediately, so the hatchling panels are
		// set before the labels below are filled.
		StartCoroutine (CalculateHatchlingLevel ());

		flyDistanceLabel.text = GameMaster.Instance.GM_FlyDistance.ToString ("N0") + "m";
		coinEarnedLabel.text = GameMaster.Instance.coinEarned.ToString ();
		scoreLabel.text = GameMaster.Instance.score.ToString ("N0");
		totalScoreLabel.text = totalScore.ToString ("N0");
		bestScoreLabel.text = GameMaster.Instance.bestScore.ToString ("N0");
	}

	IEnumerator CalculateHatchlingLevel ()
	{
		// A saved flag of 1 shows the unlocked hatchling with its saved level, which defaults to
		// 1; any other value shows the locked placeholder.
		if (PlayerPrefs.GetInt ("LeftHatchling", 0) == 1) {
			leftHatchling.SetActive (true);
			leftHatchlingLocked.SetActive (false);
			GameMaster.Instance.hatchlingLeftLevel = PlayerPrefs.GetInt ("LeftHatchlingLevel", 1);
			LH_Level.text = "Lv. " + GameMaster.Instance.hatchlingLeftLevel;
		} else {
			leftHatchling.SetActive (false);
			leftHatchlingLocked.SetActive (true);
		}

		if (PlayerPrefs.GetInt ("RightHatchling", 0) == 1) {
			rightHatchling.SetActive (true);
			rightHatchlingLocked.SetActive (false);
			GameMaster.Instance.hatchlingRightLevel = PlayerPrefs.GetInt ("RightHatchlingLevel", 1);
			RH_Level.text = "Lv. " + GameMaster.Instance.hatchlingRightLevel;
		} else {
			rightHatchling.SetActive (false);
			rightHatchlingLocked.SetActive (true);
		}

		yield return null;
	}
}
