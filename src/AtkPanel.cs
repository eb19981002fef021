/*
 * Runs the attack upgrade purchase dialog. SkillItemOnclick reads the clicked AtkItem, shows the
 * limit panel for 2 seconds when one of the three known weapons is past level 4, and otherwise
 * fills the dialog with the localized name, description, matching bullet preview and price. It
 * also remembers the item's PlayerPrefs key, which YES then uses together with the price text to
 * check funds, raise the level and deduct the gold. Gold lives both in PlayerPrefs under
 * "MoneyStored" and in GameMaster.Instance.moneyStored, and UpdateGold copies the saved value into
 * the cached one.
 */
using System.Collections;
using UnityEngine;

public class AtkPanel : MonoBehaviour
{
    public UpgradeController upgradeController;
    public GameController gameController;
    public GameObject[] skillItems;
    public tk2dTextMesh goldLabel;
    public GameObject upgradeSkillPanel;
    public tk2dTextMesh name;
    public tk2dTextMesh content;
    public tk2dTextMesh currentGold;
    public GameObject SingleShotBullet;
    public GameObject TripleShotBullet;
    public GameObject LaserBullet;
    public tk2dTextMesh price;
    public GameObject limitReachedPanel;
    /// <summary>
    /// Set by SkillItemOnclick and read by YES, so a purchase only refers to the item most recently
    /// clicked.
    /// </summary>
    private string playerPrefName;
    public GameObject noMoneyPanel;

    void OnEnable()
    {
        UpdateGold();
    }

    /// <summary>
    /// Reloads the cached gold from PlayerPrefs so the label matches the saved amount whenever the
    /// panel is enabled or closed.
    /// </summary>
    void UpdateGold()
    {
        GameMaster.Instance.moneyStored = PlayerPrefs.GetInt("MoneyStored", 0);
        goldLabel.text = GameMaster.Instance.moneyStored.ToString();
    }

    private IEnumerator ShowLimitReachedPanel()
    {
        limitReachedPanel.SetActive(true);
        yield return new WaitForSeconds(2f);
        limitReachedPanel.SetActive(false);


    }

    /// <summary>
    /// After 1.5 seconds this closes the dialog and the attack panel as CloseUpgradeSkillPanel
    /// does, but without refreshing the gold.
    /// </summary>
    private IEnumerator ShowNoMoneyPanel()
    {
        noMoneyPanel.SetActive(true);
        yield return new WaitForSeconds(1.5f);
        upgradeController.AtkPanel.SetActive(false);
        upgradeSkillPanel.SetActive(false);
        noMoneyPanel.SetActive(false);
        upgradeController.ShowNguiLabels();
    }

    public void SkillItemOnclick(GameObject item)
    {
        AtkItem atkItem = item.GetComponent<AtkItem>();
        int level = PlayerPrefs.GetInt(atkItem.namePlayerPref, 0);
        // Only the three named weapons are refused past level 4; any other item opens the dialog
        // at any level.
        if (level > 4)
        {
            if (atkItem.name == "SingleShotNew" || atkItem.name == "TripleShotNew" || atkItem.name == "LaserNew")
            {
                StartCoroutine(ShowLimitReachedPanel());
                return;
            }
        }
        upgradeSkillPanel.SetActive(true);
        currentGold.text = GameMaster.Instance.moneyStored.ToString();
        string weaponName;
        switch (atkItem.name)
        {
            case "SingleShotNew":
                weaponName = "Single Ace";
                break;
            case "TripleShotNew":
                weaponName = "Triple Ace";
                break;
            case "LaserNew":
                weaponName = "Moon Ray";
                break;
            default:
                weaponName = null;
                break;
        }
        name.text = LocalizeText.Localize(weaponName);
        content.text = LocalizeText.Localize(atkItem.description);
        // All three previews are hidden first so that only the one matching this item ends up
        // visible.
        SingleShotBullet.SetActive(false);
        TripleShotBullet.SetActive(false);
        LaserBullet.SetActive(false);
        switch (atkItem.name)
        {
            case "SingleShotNew":
                SingleShotBullet.SetActive(true);
                break;
            case "TripleShotNew":
                TripleShotBullet.SetActive(true);
                break;
            case "LaserNew":
                LaserBullet.SetActive(true);
                break;
        }
        // YES later parses this text with int.Parse; realPrice holds a whole number because
        // AtkItem truncates it, e.g. "6750".
        price.text = atkItem.realPrice.ToString();
        playerPrefName = atkItem.namePlayerPref;
    }

    public void CloseUpgradeSkillPanel()
    {
        upgradeSkillPanel.SetActive(false);
        upgradeController.AtkPanel.SetActive(false);
        upgradeController.ShowNguiLabels();
        UpdateGold();
    }

    public void YES()
    {
        // A purchase is refused when no gold is saved or the cached gold is below the shown price,
        // e.g. 5000 gold against a price of 6750.
        if (PlayerPrefs.GetInt("MoneyStored", 0) == 0 || GameMaster.Instance.moneyStored < int.Parse(price.text))
        {
            StartCoroutine(ShowNoMoneyPanel());
            return;
        }
        int level = PlayerPrefs.GetInt(playerPrefName, 0);
        level++;
        PlayerPrefs.SetInt(playerPrefName, level);
        // The cached gold is reloaded from PlayerPrefs before the price is subtracted and saved
        // back.
        GameMaster.Instance.moneyStored = PlayerPrefs.GetInt("MoneyStored", 0);
        if (GameMaster.Instance.moneyStored >= int.Parse(price.text))
        {
            gameController.GetComponent<AudioSource>().PlayOneShot(gameController.audioManager.purchaseUpgrade);
            GameMaster.Instance.moneyStored -= int.Parse(price.text);
            PlayerPrefs.SetInt("MoneyStored", GameMaster.Instance.moneyStored);
            goldLabel.text = GameMaster.Instance.moneyStored.ToString();
            upgradeSkillPanel.SetActive(false);
            // Turning each item off and on runs AtkItem.OnEnable again, so its level markers and
            // price reflect the new level.
            for (int i = 0; i < skillItems.Length; i++)
            {
                skillItems[i].SetActive(false);
                skillItems[i].SetActive(true);
            }
            upgradeController.UpdateLabel();
        }

    }
}
