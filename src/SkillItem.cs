/*
 * Upgradeable skill entry that, on each enable, takes its price and duration settings from the
 * game config entry whose Name matches its name. It lights one indicator per purchased level and
 * shows the next upgrade price.
 */
using UnityEngine;

public class SkillItem : MonoBehaviour
{
	public new string name;
	public string description;
	public string namePlayerPref;
	public int basePrice = 2000;
	public float priceMod = 1.5f;
	public float realPrice;
	public int baseDuration = 1;
	public float modDuration = 0.2f;
	public float realDuration;
	public tk2dTextMesh priceLabel;
	public GameObject[] skillOn;

	private void OnEnable ()
	{
		Debug.Log (name);
		for (int i = 0, iEnd = GameMaster.gameConfig.ItemStatsNum; i < iEnd; i++) {
			ItemStats statItem = GameMaster.gameConfig.ItemStats [i];
			if (name == "Touch Up")
				Debug.Log (statItem.Name);
			if (statItem.Name == name) {
				Debug.Log (statItem.Name);
				basePrice = statItem.UpgradePrice;
				priceMod = statItem.PriceMod;
				baseDuration = statItem.BaseValue;
				modDuration = statItem.ModValue;
				Debug.Log (basePrice);
			}
		}
		for (int i = 0; i < skillOn.Length; i++) {
			skillOn [i].SetActive (false);
		}
		
		// The saved level decides how many indicators light up and feeds both formulas below.
		int itemUpgradeLevel = PlayerPrefs.GetInt (namePlayerPref, 0);
		for (int i = 0; i < itemUpgradeLevel; i++) {
			skillOn [i].SetActive (true);
		}
		
		// Price grows geometrically with level: basePrice 2000, priceMod 1.5 and level 2 give 2000
		// × 2.25 = 4500. Duration is 1 + (2 + 1) × 0.2 = 1.6.
		realPrice = Mathf.RoundToInt (basePrice * Mathf.Pow (priceMod, itemUpgradeLevel));
		realDuration = baseDuration + (itemUpgradeLevel + 1) * modDuration;
		Debug.Log (realPrice);
		// Above level 6 the label shows the localized max text instead of a price.
		priceLabel.text = itemUpgradeLevel > 6 ? LocalizeText.Localize ("MAX !!!") : realPrice.ToString ();
	}
}
