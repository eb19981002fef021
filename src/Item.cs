using UnityEngine;

/// <summary>
/// A shop entry of the upgrade panel; UpgradeController matches purchases on name.
/// </summary>
public class Item : MonoBehaviour
{
	public new string name;
	public string description;
	public int price;
	public bool isWeapon;
}
