using UnityEngine;

/// <summary>
/// The window that offers one continue for watching an ad; Player.EndGame waits until DontUse or IsUse.
/// </summary>
public class ContinueAdWindow : MonoBehaviour {

	public UnityAds unityAds;

	public bool DontUse { get; set; }
	public bool IsUse { get; set; }

	public void Initialize() {
		DontUse = false;
		IsUse = false;
		gameObject.SetActive(true);
	}

	public void WatchAd() {
		unityAds.ShowRewardedAd();
		IsUse = true;
		gameObject.SetActive(false);
	}

	public void Refuse() {
		DontUse = true;
		gameObject.SetActive(false);
	}
}
