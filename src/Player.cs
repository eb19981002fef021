/*
 * Drives the player ship. It keeps the ship inside the camera's horizontal edges, fires bullets
 * with coroutines picked by GameMaster.bulletType, and runs timed power-ups that switch shared
 * GameMaster flags on and off. Other code can set the static isBullet flag to restart firing;
 * Update then calls SpawnBullet once. Hyper flight and power shot stop the firing coroutines and
 * call SpawnBullet again when they finish. Hit leads to EndGame, which may offer one ad continue,
 * then a stored final flight, before the game ends. Coroutines started by a string name are
 * stopped by that same name, so the method names must stay in step with the strings.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Collections;

public class Player : MonoBehaviour {
	// For camera boundaries
	Vector2 cameraBoundaries;
	
	// The game object array for bullets
	public GameObject[] bullets;	
	public GameObject[] sideBullets;
	
	public GameObject powerShotBullet;
	
	/// <summary>
	/// Hyper flight progress in distance units. It is reset at the start of each flight and
	/// advanced by Update only while isHyperFlying is set.
	/// </summary>
	float count = 0;
	/// <summary>
	/// Set by Update once count reaches hyperFlightDistance. The short-flight loop in IE_HyperFly
	/// polls it to know when to land.
	/// </summary>
	bool endHyperFlight = false;
	public bool isHyperFlying = false;
	public bool isLongHyperFly = false;
	/// <summary>
	/// While true, Hit ignores collisions. EndGame waits for it to become true, which means the
	/// player accepted the final flight offer.
	/// </summary>
	public bool isFinalFly = false;
	
	public GameController gameController;
	public GameObject laser;
	public GameObject dieHearts;
	public GameObject laser2;
	public GameObject gunSpot;
	public GameObject hyperFly;
	public GameObject powerShot;
	public GameObject magnet;
	public GameObject doubleScore;
	public GameObject finalFlight;
	public GameObject hatchlingLeft;
	public GameObject hatchlingRight;
	public BoxCollider[] bgColliders;

	public GamePlayUI gamePlayUI;
	public ContinueAdWindow window;
	
	/// <summary>
	/// A one-shot request: whatever sets it gets SpawnBullet called on the next Update, and Update
	/// then clears it.
	/// </summary>
	public static bool isBullet;
	
	public bool IsPowerShot { get; set; }
	public bool IsDead { get; set; }
	
	AudioSource audioSource;
	UnityAds unityAds;
	/// <summary>
	/// Ensures the ad continue is offered at most once between enables.
	/// </summary>
	bool continued;
	
	bool isInvincible;
	
	/// <summary>
	/// Shows each hatchling only if its saved PlayerPrefs flag is non-zero. Clears the death and
	/// continue state so a re-enabled player starts alive, with the ad continue available again.
	/// </summary>
	void OnEnable() {
	    this.hatchlingLeft.SetActive(PlayerPrefs.GetInt("LeftHatchling", 0) != 0);
	    this.hatchlingRight.SetActive(PlayerPrefs.GetInt("RightHatchling", 0) != 0);
	    
	    this.IsPowerShot = false;
	    this.IsDead = false;
	    this.continued = false;
	    this.isInvincible = false;
	}
	
	// Use this for initialization
	void Start () {
	    // Needs a scene object named "UnityAds" with a UnityAds component; if either is missing,
	    // this line throws.
	    this.unityAds = GameObject.Find("UnityAds").GetComponent<UnityAds>();
	    
		if (audioSource == null) {
			audioSource = gameController.GetComponent<AudioSource>();
		}
		
        this.IsPowerShot = false;
        this.IsDead = false;
        this.continued = false;
        this.isInvincible = false;
        
		// Screen point (0,0) gives the left world edge. The right edge is taken as its mirror,
		// which holds only while the camera is centred on x = 0.
		cameraBoundaries.x = Camera.main.ScreenToWorldPoint(Vector3.zero).x;
		cameraBoundaries.y = -cameraBoundaries.x;
	}
	
	// Update is called once per frame
	void Update () {
		// With dual shot on, the main laser moves to x = -0.1 and the second laser appears beside
		// it. Otherwise the main laser goes back to x = -0.03 on its own.
		if (GameMaster.Instance.bulletType == Constants.laserID && GameMaster.Instance.isDualShot) {
			laser.transform.localPosition = new Vector3(-0.1f, laser.transform.localPosition.y, laser.transform.localPosition.z);
			laser2.SetActive(true);
		} else {
			laser.transform.localPosition = new Vector3(-0.03f, laser.transform.localPosition.y, laser.transform.localPosition.z);
			laser2.SetActive(false);
		}
		
		// A Fire2 press asks for a 2-second flight. That is 5 or less, so it takes the
		// distance-based branch of IE_HyperFly.
		if (Input.GetButtonDown("Fire2")) {
			HyperFlight(2);
		}
		
		if (isHyperFlying) {
			// Time.deltaTime is scaled, and the flight runs at timeScale 10. With speedLevel 1 the
			// count grows 70 per real second, so a hyperFlightDistance of 70 ends the flight after
			// about one real second.
			count += Time.deltaTime*7*GameMaster.Instance.speedLevel;
			float distCovered = (count/GameMaster.Instance.hyperFlightDistance);
			if (distCovered >= 1.0f)
				endHyperFlight = true;
		}
		
		Vector3 pos = transform.position;
		// Keeps the ship 0.2 world units inside each horizontal edge.
		pos.x = Mathf.Clamp(transform.position.x, cameraBoundaries.x + 0.2f, cameraBoundaries.y - 0.2f);
		transform.position = pos;
		
		if (isBullet)
		{
			SpawnBullet();
			isBullet = false;
		}
	}
	
	/*******************************************************BULLETS********************************************/
	void SpawnBulletCore(int id, string stop, string start, bool isLaser) {
		PlayerPrefs.SetInt(Constants.bulletType, id);
		StopCoroutine (stop);
		StopCoroutine (start);
		if (!isLaser) {
			StartCoroutine (start);
		}
		laser.SetActive (isLaser);
	}
	
	public void SpawnBullet (){
		// A bulletType outside 0–2 matches no case, so whatever was firing before keeps running.
		switch (GameMaster.Instance.bulletType)	{
			case 0: SpawnBulletCore(Constants.singleShotID, "IE_SpawnThreeLinesBullet", "IE_SpawnOneLineBullet", false); break;
			case 1: SpawnBulletCore(Constants.tripleShotID, "IE_SpawnOneLineBullet",    "IE_SpawnThreeLinesBullet", false);	break;
			case 2: SpawnBulletCore(Constants.laserID,      "IE_SpawnOneLineBullet",    "IE_SpawnThreeLinesBullet", true); break;
		}
	}
	
	/// <summary>
	/// The sound plays on every call, but a new flight starts only when none is running.
	/// </summary>
	public void HyperFlight (float duration) {
		if (audioSource == null) {
			audioSource = gameController.GetComponent<AudioSource>();
		}
		audioSource.PlayOneShot(gameController.audioManager.HyperFlightSound);
		if (isHyperFlying == false)
			StartCoroutine (IE_HyperFly(duration));
		
	}
	/// <summary>
	/// Clears firing, lasers and every Meteor before flying. It also stops both hatchlings'
	/// coroutines, which are restarted only when the flight ends.
	/// </summary>
	IEnumerator IE_HyperFly (float duration) {
		endHyperFlight = false;
		count = 0;
		StopCoroutine("IE_SpawnOneLineBullet");
		StopCoroutine("IE_SpawnThreeLinesBullet");
		if (laser.activeSelf) 
			laser.SetActive(false);
		Meteor[] comets = GameObject.FindObjectsOfType<Meteor>();
		for (int i = 0 ; i < comets.Length ; i++) {
			Destroy(comets[i].gameObject);
		}

		gameController.hatchlingLeft.StopAllCoroutines();
		gameController.hatchlingRight.StopAllCoroutines();
		
		int skillLevel = PlayerPrefs.GetInt("HyperFlightLevel", 0);
		// Each term is truncated on its own. For example, base 30.0 with mod 5.5 at level 3 gives
		// 30 + (int)16.5 = 46.
		GameMaster.Instance.hyperFlightDistance = (int) GameMaster.Instance.hyperflightDurationBase + (int) (skillLevel * GameMaster.Instance.hyperflightDurationMod);

		
		isHyperFlying = true;
		hyperFly.SetActive(true);
		// A long flight sets timeScale to 20 and waits duration × 4 scaled seconds, which is
		// duration / 5 real seconds. Duration 10 waits 40 scaled seconds, 2 real seconds, then
		// sets level 2. Durations above 5 and below 10 change no level.
		if (duration > 5) {
			isLongHyperFly = true;
			Time.timeScale = 20;
			yield return new WaitForSeconds(duration * (Time.timeScale / 5.0f));
			
			if (duration >= 10.0f && duration < 20.0f) {
				GameMaster.Instance.level = 2;
				GameMaster.Instance.speedLevel = 1.2f;
				gameController.bossNum = 1;
			}
			if (duration >= 20.0f) {
				GameMaster.Instance.level = 4;
				GameMaster.Instance.speedLevel = 1.6f;
				gameController.bossNum = 3;
			}
		} else {
			// A short flight runs at timeScale 10 until Update sets endHyperFlight.
			Time.timeScale = 10;
			while (endHyperFlight == false) {
				yield return new WaitForSeconds(0.01f);
			}
		}

		
		// On landing, every enemy still on screen is sent damage large enough to kill it.
		Enemy[] enemies = GameObject.FindObjectsOfType<Enemy>();
		for (int i = 0 ; i < enemies.Length ; i++) {
			enemies[i].SendMessage("ApplyDamage", 9999999);
		}

		// Restores normal time, then restarts player firing and firing for each hatchling that is
		// shown.
		Time.timeScale = 1;
		hyperFly.SetActive(false);
		isHyperFlying = false;
		isLongHyperFly = false;
		SpawnBullet ();
		if (hatchlingLeft.activeSelf) {
			gameController.hatchlingLeft.SpawnBullet();
		}
		if (hatchlingRight.activeSelf) {
			gameController.hatchlingRight.SpawnBullet();
		}

	}
	
	
	/// <summary>
	/// Allowed once per game, and only while at least one stored Slow item remains.
	/// </summary>
	public void Slow () {
		if (GameMaster.Instance.isUseSlowThisGame) {
			return;
		}
		if (PlayerPrefs.GetInt("StoredSlow", 0) > 0) {
			StartCoroutine(IE_Slow());
		}
		return;
	}
	
	/// <summary>
	/// Spends an item only while a game is running. If enemies exist, all of them get lethal
	/// damage. Otherwise a boss, if there is one, loses a quarter of its MaxHP. With neither
	/// present, nothing is spent, but the unchanged count is still saved.
	/// </summary>
	IEnumerator IE_Slow () {
		int storedSlow = PlayerPrefs.GetInt("StoredSlow", 0);
		if (GameMaster.Instance.endGame == false && GameMaster.Instance.start == true) {
			Enemy[] enemies = GameObject.FindObjectsOfType<Enemy>();
			if (enemies.Length > 0) {
				for (int i = 0 ; i < enemies.Length ; i++) {
					enemies[i].SendMessage("ApplyDamage", 9999999);
				}
				storedSlow--;
				GameMaster.Instance.isUseSlowThisGame = true;
			} else {
				Boss boss = GameObject.FindObjectOfType<Boss>();
				if (boss != null)
				{
					boss.SendMessage("ApplyDamage", boss.MaxHP * 0.25f);
					storedSlow--;
					GameMaster.Instance.isUseSlowThisGame = true;
				}

			}
			
			PlayerPrefs.SetInt("StoredSlow", storedSlow);
		}

		// The speed drop comes with a spent Clock only, and it can take a speed level of 1.2 down
		// to 0.8.
		if (GameMaster.Instance.isUseSlowThisGame && GameMaster.Instance.speedLevel > 1.0f) {
			GameMaster.Instance.speedLevel -= 0.4f;
		} 
		

		yield return new WaitForSeconds(0.01f);
	}
	
	/// <summary>
	/// Spends one stored power shot and saves the new count before the event starts. IsPowerShot
	/// stays true until IE_PowerShotEvent finishes.
	/// </summary>
	public void PowerShot () {
		int storedPowerShot = PlayerPrefs.GetInt("StoredPowerShot", 0);
		storedPowerShot--;
		PlayerPrefs.SetInt("StoredPowerShot", storedPowerShot);
		StartCoroutine(IE_PowerShotEvent());
		IsPowerShot = true;
	}
	
	/// <summary>
	/// Normal firing and the laser stop for the event's length. IE_PowerShot is started by name so
	/// it can be stopped by name once the wait ends.
	/// </summary>
	IEnumerator IE_PowerShotEvent () {
		StopCoroutine("IE_SpawnOneLineBullet");
		StopCoroutine("IE_SpawnThreeLinesBullet");
		if (laser.activeSelf) 
			laser.SetActive(false);

		int skillLevel = PlayerPrefs.GetInt("PowerShotLevel", 0);
		GameMaster.Instance.powerShotDuration = GameMaster.Instance.powerShotDurationBase + skillLevel * GameMaster.Instance.powerShotDurationMod;
		
		StartCoroutine("IE_PowerShot");
		// Duration is base plus the skill level times the per-level bonus; with base 1, bonus 0.2
		// and level 2 the power shot lasts 1.4 seconds.
		yield return new WaitForSeconds(GameMaster.Instance.powerShotDuration);
		StopCoroutine("IE_PowerShot");
		SpawnBullet();
		IsPowerShot = false;
	}
	
	/// <summary>
	/// Fires one Middle power-shot bullet per DELAY_SPAWN_BULLET from the gun spot for as long as a
	/// game is running.
	/// </summary>
	IEnumerator IE_PowerShot()
    {
        while (!GameMaster.Instance.endGame && GameMaster.Instance.start) {
			GameObject go = Object.Instantiate(powerShotBullet);
			go.GetComponent<Bullet>().bulletType = Bullet.BulletType.Middle;
			go.transform.position = gunSpot.transform.position;
			yield return new WaitForSeconds (GameMaster.DELAY_SPAWN_BULLET);
		}
    }
	
	/// <summary>
	/// Loops until the game ends or stops. A game-over therefore ends firing without this coroutine
	/// being stopped.
	/// </summary>
	IEnumerator IE_SpawnOneLineBullet()
	{
	    while (!GameMaster.Instance.endGame && GameMaster.Instance.start) {
			int blevel = PlayerPrefs.GetInt(Constants.singleShotName, 0);
			// Levels above the last prefab use the last prefab, so a saved level higher than the
			// bullets array allows cannot index past its end.
			if (blevel >= bullets.Length) {
				blevel = bullets.Length-1;
			}
			
			// If Dual Shot
			if (GameMaster.Instance.isDualShot) {
				for (int i = 0 ; i < 2 ; i++){
					GameObject go = Object.Instantiate(bullets[blevel]);
					go.GetComponent<Bullet>().bulletType = Bullet.BulletType.Middle;
					// The two dual-shot bullets sit 0.25 units left and right of the gun spot.
					go.transform.position = new Vector3(gunSpot.transform.position.x + (0.25f)*(i==0? -1: 1), gunSpot.transform.position.y, gunSpot.transform.position.z);
				}
			} else {	// Not Dual Shot
				GameObject go = Object.Instantiate(bullets[blevel]);
				go.GetComponent<Bullet>().bulletType = Bullet.BulletType.Middle;
				go.transform.position = gunSpot.transform.position;
			}
			yield return new WaitForSeconds (GameMaster.DELAY_SPAWN_BULLET);
		}
	}
	
	IEnumerator IE_SpawnThreeLinesBullet(){
	    while (!GameMaster.Instance.endGame && GameMaster.Instance.start) {
			int blevel = PlayerPrefs.GetInt(Constants.tripleShotName, 0);
			if (blevel >= bullets.Length) {
				blevel = bullets.Length-1;
			}
			// Side bullets use one level above the centre bullet, capped at the last prefab. With
			// 3 prefabs and level 2, both values come out as 2.
			int slevel = blevel + 1;
			if (slevel >= bullets.Length) {
				slevel = bullets.Length - 1;
			}
				
			//If Dual Shot
			if (GameMaster.Instance.isDualShot) {
				// Indices 0–2 fire from the left gun and 3–5 from the right. i % 3 picks Middle,
				// Left or Right, so only centres 0 and 3 use blevel.
				for (int i = 0 ; i < 6 ; i++){
					int level = (i==0 || i==3)? blevel: slevel;
					GameObject go = Object.Instantiate(bullets[level]);
					switch (i % 3) {
						case 0: go.GetComponent<Bullet>().bulletType = Bullet.BulletType.Middle; break;
						case 1: go.GetComponent<Bullet>().bulletType = Bullet.BulletType.Left; break;
						case 2: go.GetComponent<Bullet>().bulletType = Bullet.BulletType.Right; break;
					}
					go.transform.position = new Vector3(gunSpot.transform.position.x + (0.25f)*((i<3)? -1: 1), gunSpot.transform.position.y, gunSpot.transform.position.z);
				}
			} else {	// Not dual shot
				for (int i = 0 ; i < 3 ; i++) {
					int level = (i==0)? blevel: slevel;
					GameObject go = Object.Instantiate(bullets[level]);
					switch (i) {
						case 0: go.GetComponent<Bullet>().bulletType = Bullet.BulletType.Middle; break;
						case 1: go.GetComponent<Bullet>().bulletType = Bullet.BulletType.Left; break;
						case 2: go.GetComponent<Bullet>().bulletType = Bullet.BulletType.Right; break;
					}
					go.transform.position = gunSpot.transform.position;
				}
			}
			
			yield return new WaitForSeconds (GameMaster.DELAY_SPAWN_BULLET);
		}
	}
	
	/****************************************ITEMS EVENTS*******************************************************************/
	IEnumerator DualShotEvent(){
		audioSource.PlayOneShot(gameController.audioManager.DualShotSound);
		int skillLevel = PlayerPrefs.GetInt("DualShotLevel", 0);
		// The duration is cast to whole seconds. For example, base 5 plus level 3 × 1.5 = 9.5
		// becomes 9.
		GameMaster.Instance.dualShotDuration = (int) (GameMaster.Instance.dualshotDurationBase + skillLevel*GameMaster.Instance.dualshotDurationMod);
		
		// GetDualShot clears the flag before starting this again, so a new pickup restarts the
		// timer.
		if (GameMaster.Instance.isDualShot) {
			yield break;
		}
		GameMaster.Instance.isDualShot = true;
		
		// The deadline uses scaled Time.time, so hyper flight's raised timeScale makes it run out
		// faster in real time.
		float time = Time.time + GameMaster.Instance.dualShotDuration;
			
		while (Time.time < time){
			yield return new WaitForSeconds (0.01f);
		}
		
		GameMaster.Instance.isDualShot = false;
	}
	
	IEnumerator MagnetEvent(){
		audioSource.PlayOneShot(gameController.audioManager.MagnetSound);
		
		int skillLevel = PlayerPrefs.GetInt("MagnetLevel", 0);
		// The duration is computed before the running check, so an ignored call still overwrites
		// magnetDuration.
		GameMaster.Instance.magnetDuration = (int) (GameMaster.Instance.magnetDurationBase + skillLevel*GameMaster.Instance.magnetDurationMod);
		if (GameMaster.Instance.isMagnet) {
			yield break;
		}
		GameMaster.Instance.isMagnet = true;
		magnet.SetActive(true);
		Magnet m = magnet.GetComponent<Magnet>();
		float time = Time.time + GameMaster.Instance.magnetDuration;
		while (Time.time < time){
			yield return new WaitForSeconds (0.01f);	
		}
		// Asks the Magnet to wind down, then waits until it reports isEnd before hiding it and
		// clearing the flag.
		m.effectEnd = true;
		m.MagnetEffectEnd();
		while (!m.isEnd)
		{
			yield return new WaitForSeconds(0.01f);
		}
		magnet.SetActive(false);
		GameMaster.Instance.isMagnet = false;
	}
	
	IEnumerator DoubleScoreEvent(){
		if (GameMaster.Instance.isDoubleScore) {
			yield break;
		}
		GameMaster.Instance.isDoubleScore = true;
		doubleScore.SetActive(true);
		// Double score always lasts 10 seconds of scaled time; no skill level changes it.
		float time = Time.time + 10;
		while (Time.time < time){
			yield return new WaitForSeconds (0.01f);
		}
		doubleScore.SetActive(false);
		GameMaster.Instance.isDoubleScore = false;
	}
	
	IEnumerator EndGame(){
	    this.IsDead = true;
	    
	    // Stops GameController's coroutines at once so nothing keeps spawning while the continue
	    // choices are shown. A boss spawn still pending ends with them, so boss time then ends too.
	    this.gameController.StopAllCoroutines();
	    this.gameController.isBossTime = GameObject.FindObjectOfType<Boss>() != null;
	    
		// Hides the current weapon icons on the gameplay UI.
		this.gamePlayUI.SingleAceIcon.SetActive(false);
		this.gamePlayUI.TripleAceIcon.SetActive(false);
		this.gamePlayUI.LaserIcon.SetActive(false);
		
		this.audioSource.PlayOneShot(this.gameController.audioManager.GameOverSound);
		
		// The ad continue is offered only once and only when an ad is ready. Time stops at
		// timeScale 0. WaitWhile is checked every frame rather than timed, so it still finishes
		// while the game is frozen.
		if (!this.continued && this.unityAds.IsReady) {
		    Time.timeScale = 0;
		    this.window.Initialize();
		    
		    yield return new WaitWhile(() => !this.window.DontUse && !this.window.IsUse);
		    // If the player accepts, play resumes with blinking invincibility. SpawnEnemies
		    // restarts spawning, because EndGame stopped the controller's coroutines. If the
		    // player declines, the code falls through to the final flight offer.
		    if (this.window.IsUse) {
		        Time.timeScale = 1;
		        this.continued = true;
		        this.isInvincible = true;
		        this.IsDead = false;
		        
		        StartCoroutine(this.Invincible());
		        
		        this.gameController.SpawnEnemies();
	
		        
		        yield break;
		    }
		}
			
		// Offers a stored final flight while time is frozen. The start-of-game item panel is
		// reused with IsStart off, and only its final flight entry is shown.
		int storedFinalFlight = PlayerPrefs.GetInt("StoredFinalFlight", 0);
		if (storedFinalFlight > 0) {
			this.isFinalFly = false;
			
			Time.timeScale = 0;
			int skillLevel = PlayerPrefs.GetInt("HyperFlightLevel", 0);
			// For example, base 3 plus level 2 × 0.5 gives a 4-second final flight.
			GameMaster.Instance.finalFlightDuration = GameMaster.Instance.finalFlightDurationBase + skillLevel*GameMaster.Instance.finalFlightDurationMod;
			var storedItemPanelAtStart = this.gameController.StoredItemPanelAtStart.GetComponent<UseItemConfirmController>();
			storedItemPanelAtStart.IsStart = false;
			this.gameController.StoredItemPanelAtStart.SetActive(true);
			this.gameController.HF1500AtStart.SetActive(false);
			this.gameController.HF3000AtStart.SetActive(false);
			this.gameController.polymorphPotionAtStart.SetActive(false);
			this.gameController.finalFlight.SetActive(true);
			var gpUI = GameObject.FindObjectOfType<GamePlayUI>();
			gpUI.finalFlightCount.text = storedFinalFlight.ToString();

			this.gamePlayUI.DontUse = false;
			// Waits until the player declines, which sets gamePlayUI.DontUse, or accepts, which
			// sets isFinalFly.
			yield return new WaitWhile(() => !this.gamePlayUI.DontUse && !this.isFinalFly);
				
			for (int i = 0 ; i < this.bgColliders.Length ; i++) {
				this.bgColliders[i].enabled = true;
			}
				
			// When accepted, isFinalFly stays true for the whole countdown so Hit ignores
			// collisions. The player is also made invincible for 3 seconds.
			if (this.isFinalFly) {
				Time.timeScale = 1;
				
				this.gameController.finalFlightCountdown.Value = 1;
				this.gameController.finalFlightCountdown.gameObject.SetActive(true);
					
				StartCoroutine(Invincible());
				this.gameController.SpawnEnemies();
				yield return StartCoroutine(IE_FinalFlightCountAnimation());
				
				this.gameController.finalFlightCountdown.gameObject.SetActive(false);
				
				this.isFinalFly = false;
				for (int i = 0 ; i < this.bgColliders.Length ; i++) {
					this.bgColliders[i].enabled = true;
				}
				this.IsDead = false;
				yield break;
			}
			else {
				Time.timeScale = 1;
			}
		}
		
		// Game over path. Setting endGame and clearing start makes every firing loop stop on its
		// next check. Death hearts are then spawned at the ship, and the death animation runs.
		Time.timeScale = 1;
		this.gameController.bossNum = 0;
		GameMaster.Instance.endGame = true;
		GameMaster.Instance.start = false;
		
		GameObject deathEffect = Object.Instantiate(this.dieHearts);
		deathEffect.transform.position = this.transform.position;
		deathEffect.AddComponent<ParticleManager>();
		this.gameController.showDeathAnimation();
		
		yield return new WaitForSeconds(3f);
		yield return null;
	}
	
	/// <summary>
	/// Adds only the time that passes while unpaused and drives the countdown from 1 to 0. With a
	/// 5-second duration, 2 unpaused seconds give a value of 0.6.
	/// </summary>
	IEnumerator IE_FinalFlightCountAnimation(){
		var count = 0f;
		var lastTime = Time.time;
		while (count < GameMaster.Instance.finalFlightDuration) {
			var elapsed = Time.time - lastTime;
			lastTime = Time.time;
			if (!GameMaster.Instance.pause) {
				count += elapsed;
			}

			this.gameController.finalFlightCountdown.Value = 1f - count / GameMaster.Instance.finalFlightDuration;
			yield return null;
		}
	}
	
	IEnumerator Invincible()
	{
        this.isInvincible = true;
        
        // Needs a MeshRenderer on the player. The last line turns it back on in case the ship was
        // hidden by an odd number of toggles.
        var renderer = this.GetComponent<MeshRenderer>();
        var t = Time.deltaTime;
        // Each pass adds the 0.1 s it waits, so it lasts 3 seconds; blinks every 0.1 s.
        while (t < 3) {
            renderer.enabled = !renderer.enabled;
            yield return new WaitForSeconds(0.1f);
            t += 0.1f;
        }
        
        this.isInvincible = false;
        renderer.enabled = true;
	}
	
	/**************************************PHYSIC EVENTS STARTING FROM HERE**************************************/
	public void Hit() {
		if (isFinalFly || this.isInvincible) {
			return;
		}

		StartCoroutine(EndGame());
	} 
	
	public void GetCoin(GameObject go) {
		GameMaster.Instance.coinEarned += go.GetComponent<Coin>().value;
		
		// A prefab named Coin gets the name "Coin(Clone)" when instantiated. Any other pickup that
		// reaches here plays the gem sound.
		if (go.name == "Coin(Clone)") {
			audioSource.PlayOneShot(gameController.audioManager.getCoin);
		} else {
			audioSource.PlayOneShot(gameController.audioManager.getGem);
		}
		Destroy (go);
	}
	
	/// <summary>
	/// Stopping the running event by name and clearing its flag lets the restarted event pass its
	/// already-active check, so the full duration starts over.
	/// </summary>
	public void GetDualShot(GameObject go) {
		StopCoroutine("DualShotEvent");
		GameMaster.Instance.isDualShot = false;
		StartCoroutine("DualShotEvent");
		Destroy (go);
	}
	
	/// <summary>
	/// Same restart pattern as GetDualShot. The magnet's wind-down wait also ends with the stopped
	/// coroutine.
	/// </summary>
	public void GetMagnet(GameObject go) {
		StopCoroutine("MagnetEvent");
		GameMaster.Instance.isMagnet = false;
		StartCoroutine("MagnetEvent");
		Destroy (go);
	}
	
	public void GetDoubleScore(GameObject go) {
		StopCoroutine("DoubleScoreEvent");
		GameMaster.Instance.isDoubleScore = false;
		StartCoroutine("DoubleScoreEvent");
		Destroy (go);
	}
	
	/// <summary>
	/// During boss time the pickup is ignored and stays in the scene, undestroyed.
	/// </summary>
	public void GetHyperFlight(GameObject go) {
	    if (this.gameController.isBossTime) {
	        return;
	    }
		HyperFlight(2);
		Destroy (go);
	}
}
