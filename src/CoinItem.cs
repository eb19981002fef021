/*
 * Holds the name that BuyCoins matches to a coin pack, plus a price.
 */
using UnityEngine;

public class CoinItem : MonoBehaviour
{
	public string name;
	public int price;
}
