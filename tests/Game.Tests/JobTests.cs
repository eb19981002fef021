/*
 * Each fact drives one feature through the host's Tap, Wait, Drag, Swipe and Press calls and the
 * flying helpers of GameTest. It then checks the outcome in three places: labels the host shows,
 * PlayerPrefs, and fields of GameMaster or of objects found by name or type. PlayerPrefs set
 * before StartGame give a test its stored items, levels or records, and values read after a step
 * show what the game saved. The tests are not run in parallel, since they share static state such
 * as Time.timeScale, PlayerPrefs and the UI culture.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>One test a job of shared/jobs.md, played through the host's commands.</summary>
public class JobTests : GameTest
{
	/// <summary>
	/// A fresh save is expected to hold the configured 5000 starting coins in both the config and
	/// MoneyStored, plus an eight-character uuid.
	/// </summary>
	[Fact]
	public void StartTheGame()
	{
		Assert.True(Active("TitleScript"));
		StartGame();
		Assert.Equal(5000, GameMaster.gameConfig.StartingCoin);
		Assert.Equal(5000, PlayerPrefs.GetInt("MoneyStored"));
		Assert.Equal(10f, GameMaster.Instance.damageBaseSingle);
		Assert.Equal(8, PlayerPrefs.GetString("uuid").Length);
		// Gold shows as a plain integer, "5000" rather than "5,000".
		Assert.Equal("5000", Label("GoldLabel"));
		Assert.Equal("0", Label("StoredHF1500Label"));
		Tap("ButtonsController", "CloseTitlePanel");
		Assert.False(Active("TitlePanel"));
		Tap("ButtonsController", "BackButton");
		Assert.True(Active("TitleScript"));
		Assert.False(Active("MainMenuPanel"));
	}

	/// <summary>
	/// The stored left hatchling is why a RabbitBullet clone is expected next to the craft's own
	/// Bullet1 clones.
	/// </summary>
	[Fact]
	public void FlyARun()
	{
		PlayerPrefs.SetInt("LeftHatchling", 1);
		StartGame();
		Tap("ButtonsController", "StartOnclick");
		// The background's y is read before flying so that a later different value shows the
		// background has scrolled.
		float background = GameObject.Find("Background").transform.position.y;
		Fly(3.5f);
		Assert.NotNull(GameObject.Find("Bullet1(Clone)"));
		Assert.NotNull(GameObject.Find("RabbitBullet(Clone)"));
		Assert.NotNull(UnityEngine.Object.FindObjectOfType<EnemyLine>());
		Assert.NotEqual(background, GameObject.Find("Background").transform.position.y);
		Fly(1.5f);
		Assert.Contains(UnityEngine.Object.FindObjectsOfType<Enemy>(), e => e.transform.position.y < 4.5f);
		// Polls every 0.1 s, for at most 5 s, until the first hit effect appears, and keeps that
		// very object.
		FlyUntil(() => GameObject.Find("CFX3_Hit_SmokePuff(Clone)") != null, 5f);
		GameObject smoke = GameObject.Find("CFX3_Hit_SmokePuff(Clone)");
		Fly(6.5f);
		// The overloaded == of Object counts a destroyed object as null, so this passes once the
		// kept effect is destroyed.
		Assert.True(smoke == null, "the hit effect ends");
		// The label reads like "412m": the trailing m is trimmed before parsing with the invariant
		// culture.
		Assert.True(float.Parse(Label("FlyDistanceLabel").TrimEnd('m'), NumberStyles.Any, CultureInfo.InvariantCulture) > 400);
		float score = GameMaster.Instance.score;
		// Each enemy is expected to add a multiple of 10, so a score of, say, 130 passes and 135
		// would not.
		Assert.True(score > 0 && score % 10 == 0, "enemies give their config score");
		Assert.Equal(score.ToString(), Label("ScoreLabel"));
		// Either way works: coins may still be on screen or may already have been collected.
		Assert.True(UnityEngine.Object.FindObjectsOfType<Coin>().Length > 0 || GameMaster.Instance.coinEarned > 0);
	}

	/// <summary>
	/// Items are dropped at x 0 just below the origin, where the test expects the craft to collect
	/// them within half a second.
	/// </summary>
	[Fact]
	public void PickThingsUp()
	{
		StartGame();
		Tap("ButtonsController", "StartOnclick");
		Wait(1);
		Drop(0, 0, -1.5f);
		Drop(2, 0, -1.2f);
		Wait(0.5f);
		Assert.Equal("11", Label("CoinLabel"));
		Drop(5, 0, -1.5f);
		Wait(0.5f);
		Assert.True(GameMaster.Instance.isDualShot);
		Drop(7, 0, -1.5f);
		Wait(0.5f);
		Assert.True(Active("DoubleScore"));
		Drop(6, 0, -1.5f);
		Wait(0.5f);
		Assert.True(Active("Magnet"));
		// This coin starts far from the craft, so only a working magnet can make it reach the
		// craft and be destroyed within 1.5 s.
		GameObject far = Drop(0, -3f, 4f);
		Wait(1.5f);
		Assert.True(far == null, "the magnet pulled the coin in");
		Drop(8, 0, -1.5f);
		Wait(0.1f);
		// Item 8 is expected to start hyper flight at once, running the clock at timeScale 10.
		Assert.True(Craft.isHyperFlying);
		Assert.Equal(10, Time.timeScale);
	}

	/// <summary>
	/// Dodges for up to 30 s of game time until the boss warning shows.
	/// </summary>
	[Fact]
	public void FightABoss()
	{
		StartGame();
		Tap("ButtonsController", "StartOnclick");
		FlyUntil(() => Active("BossWarning"), 30f);
		// The expected text is "lvl 1" with the last digit of coinEarned appended, so 23 coins
		// earned expects "lvl 13".
		Assert.Equal("lvl 1" + GameMaster.Instance.coinEarned % 10, Label("BossLvLabel"));
		Assert.Equal("Lv.1" + GameMaster.Instance.coinEarned % 10 + " Queen Moth is approaching!", Label("BossNameLabel"));
		Boss boss = UnityEngine.Object.FindObjectOfType<Boss>();
		Assert.Equal(1500f, boss.MaxHP);
		FlyUntil(() => UnityEngine.Object.FindObjectsOfType<BossBullet>().Length > 0, 6f);
		Assert.True(Active("ShieldLine"));
		Assert.True(UnityEngine.Object.FindObjectsOfType<BossBullet>().Length > 0);
		// A bar strictly between 0.01 and 0.99 means the boss has been hit but is still alive.
		Assert.InRange(boss.hpBar.Value, 0.01f, 0.99f);
		FlyUntil(() => UnityEngine.Object.FindObjectsOfType<BossBullet>().Length == 0, 4f);
		Assert.Empty(UnityEngine.Object.FindObjectsOfType<BossBullet>());
		Assert.True(boss != null, "the shots went back to the pool of a living boss");
		// The score is sampled after the shots clear, so the 500 to 560 range below measures the
		// gain while the boss is beaten.
		float score = GameMaster.Instance.score;
		FlyUntil(() => UnityEngine.Object.FindObjectOfType<Boss>() == null, 8f);
		Assert.Null(UnityEngine.Object.FindObjectOfType<Boss>());
		Assert.InRange(GameMaster.Instance.score - score, 500, 560);
		// After the first boss the level becomes 2 and speedLevel 1.2, compared to three decimal
		// places.
		Assert.Equal(2, GameMaster.Instance.level);
		Assert.Equal(1.2f, GameMaster.Instance.speedLevel, 3);
		Assert.True(UnityEngine.Object.FindObjectsOfType<Coin>().Count(c => c.coinFromBoss) > 30);
	}

	[Fact]
	public void MeteorsChaseAndKill()
	{
		StartGame();
		Tap("ButtonsController", "StartOnclick");
		// No dodging here, so a meteor is on screen after 3.5 s.
		Wait(3.5f);
		Meteor meteor = UnityEngine.Object.FindObjectOfType<Meteor>();
		Program.Drag(1.5f);
		Wait(0.2f);
		// 0.2 s after the drag the meteor's x is expected to equal the craft's new x of 1.5, so
		// the meteor tracks the craft sideways.
		Assert.Equal(1.5f, meteor.transform.position.x, 3);
		Wait(1.5f);
		Assert.True(Craft.IsDead);
		Assert.True(Active("ContinueAdWindow"));
	}

	[Fact]
	public void SwitchWeapon()
	{
		StartGame();
		Tap("ButtonsController", "StartOnclick");
		Wait(1);
		// One swipe one way is expected to select bullet type 1 and flash its icon for less than
		// half a second.
		Program.Swipe(false);
		Wait(0.1f);
		Assert.Equal(1, PlayerPrefs.GetInt(Constants.bulletType));
		Assert.True(Active("TripleAceIcon"));
		Wait(0.4f);
		Assert.False(Active("TripleAceIcon"));
		// Two swipes the other way are then expected to end on type 2, the laser.
		Program.Swipe(true);
		Program.Swipe(true);
		Wait(0.1f);
		Assert.Equal(2, PlayerPrefs.GetInt(Constants.bulletType));
		Assert.True(Active("Laser") && Active("LaserIcon"));
		Wait(2.5f);
		EnemyLine line = UnityEngine.Object.FindObjectOfType<EnemyLine>();
		// After 2.5 s of laser fire, slot 2 should hold no enemy while every other slot's enemy
		// keeps a full health bar.
		Assert.Null(line.slots[2].GetComponentInChildren<Enemy>());
		Assert.All(line.slots.Where((slot, i) => i != 2), slot => Assert.Equal(1f, slot.GetComponentInChildren<Enemy>().hpBar.Value));
		// The same item that turns on dual shot in PickThingsUp is expected to upgrade the laser
		// to Laser2.
		Drop(5, 0, -1.5f);
		Wait(0.5f);
		Assert.True(Active("Laser2"));
	}

	[Fact]
	public void InRunItems()
	{
		// One stored power shot and one stored slow are preset so that both in-run buttons have
		// something to spend.
		PlayerPrefs.SetInt("StoredPowerShot", 1);
		PlayerPrefs.SetInt("StoredSlow", 1);
		StartGame();
		Tap("ButtonsController", "StartOnclick");
		Fly(3.6f);
		Tap("GameController", "PowerShot");
		Wait(0.2f);
		Assert.NotNull(GameObject.Find("PowerShotBullet(Clone)"));
		Assert.Equal(0, PlayerPrefs.GetInt("StoredPowerShot"));
		// A spent item's icon is greyed out.
		Assert.Equal(Color.gray, GameObject.Find("PowerShotIcon").GetComponent<tk2dSprite>().color);
		Assert.True(UnityEngine.Object.FindObjectsOfType<Enemy>().Length > 0);
		Tap("GameController", "SlowTime");
		// Checked straight after the tap with no wait: SlowTime is expected to leave no enemy with
		// HP above 0.
		Assert.DoesNotContain(UnityEngine.Object.FindObjectsOfType<Enemy>(), e => e.HP > 0);
		Assert.Equal(0, PlayerPrefs.GetInt("StoredSlow"));
		Assert.True(GameMaster.Instance.isUseSlowThisGame);
		// Five seconds later the power shot has run out and the normal Bullet1 shots are back.
		Fly(5f);
		Assert.False(Craft.IsPowerShot);
		Assert.NotNull(GameObject.Find("Bullet1(Clone)"));
		Program.Press("Fire2");
		Assert.True(Craft.isHyperFlying);
		Assert.Equal(10, Time.timeScale);
	}

	[Fact]
	public void ItemsAtTheStart()
	{
		// A stored Cosmic Start (HF1500) and an Angel Bless are preset before the run.
		PlayerPrefs.SetInt("StoredHF1500", 1);
		PlayerPrefs.SetInt("AngelBless", 1);
		StartGame();
		Tap("ButtonsController", "StartOnclick");
		Wait(2);
		Assert.True(Active("HF1500AtStart"));
		// The run is expected to hold at its start while the HF1500 offer shows.
		Assert.False(GameMaster.Instance.start);
		Tap("ButtonsController", "UseHF1500AtStart");
		Wait(0.1f);
		Assert.Equal(0, PlayerPrefs.GetInt("StoredHF1500"));
		// Using it runs the clock at timeScale 20, and the Angel Bless is spent at the same
		// moment.
		Assert.Equal(20, Time.timeScale);
		Assert.Equal(0, PlayerPrefs.GetInt("AngelBless"));
		Wait(2.5f);
		Assert.Equal(1, Time.timeScale);
		// When the boost ends, the level and speed match those after a boss in FightABoss: level 2
		// and speed 1.2.
		Assert.Equal(2, GameMaster.Instance.level);
		Assert.Equal(1.2f, GameMaster.Instance.speedLevel, 3);
	}

	[Fact]
	public void DieAndContinue()
	{
		PlayerPrefs.SetInt("StoredFinalFlight", 1);
		StartGame();
		Tap("ButtonsController", "StartOnclick");
		// Five seconds without dodging are enough to die, and the ad window stops the clock at
		// timeScale 0.
		Wait(5);
		Assert.Equal(0, Time.timeScale);
		Tap("ContinueAdWindow", "WatchAd");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Craft.IsDead);
		Wait(2.5f);
		// The craft is still alive 2.5 s after the continue, although the test still does not
		// dodge.
		Assert.False(Craft.IsDead);
		Wait(6);
		Assert.False(Active("ContinueAdWindow"));
		// "1" is the one preset stored final flight, offered once the continue window has gone.
		Assert.Equal("1", Label("FinalFlightCount"));
		Tap("ButtonsController", "UseFinalFlight");
		Assert.True(Active("FinalFlightCountdown"));
		var countdown = UnityEngine.Object.FindObjectOfType<GameController>().finalFlightCountdown;
		Wait(0.5f);
		// The countdown bar has moved partway, but is not finished, after half a second.
		Assert.InRange(countdown.Value, 0.01f, 0.99f);
		Fly(5);
		Assert.False(Active("FinalFlightCountdown"));
		Assert.Equal(0, PlayerPrefs.GetInt("StoredFinalFlight"));
		// After five more seconds the countdown has ended, the stored final flight is spent, and
		// the run carries on.
		Assert.True(Active("GamePlayUI") && !Craft.IsDead, "the run goes on after the final flight");
	}

	[Fact]
	public void Results()
	{
		// A rank of 1 is preset so that the new run's total takes Rank0 and moves the old 1 down
		// to Rank1.
		PlayerPrefs.SetFloat("Rank0", 1f);
		StartGame();
		Tap("ButtonsController", "StartOnclick");
		Die();
		Assert.True(Active("ResultPanel"));
		// The total is distance plus score, shown with N0 in the current culture, so 1234 shows as
		// "1,234" under an English culture.
		float total = GameMaster.Instance.GM_FlyDistance + GameMaster.Instance.score;
		Assert.Equal(total.ToString("N0"), Label("ResultTotalLabel"));
		Assert.Equal(total.ToString("N0"), Label("ResultBestLabel"));
		Assert.Equal(1, PlayerPrefs.GetInt("FlightCount"));
		// The coins earned in the run are added to the 5000 the game started with.
		Assert.Equal(5000 + GameMaster.Instance.coinEarned, PlayerPrefs.GetInt("MoneyStored"));
		Assert.Equal(total, PlayerPrefs.GetFloat("BestScore"));
		Assert.Equal(total, PlayerPrefs.GetFloat("Rank0"));
		Assert.Equal(1f, PlayerPrefs.GetFloat("Rank1"));
		Tap("ButtonsController", "ReadyFromResult");
		Assert.True(Active("MainMenuPanel"));
		Assert.False(Active("ResultPanel"));
	}

	[Fact]
	public void Pause()
	{
		StartGame();
		Tap("ButtonsController", "StartOnclick");
		Wait(1);
		Tap("ButtonsController", "PauseOnclick");
		// Pausing is expected to set timeScale near 0, so a further second of waiting leaves the
		// distance label unchanged.
		Assert.True(Time.timeScale < 0.001f);
		string distance = Label("FlyDistanceLabel");
		Wait(1);
		Assert.Equal(distance, Label("FlyDistanceLabel"));
		Tap("ButtonsController", "ResumeOnclick");
		Assert.Equal(1, Time.timeScale);
		Tap("ButtonsController", "PauseOnclick");
		Tap("ButtonsController", "RetryOnclick");
		Assert.Equal("Retry?", Label("RetryQuestion"));
		// NO closes only the confirmation and keeps the pause panel open.
		Tap("PauseConfirmController", "NO");
		Assert.False(Active("PauseConfirmController"));
		Assert.True(Active("PausePanel"));
		Tap("ButtonsController", "RetryOnclick");
		Tap("PauseConfirmController", "YES");
		Assert.Equal(1, Time.timeScale);
		Assert.False(Active("PausePanel"));
		Wait(0.5f);
		// After YES to retry, a fresh run shows "20m" after half a second.
		Assert.Equal("20m", Label("FlyDistanceLabel"));
		Tap("ButtonsController", "PauseOnclick");
		Tap("ButtonsController", "QuitFromPause");
		Assert.Equal("Quit?", Label("QuitQuestion"));
		Tap("PauseConfirmController", "YES");
		Assert.True(Active("MainMenuPanel"));
		Assert.False(Active("GamePlayUI"));
		// Quitting from pause goes back to the main menu and marks the game as ended.
		Assert.True(GameMaster.Instance.endGame);
	}

	[Fact]
	public void OptionsAreSavedAndReadBack()
	{
		StartGame();
		Tap("ButtonsController", "ShowOption");
		Assert.True(Active("OptionPanel"));
		// The third argument names the toggle that was tapped; both toggles go from on to off
		// here.
		Tap("ButtonsController", "MusicToggleClick", "MusicToggle");
		Tap("ButtonsController", "SoundToggleClick", "SoundToggle");
		Tap("ButtonsController", "CloseOption");
		Assert.False(Active("OptionPanel"));
		// Toggles are saved as the strings "True" and "False", not as numbers.
		Assert.Equal("False", PlayerPrefs.GetString("MusicToggle"));
		Tap("ButtonsController", "BackButton");
		// Starting again re-reads the saved options into GameMaster and onto the toggle buttons.
		StartGame();
		Assert.False(GameMaster.Instance.isMusicOn);
		Assert.False(GameMaster.Instance.isSoundOn);
		Assert.False(Engine.Find("MusicToggle").GetComponent<tk2dUIToggleButton>().IsOn);
		AudioSource music = Engine.Find("ButtonsController").GetComponent<AudioSource>();
		Tap("ButtonsController", "ShowOption");
		// Both toggles go back on here; the music source is kept from before so its state can be
		// checked after the taps.
		Tap("ButtonsController", "MusicToggleClick", "MusicToggle");
		Tap("ButtonsController", "SoundToggleClick", "SoundToggle");
		Assert.True(music.enabled && music.isPlaying, "the sound toggle leaves the music playing");
		// Sound goes off again while music stays on, so the next start should find the music
		// source enabled.
		Tap("ButtonsController", "SoundToggleClick", "SoundToggle");
		Tap("ButtonsController", "BackButton");
		StartGame();
		Assert.True(Engine.Find("ButtonsController").GetComponent<AudioSource>().enabled, "the music source follows the music toggle");
	}

	[Fact]
	public void Profile()
	{
		PlayerPrefs.SetFloat("BestScore", 1234f);
		PlayerPrefs.SetFloat("BestFlyDistance", 900f);
		PlayerPrefs.SetInt("FlightCount", 3);
		// A stored single-shot level of 2 is expected to appear as "LV. 3", one higher than the
		// stored value.
		PlayerPrefs.SetInt(Constants.singleShotName, 2);
		StartGame();
		Tap("ButtonsController", "ShowProfile");
		// Profile numbers take a thousands separator: 1234 shows as "1,234".
		Assert.Equal("1,234", Label("ProfileBestScoreLabel"));
		Assert.Equal("900m", Label("ProfileDistanceLabel"));
		Assert.Equal("3", Label("ProfileFlightCountLabel"));
		Assert.Equal("5000", Label("ProfileGoldLabel"));
		Assert.Equal("LV. 3", Label("ProfileWeaponLevelLabel"));
		Assert.Equal(PlayerPrefs.GetString("uuid"), Label("ProfileUserIdLabel"));
		Tap("ButtonsController", "CloseProfile");
		Assert.True(Active("MainMenuPanel"));
	}

	[Fact]
	public void Ranking()
	{
		PlayerPrefs.SetFloat("Rank0", 3000f);
		PlayerPrefs.SetFloat("Rank1", 2000f);
		StartGame();
		Tap("ButtonsController", "ShowRanking");
		// The top rank's 3000 shows as "3,000 pts", and the preset Rank1 makes a second row, "Rank
		// No 2", active.
		Assert.Equal("3,000 pts", Label("Point"));
		Assert.True(Active("Rank No 2"));
		Tap("RankingScript", "FacebookOnclick");
		Assert.True(Active("FBScrollView"));
		Tap("ButtonsController", "CloseRanking");
		Tap("ButtonsController", "StartOnclick");
		Die();
		// The best score after one run is rounded to a whole number, which the Facebook view shows
		// with no separator.
		int best = Mathf.RoundToInt(PlayerPrefs.GetFloat("BestScore"));
		Tap("ButtonsController", "ReadyFromResult");
		Tap("ButtonsController", "ShowRanking");
		Tap("RankingScript", "FacebookOnclick");
		Wait(0.1f);
		Assert.Equal(best.ToString(), Label("FBPoint"));
		Tap("RankingScript", "LocalOnclick");
		Assert.False(Active("FBScrollView"));
		Tap("ButtonsController", "CloseRanking");
		Assert.True(Active("MainMenuPanel"));
	}

	[Fact]
	public void Hatchlings()
	{
		// Only the right hatchling is owned, at level 3, so the left hatchling's view stays
		// hidden.
		PlayerPrefs.SetInt("RightHatchling", 1);
		PlayerPrefs.SetInt("RightHatchlingLevel", 3);
		StartGame();
		Tap("ButtonsController", "ShowHatchling");
		Assert.Equal("Lv.3", Label("HatchlingRightLevel"));
		Assert.False(Active("HatchlingLeftView"));
		Tap("ButtonsController", "CloseHatchling");
		Assert.False(Active("HatchlingPanel"));
	}

	[Fact]
	public void ShopItems()
	{
		// Debug.Log writes to Console.Error, so redirecting it lets the test read the purchase
		// record logged below.
		var log = new StringWriter();
		Console.SetError(log);
		StartGame();
		Tap("ButtonsController", "ShowUpgradePanel");
		Tap("UpgradeController", "ItemOnclick", "Cosmic Start");
		Assert.Equal("Cosmic Start", Label("SelectedItemName"));
		Assert.Equal("1500", Label("SelectedItemPrice"));
		Assert.True(Active("NewSkillsPanel"));
		Tap("UpgradeController", "PurchaseItem");
		Assert.Equal(1, PlayerPrefs.GetInt("StoredHF1500"));
		// Cosmic Start costs 1500, so 5000 − 1500 leaves 3500.
		Assert.Equal(3500, PlayerPrefs.GetInt("MoneyStored"));
		Assert.Contains("Cosmic Start, Cosmic Start, Alice Coins, 1500", log.ToString());
		Tap("UpgradeController", "ItemOnclick", "Hatchling Left");
		Tap("UpgradeController", "PurchaseItem");
		Tap("UpgradeController", "ItemOnclick", "Hatchling Left");
		// The second purchase of Hatchling Left costs 1000 and ends at 500, so the first cost 3500
		// − 1000 − 500 = 2000.
		Assert.Equal("1000", Label("SelectedItemPrice"));
		Tap("UpgradeController", "PurchaseItem");
		Assert.Equal(2, PlayerPrefs.GetInt("LeftHatchlingLevel"));
		Assert.Equal(500, PlayerPrefs.GetInt("MoneyStored"));
		Tap("UpgradeController", "ItemOnclick", "Twilight Stone");
		Tap("UpgradeController", "PurchaseItem");
		// With 500 coins the Twilight Stone purchase is refused, so the money and AngelBless stay
		// unchanged.
		Assert.Equal(500, PlayerPrefs.GetInt("MoneyStored"));
		Assert.Equal(0, PlayerPrefs.GetInt("AngelBless"));
		PlayerPrefs.SetInt("MoneyStored", 5000);
		// Both the saved money and GameMaster's own copy are set, so the next purchase can be
		// paid.
		GameMaster.Instance.moneyStored = 5000;
		Tap("UpgradeController", "PurchaseItem");
		int bless = PlayerPrefs.GetInt("AngelBless");
		// The bless granted is expected to be a number from 1 to 7, and the matching AngelBless
		// icon shows.
		Assert.InRange(bless, 1, 7);
		Tap("ButtonsController", "CloseUpgradePanel");
		Assert.True(Active("AngelBless" + bless));
		Tap("ButtonsController", "ShowUpgradePanel");
		Tap("UpgradeController", "ItemOnclick", "Twilight Stone");
		// A second stone is refused with a limit panel, which hides itself within 1.6 s.
		Assert.True(Active("LimitReachedPanel"));
		Wait(1.6f);
		Assert.False(Active("LimitReachedPanel"));
	}

	[Fact]
	public void WeaponUpgrades()
	{
		StartGame();
		Tap("ButtonsController", "ShowUpgradePanel");
		Assert.Equal("3000", Label("SingleShotNewPrice"));
		Tap("AtkPanel", "SkillItemOnclick", "SingleShotNew");
		Assert.Equal("Single Ace", Label("AtkNameLabel"));
		Tap("AtkPanel", "YES");
		Assert.Equal(1, PlayerPrefs.GetInt(Constants.singleShotName));
		Assert.Equal(2000, PlayerPrefs.GetInt("MoneyStored"));
		// Level 1 costs 3000 and leaves 2000; the next level's price, 4500, is more than what is
		// left.
		Assert.Equal("4500", Label("SingleShotNewPrice"));
		Assert.True(Active("SingleShotNewLevel1"));
		Tap("AtkPanel", "SkillItemOnclick", "SingleShotNew");
		Tap("AtkPanel", "YES");
		// The failed purchase shows the no-money panel and takes nothing.
		Assert.True(Active("AtkNoMoneyPanel"));
		Assert.Equal(2000, PlayerPrefs.GetInt("MoneyStored"));
		Tap("AtkPanel", "CloseUpgradeSkillPanel");
		Assert.False(Active("AtkPanel"));
	}

	[Fact]
	public void SkillUpgrades()
	{
		StartGame();
		Tap("ButtonsController", "ShowUpgradePanel");
		Tap("UpgradeController", "UpgradeOnclick", "Love Beam");
		Assert.True(Active("SkillPanel"));
		Tap("SkillPanel", "SkillItemOnclick", "LoveBeamSkill");
		Assert.Equal("Love Beam", Label("SkillNameLabel"));
		// The panel shows the skill's value before and after the upgrade, 1.0 and 1.2 seconds.
		Assert.Equal("1.0 Sec", Label("SkillBeforeLabel"));
		Assert.Equal("1.2 Sec", Label("SkillAfterLabel"));
		Assert.Equal("2000", Label("SkillPriceLabel"));
		Tap("SkillPanel", "YES");
		Assert.Equal(1, PlayerPrefs.GetInt("PowerShotLevel"));
		Assert.Equal(3000, PlayerPrefs.GetInt("MoneyStored"));
		// 5000 − 2000 leaves 3000, and the next level's price shows as 3000.
		Assert.Equal("3000", Label("LoveBeamSkillPrice"));
		Assert.True(Active("LoveBeamSkillLevel1"));
	}

	[Fact]
	public void CoinShopRefusesUnpaid()
	{
		StartGame();
		Tap("UpgradeController", "ShowCoinShopPanel");
		Tap("BuyCoins", "ItemOnclick", "12000Coins");
		Assert.Equal("Coins", Label("CoinPackName"));
		// The pack shows no price, and trying to buy it opens no confirmation and takes no money.
		Assert.Equal("", Label("CoinPackPrice"));
		Tap("BuyCoins", "GoToBuyCoins");
		Assert.False(Active("CoinConfirmPanel"));
		Assert.Equal(5000, PlayerPrefs.GetInt("MoneyStored"));
		Tap("ButtonsController", "CoinShopClose");
		Assert.False(Active("BuyCoins"));
	}

	[Fact]
	public void Tutorial()
	{
		StartGame();
		Tap("ButtonsController", "goToMovementPage");
		Assert.True(Active("MovementPanel") && Active("TutBg"));
		Assert.True(Active("tutMove_TouchButton"));
		Assert.False(Active("japanese_tutMove_TouchButton"));
		// The movement page starts the tutorial animation, and moving to the monster page stops
		// it.
		Assert.True(Engine.Find("tutMoveAnimation").GetComponent<tk2dSpriteAnimator>().Playing);
		Tap("ButtonsController", "goToTutorialMovementButton");
		Assert.True(Active("tutMove_TouchButton1"));
		Assert.False(Active("tutMove_TouchButton"));
		Tap("ButtonsController", "goToMonsterPage");
		Assert.False(Engine.Find("tutMoveAnimation").GetComponent<tk2dSpriteAnimator>().Playing);
		Assert.True(Active("tutMonster_TouchButton"));
		Tap("ButtonsController", "goToMainMenu");
		Assert.True(Active("MainMenuPanel"));
		Assert.False(Active("TutBg"));
		Assert.False(Active("MonsterPanel"));
	}

	[Fact]
	public void TwilightStonePanel()
	{
		StartGame();
		Tap("ButtonsController", "ShowTwilightStonePanel");
		Assert.True(Active("TwilightStonePanel"));
		// The Twilight Stone panel hides UIRoot while it is open.
		Assert.False(Active("UIRoot"));
		Tap("ButtonsController", "CloseTwilightStonePanel");
		Assert.False(Active("TwilightStonePanel"));
		Assert.True(Active("MainMenuPanel"));
	}

	[Fact]
	public void Japanese()
	{
		CultureInfo culture = CultureInfo.CurrentUICulture;
		// Application.systemLanguage reads CurrentUICulture, so ja-JP makes the game pick its
		// Japanese texts and sprites; the finally block puts the old culture back.
		CultureInfo.CurrentUICulture = new CultureInfo("ja-JP");
		try
		{
			StartGame();
			Tap("ButtonsController", "goToMovementPage");
			Assert.True(Active("japanese_tutMove_TouchButton"));
			Assert.False(Active("tutMove_TouchButton"));
			Tap("ButtonsController", "goToMainMenu");
			Tap("ButtonsController", "ShowUpgradePanel");
			Tap("UpgradeController", "ItemOnclick", "Love Beam");
			Assert.Equal("ラブビーム", Label("SelectedItemName"));
			Assert.Equal("数秒間、愛のビームを放ちます。", Label("SelectedItemDescription"));
			Assert.Equal("upgradeitems_J", GameObject.Find("NewSkillsSprite").GetComponent<tk2dSprite>().CurrentSprite.name);
		}
		finally
		{
			CultureInfo.CurrentUICulture = culture;
		}
	}
}
