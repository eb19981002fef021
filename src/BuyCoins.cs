using UnityEngine;

public class BuyCoins : MonoBehaviour
{
	public UpgradeController			upgradeController;

	public tk2dSprite					icon;
	public tk2dSprite 					smallCoinsIcon;
	public tk2dSprite					mediumCoinsIcon;
	public GameObject					defaultItem;
	public GameObject					coinConfirmPanel;
	public tk2dTextMesh					selectedItemName;
	public tk2dTextMesh					selectedItemPrice;
	public tk2dSprite					selectedItemSprite;

	private GameObject					currentObject;
	public GameObject                   smallCoinPrice;
	
	public CoinItem						selectedItem;
	public StorePrepScript              spc;
	
	public void ShowCoinConifrmPanel()
	{
		coinConfirmPanel.SetActive(true);
	}
	
	public void CloseConfirmPanel()
	{
		coinConfirmPanel.SetActive(false);
	}
	
	class CoinInfomation
	{
		public string text = string.Empty;
		public int productNum = -1;
		public int spriteNum = -1;
		
		public void Initialize(string t, int pn, int sn)
		{
			text = t;
			productNum = pn;
			spriteNum = sn;
		}
	}
	
	/// <summary>
	/// Fills the confirmation panel for the clicked pack and stores it so GoToBuyCoins can pass the
	/// same object on. An unlisted name keeps productNum and spriteNum at -1.
	/// </summary>
	public void ItemOnclick(GameObject clickedObject)
	{
		selectedItem = clickedObject.GetComponent<CoinItem>();
		currentObject = clickedObject;
		
		CoinInfomation infomation = new CoinInfomation();
		
		// The product number picks the store price and the sprite number picks the icon; the two
		// are separate orders, so "25000Coins" is product 1 but sprite 0.
		switch(selectedItem.name)
		{
		case "12000Coins":
			infomation.Initialize("Coins", 0, 1);
			break;
		case "25000Coins":
			infomation.Initialize("More Coins", 1, 0);
			break;
		case "60000Coins":
			infomation.Initialize("Tons of Coins", 2, 4);
			break;
		case "150000Coins":
			infomation.Initialize("Bag of Coins", 3, 2);
			break;
		case "400000Coins":
			infomation.Initialize("Chest of Coins",4,3);
			break;
		}
		coinConfirmPanel.SetActive(true);
		selectedItemName.text = infomation.text;
		selectedItemPrice.text = StorePrepScript.getPriceForProductNum(infomation.productNum);
		icon.SetSprite(infomation.spriteNum);
	}
	
	/// <summary>
	/// Uses the object from the last ItemOnclick; before any click, currentObject is still null.
	/// </summary>
	public void GoToBuyCoins()
	{
		CoinPanel tempCoinPanel = coinConfirmPanel.GetComponent<CoinPanel>();
		tempCoinPanel.CoinItemOnclick(currentObject);
	}
}
