/*
 * Checks the game's rules as whole runs: scores, prices, damage and durations, limits and
 * refusals, waits and time scales. Each fact seeds PlayerPrefs, starts the game or a run, drives
 * it with taps, swipes, presses and simulated flight, then reads back prefs, labels, scene objects
 * and GameMaster fields. Several facts edit prefabs, statics or Time.timeScale in place, so later
 * facts depend on the shared helpers resetting them.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>The rules the jobs rest on: formulas, limits, refusals, waits and time scales.</summary>
public class RuleTests : GameTest
{
	/// <summary>
	/// Returns the first live object of type T in the scene, or null when none exists, which
	/// several waits below use as their stop condition.
	/// </summary>
	static T Find<T>() where T : Object => Object.FindObjectOfType<T>();

	/// <summary>
	/// Taps Start after loading, so every fact that uses this begins inside a flight rather than at
	/// the main menu.
	/// </summary>
	static void StartRun()
	{
		StartGame();
		Tap("ButtonsController", "StartOnclick");
	}

	[Fact]
	public void RankingInsertsAndShifts()
	{
		// Seeds three filled slots with a time string on the middle one, so the test can see both
		// values and times shift down when a result is inserted.
		PlayerPrefs.SetFloat("Rank0", 3000f);
		PlayerPrefs.SetFloat("Rank1", 1000f);
		PlayerPrefs.SetString("Rank1Time", "then");
		PlayerPrefs.SetFloat("Rank2", 500f);
		StartGame();
		GameMaster.Instance.GM_FlyDistance = 1500f;
		GameMaster.Instance.score = 500f;
		Tap("GameController", "showDeathAnimation");
		Wait(1);
		// A run with 1500 distance and 500 score is expected to rank as 2000, between 3000 and
		// 1000, pushing 1000 and 500 down one slot each.
		Assert.Equal(new[] { 3000f, 2000f, 1000f, 500f }, Enumerable.Range(0, 4).Select(i => PlayerPrefs.GetFloat("Rank" + i)));
		Assert.Equal("then", PlayerPrefs.GetString("Rank2Time"));
		// Only the filled slots shift, so no fifth slot is created.
		Assert.False(PlayerPrefs.HasKey("Rank4"));
		Tap("ButtonsController", "ReadyFromResult");
		// Fills all ten slots with 10000 down to 9991, so the second death's result has to beat
		// the last entry to be stored.
		for (int i = 0; i < 10; i++)
			PlayerPrefs.SetFloat("Rank" + i, 10000f - i);
		Tap("GameController", "showDeathAnimation");
		Wait(1);
		Assert.Equal(9991f, PlayerPrefs.GetFloat("Rank9"));
		// Both deaths count, once each.
		Assert.Equal(2, PlayerPrefs.GetInt("FlightCount"));
		Tap("ButtonsController", "ShowRanking");
		Assert.True(Active("Rank No 10"));
	}

	[Fact]
	public void DamageAndDurationsGrowWithLevels()
	{
		PlayerPrefs.SetInt(Constants.singleShotName, 3);
		PlayerPrefs.SetInt("PowerShotLevel", 2);
		PlayerPrefs.SetInt("HyperFlightLevel", 1);
		PlayerPrefs.SetInt("StoredPowerShot", 1);
		PlayerPrefs.SetInt("LeftHatchling", 1);
		PlayerPrefs.SetInt("LeftHatchlingLevel", 3);
		PlayerPrefs.SetInt(Constants.laserName, 2);
		StartRun();
		Wait(0.5f);
		// Bullet damage is read from the first spawned clones; the second expected value for the
		// laser below is 1000 - 200 * 1.44 * 0.5 = 856 HP after half a second.
		Assert.Equal(17.28f, GameObject.Find("Bullet4(Clone)").GetComponent<Bullet>().damage, 3);
		Assert.Equal(11.25f, GameObject.Find("RabbitBullet(Clone)").GetComponent<Bullet>().damage, 3);
		Program.Swipe(true);
		Wait(1);
		// Spawns enemies[2] in front of the craft and waits two frames before setting HP, so its
		// own start-up cannot overwrite the 1000.
		var golem = (GameObject)Object.Instantiate(Find<GameController>().enemies[2]);
		golem.transform.position = new Vector3(0, 3, 0);
		Wait(2 / 60f);
		Enemy target = golem.GetComponent<Enemy>();
		target.HP = 1000;
		Wait(0.5f);
		Assert.Equal(1000 - 200 * 1.44f * 0.5f, target.HP, 0);
		Tap("GameController", "PowerShot");
		Assert.Equal(1.4f, GameMaster.Instance.powerShotDuration, 3);
		Program.Press("Fire2");
		// Pressing Fire2 uses hyper flight, whose distance at level 1 is read right after.
		Assert.Equal(80, GameMaster.Instance.hyperFlightDistance);
	}

	[Fact]
	public void ShopPricesGrowWithLevels()
	{
		PlayerPrefs.SetInt(Constants.tripleShotName, 2);
		PlayerPrefs.SetInt("LaserLevel", 5);
		PlayerPrefs.SetInt("DualShotLevel", 2);
		PlayerPrefs.SetInt("HyperFlightLevel", 7);
		StartGame();
		Tap("ButtonsController", "ShowUpgradePanel");
		// The triple shot at level 2 costs 6750, while the laser at level 5 and hyper flight at
		// level 7 already show their maximum labels.
		Assert.Equal("6750", Label("TripleShotNewPrice"));
		Assert.Equal("MAX", Label("LaserNewPrice"));
		Tap("UpgradeController", "UpgradeOnclick", "Touch Up");
		Assert.Equal("MAX !!!", Label("TouchUpSkillPrice"));
		Tap("SkillPanel", "SkillItemOnclick", "DualShotSkill");
		Assert.Equal("4500", Label("SkillPriceLabel"));
		// The dual shot skill at level 2 costs 4500 and would go from 7.0 to 8.0 seconds.
		Assert.Equal("7.0 Sec", Label("SkillBeforeLabel"));
		Assert.Equal("8.0 Sec", Label("SkillAfterLabel"));
	}

	[Fact]
	public void BossHpCompoundsPerLevelAndSlowTakesAQuarter()
	{
		PlayerPrefs.SetInt("StoredSlow", 1);
		StartRun();
		Wait(1);
		// Level is set after the run has begun, so the boss that follows is built for level 3.
		GameMaster.Instance.level = 3;
		FlyUntil(() => Active("BossWarning"), 30f, 2.4f);
		Fly(1.5f, 2.4f);
		Boss boss = Find<Boss>();
		Assert.Equal(5718.75f, boss.MaxHP);
		// While the boss is present, no ordinary enemies remain in the scene.
		Assert.Empty(Object.FindObjectsOfType<Enemy>());
		Tap("GameController", "SlowTime");
		// The slow removes a quarter of the boss's health, 5718.75 * 0.75 = 4289.0625, and uses
		// the one stored clock.
		Assert.Equal(5718.75f * 0.75f, boss.HP, 2);
		Assert.Equal(0, PlayerPrefs.GetInt("StoredSlow"));
	}

	[Fact]
	public void ABossThatSinksAwayRaisesSpeedByOne()
	{
		StartRun();
		FlyUntil(() => Active("BossWarning"), 30f, 3.1f);
		// The boss is left alive until it leaves on its own; speed then goes from 1 to 2 while the
		// level stays 1.
		FlyUntil(() => Find<Boss>() == null, 25f, 3.1f);
		Assert.Equal(2f, GameMaster.Instance.speedLevel, 3);
		Assert.Equal(1, GameMaster.Instance.level);
	}

	[Fact]
	public void EnemyLinesPickByChanceForTheLevel()
	{
		StartRun();
		GameObject[] enemies = Find<GameController>().enemies;
		// Gives each prefab 100 for one entry and 0 for the others, so which enemy fills the slots
		// is fully determined by the entry in use.
		enemies[0].GetComponent<Enemy>().chancePerLevel = new[] { 100, 0 };
		enemies[1].GetComponent<Enemy>().chancePerLevel = new[] { 0, 100 };
		enemies[2].GetComponent<Enemy>().chancePerLevel = new[] { 0, 0 };
		// The short wait after the line appears lets its slots fill before their enemies are read.
		FlyUntil(() => Find<EnemyLine>() != null, 5f, 3.1f);
		Wait(0.1f);
		EnemyLine first = Find<EnemyLine>();
		Assert.All(first.slots, slot => Assert.Equal("Bat", slot.GetComponentInChildren<Enemy>().name));
		GameMaster.Instance.level = 3;
		FlyUntil(() => Find<EnemyLine>() != first, 15f, 3.1f);
		Wait(0.1f);
		Assert.All(Find<EnemyLine>().slots, slot => Assert.Equal("Ghost", slot.GetComponentInChildren<Enemy>().name));
	}

	[Fact]
	public void PickupsRunOutAfterTheirDuration()
	{
		StartRun();
		Wait(1);
		// Drops three pickups at once under the craft; the later checks show which of them outlast
		// the others.
		Drop(5, 0, -1.5f);
		Drop(6, 0, -1.5f);
		Drop(7, 0, -1.5f);
		Wait(0.5f);
		Assert.True(GameMaster.Instance.isDualShot && GameMaster.Instance.isMagnet && GameMaster.Instance.isDoubleScore);
		Fly(2f);
		// Drops two of them again at the two-second mark; after four more seconds one of these is
		// still on while the magnet, not dropped again, has run out and hidden its object.
		Drop(5, 0, -1.5f);
		Drop(7, 0, -1.5f);
		Fly(4f);
		Assert.True(GameMaster.Instance.isDualShot);
		Assert.False(GameMaster.Instance.isMagnet);
		Assert.False(Active("Magnet"));
		Fly(2f);
		Assert.False(GameMaster.Instance.isDualShot);
		Assert.True(GameMaster.Instance.isDoubleScore);
		Fly(4.5f);
		Assert.False(GameMaster.Instance.isDoubleScore);
		// Picking up a double score and then retrying through the pause menu must not carry it
		// into the new run.
		Drop(7, 0, -1.5f);
		Wait(0.5f);
		Tap("ButtonsController", "PauseOnclick");
		Tap("ButtonsController", "RetryOnclick");
		Tap("PauseConfirmController", "YES");
		Assert.False(GameMaster.Instance.isDoubleScore);
	}

	[Fact]
	public void ShopLimitsAndNoMoneyRefusals()
	{
		PlayerPrefs.SetInt("StoredPowerShot", 9);
		PlayerPrefs.SetInt("StoredSlow", 98);
		PlayerPrefs.SetInt("RightHatchling", 1);
		PlayerPrefs.SetInt("RightHatchlingLevel", 25);
		PlayerPrefs.SetInt("PowerShotLevel", 7);
		PlayerPrefs.SetInt("LaserLevel", 5);
		PlayerPrefs.SetInt(Constants.singleShotName, 4);
		PlayerPrefs.SetInt("MoneyStored", 100);
		StartGame();
		Assert.Equal("Lv.5", Label("WeaponLevelLabel"));
		Tap("ButtonsController", "ShowUpgradePanel");
		Tap("UpgradeController", "ItemOnclick", "Love Beam");
		Assert.True(Active("LimitReachedPanel"));
		Wait(1.6f);
		Tap("UpgradeController", "ItemOnclick", "Hatchling Right");
		Assert.Equal("Maximum Level Reached", Label("SelectedItemDescription"));
		Assert.True(Active("LimitReachedPanel"));
		Wait(1.6f);
		Tap("UpgradeController", "ItemOnclick", "Clock");
		Assert.True(Active("NewSkillsPanel"));
		Tap("UpgradeController", "PurchaseItem");
		Assert.Equal(98, PlayerPrefs.GetInt("StoredSlow"));
		Assert.Equal(100, PlayerPrefs.GetInt("MoneyStored"));
		Tap("AtkPanel", "SkillItemOnclick", "LaserNew");
		Assert.True(Active("AtkLimitReachedPanel"));
		Tap("AtkPanel", "SkillItemOnclick", "TripleShotNew");
		Tap("AtkPanel", "YES");
		Assert.True(Active("AtkNoMoneyPanel"));
		Assert.Equal(0, PlayerPrefs.GetInt(Constants.tripleShotName));
		Wait(1.6f);
		Tap("UpgradeController", "UpgradeOnclick", "Love Beam");
		Tap("SkillPanel", "SkillItemOnclick", "LoveBeamSkill");
		Assert.True(Active("SkillLimitReachedPanel"));
		Tap("SkillPanel", "SkillItemOnclick", "MagnetSkill");
		Tap("SkillPanel", "YES");
		Assert.True(Active("SkillNoMoneyPanel"));
		Assert.Equal(0, PlayerPrefs.GetInt("MagnetLevel"));
		Wait(1.6f);
		PlayerPrefs.SetInt("MoneyStored", 98765);
		Tap("UpgradeController", "UpgradeOnclick", "Upgrade weapon");
		Tap("AtkPanel", "SkillItemOnclick", "SingleShotNew");
		Tap("AtkPanel", "YES");
		Assert.Equal(5, PlayerPrefs.GetInt(Constants.singleShotName));
		Tap("ButtonsController", "CloseUpgradePanel");
		Assert.Equal("Max!", Label("WeaponLevelLabel"));
		Tap("ButtonsController", "ShowProfile");
		Assert.Equal("LV. 6", Label("ProfileWeaponLevelLabel"));
		Tap("ButtonsController", "CloseProfile");
		Tap("ButtonsController", "ShowUpgradePanel");
		Tap("AtkPanel", "SkillItemOnclick", "SingleShotNew");
		Assert.True(Active("AtkLimitReachedPanel"));
	}

	[Fact]
	public void TheStoredItemPromptWaits()
	{
		PlayerPrefs.SetInt("StoredHF3000", 1);
		StartRun();
		// Even after three seconds the stored item prompt still waits: the run has not started and
		// the player is hidden.
		Wait(3);
		Assert.True(Active("HF3000AtStart"));
		Assert.False(GameMaster.Instance.start);
		Assert.False(Active("Player"));
		Tap("GamePlayUI", "DontUseItem");
		Wait(0.1f);
		Assert.True(GameMaster.Instance.start);
		Assert.False(Active("StoredItemPanelAtStart"));
		// Declining keeps the stored item and leaves time at normal speed.
		Assert.Equal(1, PlayerPrefs.GetInt("StoredHF3000"));
		Assert.Equal(1, Time.timeScale);
	}

	[Fact]
	public void PauseKeepsTheHyperFlightTimeScale()
	{
		PlayerPrefs.SetInt("StoredHF3000", 1);
		StartRun();
		Tap("ButtonsController", "UseHF3000AtStart");
		Wait(0.1f);
		Tap("ButtonsController", "PauseOnclick");
		// Pausing during hyper flight stops time, and resuming gives back 20 rather than 1.
		Assert.True(Time.timeScale < 0.001f);
		Tap("ButtonsController", "ResumeOnclick");
		Assert.Equal(20, Time.timeScale);
		Wait(4.5f);
		// After 4.5 seconds at that speed, the run has reached level 4.
		Assert.Equal(4, GameMaster.Instance.level);
		Program.Press("Fire2");
		Tap("ButtonsController", "PauseOnclick");
		Tap("ButtonsController", "ResumeOnclick");
		// After Fire2, a pause and resume restore 10 instead.
		Assert.Equal(10, Time.timeScale);
	}

	[Fact]
	public void OneAdContinueThenTheFinalFlightChance()
	{
		PlayerPrefs.SetInt("StoredFinalFlight", 1);
		StartRun();
		// The first death opens the ad window; waiting five seconds before watching shows it stays
		// open until tapped.
		WaitUntilDead();
		Wait(5);
		Tap("ContinueAdWindow", "WatchAd");
		// After the one continue is used, a second death skips the ad and stops time on the final
		// flight prompt instead.
		WaitUntilDead();
		Assert.False(Active("ContinueAdWindow"));
		Assert.True(Active("FinalFlight") && Active("useItemEndConfirm"));
		Assert.Equal(0, Time.timeScale);
		Tap("GamePlayUI", "DontUseItem");
		Wait(1);
		Assert.True(Active("ResultPanel"));
		// Declining leads to the result panel and keeps the stored final flight item.
		Assert.Equal(1, PlayerPrefs.GetInt("StoredFinalFlight"));
	}

	[Fact]
	public void TheClockSpendsAndTheContinueLastsAndGoesOn()
	{
		PlayerPrefs.SetInt("StoredSlow", 1);
		StartRun();
		Wait(1);
		GameMaster.Instance.speedLevel = 1.4f;
		// At speed 1.4 the clock is refused: speed stays 1.4 and the stored clock is not spent.
		Tap("GameController", "SlowTime");
		Assert.Equal(1.4f, GameMaster.Instance.speedLevel, 3);
		Assert.Equal(1, PlayerPrefs.GetInt("StoredSlow"));
		GameMaster.Instance.speedLevel = 1f;
		GameController gc = Find<GameController>();
		FlyUntil(() => gc.isBossTime, 30f, 2.4f);
		// Boss time has begun but the boss has not yet appeared, the moment the continue must
		// survive.
		Assert.Null(Find<Boss>());
		EnemyLine line = Find<EnemyLine>();
		Player craft = Craft;
		craft.Hit();
		Wait(0.1f);
		Tap("ContinueAdWindow", "WatchAd");
		// A hit 2.9 seconds after the continue does not kill, so the protection lasts at least
		// that long.
		Wait(2.9f);
		craft.Hit();
		Assert.False(craft.IsDead);
		// The run goes on once a boss appears or a new enemy line replaces the one seen before the
		// hit.
		System.Func<bool> goesOn = () => Find<Boss>() != null || Object.FindObjectsOfType<EnemyLine>().Any(l => l != line);
		FlyUntil(goesOn, 5f, 2.4f);
		Assert.True(goesOn(), "the run goes on");
		Wait(0.3f);
		// Once the protection has ended, one hit kills.
		craft.Hit();
		Assert.True(craft.IsDead);
	}

	[Fact]
	public void OneFireLoopAtATime()
	{
		StartGame();
		// Swiping on the menu before starting must not start a second fire loop, which would push
		// the bullet count above the range checked after one second.
		Program.Swipe(false);
		Tap("ButtonsController", "StartOnclick");
		Wait(1);
		Assert.InRange(Object.FindObjectsOfType<Bullet>().Length, 30, 51);
	}

	[Fact]
	public void ADropBlessingLastsItsRunAndTheMenuComesBackUpToDate()
	{
		// A drop blessing stored before the run lasts the whole flight and is only cleared when
		// returning from the result.
		PlayerPrefs.SetInt("AngelBless", 5);
		StartGame();
		Assert.True(Active("AngelBless5"));
		Tap("ButtonsController", "StartOnclick");
		Fly(2f);
		Assert.Equal(5, PlayerPrefs.GetInt("AngelBless"));
		GameMaster.Instance.coinEarned = 29;
		Die();
		Tap("ButtonsController", "ReadyFromResult");
		Assert.Equal(0, PlayerPrefs.GetInt("AngelBless"));
		Assert.False(Active("AngelBless5"));
		// Gold is expected to read 5029 after a run that earned 29 coins.
		Assert.Equal("5029", Label("GoldLabel"));
	}

	[Fact]
	public void MenusShowOnlyTheirCurrentState()
	{
		PlayerPrefs.SetInt("LeftHatchling", 1);
		PlayerPrefs.SetInt("LeftHatchlingLevel", 1);
		StartGame();
		Tap("ButtonsController", "goToTutorialPage");
		var log = new System.IO.StringWriter();
		// Redirects stderr so any exception logged while going back to the main menu can be caught
		// in the text.
		System.Console.SetError(log);
		Tap("ButtonsController", "goToMainMenu");
		Assert.DoesNotContain("Exception", log.ToString());
		Assert.True(Active("MainMenuPanel"));
		Tap("ButtonsController", "ShowUpgradePanel");
		Tap("UpgradeController", "ItemOnclick", "Hatchling Left");
		// The item sprite changes to match each item selected, hatchling and then beam.
		Assert.Equal("upgradeitems2_E", GameObject.Find("NewSkillsSprite").GetComponent<tk2dSprite>().CurrentSprite.name);
		Tap("UpgradeController", "ItemOnclick", "Love Beam");
		Assert.Equal("upgradeitems_E", GameObject.Find("NewSkillsSprite").GetComponent<tk2dSprite>().CurrentSprite.name);
		Tap("ButtonsController", "CloseUpgradePanel");
		Tap("ButtonsController", "ShowRanking");
		Tap("RankingScript", "FacebookOnclick");
		// Posting a score between taps must not leave duplicate rank items; three taps and a post
		// still show just one.
		Prime31.Facebook.instance.postScore(1200, posted => { });
		Tap("RankingScript", "FacebookOnclick");
		Tap("RankingScript", "FacebookOnclick");
		Assert.Single(Object.FindObjectsOfType<FacebookRankItem>());
	}

	[Fact]
	public void BillingGrantsOnlyWhatATestGives()
	{
		// The coin shops of earlier scenes stay subscribed, as after a scene reload; this one starts without them.
		typeof(GoogleIABManager).GetField("queryInventorySucceededEvent", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Static).SetValue(null, null);
		// Only the seeded product and its one grant exist, so a second purchase of the same item
		// adds no coins.
		GoogleIAB.products.Add(new GoogleSkuInfo { productId = "coins1", price = "$1.99" });
		GoogleIAB.purchasesToGrant.Add("coins1");
		try
		{
			StartGame();
			Tap("UpgradeController", "ShowCoinShopPanel");
			Wait(0.1f);
			Assert.Equal("$1.99", Label("25000CoinsPrice"));
			Tap("BuyCoins", "ItemOnclick", "25000Coins");
			Tap("BuyCoins", "GoToBuyCoins");
			// The first purchase takes money to 30000 and updates the coin shop label to match.
			Assert.Equal(30000, PlayerPrefs.GetInt("MoneyStored"));
			Assert.Equal("30000", Label("CoinShopGoldLabel"));
			Tap("BuyCoins", "ItemOnclick", "25000Coins");
			Tap("BuyCoins", "GoToBuyCoins");
			Assert.Equal(30000, PlayerPrefs.GetInt("MoneyStored"));
		}
		finally
		{
			// Clears the shared billing statics and the cached product list so later tests do not
			// see this product.
			GoogleIAB.products.Clear();
			GoogleIAB.purchasesToGrant.Clear();
			StorePrepScript._products = null;
		}
	}
}
