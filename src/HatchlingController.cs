/*
 * On enable, shows each hatchling and its level label only when its PlayerPrefs key equals 1, with
 * the level defaulting to 1, and hides both on disable. Start copies the price table from
 * gameConfig.
 */
using UnityEngine;

public class HatchlingController : MonoBehaviour {

	public GameObject leftHatchling;
	public tk2dTextMesh leftLevel;
	public tk2dTextMesh leftPercent;
	public tk2dUIProgressBar leftBar;

	public GameObject rightHatchling;
	public tk2dTextMesh rightLevel;
	public tk2dTextMesh rightPercent;
	public tk2dUIProgressBar rightBar;

        public int[] hatchingLevelCost;
	// Use this for initialization
	void Start () {
            hatchingLevelCost = GameMaster.gameConfig.HatchlingPriceEachLevel;
	}

	void OnEnable()
	{
		SwitchHatchling("LeftHatchling",leftHatchling, leftLevel, "LeftHatchlingLevel");
		SwitchHatchling("RightHatchling", rightHatchling, rightLevel, "RightHatchlingLevel");
	}

	void OnDisable()
	{
		leftHatchling.SetActive(false);
		rightHatchling.SetActive(false);
	}

	void SwitchHatchling(string key, GameObject hatchling, tk2dTextMesh text, string levelKey)
	{
		// Hidden first, so an earlier active state does not survive a key that is not 1.
		hatchling.SetActive(false);
		if(PlayerPrefs.GetInt(key, 0) == 1)
		{
			hatchling.SetActive(true);
			text.text = "Lv." + PlayerPrefs.GetInt(levelKey, 1).ToString();
		}
	}
}
