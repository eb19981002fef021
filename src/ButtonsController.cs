/*
 * Handles the menu and in-game button callbacks: it switches panels, steps through four tutorial
 * pages, keeps the two pairs of music and sound toggles in sync, and pauses, retries or quits a
 * run. Much of its state is shared through the GameMaster singleton flags (pause, start, endGame,
 * level, isMusicOn, isSoundOn) and through PlayerPrefs keys. OnEnable has to run first, because it
 * fetches the audio source and the tutorial animators that the toggle and tutorial methods use.
 * Retry and quit stop the coroutines running on the player, the game controller and both
 * hatchlings before they reset the run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using System.Collections;

public class ButtonsController : MonoBehaviour {

	public GameController gameController;
	public UpgradeController upgradeController;
	public Player player;

	//Panel Game Objects
	public GameObject mainMenu;		//MainMenu GameObject
	public GameObject profile;		//Profile GameObject
	public GameObject ranking;		//Ranking GameObject
	public GameObject hatchling;	//Hatchling GameObject
	public GameObject optionPanel;	//Options GameObject
	public GameObject pausePanel;	//Pause Panel
	public GameObject pauseConfirmPanel;	//pause confirmation
	public GameObject resultPanel;	//Result Panel
	public GameObject upgradePanel;
	public GameObject coinShopPanel;
	public GameObject tapToStartButton;
	public GameObject titlePanel;
	public GameObject twilightStonePanel;
	public GameObject movementPanel;
	public GameObject monsterPanel;
	public GameObject weaponsPanel;
	public GameObject shopPanel;
	public GameObject originalBackground;
	public GameObject tutBackground;
	public GameObject uiRootObject;
	public GameObject playerVisibleObject;

	//Tutorial objects
	public GameObject tutMove_TouchButton;
	public GameObject tutMove_TouchButton1;
	public GameObject tutMonster_TouchButton;
	public GameObject tutMonster_TouchButton1;
	public GameObject tutWeapons_TouchButton;
	public GameObject tutWeapons_TouchButton1;
	public GameObject tutWeapons_TouchButton2;
	public GameObject tutShop_TouchButton;
	public GameObject tutShop_TouchButton1;
	public GameObject tutShop_TouchButton2;
	public GameObject tutShop_TouchButton3;
	public GameObject tutShop_TouchButton4;
	public GameObject tutShop_TouchButton5;
	public GameObject japanese_tutMove_TouchButton;
	public GameObject japanese_tutMove_TouchButton1;
	public GameObject japanese_tutMonster_TouchButton;
	public GameObject japanese_tutMonster_TouchButton1;
	public GameObject japanese_tutWeapons_TouchButton;
	public GameObject japanese_tutWeapons_TouchButton1;
	public GameObject japanese_tutWeapons_TouchButton2;
    public GameObject japanese_tutShop_TouchButton;
	public GameObject japanese_tutShop_TouchButton1;
	public GameObject japanese_tutShop_TouchButton2;
	public GameObject japanese_tutShop_TouchButton3;

    //Poke-Dic objects
    public GameObject dicoPanel;
	public GameObject dicoImg;

	//panel toggles
	public tk2dUIToggleButton optionToggle;			//Toggle to display options
	public tk2dUIToggleButton musicToggle;			//Toggle to mute music
	public tk2dUIToggleButton musicToggleOnPause;	//Toggle to mute music (pause screen)
	public tk2dUIToggleButton soundToggle;			//Toggle to mute audio
	public tk2dUIToggleButton soundToggleOnPause;	//Toggle to mute audio (pause screen)

	public GameObject tutMoveAnimation;
	public GameObject tutMonsterAnimation;
	public GameObject tutWeaponsAnimation;
	public GameObject tutShopAnimation;

	public tk2dSpriteAnimator tk2dSpriteAnimatorMovement;
	public tk2dSpriteAnimator tk2dSpriteAnimatorMonster;
	public tk2dSpriteAnimator tk2dSpriteAnimatorWeapons;
	public tk2dSpriteAnimator tk2dSpriteAnimatorShop;

	/// <summary>
	/// Fetched in OnEnable. AudioToggleCore turns this source on and off from the music flag.
	/// </summary>
	private AudioSource audioSource;					//backgroundMusic AudioSource

	public enum LanguageType {
		Japanese,
		English
	}

	/// <summary>
	/// A group of tutorial buttons plus the index of the one button in the group to leave visible.
	/// </summary>
	public class LanguageData {
		public int activeIndex;
		public GameObject[] buttons;

		public LanguageData(int activeIndex, GameObject[] buttons) {
			this.activeIndex = activeIndex;
			this.buttons = buttons;
		}
	}

	void OnEnable(){

		if(audioSource == null) {
			audioSource = GetComponent<AudioSource>();
		}

		//MUSIC toggle
		GameMaster.Instance.isMusicOn = bool.Parse(PlayerPrefs.GetString("MusicToggle","true"));
		musicToggle.IsOn = GameMaster.Instance.isMusicOn;

		//SOUND toggle
		GameMaster.Instance.isSoundOn = bool.Parse(PlayerPrefs.GetString("SoundToggle","true"));
		// Only the main-screen toggles are set here; PauseOnclick syncs the pause-screen pair when
		// the pause panel opens.
		soundToggle.IsOn = GameMaster.Instance.isSoundOn;
		
		// The background music source follows the music flag.
		audioSource.enabled = GameMaster.Instance.isMusicOn;
        upgradeController.ShowNguiLabels();

		// Cached here so the tutorial page methods can start and stop each page's animation.
		tk2dSpriteAnimatorMovement = tutMoveAnimation.GetComponent<tk2dSpriteAnimator>();
		tk2dSpriteAnimatorMonster = tutMonsterAnimation.GetComponent<tk2dSpriteAnimator>();
		tk2dSpriteAnimatorWeapons = tutWeaponsAnimation.GetComponent<tk2dSpriteAnimator>();
		tk2dSpriteAnimatorShop = tutShopAnimation.GetComponent<tk2dSpriteAnimator>();

    }

    //TwilightStone Panel

    public void ShowTwilightStonePanel()
	{
		// The whole UI root is hidden while this panel shows; CloseTwilightStonePanel restores it.
		uiRootObject.SetActive(false);
		twilightStonePanel.SetActive(true);
	}

	public void CloseTwilightStonePanel()
	{
		twilightStonePanel.SetActive(false);
        uiRootObject.SetActive(true);
    }

    /**
     * 
     * TUTORIAL SECTION
     * 
     * **/

    private void SelectLanguageCore(params LanguageData[] args) {
		// args[1] is the default set and args[0] is used only when the device language is
		// Japanese. Every button in the chosen set is hidden and then the button at activeIndex is
		// shown. For example, index 2 on a three-button set leaves only the third button visible.
		// The other language's set is left untouched.
		LanguageData dataToUse = args[1];

		if(Application.systemLanguage == SystemLanguage.Japanese) {
			dataToUse = args[0];
		}

		for (int i = 0; i < dataToUse.buttons.Length; i++) {
			dataToUse.buttons[i].SetActive(false);
		}

		dataToUse.buttons[dataToUse.activeIndex].SetActive(true);
	}

	private void AnimatorController(tk2dSpriteAnimator animator, bool isPlay) {
		animator.enabled = isPlay;
		// Stop runs in both cases, so turning an animator off also halts it, and turning it on
		// restarts playback.
		animator.Stop();
		
		if (isPlay) {
			animator.Play();
		}
		
	}

    /// <summary>
    /// Entry from the main menu into the tutorial. Pages go movement, monster, weapons, shop. Each
    /// forward or back step turns off the previous page's animator and starts the new one, so only
    /// one tutorial animation runs at a time.
    /// </summary>
    public void goToMovementPage()
    {
		//hide player upfront
		playerVisibleObject.SetActive(false);
		originalBackground.SetActive(false);
		tutBackground.SetActive(true);

        mainMenu.SetActive(false);
        movementPanel.SetActive(true);

		// A page always opens on its first button (index 0).
		SelectLanguageCore(
			new LanguageData(
				0, new GameObject[] {
					japanese_tutMove_TouchButton, japanese_tutMove_TouchButton1
				}
			),
			new LanguageData(
				0, new GameObject[] {
					tutMove_TouchButton, tutMove_TouchButton1
				}
			)
		);
		AnimatorController(tk2dSpriteAnimatorMovement, true);
    }
    public void goToMonsterPage()
    {
        movementPanel.SetActive(false);
        monsterPanel.SetActive(true);

		SelectLanguageCore(
			new LanguageData(
				0, new GameObject[] {
					japanese_tutMonster_TouchButton, japanese_tutMonster_TouchButton1
				}
			),
			new LanguageData(
				0, new GameObject[] {
					tutMonster_TouchButton, tutMonster_TouchButton1
				}
			)
		);

		AnimatorController(tk2dSpriteAnimatorMovement, false);
		AnimatorController(tk2dSpriteAnimatorMonster, true);
    }
    public void goToWeaponsPage()
    {
        monsterPanel.SetActive(false);
        weaponsPanel.SetActive(true);

		SelectLanguageCore(
			new LanguageData(
				0, new GameObject[] {
					japanese_tutWeapons_TouchButton, japanese_tutWeapons_TouchButton1, japanese_tutWeapons_TouchButton2
				}
			),
			new LanguageData(
				0, new GameObject[] {
					tutWeapons_TouchButton, tutWeapons_TouchButton1, tutWeapons_TouchButton2
				}
			)
		);

		AnimatorController(tk2dSpriteAnimatorMonster, false);
		AnimatorController(tk2dSpriteAnimatorWeapons, true);
	}
    public void goToShopPage()
    {
        weaponsPanel.SetActive(false);
		shopPanel.SetActive(true);

		// The Japanese shop set has four buttons and the English set has five.
		SelectLanguageCore(
			new LanguageData(
				0, new GameObject[] {
					japanese_tutShop_TouchButton, japanese_tutShop_TouchButton1, japanese_tutShop_TouchButton2, japanese_tutShop_TouchButton3
				}
			),
			new LanguageData(
				0, new GameObject[] {
					tutShop_TouchButton, tutShop_TouchButton1, tutShop_TouchButton2, tutShop_TouchButton3, tutShop_TouchButton4
				}
			)
		);

		AnimatorController(tk2dSpriteAnimatorWeapons, false);
		AnimatorController(tk2dSpriteAnimatorShop, true);
	}
    /// <summary>
    /// The Btn methods only change which button of the current page is visible; they leave panels
    /// and animators alone. The Home variants go back to index 0.
    /// </summary>
    public void goToMonsterBtn1()
    {
		SelectLanguageCore(
			new LanguageData(
				1, new GameObject[] {
					japanese_tutMonster_TouchButton, japanese_tutMonster_TouchButton1
				}
			),
			new LanguageData(
				1, new GameObject[] {
					tutMonster_TouchButton, tutMonster_TouchButton1
				}
			)
		);
	}
    public void goToMonsterBtnHome()
    {
		SelectLanguageCore(
			new LanguageData(
				0, new GameObject[] {
					japanese_tutMonster_TouchButton, japanese_tutMonster_TouchButton1
				}
			),
			new LanguageData(
				0, new GameObject[] {
					tutMonster_TouchButton, tutMonster_TouchButton1
				}
			)
		);
	}
    public void goToWeaponsBtn1()
    {
		SelectLanguageCore(
			new LanguageData(
				1, new GameObject[] {
					japanese_tutWeapons_TouchButton, japanese_tutWeapons_TouchButton1, japanese_tutWeapons_TouchButton2
				}
			),
			new LanguageData(
				1, new GameObject[] {
					tutWeapons_TouchButton, tutWeapons_TouchButton1, tutWeapons_TouchButton2
				}
			)
		);
	}
    public void goToWeaponsBtn2()
    {
		SelectLanguageCore(
			new LanguageData(
				2, new GameObject[] {
					japanese_tutWeapons_TouchButton, japanese_tutWeapons_TouchButton1, japanese_tutWeapons_TouchButton2
				}
			),
			new LanguageData(
				2, new GameObject[] {
					tutWeapons_TouchButton, tutWeapons_TouchButton1, tutWeapons_TouchButton2
				}
			)
		);
	}
    public void goToWeaponsBtnHome()
    {
		SelectLanguageCore(
			new LanguageData(
				0, new GameObject[] {
					japanese_tutWeapons_TouchButton, japanese_tutWeapons_TouchButton1, japanese_tutWeapons_TouchButton2
				}
			),
			new LanguageData(
				0, new GameObject[] {
					tutWeapons_TouchButton, tutWeapons_TouchButton1, tutWeapons_TouchButton2
				}
			)
		);
	}
    public void goToShopBtn1()
    {
		SelectLanguageCore(
			new LanguageData(
				1, new GameObject[] {
					japanese_tutShop_TouchButton, japanese_tutShop_TouchButton1, japanese_tutShop_TouchButton2, japanese_tutShop_TouchButton3
				}
			),
			new LanguageData(
				1, new GameObject[] {
					tutShop_TouchButton, tutShop_TouchButton1, tutShop_TouchButton2, tutShop_TouchButton3, tutShop_TouchButton4
				}
			)
		);
	}
    public void goToShopBtn2()
    {
		SelectLanguageCore(
			new LanguageData(
				2, new GameObject[] {
					japanese_tutShop_TouchButton, japanese_tutShop_TouchButton1, japanese_tutShop_TouchButton2, japanese_tutShop_TouchButton3
				}
			),
			new LanguageData(
				2, new GameObject[] {
					tutShop_TouchButton, tutShop_TouchButton1, tutShop_TouchButton2, tutShop_TouchButton3, tutShop_TouchButton4
				}
			)
		);
	}
    public void goToShopBtn3()
    {
		SelectLanguageCore(
			new LanguageData(
				3, new GameObject[] {
					japanese_tutShop_TouchButton, japanese_tutShop_TouchButton1, japanese_tutShop_TouchButton2, japanese_tutShop_TouchButton3
				}
			),
			new LanguageData(
				3, new GameObject[] {
					tutShop_TouchButton, tutShop_TouchButton1, tutShop_TouchButton2, tutShop_TouchButton3, tutShop_TouchButton4
				}
			)
		);
	}
    public void goToShopBtn4()
    {
		// The Japanese slot is given null; only the English shop set has a fifth button at index
		// 4.
		SelectLanguageCore(null, new LanguageData(
			4, new GameObject[] {
				tutShop_TouchButton, tutShop_TouchButton1, tutShop_TouchButton2, tutShop_TouchButton3, tutShop_TouchButton4
			}
		));
	}
    public void goToShopBtnHome()
    {
		SelectLanguageCore(
			new LanguageData(
				0, new GameObject[] {
					japanese_tutShop_TouchButton, japanese_tutShop_TouchButton1, japanese_tutShop_TouchButton2, japanese_tutShop_TouchButton3
				}
			),
			new LanguageData(
				0, new GameObject[] {
					tutShop_TouchButton, tutShop_TouchButton1, tutShop_TouchButton2, tutShop_TouchButton3, tutShop_TouchButton4
				}
			)
		);
	}
    /// <summary>
    /// Shows the second movement button; goBackToTutorialMovementButton returns to the first.
    /// </summary>
    public void goToTutorialMovementButton()
    {
		SelectLanguageCore(
			new LanguageData(
				1, new GameObject[] {
					japanese_tutMove_TouchButton, japanese_tutMove_TouchButton1
				}
			),
			new LanguageData(
				1, new GameObject[] {
					tutMove_TouchButton, tutMove_TouchButton1
				}
			)
		);
	}

   
	public void CloseTitlePanel() {
		// The upgrade labels are hidden together with the title panel.
		titlePanel.SetActive(false);
		upgradeController.HideNguiLabels();
    }

	public void ShowTitlePanel() {
		// Loading the Title scene discards this scene's objects and state; BackButton does the
		// same.
		SceneManager.LoadScene ("Title");
	}

    public void goBackToTutorialMovementButton()
    {
		SelectLanguageCore(
			new LanguageData(
				0, new GameObject[] {
					japanese_tutMove_TouchButton, japanese_tutMove_TouchButton1
				}
			),
			new LanguageData(
				0, new GameObject[] {
					tutMove_TouchButton, tutMove_TouchButton1
				}
			)
		);
	}

    /// <summary>
    /// Hides the tutorial pages and turns off their animators.
    /// </summary>
    public void goToMainMenu()
    {
		// Closes whichever tutorial page is open by hiding all four pages and stopping all four
		// animators, so it works from any page.
		playerVisibleObject.SetActive (false);
        monsterPanel.SetActive(false);
        movementPanel.SetActive(false);
        weaponsPanel.SetActive(false);
        shopPanel.SetActive(false);

		originalBackground.SetActive(true);
        mainMenu.SetActive(true);
		AnimatorController(tk2dSpriteAnimatorMovement, false);
		AnimatorController(tk2dSpriteAnimatorMonster, false);
		AnimatorController(tk2dSpriteAnimatorWeapons, false);
        AnimatorController(tk2dSpriteAnimatorShop, false);

        tutBackground.SetActive(false);
    }

    /// <summary>
    /// The back methods mirror the forward ones: they show the earlier page at index 0 and swap
    /// which animator runs.
    /// </summary>
    public void goBackToMovementPage()
    {
        monsterPanel.SetActive(false);
        movementPanel.SetActive(true);

		SelectLanguageCore(
			new LanguageData(
				0, new GameObject[] {
					japanese_tutMove_TouchButton, japanese_tutMove_TouchButton1
				}
			),
			new LanguageData(
				0, new GameObject[] {
					tutMove_TouchButton, tutMove_TouchButton1
				}
			)
		);

        AnimatorController(tk2dSpriteAnimatorMonster, false);
        AnimatorController(tk2dSpriteAnimatorMovement, true);
    }
    public void goBackToMonstersPage()
    {
        weaponsPanel.SetActive(false);
        monsterPanel.SetActive(true);

		SelectLanguageCore(
			new LanguageData(
				0, new GameObject[] {
					japanese_tutMonster_TouchButton, japanese_tutMonster_TouchButton1
				}
			),
			new LanguageData(
				0, new GameObject[] {
					tutMonster_TouchButton, tutMonster_TouchButton1
				}
			)
		);

		AnimatorController(tk2dSpriteAnimatorWeapons, false);
        AnimatorController(tk2dSpriteAnimatorMonster, true);
    }
    public void goBackToWeaponsPage()
    {
        shopPanel.SetActive(false);
        weaponsPanel.SetActive(true);

		SelectLanguageCore(
			new LanguageData(
				0, new GameObject[] {
					japanese_tutWeapons_TouchButton, japanese_tutWeapons_TouchButton1, japanese_tutWeapons_TouchButton2
				}
			),
			new LanguageData(
				0, new GameObject[] {
					tutWeapons_TouchButton, tutWeapons_TouchButton1, tutWeapons_TouchButton2
				}
			)
		);

		AnimatorController(tk2dSpriteAnimatorShop, false);
        AnimatorController(tk2dSpriteAnimatorWeapons, true);
    }

    /// <summary>
    /// This only swaps panels. Unlike goToMovementPage, it changes no backgrounds, buttons or
    /// animators.
    /// </summary>
    public void goToTutorialPage()
    {
        mainMenu.SetActive(false);
        movementPanel.SetActive(true);
    }


    public void CoinShopClose()
    {
		coinShopPanel.SetActive(false);
        upgradeController.ShowNguiLabels();
    }

	public void StartOnclick() {
		
		mainMenu.SetActive(false);
		optionPanel.SetActive(false);

		// The coroutine runs on this component, so it is tied to this object staying active.
		StartCoroutine(gameController.InitGameplay());
	}

	public void ShowProfile() {
		
		mainMenu.SetActive(false);
		optionPanel.SetActive(false);	//optionを消す
		profile.SetActive(true);

		if (optionToggle != null) {
			// Resetting the toggle keeps it consistent with the hidden option panel, because
			// OptionToggleClick shows the panel from the toggle's state.
			optionToggle.IsOn = false;
		}

	}

	public void BackButton() {
		SceneManager.LoadScene ("Title");
	}

	public void ShowRanking() {
	
		mainMenu.SetActive(false);
		optionPanel.SetActive(false);
		ranking.SetActive(true);

	}

	public void CloseRanking() {
		
		ranking.SetActive(false);
		mainMenu.SetActive(true);

	}

	public void CloseProfile() {
        upgradeController.HideNguiLabels();
        profile.SetActive(false);
		mainMenu.SetActive(true);
	}

	public void ShowHatchling() {
		
		mainMenu.SetActive(false);
		optionPanel.SetActive(false);
		optionToggle.IsOn = false;
		hatchling.SetActive(true);

	}

	public void CloseHatchling() {
        hatchling.SetActive(false);
        mainMenu.SetActive(true);
	}

	public void ShowOption() {
		upgradeController.HideNguiLabels();
		optionPanel.SetActive(true);
	}

	public void OptionToggleClick() {
		upgradeController.HideNguiLabels();
		// The panel's visibility follows the toggle's state after the click.
		optionPanel.SetActive(optionToggle.IsOn);
	}

	public void CloseOption() {
		
		optionPanel.SetActive(false);
        // Brings back the labels that ShowOption and OptionToggleClick hid.
        upgradeController.ShowNguiLabels();
	}

	/// <summary>
	/// clicked is the toggle just clicked and twin its twin on the other screen; both end up with
	/// the same state and the value is saved as "True" or "False".
	/// </summary>
	private void AudioToggleCore(ref bool isOn, tk2dUIToggleButton twin, tk2dUIToggleButton clicked, string key, bool isMusic) {
		// isOn is a ref to a GameMaster field, so this writes the shared flag directly. The twin
		// is forced to the same state and the value is saved as "True" or "False".
		isOn = clicked.IsOn;
		twin.IsOn = clicked.IsOn;
		PlayerPrefs.SetString(key,isOn.ToString());
		// The music source always follows the music flag, whichever toggle was clicked. Turning
		// music off disables it; a sound click re-applies the unchanged music flag.
		audioSource.enabled = GameMaster.Instance.isMusicOn;

		// Music starts playing when turned on; the sound toggle leaves the music source as it is.
		if (audioSource.enabled && isMusic) {
			audioSource.Play();
		}
	}

	public void MusicToggleClick() {
		// On the main screen the pause-screen toggle is the twin; the OnPause variants swap the
		// two roles.
		AudioToggleCore(ref GameMaster.Instance.isMusicOn, musicToggleOnPause, musicToggle, "MusicToggle", true);
	}

	public void MusicToggleClickOnPause() {
		AudioToggleCore(ref GameMaster.Instance.isMusicOn, musicToggle, musicToggleOnPause, "MusicToggle", true);
    }

    public void SoundToggleClick() {
		AudioToggleCore(ref GameMaster.Instance.isSoundOn, soundToggleOnPause, soundToggle, "SoundToggle", false);
    }

	public void SoundToggleClickOnPause() {
		AudioToggleCore(ref GameMaster.Instance.isSoundOn, soundToggle, soundToggleOnPause, "SoundToggle", false);
	}


	public void PauseOnclick() {
		// Pausing is ignored once the player is dead.
		if(player.IsDead)return;
		// A near-zero timeScale almost stops scaled-time movement and WaitForSeconds delays.
		Time.timeScale = 0.0000001f;
		
		// The pause-screen toggles are synced to the flags, since the main-screen ones may have
		// changed them.
		soundToggleOnPause.IsOn = GameMaster.Instance.isSoundOn;
		musicToggleOnPause.IsOn = GameMaster.Instance.isMusicOn;
		
		pausePanel.SetActive(true);
		GameMaster.Instance.pause = true;

	}

	public void ResumeOnclick() {
		// Restores the speed in use before the pause: 20 during a long hyper flight, 10 during a
		// normal hyper flight, otherwise 1.
		Time.timeScale = (player.isHyperFlying) ? ((player.isLongHyperFly) ? 20 : 10) : 1;
		pausePanel.SetActive(false);
		GameMaster.Instance.pause = false;
	}

	public void RetryOnclick() {
		PauseConfirmCore(PauseConfirmController.ConfirmType.Retry);
	}

	public void QuitFromPause() {
		PauseConfirmCore(PauseConfirmController.ConfirmType.Quit);
	}

	/// <summary>
	/// Records which action the confirmation panel is for and shows it; ReturnToPauseMenu hides it
	/// again without acting.
	/// </summary>
	private void PauseConfirmCore(PauseConfirmController.ConfirmType type) {
		var c = pauseConfirmPanel.GetComponent<PauseConfirmController>();
		c.Confirm = type;
		pauseConfirmPanel.SetActive(true);
	}

	public void GoToRetry() {

		// timeScale goes back to 1 first, because the pause left it near zero.
		Time.timeScale = 1;

		pauseConfirmPanel.SetActive(false);
		pausePanel.SetActive(false);

		// Resets the run flags, level, boss count and the AngelBless pref, then clears the
		// gameplay UI.
		GameMaster.Instance.start = false;
		GameMaster.Instance.endGame = false;
		GameMaster.Instance.pause = false;
		GameMaster.Instance.isUseSlowThisGame = false;
		GameMaster.Instance.level = 1;
		gameController.bossNum = 0;
		PlayerPrefs.SetInt("AngelBless", 0);
		GamePlayUI gamePlayUI = gameController.gamePlayUI.GetComponent<GamePlayUI>();
		gamePlayUI.Initialize();


		// Stopping these coroutines keeps sequences from the abandoned run from acting during the
		// new one.
		player.StopAllCoroutines();
		gameController.StopAllCoroutines();
		gameController.hatchlingLeft.StopAllCoroutines();
		gameController.hatchlingRight.StopAllCoroutines();

		StartCoroutine(gameController.InitGameplay());

	}

	public void QuitGame() {

		Time.timeScale = 1;

        // Like retry, but it also marks the game ended, resets speedLevel, removes spawned
        // objects, switches to menu music and shows the main menu.
        playerVisibleObject.SetActive(false);
        pauseConfirmPanel.SetActive(false);
		pausePanel.SetActive(false);
		gameController.gamePlayUI.SetActive(false);
		GameMaster.Instance.pause = false;
		GameMaster.Instance.endGame = true;
		GameMaster.Instance.start = false;
		GameMaster.Instance.level = 1;
		GameMaster.Instance.speedLevel = 1;
		gameController.bossNum = 0;
		PlayerPrefs.SetInt("AngelBless", 0);
		// FindObjectOfType searches the scene for the MainMenu so its AngelBless display shows the
		// reset value.
		FindObjectOfType<MainMenu>().UpdateAngelBless();

		player.StopAllCoroutines();
		gameController.StopAllCoroutines();
		gameController.hatchlingLeft.StopAllCoroutines();
		gameController.hatchlingRight.StopAllCoroutines();

		gameController.ClearObjects();

		gameController.PlayMenuBGM();

		mainMenu.SetActive (true);

	}

	public void ReturnToPauseMenu() {
		pauseConfirmPanel.SetActive(false);

	}

	public void ReadyFromResult() {
		resultPanel.SetActive(false);
		mainMenu.SetActive(true);
		// Refreshes the upgrade labels and AngelBless display after the run's results.
		upgradeController.UpdateLabel();
		FindObjectOfType<MainMenu>().UpdateAngelBless();
	}

	public void ShowUpgradePanel() {
		
		mainMenu.SetActive(false);
		upgradePanel.SetActive(true);
		optionPanel.SetActive(false);
		optionToggle.IsOn = false;

	}

	public void CloseUpgradePanel() {
	
		mainMenu.SetActive(true);
		upgradePanel.SetActive(false);
	}



	//--------item system start-----------
	public void UseHF1500AtStart(){
		
		// Ignored while paused. UseItem is set right away, but the flight itself waits for the run
		// to start.
		if(GameMaster.Instance.pause)return;
		gameController.UseItem = true;
		StartCoroutine(UseHyperFlightStartIE(true));
	}

	public IEnumerator UseHyperFlightStartIE(bool is1500){
		
		// Checked once per frame until GameMaster reports that the run has started.
		yield return new WaitUntil(()=> {
			return GameMaster.Instance.start;
        });
        // The 1500 item passes 10 and the 3000 item passes 20.
        player.HyperFlight((is1500)?10:20);
        gameController.StoredItemPanelAtStart.SetActive(false);
        int stored = 0;
        // The count is decremented after use; a missing key reads as 0 and is written back as -1.
        stored = PlayerPrefs.GetInt((is1500) ? "StoredHF1500":"StoredHF3000", 0);
            PlayerPrefs.SetInt((is1500) ? "StoredHF1500":"StoredHF3000", stored - 1);
        yield return null;
    }

	public void UseHF3000AtStart(){
		
		if(GameMaster.Instance.pause)return;
		gameController.UseItem = true;
		StartCoroutine(UseHyperFlightStartIE(false));
	}

	public void UsePolymorphPotionAtStart() {

    }

    /// <summary>
    /// Unlike the hyper flight items, this takes effect immediately and does not wait for the run
    /// to start. It decrements the stored count the same way, sets isFinalFly and hides the start
    /// item panel and the final flight button.
    /// </summary>
    public void UseFinalFlight()
    {
        if(GameMaster.Instance.pause)return;
        int stored = PlayerPrefs.GetInt("StoredFinalFlight", 0);
        stored--;
        PlayerPrefs.SetInt("StoredFinalFlight", stored);
        player.isFinalFly = true;
        gameController.StoredItemPanelAtStart.SetActive(false);
        gameController.finalFlight.SetActive(false);
    }

}
