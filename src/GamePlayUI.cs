/*
 * Manages the in-run HUD's start-of-run item prompt and boss warning. Each time the HUD is
 * enabled, it checks the three stored start items in PlayerPrefs. If any count is above zero, it
 * shows the panel and sets UseItemConfirm, which GameController.InitGameplay waits on until
 * DontUseItem or an item use releases it.
 */
using UnityEngine;


public class GamePlayUI : MonoBehaviour {

	public GameController gameController;
	public tk2dTextMesh hf1500count;
	public tk2dTextMesh hf3000count;
        public tk2dTextMesh polymorphPotionCount;
	public tk2dTextMesh finalFlightCount;
	public GameObject bossWarning;
	public tk2dTextMesh bossLv;
	public tk2dTextMesh bossName;
    /// <summary>
    /// Set only by ShowStoredItems; true means InitGameplay must wait for a choice.
    /// </summary>
    public bool UseItemConfirm {get; set;}
    public bool DontUse{get; set;}
    public GameObject LaserIcon, SingleAceIcon, TripleAceIcon;
	// Use this for initialization

	void OnEnable () {
		Initialize();
	}

	public void Initialize()
	{
        DontUse = false;
		bossWarning.SetActive(false);
		ShowStoredItems();
	}

	void ShowStoredItems()
	{
                // Everything starts hidden, so an item with a zero count never shows.
                UseItemConfirm = false;
		gameController.StoredItemPanelAtStart.SetActive(false);
		gameController.HF1500AtStart.SetActive(false);
		gameController.HF3000AtStart.SetActive(false);
                gameController.polymorphPotionAtStart.SetActive(false);
		
		int hyper1500 = PlayerPrefs.GetInt("StoredHF1500", 0);
		int hyper3000 = PlayerPrefs.GetInt("StoredHF3000", 0);
		int potion = PlayerPrefs.GetInt("StoredPolymorphPotion", 0);
		if(0 < hyper1500 || 0 < hyper3000 || 0 < potion)
		{
                        UseItemConfirm = true;
                        gameController.StoredItemPanelAtStart.GetComponent<UseItemConfirmController>().IsStart = true;
			gameController.StoredItemPanelAtStart.SetActive(true);
			if(0 < hyper1500)
			{
				gameController.HF1500AtStart.SetActive(true);
                                hf1500count.text = hyper1500.ToString();
			}
			if(0 < hyper3000)
			{
				gameController.HF3000AtStart.SetActive(true);
				hf3000count.text = hyper3000.ToString();
			}
			// When both hyper flights are shown, they are moved to x -1 and 1 so they sit side by
			// side; otherwise each keeps its existing position.
			if(0 < hyper1500 && 0 < hyper3000)
			{
				gameController.HF1500AtStart.transform.localPosition = new Vector3(-1, -0.75f, 0);
				gameController.HF3000AtStart.transform.localPosition = new Vector3(1, -0.75f, 0);
			}
			if(0 < potion)
			{
				gameController.polymorphPotionAtStart.SetActive(true);
				polymorphPotionCount.text = potion.ToString();	
			}
			// finalFlight is hidden only when the panel is shown.
			gameController.finalFlight.SetActive(false);
		}
	}

	public void ShowBossWarning(string level, string name)
	{
		bossWarning.SetActive(true);
		bossLv.text = "lvl " + level;
		bossName.text = name;
		bossName.scale = new Vector3(3.795f, 3.795f, 3.3f);
	}
        public void DontUseItem()
        {
            // Ignored while paused, so the panel stays up and InitGameplay keeps waiting.
            if(GameMaster.Instance.pause)
            {
                return; 
            }
            DontUse = true;
            gameController.StoredItemPanelAtStart.SetActive(false);
        }
}
