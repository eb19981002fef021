using UnityEngine;

/// <summary>
/// Shows the saved Twilight Stone blessing (PlayerPrefs AngelBless, 0 for none) on the main menu: one
/// marker a blessing, with only the saved one active.
/// </summary>
public class MainMenu : MonoBehaviour {

	public GameObject[] angelBlessMarkers;

	void OnEnable() {
		UpdateAngelBless();
	}

	public void UpdateAngelBless() {
		int bless = PlayerPrefs.GetInt("AngelBless", 0);
		for (int i = 0; i < angelBlessMarkers.Length; i++) {
			angelBlessMarkers[i].SetActive(i + 1 == bless);
		}
	}
}
