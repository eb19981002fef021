using UnityEngine;

/// <summary>
/// The coin pack confirmation: buys the pack's product through Google IAB and adds its coins once the
/// store reports the purchase.
/// </summary>
public class CoinPanel : MonoBehaviour {

	public UpgradeController upgradeController;

	/// <summary>
	/// The packs in the order of their product numbers, which index StorePrepScript's skus.
	/// </summary>
	private static string[] packs = { "12000Coins", "25000Coins", "60000Coins", "150000Coins", "400000Coins" };

	private CoinItem pack;

	void OnEnable() {
		GoogleIABManager.purchaseSucceededEvent += purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent += purchaseFailedEvent;
	}

	void OnDisable() {
		GoogleIABManager.purchaseSucceededEvent -= purchaseSucceededEvent;
		GoogleIABManager.purchaseFailedEvent -= purchaseFailedEvent;
	}

	public void CoinItemOnclick(GameObject item) {
		pack = item.GetComponent<CoinItem>();
		GoogleIAB.purchaseProduct(StorePrepScript.skus[System.Array.IndexOf(packs, pack.name)]);
	}

	void purchaseSucceededEvent(GooglePurchase purchase) {
		GameMaster.Instance.moneyStored = PlayerPrefs.GetInt("MoneyStored", 0) + pack.price;
		PlayerPrefs.SetInt("MoneyStored", GameMaster.Instance.moneyStored);
		upgradeController.UpdateLabel();
		gameObject.SetActive(false);
	}

	void purchaseFailedEvent(string error) {
		Debug.Log("purchase failed: " + error);
		gameObject.SetActive(false);
	}
}
