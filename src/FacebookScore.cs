/// <summary>
/// One leaderboard entry from Facebook.
/// </summary>
public class FacebookScore {
	public string name;
	public int score;
	public string id;
}
