/*
 * Drives the upgrade shop screen, with PlayerPrefs holding the stored money, owned hatchlings and
 * their levels, consumable counts, weapon level and blessing. UpdateLabel reloads these into
 * GameMaster and the labels. ItemOnclick stores the tapped Item in selectedItem and opens either
 * the buy panel or a timed limit-reached notice. PurchaseItem then charges for selectedItem, saves
 * the new counts and money, and calls UpdateLabel again. The nguiLabels are hidden while panels
 * cover the screen and shown again when they close.
 */
using System.Collections;
using System.Collections.Generic;
using System;
using UnityEngine;

public class UpgradeController : MonoBehaviour
{
    public Player player;
    public GameController gameController;
    public HatchlingController hatchlingController;

    public GameObject skillPanel;

    public GameObject AtkPanel;

    public GameObject newSkillsPanel;

    public GameObject limitReachedPanel;

    public GameObject coinShopPanel;

    public GameObject frameSelect;

    /// <summary>
    /// Labels that are hidden while a panel or notice covers the shop; HideNguiLabels and
    /// ShowNguiLabels skip null entries.
    /// </summary>
    public GameObject[] nguiLabels;

    public GameObject leftHatchlingIcon;
    public GameObject rightHatchlingIcon;

    public GameObject leftHatchlingPuchased;
    public GameObject rightHatchlingPuchased;

    public GameObject hatchlingPanel;

    public GameObject detailsHolyArtifactPanel;

    public GameObject[] coinShopPanelLabels;

    // Labels:
    public tk2dTextMesh goldLabel;
    public tk2dTextMesh coinShopGoldLabel;

    public UILabel storedPowerShotLabel;
    public UILabel storedSlowLabel;
    public UILabel storedHF1500Label;

    public UILabel storedHF3000Label;
    public UILabel storedFinalFlightLabel;
    public tk2dTextMesh storedPolymorphPotionLabel;
    public UILabel weaponLevelLabel;
    public tk2dSprite weaponSprite;

    public GameObject defaultItem;
    public GameObject selectedWeaponLevelFrame;
    public GameObject selectedUpgradeLabel;

    public tk2dTextMesh selectedItemDescription;
    public tk2dTextMesh selectedItemName;
    public tk2dTextMesh selectedItemPrice;
    public tk2dSprite selectedItemSprite;

    public GameObject selectedItemDetails;
    // --------------

    private int storedPowerShot;
    private int storedSlow;
    private int storedHF1500;
    private int storedHF3000;
    private int storedFinalFlight;
    private int storedPolymorphPotion;

    /// <summary>
    /// Set by ItemOnclick and read by ShowOtherSkillsPanel, SelectedHatchling and PurchaseItem, so
    /// ItemOnclick must run before a purchase. For an owned hatchling, its price is overwritten
    /// with the cost of the next level.
    /// </summary>
    public Item selectedItem;

    public GameObject gg;

    public GoogleAnalyticsV4 GA;
    /// <summary>
    /// Filled from PlayerPrefs in OnEnable and sent as the user id with each purchase log.
    /// </summary>
    [HideInInspector]
    public string uuid;

    private AudioSource audioSource;

    /// <summary>
    /// Guarded by GA == null, so calling it from both Awake and OnEnable does no further work once
    /// GA is set. When a GAv4 object exists, GA takes its GoogleAnalyticsV4 component, which is
    /// added first if the object lacks one.
    /// </summary>
    private void CreateGAv4()
    {
        if (GA == null)
        {
            GameObject found = GameObject.Find("GAv4");
            if (found == null)
            {
                Debug.Log("Create GAv4 GameObject and Attached GoogleAnalyticsV4 Component.");
                found = new GameObject("GAv4", typeof(GoogleAnalyticsV4));
            }
            else
            {
                GA = found.GetComponent<GoogleAnalyticsV4>();
                if (GA == null)
                {
                    Debug.Log("Attached GoogleAnalyticsV4 Component.");
                    GA = found.AddComponent<GoogleAnalyticsV4>();
                }
            }
        }
    }

    private void Awake()
    {
        CreateGAv4();
    }

    private void Start()
    {
        // This AudioSource on the game controller plays the purchase sound in PurchaseItem.
        if (audioSource == null)
        {
            audioSource = gameController.GetComponent<AudioSource>();
        }
    }

    private void OnEnable()
    {
        // The id is the first group of a new GUID, which is eight hex digits. It is saved once so
        // later sessions reuse it.
        if (!PlayerPrefs.HasKey("uuid"))
        {
            Guid g = System.Guid.NewGuid();
            uuid = g.ToString().Split('-')[0];
            PlayerPrefs.SetString("uuid", uuid);
        }
        // Read back from PlayerPrefs on every enable, so the saved value replaces whatever the
        // field held.
        uuid = PlayerPrefs.GetString("uuid");
        CreateGAv4();
        GA.SetUserIDOverride(uuid);
        ShowNguiLabels();
        // Labels are refreshed on each enable, and the buy panel starts closed.
        UpdateLabel();
        newSkillsPanel.SetActive(false);
    }

    void OnDisable()
    {
        HideNguiLabels();
    }

    /// <summary>
    /// Shown when ShowOtherSkillsPanel rejects an item. The labels stay hidden for the 1.5 seconds
    /// the notice is up and are shown again afterwards.
    /// </summary>
    IEnumerator ShowLimitReachedPanel()
    {
        limitReachedPanel.SetActive(true);
        HideNguiLabels();
        yield return new WaitForSeconds(1.5f);
        limitReachedPanel.SetActive(false);
        ShowNguiLabels();
    }

    public void ShowCoinShopPanel()
    {
        coinShopPanel.SetActive(true);
    }

    /// <summary>
    /// Opening the coin shop leaves the labels as they are; closing it shows them.
    /// </summary>
    public void CloseCoinShopPanel()
    {
        coinShopPanel.SetActive(false);
        ShowNguiLabels();
    }

    public void UpdateLabel()
    {
        // Money is reloaded from PlayerPrefs, so any in-memory change to moneyStored must be saved
        // before this call or it is overwritten.
        GameMaster.Instance.moneyStored = PlayerPrefs.GetInt("MoneyStored", 0);
        goldLabel.text = GameMaster.Instance.moneyStored.ToString();
        coinShopGoldLabel.text = GameMaster.Instance.moneyStored.ToString();

        // Hatchling
        bool isLeftHatchling = PlayerPrefs.GetInt("LeftHatchling", 0) == 1;
        // A stored 1 means owned; any other value, including a missing key, counts as not owned.
        bool isRightHatchling = PlayerPrefs.GetInt("RightHatchling", 0) == 1;

        // The level text is set only when the hatchling is owned. Otherwise the hatchling object
        // is hidden and the purchase-slot object is shown instead.
        if (isLeftHatchling)
        {
            hatchlingController.leftLevel.text = "Lv." + PlayerPrefs.GetInt("LeftHatchlingLevel", 1).ToString();
        }
        hatchlingController.leftHatchling.SetActive(isLeftHatchling);
        leftHatchlingPuchased.SetActive(!isLeftHatchling);
        leftHatchlingIcon.SetActive(isLeftHatchling);

        if (isRightHatchling)
        {
            hatchlingController.rightLevel.text = "Lv." + PlayerPrefs.GetInt("RightHatchlingLevel", 1).ToString();
        }
        hatchlingController.rightHatchling.SetActive(isRightHatchling);
        rightHatchlingPuchased.SetActive(!isRightHatchling);
        rightHatchlingIcon.SetActive(isRightHatchling);

        // Coin shop labels:
        storedPowerShot = PlayerPrefs.GetInt("StoredPowerShot", 0);
        storedSlow = PlayerPrefs.GetInt("StoredSlow", 0);
        storedHF1500 = PlayerPrefs.GetInt("StoredHF1500", 0);
        storedHF3000 = PlayerPrefs.GetInt("StoredHF3000", 0);
        storedFinalFlight = PlayerPrefs.GetInt("StoredFinalFlight", 0);
        storedPolymorphPotion = PlayerPrefs.GetInt("StoredPolymorphPotion", 0);

        storedPowerShotLabel.text = storedPowerShot.ToString();
        storedSlowLabel.text = storedSlow.ToString();
        storedHF1500Label.text = storedHF1500.ToString();

        storedHF3000Label.text = storedHF3000.ToString();
        storedFinalFlightLabel.text = storedFinalFlight.ToString();
        storedPolymorphPotionLabel.text = storedPolymorphPotion.ToString();

        // Check current weapon's level
        GameMaster.Instance.playerBulletLevel = PlayerPrefs.GetInt(Constants.singleShotName, 0);
        // Weapon level is zero-based: level 0 shows "Lv.1", and the last index of player.bullets
        // shows "Max!". With 6 bullets, level 5 is max.
        if (GameMaster.Instance.playerBulletLevel + 1 == player.bullets.Length)
        {
            // At max only the label changes, and the weapon sprite keeps whatever it showed
            // before.
            weaponLevelLabel.text = LocalizeText.Localize("Max!");
        }
        else
        {
            weaponLevelLabel.text = LocalizeText.Localize("Lv.") + (GameMaster.Instance.playerBulletLevel + 1).ToString();
            // Sprite and scale come from the Bullet at the current level index, e.g. level 2 uses
            // player.bullets[2].
            weaponSprite.spriteId = player.bullets[GameMaster.Instance.playerBulletLevel].GetComponent<Bullet>().sprite.GetComponent<tk2dSprite>().spriteId;
            weaponSprite.scale = player.bullets[GameMaster.Instance.playerBulletLevel].GetComponent<Bullet>().sprite.GetComponent<tk2dSprite>().scale;
        }
    }

    /// <summary>
    /// Only switches between the attack panel for weapons and the skill panel for other items, and
    /// moves the selection frame. selectedItem is restored at the end, so this tap does not change
    /// what PurchaseItem buys.
    /// </summary>
    public void UpgradeOnclick(GameObject clickedObject)
    {
        Item previousItem = selectedItem;
        selectedItem = clickedObject.GetComponent<Item>();

        // Hide unecessary labels
        for (int i = 0; i < nguiLabels.Length; i++)
        {
            nguiLabels[i].SetActive(false);
        }
        AtkPanel.SetActive(selectedItem.isWeapon);
        skillPanel.SetActive(!selectedItem.isWeapon);
        // The frame becomes a child of the tapped object and sits at its centre, so it moves with
        // that object.
        frameSelect.transform.parent = clickedObject.transform;
        frameSelect.transform.localPosition = Vector3.zero;
        selectedItem = previousItem;
    }

    public void ItemOnclick(GameObject clickedObject)
    {
        selectedItem = clickedObject.GetComponent<Item>();

        // Order matters: the panel check runs first, then the generic description and price are
        // set, and SelectedHatchling then overwrites them for an owned hatchling.
        ShowOtherSkillsPanel();
        selectedItemDescription.text = LocalizeText.Localize(selectedItem.description);
        selectedItemPrice.text = selectedItem.price.ToString();

        // Hatchlings
        SelectedHatchling("Hatchling Left", "LeftHatchling");
        SelectedHatchling("Hatchling Right", "RightHatchling");

        selectedItemName.text = LocalizeText.Localize(selectedItem.name);
        
    }

    /// <summary>
    /// Acts only when the selected item has this display name and the hatchling is owned. The text
    /// offers the next level, and the price is the cost indexed by the current level, e.g. at level
    /// 3 the text names level 4 and the price is hatchingLevelCost[3]. That price is also written
    /// into selectedItem, so PurchaseItem charges it.
    /// </summary>
    private void SelectedHatchling(string name, string prefsName)
    {
        if (selectedItem.name == name && PlayerPrefs.GetInt(prefsName, 0) == 1)
        {
            string upgrId = prefsName + "UpgrID";
            string levelPrefsKey = prefsName + "Level";
            selectedItemDescription.text = LocalizeText.Localize(upgrId) + " " + (PlayerPrefs.GetInt(levelPrefsKey, 1) + 1) + LocalizeText.Localize(upgrId + "1");
            selectedItemPrice.text = hatchlingController.hatchingLevelCost[PlayerPrefs.GetInt(levelPrefsKey, 1)].ToString();
            selectedItem.price = hatchlingController.hatchingLevelCost[PlayerPrefs.GetInt(levelPrefsKey, 1)];
            // At level 25 only the description changes; the price is still read from index 25
            // above, and ShowOtherSkillsPanel refuses hatchlings at that level.
            if (PlayerPrefs.GetInt(levelPrefsKey, 1) == 25)
            {
                selectedItemDescription.text = LocalizeText.Localize("Maximum Level Reached");
            }
        }
    }

    /// <summary>
    /// Decides whether the tapped item can still be bought. Power shots must be below 9 stored and
    /// slows below 99, a hatchling below level 25, the stone only while no blessing is stored, and
    /// the three flight items always pass. Any other name, including the potion and the weapon
    /// upgrade, gets the limit-reached notice.
    /// </summary>
    public void ShowOtherSkillsPanel()
    {
        newSkillsPanel.SetActive(false);
        int level = 0;
        bool isValidCondition = false;
        switch (selectedItem.name)
        {
            case "Love Beam":
                isValidCondition = storedPowerShot < 9;
                break;
            case "Clock":
                isValidCondition = storedSlow < 99;
                break;
            case "Hatchling Right":
                {
                    // Here a missing level key reads as 0, while SelectedHatchling and
                    // PurchaseItem default it to 1.
                    level = PlayerPrefs.GetInt("RightHatchlingLevel", 0);
                    isValidCondition = level < 25;
                }
                break;
            case "Hatchling Left":
                {
                    level = PlayerPrefs.GetInt("LeftHatchlingLevel", 0);
                    isValidCondition = level < 25;
                }

                break;
            case "Twilight Stone":
                isValidCondition = PlayerPrefs.GetInt("AngelBless", 0) == 0;
                break;
            case "Cosmic Start":
            case "Starlight Journey":
            case "Touch Up":
                isValidCondition = true;
                break;
        }
        if (isValidCondition)
        {
            ChangeSpriteLanguage csl = newSkillsPanel.GetComponentInChildren<ChangeSpriteLanguage>();
            // level stays 0 for items that are not hatchlings, so only a hatchling with a stored
            // level uses the second sprite set.
            csl.SpriteBaseName = level > 0 ? "upgradeitems2" : "upgradeitems";
            newSkillsPanel.SetActive(true);
        }
        else
        {
            StartCoroutine(ShowLimitReachedPanel());
        }
    }

    public void PurchaseItem()
    {
        // selectedItem.price is the item's own price, or for an owned hatchling the upgrade cost
        // set by SelectedHatchling. Without enough money only a debug message is logged.
        if (GameMaster.Instance.moneyStored >= selectedItem.price)
        {
            // The sound and the analytics log come before the switch, so they happen for any name,
            // including cases that charge nothing.
            audioSource.PlayOneShot(gameController.audioManager.purchaseUpgrade);
            GA.LogItem(uuid, selectedItem.name, selectedItem.name, "Alice Coins", selectedItem.price, 1);
            Debug.Log(uuid + ", " + selectedItem.name + ", " + selectedItem.name + ", Alice Coins, " + selectedItem.price + ", 1");

            switch (selectedItem.name)
            {
                case "Love Beam":
                    // Each consumable case adds one to its count and saves it, then saves the
                    // reduced money before UpdateLabel, which reloads money from PlayerPrefs.
                    storedPowerShot = storedPowerShot + 1;
                    PlayerPrefs.SetInt("StoredPowerShot", storedPowerShot);

                    GameMaster.Instance.moneyStored -= selectedItem.price;
                    PlayerPrefs.SetInt("MoneyStored", GameMaster.Instance.moneyStored);
                    UpdateLabel();
                    break;

                case "Clock":
                    storedSlow = storedSlow + 1;
                    PlayerPrefs.SetInt("StoredSlow", storedSlow);
                    GameMaster.Instance.moneyStored -= selectedItem.price;
                    PlayerPrefs.SetInt("MoneyStored", GameMaster.Instance.moneyStored);
                    UpdateLabel();
                    break;

                case "Cosmic Start":
                    storedHF1500 = storedHF1500 + 1;
                    PlayerPrefs.SetInt("StoredHF1500", storedHF1500);
                    GameMaster.Instance.moneyStored -= selectedItem.price;
                    PlayerPrefs.SetInt("MoneyStored", GameMaster.Instance.moneyStored);
                    UpdateLabel();
                    break;

                case "Starlight Journey":
                    storedHF3000 = storedHF3000 + 1;
                    PlayerPrefs.SetInt("StoredHF3000", storedHF3000);
                    GameMaster.Instance.moneyStored -= selectedItem.price;
                    PlayerPrefs.SetInt("MoneyStored", GameMaster.Instance.moneyStored);
                    UpdateLabel();
                    break;

                case "Touch Up":
                    storedFinalFlight = storedFinalFlight + 1;
                    PlayerPrefs.SetInt("StoredFinalFlight", storedFinalFlight);
                    GameMaster.Instance.moneyStored -= selectedItem.price;
                    PlayerPrefs.SetInt("MoneyStored", GameMaster.Instance.moneyStored);
                    UpdateLabel();
                    break;

                case "Polymorph Potion":
                    storedPolymorphPotion = storedPolymorphPotion + 1;
                    PlayerPrefs.SetInt("StoredPolymorphPotion", storedPolymorphPotion);
                    GameMaster.Instance.moneyStored -= selectedItem.price;
                    PlayerPrefs.SetInt("MoneyStored", GameMaster.Instance.moneyStored);
                    UpdateLabel();
                    break;

                case "Upgrade weapon":
                    break;

                case "Hatchling Left":
                    {
                        // A first purchase sets the owned flag and level 1 at the item price.
                        // Later purchases raise the level by one and charge the price shown in the
                        // label, which SelectedHatchling filled with the same cost, e.g. level 4
                        // becomes 5 at hatchingLevelCost[4].
                        int level = PlayerPrefs.GetInt("LeftHatchlingLevel", 1);
                        if (PlayerPrefs.GetInt("LeftHatchling", 0) == 0)
                        {
                            // Mua sứ giả mới
                            PlayerPrefs.SetInt("LeftHatchling", 1);
                            PlayerPrefs.SetInt("LeftHatchlingLevel", 1);
                            GameMaster.Instance.moneyStored -= selectedItem.price;
                            PlayerPrefs.SetInt("MoneyStored", GameMaster.Instance.moneyStored);
                        }
                        else
                        {
                            level = level + 1;
                            PlayerPrefs.SetInt("LeftHatchlingLevel", level);
                            GameMaster.Instance.moneyStored -= int.Parse(selectedItemPrice.text);
                            PlayerPrefs.SetInt("MoneyStored", GameMaster.Instance.moneyStored);
                        }
                        UpdateLabel();

                        // Turning the panel off and on again makes its components run OnDisable
                        // and OnEnable after the saved change.
                        hatchlingPanel.SetActive(false);
                        hatchlingPanel.SetActive(true);
                    }
                    break;

                case "Hatchling Right":
                    {
                        // Same flow as the left hatchling, using the Right keys.
                        int level = PlayerPrefs.GetInt("RightHatchlingLevel", 1);
                        if (PlayerPrefs.GetInt("RightHatchling", 0) == 0)
                        {
                            // Mua sứ giả mới
                            PlayerPrefs.SetInt("RightHatchling", 1);
                            PlayerPrefs.SetInt("RightHatchlingLevel", 1);
                            GameMaster.Instance.moneyStored -= selectedItem.price;
                            PlayerPrefs.SetInt("MoneyStored", GameMaster.Instance.moneyStored);
                        }
                        else
                        {
                            level = level + 1;
                            PlayerPrefs.SetInt("RightHatchlingLevel", level);
                            GameMaster.Instance.moneyStored -= int.Parse(selectedItemPrice.text);
                            PlayerPrefs.SetInt("MoneyStored", GameMaster.Instance.moneyStored);
                        }
                        UpdateLabel();

                        hatchlingPanel.SetActive(false);
                        hatchlingPanel.SetActive(true);
                    }
                    break;

                case "Twilight Stone":
                    // Only a player without a blessing can buy one. The stored blessing is a
                    // random value from 1 to 7, since the int upper bound is excluded, and the
                    // main menu is told to refresh.
                    if (PlayerPrefs.GetInt("AngelBless", 0) == 0)
                    {
                        PlayerPrefs.SetInt("AngelBless", UnityEngine.Random.Range(1, 8));
                        FindObjectOfType<MainMenu>().UpdateAngelBless();
                        GameMaster.Instance.moneyStored -= selectedItem.price;
                        PlayerPrefs.SetInt("MoneyStored", GameMaster.Instance.moneyStored);
                        UpdateLabel();
                    }
                    break;

                default:
                    break;
            }
        }
        else
        {
            Debug.Log("KHONG DU TIEN MA DOI MUA AK??? =))");
        }
    }

    /// <summary>
    /// Both close handlers show every label again, close their own panel and refresh the labels
    /// from PlayerPrefs.
    /// </summary>
    public void CloseSkillPanel()
    {
        for (int i = 0; i < nguiLabels.Length; i++)
        {
            nguiLabels[i].SetActive(true);
        }
        skillPanel.SetActive(false);
        UpdateLabel();
    }

    public void CloseAtkPanel()
    {
        for (int i = 0; i < nguiLabels.Length; i++)
        {
            nguiLabels[i].SetActive(true);
        }
        AtkPanel.SetActive(false);
        UpdateLabel();
    }

    /// <summary>
    /// Null entries are skipped, so a destroyed or unassigned label does not stop the loop.
    /// </summary>
    public void HideNguiLabels()
    {
        for (int i = 0; i < nguiLabels.Length; i++)
        {
            if (nguiLabels[i] != null)
            {
                nguiLabels[i].SetActive(false);
            }
        }
    }

    public void ShowNguiLabels()
    {
        for (int i = 0; i < nguiLabels.Length; i++)
        {
            if (nguiLabels[i] != null)
            {
                nguiLabels[i].SetActive(true);
            }
        }
    }
}
