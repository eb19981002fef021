/*
 * Drives the skill upgrade dialog. Tapping a skill item fills the dialog from that item's computed
 * price and durations, and confirming charges stored money and raises the item's saved level.
 * Money lives both in PlayerPrefs under MoneyStored and in GameMaster.Instance.moneyStored, and it
 * is reread from prefs before it is shown or spent. The tapped item is remembered through
 * playerPrefName, so SkillItemOnclick must run before YES.
 */
using UnityEngine;
using System.Collections;

public class SkillPanel : MonoBehaviour
{
	public UpgradeController upgradeController;
	public GameController gameController;
	public tk2dTextMesh goldLabel;
	public tk2dTextMesh name;
	public tk2dTextMesh content;
	public tk2dTextMesh before;
	public tk2dTextMesh after;
	public tk2dTextMesh price;
	public tk2dTextMesh currentGold;

	public GameObject noMoneyPanel;
	public GameObject[] skillItems;
	public GameObject upgradeSkillPanel;
	public GameObject PowerShotIcon;
	public GameObject DualShotIcon;
	public GameObject MagnetIcon;
	public GameObject HyperFlightIcon;
	public GameObject limitReachedPanel;
	public GameObject uiRootObject;

	/// <summary>
	/// PlayerPrefs key of the item last opened by SkillItemOnclick; YES raises the level stored
	/// under it.
	/// </summary>
	private string playerPrefName;

	private AudioSource audioSource;

	void OnEnable ()
	{
		UpdateGold ();
	}

	void Start ()
	{
		if (audioSource == null)
			audioSource = gameController.GetComponent<AudioSource> ();
	}

	void UpdateGold ()
	{
		GameMaster.Instance.moneyStored = PlayerPrefs.GetInt ("MoneyStored", 0);
		goldLabel.text = GameMaster.Instance.moneyStored.ToString ();
	}

	IEnumerator showLimitReachedPanel ()
	{
		limitReachedPanel.SetActive (true);
		yield return new WaitForSeconds (2);
		limitReachedPanel.SetActive (false);
	}

	public void SkillItemOnclick (GameObject item)
	{
		SkillItem skillItem = item.GetComponent<SkillItem> ();
		int upgradeLevel = PlayerPrefs.GetInt (skillItem.namePlayerPref, 0);
		// Items above level 6 with one of these four names show a two-second limit notice instead
		// of the dialog.
		if (upgradeLevel > 6) {
			if (skillItem.name == "Love Beam"
			    || skillItem.name == "DualShot"
			    || skillItem.name == "Magnet"
			    || skillItem.name == "Touch Up") {
				StartCoroutine (showLimitReachedPanel ());
				return;
			}
		}

		upgradeSkillPanel.SetActive (true);
		currentGold.text = GameMaster.Instance.moneyStored.ToString ();
		name.text = LocalizeText.Localize (skillItem.name);
		content.text = LocalizeText.Localize (skillItem.description);
		PowerShotIcon.SetActive (false);
		DualShotIcon.SetActive (false);
		MagnetIcon.SetActive (false);
		HyperFlightIcon.SetActive (false);
		switch (skillItem.name) {
		case "Love Beam":
			PowerShotIcon.SetActive (true);
			// The before value subtracts a fixed amount per skill from realDuration. For example,
			// a Love Beam realDuration of 1.6 shows 1.4 Sec before and 1.6 Sec after.
			before.text = (skillItem.realDuration - 0.2f).ToString ("N1") + " Sec";
			break;
		case "DualShot":
			DualShotIcon.SetActive (true);
			before.text = (skillItem.realDuration - 1f).ToString ("N1") + " Sec";
			break;
		case "Magnet":
			MagnetIcon.SetActive (true);
			before.text = (skillItem.realDuration - 1f).ToString ("N1") + " Sec";
			break;
		case "Touch Up":
			HyperFlightIcon.SetActive (true);
			before.text = (skillItem.realDuration - 2f).ToString () + " Sec";
			break;
		}
		// Touch Up durations use default number formatting, and the other skills use one decimal
		// place.
		after.text = (skillItem.name == "Touch Up"
		              ? skillItem.realDuration.ToString () : skillItem.realDuration.ToString ("N1")) + " Sec";
		// YES parses this label back with int.Parse, so the price it shows is the price charged.
		price.text = skillItem.realPrice.ToString ();
		playerPrefName = skillItem.namePlayerPref;
	}

	public void CloseUpgradeSkillPanel ()
	{
		upgradeSkillPanel.SetActive (false);
		upgradeController.skillPanel.SetActive (false);
		upgradeController.ShowNguiLabels ();
		UpdateGold ();
	}

	/// <summary>
	/// Shows the no-money notice for 1.5 seconds, then closes both panels and restores the upgrade
	/// controller's labels.
	/// </summary>
	IEnumerator ShowNoMoneyPanel ()
	{
		noMoneyPanel.SetActive (true);
		yield return new WaitForSeconds (1.5f);
		upgradeController.skillPanel.SetActive (false);
		upgradeSkillPanel.SetActive (false);
		noMoneyPanel.SetActive (false);
		upgradeController.ShowNguiLabels ();
	}

	public void YES ()
	{
		// Refuses when the saved wallet is zero or the in-memory total is below the price on the
		// label.
		if (PlayerPrefs.GetInt ("MoneyStored", 0) == 0
		    || (GameMaster.Instance.moneyStored < int.Parse (price.text))) {
			StartCoroutine (ShowNoMoneyPanel ());
		} else {
			int level = PlayerPrefs.GetInt (playerPrefName, 0);
			level++;
			// The new level is saved first, and then money is reread from prefs, reduced by the
			// price and saved.
			PlayerPrefs.SetInt (playerPrefName, level);
			GameMaster.Instance.moneyStored = PlayerPrefs.GetInt ("MoneyStored", 0);
			if (GameMaster.Instance.moneyStored >= int.Parse (price.text)) {
				audioSource.PlayOneShot (gameController.audioManager.purchaseUpgrade);
				GameMaster.Instance.moneyStored = GameMaster.Instance.moneyStored - int.Parse (price.text);
				PlayerPrefs.SetInt ("MoneyStored", GameMaster.Instance.moneyStored);
				goldLabel.text = GameMaster.Instance.moneyStored.ToString ();
				upgradeSkillPanel.SetActive (false);
				// Disabling and re-enabling every skill item reruns SkillItem.OnEnable, so prices,
				// indicators and durations reflect the new level.
				for (int j = 0; j < skillItems.Length; j++) {
					skillItems [j].SetActive (false);
					skillItems [j].SetActive (true);
				}
				
				upgradeController.UpdateLabel ();
			}
		}
	}
}
