/*
 * Fills and drives the coin purchase confirmation panel. ItemOnclick records the clicked coin
 * item, matches its name to a display title, a product number and a sprite id, then opens the
 * panel and shows that title, the price StorePrepScript gives for the product, and the icon.
 * GoToBuyCoins later passes the recorded object to the CoinPanel on the same panel, so ItemOnclick
 * must run first.
 */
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

	/// <summary>
	/// Kept between the item click and the purchase step.
	/// </summary>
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
	
	class CoinInformation
	{
		public string text = string.Empty;
		public int productNum = -1;
		public int spriteNum = -1;
		
		public void Initialize(string text, int productNum, int spriteNum)
		{
			this.text = text;
			this.productNum = productNum;
			this.spriteNum = spriteNum;
		}
	}
	
	public void ItemOnclick(GameObject clickedObject)
	{
		selectedItem = clickedObject.GetComponent<CoinItem>();
		currentObject = clickedObject;
		
		CoinInformation information = new CoinInformation();
		
		// A name outside these five leaves the defaults in place, so empty text, product -1 and
		// sprite -1 are still passed on below.
		switch(selectedItem.name)
		{
		case "12000Coins":
			information.Initialize("Coins", 0, 1);
			break;
		case "25000Coins":
			information.Initialize("More Coins", 1, 0);
			break;
		case "60000Coins":
			information.Initialize("Tons of Coins", 2, 4);
			break;
		case "150000Coins":
			information.Initialize("Bag of Coins", 3, 2);
			break;
		case "400000Coins":
			information.Initialize("Chest of Coins",4,3);
			break;
		}
		coinConfirmPanel.SetActive(true);
		selectedItemName.text = information.text;
		// The price is looked up by product number, for example "60000Coins" gives product 2.
		selectedItemPrice.text = StorePrepScript.getPriceForProductNum(information.productNum);
		// Sprite ids follow a different order from the products, for example "12000Coins" uses
		// sprite 1 and "25000Coins" uses sprite 0.
		icon.SetSprite(information.spriteNum);
	}
	
	public void GoToBuyCoins()
	{
		CoinPanel coinPanel = coinConfirmPanel.GetComponent<CoinPanel>();
		// Holds null if no item has been clicked yet.
		coinPanel.CoinItemOnclick(currentObject);
	}
}
