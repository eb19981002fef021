/*
 * Turns a saved upgrade level into the price and level markers shown for one attack upgrade item,
 * each time the item is enabled. OnEnable takes base price and modifier from the game config entry
 * whose Name equals this GameObject's name, lights one skillOn marker per level read from
 * namePlayerPref, and stores the price in realPrice for AtkPanel to show.
 */
using UnityEngine;

public class AtkItem : MonoBehaviour
{
    public string namePlayerPref;
    public float realPrice;
    public tk2dTextMesh priceLabel;
    public int basePrice = 3000;
    public float priceModifier = 1.5f;
    public GameObject[] skillOn;
    public string description;

    void OnEnable()
    {
        // If no config entry matches, the inspector values of basePrice and priceModifier stay in
        // use.
        for (int count = GameMaster.gameConfig.WeaponStatsNum, j = 0; j < count; j++)
        {
            WeaponStats weapon = GameMaster.gameConfig.WeaponStats[j];
            if (weapon.Name == name)
            {
                basePrice = weapon.BasePrice;
                priceModifier = weapon.PriceMod;
            }
        }
        for (int i = 0; i < skillOn.Length; i++)
        {
            skillOn[i].SetActive(false);
        }
        int level = PlayerPrefs.GetInt(namePlayerPref, 0);
        for (int i = 0; i < level; i++)
        {
            skillOn[i].SetActive(true);
        }
        // Price grows geometrically with level, e.g. 3000 * 1.5^2 = 6750 at level 2.
        realPrice = basePrice*Mathf.Pow(priceModifier, level);
        realPrice = (int) realPrice;
        priceLabel.text = level <= 4 ? realPrice.ToString() : "MAX";
    }
}
