using UnityEngine;
using UnityEngine.Advertisements;

/// <summary>
/// Shows interstitial and rewarded video ads through the Unity Ads Advertisement API.
/// </summary>
public class UnityAds : MonoBehaviour
{
	/// <summary>
	/// Both ids are serialized, but Start only passes the Android one to Initialize.
	/// </summary>
	[SerializeField]private string iOSGameId;
	[SerializeField]private string androidGameId;
	[SerializeField]private bool enableTestMode;

	/// <summary>
	/// Placement to target for the show operation.
	/// </summary>
	[SerializeField]private string zoneId = "rewardedVideo";

	public ShowOptions Options { get; set; }
	/// <summary>
	/// Checks readiness of the zoneId placement.
	/// </summary>
	public bool IsReady { get { return Advertisement.IsReady(zoneId); } }

	/// <summary>
	/// Initialize the Advertisement subsystem.
	/// </summary>
	void Start() {
		// Abort if unsupported platform.
		if (!Advertisement.isSupported)
			return;

		// Already initialized.
		if (Advertisement.isInitialized)
			return;

		Advertisement.Initialize(androidGameId, enableTestMode);

		// Set only on a first successful initialization.
		Options = new ShowOptions();
	}

	void OnDestroy() {
		Options = null;
	}

	/// <summary>
	/// Show a precached interstitial ad.
	/// Ads must be cached before calling.
	/// </summary>
	public void ShowAd() {
		// Waiting for SDK initialization.
		if (!Advertisement.isInitialized)
			return;

		// An ad is already showing.
		if (Advertisement.isShowing)
			return;

		// Skip if precached ad is not ready.
		if (!Advertisement.IsReady())
			return;

		// Plays the default placement with no options, so no result is reported.
		Advertisement.Show();
	}

	/// <summary>
	/// Show a precached rewarded video ad.
	/// Ads must be cached before calling.
	/// </summary>
	public void ShowRewardedAd() {
		// Waiting for SDK initialization.
		if (!Advertisement.isInitialized)
			return;

		// An ad is already showing.
		if (Advertisement.isShowing)
			return;

		// Skip if precached ad is not ready.
		if (!Advertisement.IsReady(zoneId))
			return;

		// HandleShowResult is not hooked into Options here, so the result is not handled.
		Advertisement.Show(zoneId, Options);
	}

	/// <summary>
	/// Every result is ignored; a reward would need to be granted here.
	/// </summary>
	private void HandleShowResult(ShowResult result) {
		switch (result) {
		case ShowResult.Finished:
			break;
		case ShowResult.Skipped:
			break;
		case ShowResult.Failed:
			break;
		}
	}
}
