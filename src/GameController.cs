/*
 * Drives a single run. InitGameplay resets the shared state in GameMaster.Instance and starts the
 * spawning. Update then advances distance, labels, item icons and a boss countdown each frame, and
 * ShowResult ends the run. Enemies come in waves from IE_SpawnEnemies, and each wave waits until
 * no EnemyLine remains. When the countdown reaches METERS_BETWEEN_BOSS, the wave coroutine is
 * stopped and IE_SpawnBoss waits for the field to empty before it creates a boss. Stored item
 * counts live in PlayerPrefs and are read every frame.
 */
using UnityEngine;
using System.Collections;
using System.Xml.Serialization;


public class GameController : MonoBehaviour {

        /// <summary>
        /// InitGameplay waits while this is false and the stored-item panel is up; setting it true
        /// lets the run start. Start and InitGameplay reset it to false.
        /// </summary>
        public bool UseItem {
            get {return useItem;}
    	    set {useItem = value;}
        }
        private bool useItem;

        public Texture2D testFBTexture2D;
    	public bool clearData;
    	public AudioManager audioManager;
    	public BackgroundFlow backgroundFlow;
    	public GameObject BGM;
    	public GameObject[] playerCollection;
    	public GameObject[] enemies;
    	public GameObject meteor;
        public GameObject background;
    	public GameObject enemyLine;
    	public GameObject[] boss;
    	public Transform spawnEnemyPosition;
    	public Player player;
        public Hatchling hatchlingLeft;
    	public Hatchling hatchlingRight;
    	public GameObject resultPanel;
    	public GameObject mainMenu;
        public GameObject gamePlayUI;
        public GameObject titlePanel;

        public tk2dTextMesh flyDistance;
        public tk2dTextMesh countToBossLabel;
        public tk2dTextMesh coinLabel;
    	public tk2dTextMesh scoreLabel;
    	public tk2dTextMesh powerShotLabel;
        public tk2dTextMesh slowLabel;

    	public GameObject[] items;

    	public GameObject StoredItemPanelAtStart;
    	public GameObject HF1500AtStart;
    	public GameObject HF3000AtStart;
        public GameObject  polymorphPotionAtStart;
        public GameObject finalFlight;
        public tk2dUIProgressBar finalFlightCountdown;

    	private AudioSource audioSource;

    	/// <summary>
    	/// While true, Update stops the boss countdown and the IE_SpawnEnemies loop ends at its
    	/// next check.
    	/// </summary>
    	public bool isBossTime = false;
    	/// <summary>
    	/// Boss countdown, reset to 0 by IE_SpawnBoss, IE_FakeBossDead and InitGameplay.
    	/// </summary>
    	private float countToBossValue;
        /// <summary>
        /// Index of the next boss prefab; InitGameplay does not reset it, so it keeps rising across
        /// runs.
        /// </summary>
        public int bossNum = 0;

	// Use this for initialization
    	void Start () {
    		UseItem = false;
            audioSource = BGM.GetComponent<AudioSource>();
    		// Wipes every PlayerPrefs key, including stored item counts and money, when the
    		// inspector flag is set.
    		if(clearData)
    		{
    			PlayerPrefs.DeleteAll();
    		}

            PlayMenuBGM();

            Application.targetFrameRate = 300;

            Input.multiTouchEnabled = false;
    	}

    	// Update is called once per frame
    	void Update () {

            // Nothing runs before InitGameplay sets start or after endGame is raised.
            if(GameMaster.Instance.start && !GameMaster.Instance.endGame)
            {
    	    	//distance
    	    	if(player.isHyperFlying && !player.isLongHyperFly){
    	    		// In short hyper flight (isHyperFlying without isLongHyperFly) distance grows
    	    		// by 7 per second times speedLevel, otherwise by 40. The labels, icons and
    	    		// boss countdown below all sit in the else branch, so they pause during short
    	    		// hyper flight.
    	    		GameMaster.Instance.GM_FlyDistance += Time.deltaTime * 7f * GameMaster.Instance.speedLevel;
    	    	}else{
    	    		GameMaster.Instance.GM_FlyDistance += Time.deltaTime * 40f * GameMaster.Instance.speedLevel;
    	    	//usend item
    	    		int powerShotLeft = PlayerPrefs.GetInt("StoredPowerShot", 0);
    				// Counts are read from PlayerPrefs every frame, so a change made anywhere
    				// shows here on the next frame.
    				int slowLeft = PlayerPrefs.GetInt("StoredSlow", 0);
    	    	
    	    	//update live label
    			flyDistance.text = GameMaster.Instance.GM_FlyDistance.ToString("N0") + "m";
    	    	coinLabel.text = GameMaster.Instance.coinEarned.ToString();
    	    	scoreLabel.text = GameMaster.Instance.score.ToString();
    			powerShotLabel.text = (powerShotLeft).ToString();
    			slowLabel.text = (slowLeft).ToString();

    			//check items left to disable button
    			GameObject powerShotObject = GameObject.Find("PowerShotIcon");
    			// GameObject.Find returns only active objects, so both icons must be active under
    			// these names during play, or the component lookups fail.
    			BoxCollider powerShotCollider = powerShotObject.GetComponent<BoxCollider>();
    			GrayScaleFilter powerShotGrayScaleFilter = powerShotObject.GetComponent<GrayScaleFilter>();
    			// Graying here is one-way; the icon's color is set back from its stored count only
    			// when its GrayScaleFilter is enabled again.
    			if (powerShotLeft == 0)
    			{
                    powerShotGrayScaleFilter.SetGrayScale();
    			}
    			// The two checks cover every value, so the collider is enabled exactly when at
    			// least one Power Shot is stored.
    			if(PlayerPrefs.GetInt("StoredPowerShot", 0) <= 0){
    	    		powerShotCollider.enabled = false;
    	    	}
    	    	if(PlayerPrefs.GetInt("StoredPowerShot", 0) >= 1){
    	    		powerShotCollider.enabled = true;
    	    	}

    			GameObject slowObject = GameObject.Find("SlowIcon");
    			BoxCollider slowCollider = slowObject.GetComponent<BoxCollider>();
    			GrayScaleFilter slowGrayScaleFilter = slowObject.GetComponent<GrayScaleFilter>();
    			// Slow also grays once it has been used this run, but its collider still follows
    			// only the stored count.
    			if (slowLeft == 0 || GameMaster.Instance.isUseSlowThisGame)
    			{
                    slowGrayScaleFilter.SetGrayScale();
    			}
    			if(PlayerPrefs.GetInt("StoredSlow", 0) <= 0){
    	    		slowCollider.enabled = false;
    	    	}
    	    	if(PlayerPrefs.GetInt("StoredSlow", 0) >= 1){
    	    		slowCollider.enabled = true;
    	    	}

    	    	//count to boss timer
    	    	if(!isBossTime){
    	    		// Adds 20 per second, or 7 when hyper flying, which here can only be long
    	    		// hyper flight; with METERS_BETWEEN_BOSS at 300, a boss is due after 15 s of
    	    		// normal flight.
    	    		countToBossValue += (Time.deltaTime * ((player.isHyperFlying)? 7f :20f));
    	    		countToBossLabel.text = countToBossValue.ToString("N0");
    	    	}

    	    	//count boss value
    	    	var per = countToBossValue/GameMaster.METERS_BETWEEN_BOSS;
    	    	// per stays at or above 1 through hyper or final flight, so the boss is requested
    	    	// on the first frame after either ends.
    	    	if(per >= 1) //equal 300
    	    	{
    	    		if(player.isHyperFlying || player.isFinalFly){

    	    		}else{
						    // During long hyper flight the wave coroutine keeps running, but its
						    // own loop still exits once isBossTime is set.
						    if(!player.isLongHyperFly){
						    	// Stopping by name works only because SpawnEnemies started the
						    	// coroutine with the same string.
						    	StopCoroutine("IE_SpawnEnemies");
						    }
							isBossTime = true; //boss time
						    // IE_SpawnBoss zeroes countToBossValue before its first yield, so per
						    // drops below 1 on the next frame and the boss is not requested twice.
						    SpawnBoss(); //spawn boss
    	    		}
    	    	}

            }
            }
    	}

        public void PlayMenuBGM()
        {
            audioSource.clip = audioManager.backgroundBGM;
            if(GameMaster.Instance.isMusicOn)
            {
                audioSource.Play();
            }
        }

    	void SpawnBoss()
    	{
    		StartCoroutine(IE_SpawnBoss());
    		// spawn boss start
    	}

    	IEnumerator IE_SpawnBoss()
    	{
			countToBossValue = 0;
    		//wait until all enemies and meteors are dead
            bool endWhile = false;
            // Polls every 0.1 s and goes on only when no EnemyLine and no Meteor remain; the wait
            // follows the check, so even an empty field costs one 0.1 s delay.
            while(!endWhile)
            {
            EnemyLine enemyLine = FindObjectOfType<EnemyLine>();
            Meteor meteorEnemy = FindObjectOfType<Meteor>();
            if( enemyLine == null && meteorEnemy == null)
            {
                endWhile = true;
            }
            yield return new WaitForSeconds(0.1f);
            }
            // Bosses follow prefab order until bossNum passes the last one, then are random. With
            // three prefabs, bossNum 0 to 2 use indices 0 to 2, and from 3 on a random one is
            // used.
            int bossIndex = bossNum;
            if(bossIndex >= boss.Length)
            {
                bossIndex = Random.Range(0, boss.Length);
            }
    		GameObject newBoss  = Instantiate(boss[bossIndex]) ;
    		//hp increase per level
            float hp = 0;
            // Boss HP compounds per level as hp = hp * 1.25 + base; with base 1500, level 1 gives
            // 1500, level 2 gives 3375 and level 3 gives 5718.75.
            for(int i = 0; i < GameMaster.Instance.level; i++)
            {
                hp *= 1.25f;
                hp = hp + GameMaster.gameConfig.BossStats.HP;
            }
    		newBoss.GetComponent<Boss>().HP = hp;
    		
    		newBoss.transform.position = new Vector3(0,6,0);
            bossNum++;
    	}

    	/// <summary>
    	/// After 3 s, ends boss time, restarts the countdown from 0 and raises the level, which
    	/// makes the next boss stronger through the HP loop.
    	/// </summary>
    	IEnumerator IE_FakeBossDead()
    	{
			countToBossValue = 0;
    		yield return new WaitForSeconds(3f);

    		//increase boss lvl
    		isBossTime = false;
    		GameMaster.Instance.level++;

            Debug.Log("BOSS DEAD !!!!");
    	}

        /// <summary>
        /// Destroys the Boss and each active EnemyLine, Coin, BossBullet and Meteor. Destroy is
        /// deferred to the end of the frame, so the objects can still be found until then.
        /// </summary>
        public void ClearObjects() {
            Boss boss = FindObjectOfType<Boss>();
            if (boss != null)
            {
                Destroy(boss.gameObject);
            }

            EnemyLine[] enemyLines = FindObjectsOfType<EnemyLine>();
            for (int i = 0; i < enemyLines.Length; i++)
            {
                Destroy(enemyLines[i].gameObject);
            }

            Coin[] coins = FindObjectsOfType<Coin>();
            for (int i = 0; i < coins.Length; i++)
            {
                Destroy(coins[i].gameObject);
            }

            BossBullet[] bossBullets = FindObjectsOfType<BossBullet>();
            for(int i = 0; i < bossBullets.Length; i++)
            {
                Destroy(bossBullets[i].gameObject);
            }

            Boss removeboss = FindObjectOfType<Boss>();
            if (removeboss != null)
            {
                Destroy(removeboss.gameObject);
            }

            Meteor[] meteors = FindObjectsOfType<Meteor>();
            for(int i = 0; i < meteors.Length; i++)
            {
                Destroy(meteors[i].gameObject);
            }
        }

        /// <summary>
        /// Must be started as a coroutine, since it may wait for the stored-item choice. It resets
        /// run state first and sets start only afterwards, and the spawn loops and Update require
        /// start.
        /// </summary>
        public IEnumerator InitGameplay() {
            // Stops this controller's wave and boss coroutines from a previous run before the
            // field is cleared.
            StopAllCoroutines();
            ClearObjects();
            backgroundFlow.RandomBackgroundSprite();
            audioSource.clip = audioManager.BGMs[Random.Range(0, audioManager.BGMs.Length)];
                if(GameMaster.Instance.isMusicOn)
                {
                    audioSource.Play();
                }

            UseItem = false;
            Time.timeScale = 1f;
            player.isFinalFly = false;
            player.isHyperFlying = false;
            player.isLongHyperFly = false;
		player.hyperFly.SetActive(false);
		player.magnet.SetActive(false);
		player.doubleScore.SetActive(false);
		player.finalFlight.SetActive(false);
            finalFlightCountdown.gameObject.SetActive(false);
		GameMaster.Instance.GM_FlyDistance = 0;
		GameMaster.Instance.coinEarned = 0;
		GameMaster.Instance.score = 0f;
		flyDistance.text = "0m";
		coinLabel.text = "0";
		scoreLabel.text = "0";
		GameMaster.Instance.isDualShot = false;
		GameMaster.Instance.isMagnet = false;
		GameMaster.Instance.isDoubleScore = false;
                        
		countToBossValue = 0;
		isBossTime = false;
		GameMaster.Instance.endGame = false;
                GameMaster.Instance.isUseSlowThisGame = false;

                GameMaster.Instance.level = 1;
                GameMaster.Instance.speedLevel = 1;

                GameMaster.Instance.playerBulletLevel = PlayerPrefs.GetInt(Constants.singleShotName, 0); //bullet level

		slowLabel.text = PlayerPrefs.GetInt("StoredSlow", 0).ToString();

		player.gameObject.SetActive(false);

		gamePlayUI.SetActive(true);
        GamePlayUI ui = gamePlayUI.GetComponent<GamePlayUI>();
        ui.DontUse = false;
        // UseItemConfirm was set by GamePlayUI.Initialize, which OnEnable runs when gamePlayUI is
        // activated above. The wait ends once DontUseItem sets DontUse or UseItem becomes true.
        if(ui.UseItemConfirm)
        {
            yield return new WaitWhile(()=>{ return !ui.DontUse && !UseItem; });
        }
        GameMaster.Instance.start = true;

		player.gameObject.SetActive(true);
		player.transform.position = new Vector3(0, -2.5f, 0); //fly position

		// Spawning starts only after start is true, because IE_SpawnEnemies and the Hatchling
		// bullet loops check it.
		SpawnEnemies();
		player.SpawnBullet();
		if(player.hatchlingLeft.activeSelf)
		{
			hatchlingLeft.SpawnBullet();
		}

		if(player.hatchlingRight.activeSelf)
		{
			hatchlingRight.SpawnBullet();
		}
        // Each AngelBless value is cleared after it is applied, so a blessing affects only one
        // run; 3 stores one extra final flight. 5 and 6 act during the run and are cleared when it
        // ends.
        if(PlayerPrefs.GetInt("AngelBless") != 0)
        {
            switch(PlayerPrefs.GetInt("AngelBless")) {
                case 1:
                    player.HyperFlight(10);
	                PlayerPrefs.SetInt("AngelBless", 0);
                    break;
                case 2:
                    player.HyperFlight(20);
                    PlayerPrefs.SetInt("AngelBless", 0);
                    break;
                case 3:
                    int storedFinalFlight = PlayerPrefs.GetInt("StoredFinalFlight", 0);
                    storedFinalFlight++;
                    PlayerPrefs.SetInt("StoredFinalFlight", storedFinalFlight);
		            PlayerPrefs.SetInt("AngelBless", 0);
                    break;
                case 4:
                        PlayerPrefs.SetInt("AngelBless", 0);
                    break;
                case 5:
                    break;
                case 6:
                    break;
                case 7:
                        PlayerPrefs.SetInt("AngelBless", 0);
                    break;
                default:
                    break;
            }
        }
        yield return null;
	    }

	    /// <summary>
	    /// Drops seven meteors at random x between -2.3 and 2.3, 0.2 s apart, then restarts
	    /// SpawnEnemies, which begins again with its 3 s delay.
	    /// </summary>
	    IEnumerator IE_MultipleMeteor()
	    {int i = 0;
    		while(i < 7)
    		{
    			GameObject newMeteor = Instantiate(meteor);
    			newMeteor.SetActive(true);
    			newMeteor.transform.position = new Vector3(Random.Range(-2.3f, 2.3f), 0, 0);
    			yield return new WaitForSeconds(0.2f);
                i++;
    		}

    		SpawnEnemies();
    	}

    	public void SpawnEnemies()
    	{
    		StartCoroutine("IE_SpawnEnemies");
    	}

	/// <summary>
	/// After 3 s, repeats a wave: one EnemyLine at spawnEnemyPosition, an optional chasing meteor,
	/// then a wait until no EnemyLine remains. The loop condition is checked only between waves.
	/// </summary>
	IEnumerator IE_SpawnEnemies(){
                yield return new WaitForSeconds(3f);
            	while(!GameMaster.Instance.endGame && GameMaster.Instance.start && !isBossTime){

            		//spawn meteor
            		int mRate = Random.Range(0, 100);
            		// mRate is 0 to 99 and MULTIPLE_METEOR_RATE is 0, so this branch is never taken.
            		if(mRate < GameMaster.MULTIPLE_METEOR_RATE && !player.isHyperFlying){
            			StartCoroutine(IE_MultipleMeteor());
            			yield break;
            		}

            		//spawn enemyline
            		GameObject newEnemyLine = Instantiate(enemyLine);
			    	newEnemyLine.SetActive(true);
			    	newEnemyLine.transform.position = spawnEnemyPosition.position;

			    	//spawn single meteor auto follow player
			    	int rate = Random.Range(0, 100);
            		// rate is never above SINGLE_METEOR_RATE, so a chasing meteor spawns whenever none
            		// exists and the player is not in hyper flight.
            		if(rate <= GameMaster.SINGLE_METEOR_RATE && FindObjectOfType<Meteor>() == null && !player.isHyperFlying){
			    		GameObject newMeteor = Instantiate(meteor);
						newMeteor.SetActive(true);
						newMeteor.transform.position = new Vector3(player.transform.position.x, 0, 0);
						newMeteor.GetComponent<Meteor>().canChasePlayer = true;
			    	}

			    	// Waves never overlap: the next EnemyLine spawns only after every EnemyLine is
			    	// gone, polled every 0.1 s.
			    	bool end = false;
			    	while(!end){
			    		EnemyLine searchEnemyLine = FindObjectOfType<EnemyLine>();
			    		if(searchEnemyLine != null){
			    			yield return new WaitForSeconds(0.1f);
			    		}else{
			    			end = true;
			    		}
			    	}
			    }
			}

    	/// <summary>
    	/// Ignored while a power shot is already active or none is stored.
    	/// </summary>
    	public void PowerShot()
    	{
    		//one time use
    		if(player.IsPowerShot)
    		{
    			return;
    		}

    		if(PlayerPrefs.GetInt("StoredPowerShot", 0) > 0){
    			player.PowerShot();
    		}	
    	}

    	public void SlowTime()
    	{
    		if(PlayerPrefs.GetInt("StoredSlow", 0) > 0){
    			player.Slow();
    		}	
    	}

    	public void showDeathAnimation()
    	{
    		StartCoroutine(ShowResult());
    	}

    	/// <summary>
    	/// WaitForSeconds uses scaled time, so with timeScale below 1 the 0.65 s pause lasts longer
    	/// in real time; timeScale is reset to 1 only afterwards.
    	/// </summary>
    	IEnumerator ShowResult()
    	{
                PlayMenuBGM();
                gamePlayUI.SetActive(false);
                player.gameObject.SetActive(false);
                yield return new WaitForSeconds(0.65f);
    		resultPanel.SetActive(true);
            GameMaster.Instance.level = 1;
            GameMaster.Instance.speedLevel = 1;
            Time.timeScale = 1f;
            PlayerPrefs.SetInt("AngelBless", 0);
            ClearObjects();

    	}
}
