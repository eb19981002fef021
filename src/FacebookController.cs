using UnityEngine;
using System.Collections.Generic;
using Prime31;

/// <summary>
/// Asks Facebook for the scores and hands them on to whoever listens, RankingScript.
/// </summary>
public class FacebookController : MonoBehaviour {

	public event System.Action<List<FacebookScore>> NotifyGetLeaderboardComplete;

	public void GetLeaderBoard() {
		Facebook.instance.getScores((error, result) => {
			if (error != null) {
				Debug.Log("leaderboard failed: " + error.message);
				return;
			}
			List<FacebookScore> scores = new List<FacebookScore>();
			foreach (var entry in result) {
				scores.Add(new FacebookScore { name = (string)entry["name"], score = (int)entry["score"], id = (string)entry["id"] });
			}
			if (NotifyGetLeaderboardComplete != null)
				NotifyGetLeaderboardComplete(scores);
		});
	}
}
