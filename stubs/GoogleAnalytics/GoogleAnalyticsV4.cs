// Stand-in for the Google Analytics v4 plug-in: each hit is written with Debug.Log.
using UnityEngine;

public class GoogleAnalyticsV4 : MonoBehaviour
{
	string userId;

	public void SetUserIDOverride(string userID)
	{
		userId = userID;
		Debug.Log("GA user id: " + userID);
	}

	public void LogItem(string transID, string name, string SKU, string category, double price, long quantity)
	{
		Debug.Log("GA item: user " + userId + ", transaction " + transID + ", " + name + ", " + SKU + ", " + category + ", " + price + ", " + quantity);
	}
}
