/*
 * Fills the scenes "Title" and "Loading" in code rather than from scene files. Register pairs each
 * scene name with its builder for SceneManager, and each builder creates named objects, adds
 * components and writes their cross-references straight into public fields, or into private fields
 * through reflection. Small helpers (Obj, With, Label, Box, Markers) set the name, parent, local
 * position, active state, tag and collider. Enemy, Bullet, Drop and Boss assemble templates and
 * return what Engine.MakePrefab gives back, and that value is what the game's fields hold.
 * BuildLoading has to create a holder such as gc, player, bc, ui, menu or shop before any step
 * that writes into it.
 */
using System.Reflection;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Builds the scenes "Title" and "Loading" as the Unity scenes would hold them: every object, prefab,
/// name, tag and inspector field that the game's scripts reach, with blank art.
/// </summary>
public static class Scenes
{
	public static void Register()
	{
		// Program.Start loads "Title" by this exact name, so the registered name and the loaded
		// name must match.
		SceneManager.Register("Title", BuildTitle);
		SceneManager.Register("Loading", BuildLoading);
	}

	/// <summary>
	/// The parent is set before localPosition, so x and y are relative to the parent. With no
	/// parent they are world coordinates. Depth is always 0.
	/// </summary>
	static GameObject Obj(string name, GameObject parent = null, bool active = true, float x = 0, float y = 0)
	{
		var go = new GameObject(name);
		if (parent != null)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3(x, y, 0);
		// The active state is set last. Any component that With or a caller adds afterwards is
		// attached to an object that may already be inactive.
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// Returns the new component, not its GameObject. That is why callers write .gameObject
	/// wherever a field wants the object.
	/// </summary>
	static T With<T>(string name, GameObject parent = null, bool active = true) where T : Component =>
		Obj(name, parent, active).AddComponent<T>();

	/// <summary>
	/// Program.Show prints each active tk2dTextMesh and UILabel as "object: text", so the names
	/// given to labels here are the names that "show" prints.
	/// </summary>
	static tk2dTextMesh Label(string name, GameObject parent, bool active = true) => With<tk2dTextMesh>(name, parent, active);

	/// <summary>
	/// Sets the tag together with the 2D collider. "Untagged" is used where only the collider
	/// matters. The collider is returned so that a caller can adjust it, as the lasers do with
	/// their offset.
	/// </summary>
	static BoxCollider2D Box(GameObject go, string tag, float width, float height)
	{
		go.tag = tag;
		var box = go.AddComponent<BoxCollider2D>();
		box.size = new Vector2(width, height);
		return box;
	}

	/// <summary>Sets a private [SerializeField] field, as the inspector does.</summary>
	static void Serialized(object target, string field, object value)
	{
		// Only a non-public instance field found by name on target's runtime type can be set. If
		// the name is wrong, GetField returns null and the SetValue call throws.
		target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);
	}

	/// <summary>
	/// Names count from 1, and every marker starts inactive. For example, Markers("AngelBless",
	/// menu, 7) creates AngelBless1 to AngelBless7 under menu.
	/// </summary>
	static GameObject[] Markers(string name, GameObject parent, int count)
	{
		var markers = new GameObject[count];
		for (int i = 0; i < count; i++)
			markers[i] = Obj(name + (i + 1), parent, false);
		return markers;
	}

	static void BuildCamera()
	{
		// The camera stands at z = -10, behind the z = 0 plane that Obj places every object on.
		Obj("Main Camera").AddComponent<Camera>().transform.position = new Vector3(0, 0, -10);
	}

	static void BuildTitle()
	{
		BuildCamera();
		// The title scene holds only the camera and the TitleScript object.
		With<TitleScript>("TitleScript");
	}

	/// <summary>
	/// EnemyLine.PickEnemy reads chancePerLevel[min(level, length) - 1]. At level 1, Bat 60, Ghost
	/// 30 and Golem 10 add up to 100, so a roll r in 0..59 picks Bat, 60..89 picks Ghost and 90..99
	/// picks Golem. At level 5, all three tables have only four entries, so their last chances (20,
	/// 40, 40) apply.
	/// </summary>
	static Enemy Enemy(string name, params int[] chancePerLevel)
	{
		var go = Obj(name);
		Box(go, "Enemy", 0.8f, 0.8f);
		var enemy = go.AddComponent<Enemy>();
		enemy.name = name;
		enemy.chancePerLevel = chancePerLevel;
		// Every enemy carries its own HpBar child at its centre.
		enemy.hpBar = With<tk2dUIProgressBar>("HpBar", go);
		return enemy;
	}

	/// <summary>
	/// spriteId selects the bullet's look. Bullet1 to Bullet6 get ids 0 to 5, while PowerShotBullet
	/// and RabbitBullet both use 6. The Explosion child starts inactive.
	/// </summary>
	static GameObject Bullet(string name, int spriteId)
	{
		var go = Obj(name);
		Box(go, "Untagged", 0.2f, 0.4f);
		var bullet = go.AddComponent<Bullet>();
		var sprite = With<tk2dSprite>("Sprite", go);
		sprite.spriteId = spriteId;
		bullet.sprite = sprite.gameObject;
		bullet.explosion = Obj("Explosion", go, false);
		return Engine.MakePrefab(go);
	}

	/// <summary>
	/// The tag tells which kind of drop this is. All coins and gems share the tag "Coin" and differ
	/// only in value (1, 5, 10, 20, 50), while the four power-ups carry value 0 and their own tags.
	/// </summary>
	static GameObject Drop(string name, string tag, int value)
	{
		var go = Obj(name);
		Box(go, tag, 0.4f, 0.4f);
		go.AddComponent<Coin>().value = value;
		return Engine.MakePrefab(go);
	}

	static GameObject Boss(string name, GameObject bossBullet, GameObject bossHatchling)
	{
		// Spaces are removed from the object name, so "Queen Moth" becomes "QueenMoth". The name
		// with spaces is written to boss.name on the next lines.
		var go = Obj(name.Replace(" ", ""));
		Box(go, "Enemy", 2f, 1.5f);
		var boss = go.AddComponent<Boss>();
		boss.name = name;
		// All four bosses get the same score of 500, and they also share the same bossBullet and
		// bossHatchling.
		boss.score = 500;
		boss.hpBar = With<tk2dUIProgressBar>("HpBar", go);
		boss.bossBullet = bossBullet;
		// The shield line starts inactive, 1.5 below the boss. Its five hatchling slots lie at
		// local x -2, -1, 0, 1 and 2.
		var line = With<BossShieldLine>("ShieldLine", go, false);
		line.transform.localPosition = new Vector3(0, -1.5f, 0);
		line.hatchlingPositions = new Transform[5];
		for (int i = 0; i < 5; i++)
			line.hatchlingPositions[i] = Obj("Slot" + i, line.gameObject, true, -2f + i).transform;
		line.bossHatchling = bossHatchling;
		line.spawnPosition = Obj("SpawnPosition", go);
		boss.shieldLine = line.gameObject;
		boss.leftWing = With<Animator>("LeftWing", go);
		boss.rightWing = With<Animator>("RightWing", go);
		var body = With<BossAnimScript>("Body", go);
		body.boss = boss;
		// The Body's Animator is given three event names for its "Attack" clip, in the order
		// noWings, AttackProper, reWings. BossAnimScript on the same object receives the boss
		// reference.
		body.gameObject.AddComponent<Animator>().clipEvents["Attack"] = new[] { "noWings", "AttackProper", "reWings" };
		return Engine.MakePrefab(go);
	}

	static void BuildLoading()
	{
		With<GameSetup>("GameSetup");
		BuildCamera();
		var unityAds = With<UnityAds>("UnityAds");

		// The run: GameController, its audio, background and prefabs.
		var gc = With<GameController>("GameController");
		gc.gameObject.AddComponent<AudioSource>();
		var audio = gc.audioManager = gc.gameObject.AddComponent<AudioManager>();
		// Every public field of AudioManager is filled. An AudioClip field gets a clip named after
		// the field, and any other field gets a one-element array holding a clip named "BGM". A
		// public field that cannot take an AudioClip[] would make SetValue throw.
		foreach (var f in typeof(AudioManager).GetFields())
			f.SetValue(audio, f.FieldType == typeof(AudioClip) ? new AudioClip { name = f.Name } : (object)new[] { new AudioClip { name = "BGM" } });
		var background = gc.backgroundFlow = With<BackgroundFlow>("Background");
		// The second background sits 14.19 above the first, so the two are stacked vertically.
		// Each one gets a SpriteRenderer, and two sprites are supplied for them.
		background.backgrounds = new[] { Obj("Background1", background.gameObject), Obj("Background2", background.gameObject, true, 0, 14.19f) };
		foreach (var b in background.backgrounds)
			b.AddComponent<SpriteRenderer>();
		background.backgroundSprites = new[] { new Sprite(), new Sprite() };
		// These are 3D BoxColliders, unlike the 2D ones that Box adds. They are untagged, sit at
		// the origin and are handed to the player further down.
		var bgColliders = new[] { Obj("BgColliderLeft").AddComponent<BoxCollider>(), Obj("BgColliderRight").AddComponent<BoxCollider>() };

		var enemies = new[] { Enemy("Bat", 60, 40, 30, 20), Enemy("Ghost", 30, 40, 40, 40), Enemy("Golem", 10, 20, 30, 40) };
		gc.enemies = new GameObject[enemies.Length];
		// gc.enemies keeps the order Bat, Ghost, Golem, and PickEnemy walks the chances in that
		// same order.
		for (int i = 0; i < enemies.Length; i++)
			gc.enemies[i] = Engine.MakePrefab(enemies[i].gameObject);
		var enemyLine = With<EnemyLine>("EnemyLine");
		enemyLine.slots = new Transform[5];
		// Five slots evenly spaced 1.2 apart: x -2.4, -1.2, 0, 1.2 and 2.4.
		for (int i = 0; i < 5; i++)
			enemyLine.slots[i] = Obj("Slot" + i, enemyLine.gameObject, true, -2.4f + 1.2f * i).transform;
		gc.enemyLine = Engine.MakePrefab(enemyLine.gameObject);
		// New enemy lines spawn at world y 6.5.
		gc.spawnEnemyPosition = Obj("SpawnEnemyPosition", null, true, 0, 6.5f).transform;
		var meteor = Obj("Meteor");
		Box(meteor, "Meteor", 0.8f, 0.8f);
		meteor.AddComponent<Meteor>();
		gc.meteor = Engine.MakePrefab(meteor);
		var bossBullet = Obj("BossBullet");
		Box(bossBullet, "BossBullet", 0.3f, 0.3f);
		bossBullet.AddComponent<BossBullet>();
		Engine.MakePrefab(bossBullet);
		// The hatchling that bosses spawn is built like an enemy with the single chance 0. It is
		// not placed in gc.enemies.
		var bossHatchling = Engine.MakePrefab(Enemy("Boss Hatchling", 0).gameObject);
		gc.boss = new GameObject[4];
		string[] bossNames = { "Queen Moth", "Iron Golem", "Shadow Dragon", "Star Eater" };
		// gc.boss[i] follows bossNames, so index 0 is "Queen Moth" and index 3 is "Star Eater".
		for (int i = 0; i < 4; i++)
			gc.boss[i] = Boss(bossNames[i], bossBullet, bossHatchling);
		// gc.items lists the five coin and gem drops first (indices 0 to 4), then the four
		// power-ups (5 to 8).
		gc.items = new[] {
			Drop("Coin", "Coin", 1), Drop("Gem1", "Coin", 5), Drop("Gem2", "Coin", 10), Drop("Gem3", "Coin", 20), Drop("Gem4", "Coin", 50),
			Drop("DualShotItem", "Item_DualShot", 0), Drop("MagnetItem", "Item_Magnet", 0),
			Drop("DoubleScoreItem", "Item_DoubleScore", 0), Drop("HyperFlightItem", "Item_HyperFlight", 0)
		};

		// The craft.
		var player = gc.player = With<Player>("Player", null, false);
		// The craft starts inactive and carries a MeshRenderer on its own object.
		var pgo = player.gameObject;
		pgo.AddComponent<MeshRenderer>();
		player.gameController = gc;
		player.bullets = new GameObject[6];
		for (int i = 0; i < 6; i++)
			player.bullets[i] = Bullet("Bullet" + (i + 1), i);
		player.powerShotBullet = Bullet("PowerShotBullet", 6);
		player.laser = Obj("Laser", pgo, false, -0.03f, 3f);
		player.laser2 = Obj("Laser2", pgo, false, 0.1f, 3f);
		foreach (var beam in new[] { player.laser, player.laser2 })
		{
			beam.AddComponent<Laser>();
			// Each beam sits 3 above the craft, and its 0.3 by 8 box is offset 1 upward. Its
			// centre is therefore at craft y 4, and it spans craft y 0 to 8.
			Box(beam, "Untagged", 0.3f, 8f).offset = new Vector2(0, 1f);
		}
		player.gunSpot = Obj("GunSpot", pgo, true, 0, 0.5f);
		player.hyperFly = Obj("HyperFly", pgo, false);
		player.hyperFly.AddComponent<HyperFlight>();
		Box(player.hyperFly, "Untagged", 2f, 2f);
		player.magnet = With<Magnet>("Magnet", pgo, false).gameObject;
		player.doubleScore = Obj("DoubleScore", pgo, false);
		player.finalFlight = Obj("FinalFlightEffect", pgo, false);
		player.dieHearts = Engine.MakePrefab(Obj("DieHearts"));
		var rabbitBullet = Bullet("RabbitBullet", 6);
		// Both hatchlings are inactive children of the craft at x ±0.8 and y -0.3. Both fire the
		// same RabbitBullet prefab and get their own GunSpot 0.3 above them.
		Hatchling Hatchling(string name, float x)
		{
			var h = With<Hatchling>(name, pgo, false);
			h.transform.localPosition = new Vector3(x, -0.3f, 0);
			h.bullets = new[] { rabbitBullet };
			h.gameController = gc;
			h.gunSpot = Obj("GunSpot", h.gameObject, true, 0, 0.3f);
			return h;
		}
		gc.hatchlingLeft = Hatchling("HatchlingLeft", -0.8f);
		gc.hatchlingRight = Hatchling("HatchlingRight", 0.8f);
		// The same hatchling objects are referenced from both gc and player.
		player.hatchlingLeft = gc.hatchlingLeft.gameObject;
		player.hatchlingRight = gc.hatchlingRight.gameObject;
		player.bgColliders = bgColliders;
		// Two child collider objects on the craft: the 1 by 1 one holds GetColliderManager, and
		// the smaller 0.5 by 0.5 one holds HitColliderManager.
		Box(With<GetColliderManager>("GetColliderManager", pgo).gameObject, "Untagged", 1f, 1f);
		Box(With<HitColliderManager>("HitColliderManager", pgo).gameObject, "Untagged", 0.5f, 0.5f);
		With<SwipeBullet>("SwipeBullet").player = player;

		// The user interface.
		var bc = With<ButtonsController>("ButtonsController");
		// The buttons' AudioSource is the background music's.
		gc.BGM = bc.gameObject;
		// This AudioSource on the ButtonsController object is the one reached through gc.BGM.
		gc.BGM.AddComponent<AudioSource>();
		bc.gameController = gc;
		bc.player = player;
		bc.playerVisibleObject = pgo;
		bc.originalBackground = background.gameObject;
		bc.tutBackground = Obj("TutBg", null, false);
		var ui = bc.uiRootObject = Obj("UIRoot");
		bc.twilightStonePanel = Obj("TwilightStonePanel", null, false);
		bc.titlePanel = Obj("TitlePanel", ui);
		// gc.mainMenu and bc.mainMenu are one and the same object, and the menu's labels and
		// markers further down hang under it.
		var menu = gc.mainMenu = bc.mainMenu = Obj("MainMenuPanel", ui);
		bc.optionToggle = With<tk2dUIToggleButton>("OptionToggle", menu);
		bc.optionPanel = Obj("OptionPanel", ui, false);
		bc.musicToggle = With<tk2dUIToggleButton>("MusicToggle", bc.optionPanel);
		bc.soundToggle = With<tk2dUIToggleButton>("SoundToggle", bc.optionPanel);
		bc.pausePanel = Obj("PausePanel", ui, false);
		bc.musicToggleOnPause = With<tk2dUIToggleButton>("MusicToggleOnPause", bc.pausePanel);
		bc.soundToggleOnPause = With<tk2dUIToggleButton>("SoundToggleOnPause", bc.pausePanel);
		var confirm = With<PauseConfirmController>("PauseConfirmController", ui, false);
		confirm.buttonsController = bc;
		// Both questions start inactive under the inactive confirm panel, with the texts "Retry?"
		// and "Quit?".
		confirm.retryQuestion = Label("RetryQuestion", confirm.gameObject, false).gameObject;
		confirm.quitQuestion = Label("QuitQuestion", confirm.gameObject, false).gameObject;
		confirm.retryQuestion.GetComponent<tk2dTextMesh>().text = "Retry?";
		confirm.quitQuestion.GetComponent<tk2dTextMesh>().text = "Quit?";
		bc.pauseConfirmPanel = confirm.gameObject;
		bc.movementPanel = Obj("MovementPanel", ui, false);
		bc.monsterPanel = Obj("MonsterPanel", ui, false);
		bc.weaponsPanel = Obj("WeaponsPanel", ui, false);
		bc.shopPanel = Obj("ShopPanel", ui, false);
		foreach (var f in typeof(ButtonsController).GetFields())
		{
			string n = f.Name;
			// Each public field of ButtonsController is sorted onto a page by its name. "Move" is
			// checked first, then "Monster", then "Weapons", and anything else lands on the shop
			// panel.
			GameObject page = n.Contains("Move") ? bc.movementPanel : n.Contains("Monster") ? bc.monsterPanel : n.Contains("Weapons") ? bc.weaponsPanel : bc.shopPanel;
			// Only fields whose names contain "TouchButton" get an inactive object. Only fields
			// named "tut…Animation" get an active object with a tk2dSpriteAnimator. Every other
			// field is left as it was.
			if (n.Contains("TouchButton"))
				f.SetValue(bc, Obj(n, page, false));
			else if (n.StartsWith("tut") && n.EndsWith("Animation"))
				f.SetValue(bc, With<tk2dSpriteAnimator>(n, page).gameObject);
		}

		// The run's heads-up display.
		var hud = With<GamePlayUI>("GamePlayUI", ui, false);
		var hgo = gc.gamePlayUI = hud.gameObject;
		player.gamePlayUI = hud;
		hud.gameController = gc;
		// These four labels are active children of the inactive HUD, so they appear in "show" only
		// once GamePlayUI is shown.
		gc.flyDistance = Label("FlyDistanceLabel", hgo);
		gc.countToBossLabel = Label("CountToBossLabel", hgo);
		gc.coinLabel = Label("CoinLabel", hgo);
		gc.scoreLabel = Label("ScoreLabel", hgo);
		// Builds an icon with a BoxCollider, a tk2dSprite and a GrayScaleFilter whose private
		// dataName is set. Its child label is named by replacing "Icon" with "Label", so
		// "PowerShotIcon" gets "PowerShotLabel". The label is what gets returned and stored in gc.
		tk2dTextMesh Icon(string name, string dataName)
		{
			var go = Obj(name, hgo);
			go.AddComponent<BoxCollider>();
			go.AddComponent<tk2dSprite>();
			Serialized(go.AddComponent<GrayScaleFilter>(), "dataName", dataName);
			return Label(name.Replace("Icon", "Label"), go);
		}
		gc.powerShotLabel = Icon("PowerShotIcon", "StoredPowerShot");
		gc.slowLabel = Icon("SlowIcon", "StoredSlow");
		// The boss level and name labels live under BossWarning, which starts inactive.
		hud.bossWarning = Obj("BossWarning", hgo, false);
		hud.bossLv = Label("BossLvLabel", hud.bossWarning);
		hud.bossName = Label("BossNameLabel", hud.bossWarning);
		hud.SingleAceIcon = Obj("SingleAceIcon", hgo, false);
		hud.TripleAceIcon = Obj("TripleAceIcon", hgo, false);
		hud.LaserIcon = Obj("LaserIcon", hgo, false);
		var stored = With<UseItemConfirmController>("StoredItemPanelAtStart", hgo, false);
		foreach (var f in new[] { "useItemStartConfirm", "useItemEndConfirm", "useItemDontUse" })
			Serialized(stored, f, Obj(f, stored.gameObject, false));
		gc.StoredItemPanelAtStart = stored.gameObject;
		// The four start-of-run choices are inactive children of StoredItemPanelAtStart, and each
		// holds the label that shows its count.
		gc.HF1500AtStart = Obj("HF1500AtStart", stored.gameObject, false);
		hud.hf1500count = Label("HF1500Count", gc.HF1500AtStart);
		gc.HF3000AtStart = Obj("HF3000AtStart", stored.gameObject, false);
		hud.hf3000count = Label("HF3000Count", gc.HF3000AtStart);
		gc.polymorphPotionAtStart = Obj("PolymorphPotionAtStart", stored.gameObject, false);
		hud.polymorphPotionCount = Label("PolymorphPotionCount", gc.polymorphPotionAtStart);
		gc.finalFlight = Obj("FinalFlight", stored.gameObject, false);
		hud.finalFlightCount = Label("FinalFlightCount", gc.finalFlight);
		gc.finalFlightCountdown = With<tk2dUIProgressBar>("FinalFlightCountdown", hgo, false);
		var window = player.window = With<ContinueAdWindow>("ContinueAdWindow", ui, false);
		// The window is given the same UnityAds component that was created at the top of
		// BuildLoading.
		window.unityAds = unityAds;

		// The result screen.
		var result = With<ResultController>("ResultPanel", ui, false);
		// The result panel is shared by gc and bc. Its hatchling views and their locked variants
		// start inactive.
		gc.resultPanel = bc.resultPanel = result.gameObject;
		result.flyDistanceLabel = Label("ResultDistanceLabel", result.gameObject);
		result.coinEarnedLabel = Label("ResultCoinLabel", result.gameObject);
		result.scoreLabel = Label("ResultScoreLabel", result.gameObject);
		result.totalScoreLabel = Label("ResultTotalLabel", result.gameObject);
		result.bestScoreLabel = Label("ResultBestLabel", result.gameObject);
		result.leftHatchling = Obj("ResultHatchlingLeft", result.gameObject, false);
		result.LH_Level = Label("ResultHatchlingLeftLevel", result.leftHatchling);
		result.rightHatchling = Obj("ResultHatchlingRight", result.gameObject, false);
		result.RH_Level = Label("ResultHatchlingRightLevel", result.rightHatchling);
		result.leftHatchlingLocked = Obj("ResultHatchlingLeftLocked", result.gameObject, false);
		result.rightHatchlingLocked = Obj("ResultHatchlingRightLocked", result.gameObject, false);

		// The profile.
		var profile = With<Profile>("Profile", ui, false);
		// bc.profile holds the profile's GameObject, while the labels and sprite are wired into
		// the Profile component.
		bc.profile = profile.gameObject;
		profile.gameController = gc;
		profile.weaponLevelLabel = Label("ProfileWeaponLevelLabel", profile.gameObject);
		profile.flyDistanceLabel = Label("ProfileDistanceLabel", profile.gameObject);
		profile.coinEarnedLabel = Label("ProfileCoinLabel", profile.gameObject);
		profile.bestScoreLabel = Label("ProfileBestScoreLabel", profile.gameObject);
		profile.goldLabel = Label("ProfileGoldLabel", profile.gameObject);
		profile.flightCountLabel = Label("ProfileFlightCountLabel", profile.gameObject);
		profile.userIdLabel = Label("ProfileUserIdLabel", profile.gameObject);
		profile.weaponSprite = With<tk2dSprite>("ProfileWeaponSprite", profile.gameObject);

		// The ranking.
		var ranking = With<RankingScript>("RankingScript", ui, false);
		var rgo = bc.ranking = ranking.gameObject;
		ranking.gameController = gc;
		// The FacebookController is added to the ranking's own object rather than to a child.
		ranking.fbController = rgo.AddComponent<FacebookController>();
		ranking.FaceboolPane = Obj("FacebookPane", rgo, false);
		ranking.LocalPane = Obj("LocalPane", rgo);
		ranking.LocalScrollView = With<tk2dUIScrollableArea>("LocalScrollView", rgo);
		ranking.LocalScrollView.contentContainer = Obj("LocalContent", ranking.LocalScrollView.gameObject);
		ranking.FBScrollView = With<tk2dUIScrollableArea>("FBScrollView", rgo, false);
		ranking.FBScrollView.contentContainer = Obj("FBContent", ranking.FBScrollView.gameObject);
		// Builds a rank row with three label children: RankNo, Point and DateTime.
		RankPane Row(string name, GameObject parent, bool active)
		{
			var row = With<RankPane>(name, parent, active);
			row._rankNo = Label("RankNo", row.gameObject);
			row._point = Label("Point", row.gameObject);
			row._dateTime = Label("DateTime", row.gameObject);
			return row;
		}
		// rank1 is an inactive row inside the local scroll content. _rankPane is a separate active
		// row at the root.
		ranking.rank1 = Row("Rank No 1", ranking.LocalScrollView.contentContainer, false);
		ranking._rankPane = Row("RankPane", null, true);
		Engine.MakePrefab(ranking._rankPane.gameObject);
		var fbRow = With<FacebookRankItem>("FacebookRankItem");
		fbRow.rankLabel = Label("FBRank", fbRow.gameObject);
		fbRow.nameLabel = Label("FBName", fbRow.gameObject);
		fbRow.pointLabel = Label("FBPoint", fbRow.gameObject);
		// StartOfNextItem lies 0.8 below the row, which gives the spacing between one row and the
		// next.
		fbRow.startOfNextItem = Obj("StartOfNextItem", fbRow.gameObject, true, 0, -0.8f);
		ranking.fbRankItemPrefab = Engine.MakePrefab(fbRow.gameObject);

		// The shop: UpgradeController, its panels, items and labels.
		var uc = With<UpgradeController>("UpgradeController");
		bc.upgradeController = uc;
		uc.player = player;
		uc.gameController = gc;
		uc.goldLabel = Label("GoldLabel", menu);
		uc.nguiLabels = new GameObject[5];
		// Each stored-item UILabel is written both to its named field and to nguiLabels[i]. Index
		// 0 is power shot, then slow, HF1500, HF3000 and final flight. The polymorph label is a
		// tk2dTextMesh and is not in that array.
		UILabel Stored(int i, string name)
		{
			var label = With<UILabel>(name, menu);
			uc.nguiLabels[i] = label.gameObject;
			return label;
		}
		uc.storedPowerShotLabel = Stored(0, "StoredPowerShotLabel");
		uc.storedSlowLabel = Stored(1, "StoredSlowLabel");
		uc.storedHF1500Label = Stored(2, "StoredHF1500Label");
		uc.storedHF3000Label = Stored(3, "StoredHF3000Label");
		uc.storedFinalFlightLabel = Stored(4, "StoredFinalFlightLabel");
		uc.storedPolymorphPotionLabel = Label("StoredPolymorphPotionLabel", menu);
		uc.weaponLevelLabel = With<UILabel>("WeaponLevelLabel", menu);
		uc.weaponSprite = With<tk2dSprite>("WeaponSprite", menu);
		// MainMenu is placed under the UpgradeController object, while its seven AngelBless
		// markers hang under the main menu panel.
		With<MainMenu>("MainMenu", uc.gameObject).angelBlessMarkers = Markers("AngelBless", menu, 7);

		bc.hatchling = Obj("HatchlingPanel", ui, false);
		var hc = uc.hatchlingController = With<HatchlingController>("HatchlingController");
		// uc.hatchlingPanel is the HatchlingController's own object, but the two views it shows
		// hang under bc.hatchling.
		uc.hatchlingPanel = hc.gameObject;
		hc.leftHatchling = Obj("HatchlingLeftView", bc.hatchling, false);
		hc.leftLevel = Label("HatchlingLeftLevel", hc.leftHatchling);
		hc.rightHatchling = Obj("HatchlingRightView", bc.hatchling, false);
		hc.rightLevel = Label("HatchlingRightLevel", hc.rightHatchling);

		var shop = bc.upgradePanel = Obj("UpgradePanel", ui, false);
		uc.selectedItemName = Label("SelectedItemName", shop);
		uc.selectedItemDescription = Label("SelectedItemDescription", shop);
		uc.selectedItemPrice = Label("SelectedItemPrice", shop);
		uc.frameSelect = Obj("FrameSelect", shop);
		uc.limitReachedPanel = Obj("LimitReachedPanel", shop, false);
		uc.newSkillsPanel = Obj("NewSkillsPanel", shop, false);
		var skillSprite = With<tk2dSprite>("NewSkillsSprite", uc.newSkillsPanel);
		// Four sprite names are given to the sprite, and ChangeSpriteLanguage is added on the same
		// object.
		skillSprite.spriteNames = new[] { "upgradeitems_E", "upgradeitems_J", "upgradeitems2_E", "upgradeitems2_J" };
		skillSprite.gameObject.AddComponent<ChangeSpriteLanguage>();
		foreach (var (name, price, description) in new[] {
			("Love Beam", 500, "A beam of love for a few seconds."), ("Clock", 500, "Slows time once a flight."),
			("Cosmic Start", 1500, "Start with a hyper flight."), ("Starlight Journey", 3000, "Start with a long hyper flight."),
			("Touch Up", 1000, "A second chance after a hit."), ("Hatchling Left", 2000, "A hatchling that fires beside you."),
			("Hatchling Right", 2000, "A hatchling that fires beside you."), ("Twilight Stone", 1000, "A blessing for the next flight."),
			("Upgrade weapon", 0, "Upgrade your weapons.") })
		{
			var item = With<Item>(name, shop);
			item.name = name;
			item.price = price;
			item.description = description;
			// Nine shop items are created under UpgradePanel. Only "Upgrade weapon" is marked as
			// the weapon, and its price is 0.
			item.isWeapon = name == "Upgrade weapon";
		}
		uc.leftHatchlingIcon = Obj("LeftHatchlingIcon", shop);
		uc.rightHatchlingIcon = Obj("RightHatchlingIcon", shop);
		uc.leftHatchlingPuchased = Obj("LeftHatchlingPurchased", shop);
		uc.rightHatchlingPuchased = Obj("RightHatchlingPurchased", shop);

		var atk = With<AtkPanel>("AtkPanel", shop);
		uc.AtkPanel = atk.gameObject;
		atk.upgradeController = uc;
		atk.gameController = gc;
		atk.goldLabel = Label("AtkGoldLabel", atk.gameObject);
		atk.limitReachedPanel = Obj("AtkLimitReachedPanel", atk.gameObject, false);
		atk.noMoneyPanel = Obj("AtkNoMoneyPanel", atk.gameObject, false);
		atk.upgradeSkillPanel = Obj("AtkUpgradeSkillPanel", atk.gameObject, false);
		atk.name = Label("AtkNameLabel", atk.upgradeSkillPanel);
		atk.content = Label("AtkContentLabel", atk.upgradeSkillPanel);
		atk.currentGold = Label("AtkCurrentGoldLabel", atk.upgradeSkillPanel);
		atk.price = Label("AtkPriceLabel", atk.upgradeSkillPanel);
		atk.SingleShotBullet = Obj("SingleShotBullet", atk.upgradeSkillPanel, false);
		atk.TripleShotBullet = Obj("TripleShotBullet", atk.upgradeSkillPanel, false);
		atk.LaserBullet = Obj("LaserBullet", atk.upgradeSkillPanel, false);
		atk.skillItems = new GameObject[3];
		string[,] weapons = { { "SingleShotNew", Constants.singleShotName, "One straight shot." },
			{ "TripleShotNew", Constants.tripleShotName, "Three shots that fan out." }, { "LaserNew", Constants.laserName, "A beam of moonlight." } };
		for (int i = 0; i < 3; i++)
		{
			// Each weapon item gets a price label and five inactive level markers; for example,
			// SingleShotNewLevel1 to SingleShotNewLevel5. Its namePlayerPref is taken from
			// Constants.
			var weapon = With<AtkItem>(weapons[i, 0], atk.gameObject);
			weapon.namePlayerPref = weapons[i, 1];
			weapon.description = weapons[i, 2];
			weapon.priceLabel = Label(weapons[i, 0] + "Price", weapon.gameObject);
			weapon.skillOn = Markers(weapons[i, 0] + "Level", weapon.gameObject, 5);
			atk.skillItems[i] = weapon.gameObject;
		}

		var skills = With<SkillPanel>("SkillPanel", shop, false);
		uc.skillPanel = skills.gameObject;
		skills.upgradeController = uc;
		skills.gameController = gc;
		skills.goldLabel = Label("SkillGoldLabel", skills.gameObject);
		skills.limitReachedPanel = Obj("SkillLimitReachedPanel", skills.gameObject, false);
		skills.noMoneyPanel = Obj("SkillNoMoneyPanel", skills.gameObject, false);
		var upgrade = skills.upgradeSkillPanel = Obj("SkillUpgradeSkillPanel", skills.gameObject, false);
		skills.name = Label("SkillNameLabel", upgrade);
		skills.content = Label("SkillContentLabel", upgrade);
		skills.before = Label("SkillBeforeLabel", upgrade);
		skills.after = Label("SkillAfterLabel", upgrade);
		skills.price = Label("SkillPriceLabel", upgrade);
		skills.currentGold = Label("SkillCurrentGoldLabel", upgrade);
		skills.PowerShotIcon = Obj("LoveBeamIcon", upgrade, false);
		skills.DualShotIcon = Obj("DualShotSkillIcon", upgrade, false);
		skills.MagnetIcon = Obj("MagnetSkillIcon", upgrade, false);
		skills.HyperFlightIcon = Obj("TouchUpIcon", upgrade, false);
		skills.skillItems = new GameObject[4];
		string[,] skillItems = { { "Love Beam", "PowerShotLevel" }, { "DualShot", "DualShotLevel" }, { "Magnet", "MagnetLevel" }, { "Touch Up", "HyperFlightLevel" } };
		for (int i = 0; i < 4; i++)
		{
			// Spaces are removed and "Skill" is appended, so "Love Beam" becomes "LoveBeamSkill",
			// with markers LoveBeamSkillLevel1 to LoveBeamSkillLevel7. "Touch Up" maps to
			// HyperFlightLevel and goes with the icon object named TouchUpIcon.
			var skill = With<SkillItem>(skillItems[i, 0].Replace(" ", "") + "Skill", skills.gameObject);
			skill.name = skillItems[i, 0];
			skill.namePlayerPref = skillItems[i, 1];
			skill.description = "Lasts longer with each level.";
			skill.priceLabel = Label(skill.gameObject.name + "Price", skill.gameObject);
			skill.skillOn = Markers(skill.gameObject.name + "Level", skill.gameObject, 7);
			skills.skillItems[i] = skill.gameObject;
		}

		// The coin shop.
		var buy = With<BuyCoins>("BuyCoins", ui, false);
		uc.coinShopPanel = bc.coinShopPanel = buy.gameObject;
		buy.upgradeController = uc;
		uc.coinShopGoldLabel = Label("CoinShopGoldLabel", buy.gameObject);
		var store = buy.spc = buy.gameObject.AddComponent<StorePrepScript>();
		store.coinShopPanelLabels = new GameObject[5];
		// These pack names must match CoinPanel.packs exactly, because CoinPanel looks up a pack's
		// index there to choose its sku. Each pack's price is its coin count, and label i goes
		// into coinShopPanelLabels[i].
		foreach (var (name, coins, i) in new[] { ("12000Coins", 12000, 0), ("25000Coins", 25000, 1), ("60000Coins", 60000, 2), ("150000Coins", 150000, 3), ("400000Coins", 400000, 4) })
		{
			var pack = With<CoinItem>(name, buy.gameObject);
			pack.name = name;
			pack.price = coins;
			store.coinShopPanelLabels[i] = Label(name + "Price", pack.gameObject).gameObject;
		}
		// The confirm panel starts inactive. CoinPanel listens for purchase results only while it
		// is enabled.
		var coinPanel = With<CoinPanel>("CoinConfirmPanel", buy.gameObject, false);
		coinPanel.upgradeController = uc;
		buy.coinConfirmPanel = coinPanel.gameObject;
		buy.selectedItemName = Label("CoinPackName", coinPanel.gameObject);
		buy.selectedItemPrice = Label("CoinPackPrice", coinPanel.gameObject);
		buy.icon = With<tk2dSprite>("CoinPackIcon", coinPanel.gameObject);
	}
}
