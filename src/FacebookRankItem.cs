using UnityEngine;
using Prime31;

/// <summary>
/// One row of the Facebook leaderboard; RankingScript fills its fields and places the next row at
/// startOfNextItem.
/// </summary>
public class FacebookRankItem : MonoBehaviour {

	public string rank;
	public string fullName;
	public string point;
	public string userId;

	public GameObject startOfNextItem;
	public tk2dTextMesh rankLabel;
	public tk2dTextMesh nameLabel;
	public tk2dTextMesh pointLabel;
	public Texture2D avatar;

	void Start() {
		rankLabel.text = rank;
		nameLabel.text = fullName;
		pointLabel.text = point;
	}

	public void GetAvatarTexture() {
		Facebook.instance.fetchProfileImageForUserId(userId, (texture) => {
			avatar = texture;
		});
	}
}
