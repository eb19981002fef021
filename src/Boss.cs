/*
 * Runs a boss encounter from its entrance through its attacks to its death payout or its exit.
 * Start records maxHP from the inspector HP, pools six bullets and a hidden meteor, and starts
 * ComeIn (warning, move in, shield line on) and BossAttackAnimation, which starts ShootPlayer
 * after 5 seconds. ShootPlayer launches the meteor once, then alternates at random between an
 * animator attack and homingShot while HP stays positive and the shield line is animating.
 * FixedUpdate keeps the HP bar current and either pays out on death or, once the shield line
 * stops, lets the boss sink until it leaves below y -6. In both cases it respawns regular enemies.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Boss : MonoBehaviour {
    public float HP;
    public float score;
    public tk2dUIProgressBar hpBar;
    public GameObject bossBullet;
    public GameObject shieldLine;
    public Animator leftWing;
    public Animator rightWing;
    public string name = string.Empty;
    /// <summary>
    /// Captured from HP in Start, so HP must be set before Start runs; it is the divisor for the HP
    /// bar.
    /// </summary>
    private float maxHP;
    private GameController gameController = null;
    private GamePlayUI gamePlayUI = null;
    /// <summary>
    /// Set while homingShot or burstshoot runs; AttackProper starts no burst while it is true.
    /// burstshoot clears it within the same frame, so in practice only homingShot blocks.
    /// </summary>
    private bool attacking = false;
    private AudioSource audioSource;
    private BossShieldLine bossShieldLine = null;
    private Animator bodyAnim = null;
    private GameObject meteorObj = null;
    /// <summary>
    /// Pool of boss bullets that grows when every slot is in use and is emptied only in OnDestroy.
    /// </summary>
    private List<BulletBuffer> bulletBufferList = null;

    public float MaxHP
    {
        get { return maxHP; }
    }
    void Start()
    {
        maxHP = HP;
        gameController = FindObjectOfType<GameController>();
        gamePlayUI = FindObjectOfType<GamePlayUI>();
        shieldLine.SetActive(false);
        audioSource = gameController.GetComponent<AudioSource>();
        bossShieldLine = shieldLine.GetComponent<BossShieldLine>();

        StartCoroutine(ComeIn());
        StartCoroutine(BossAttackAnimation());
        bulletBufferList = new List<BulletBuffer>();
        for (int i = 0; i < 6; i++)
            bulletBufferList.Add(CreateBulletBuffer());

        meteorObj = Instantiate(gameController.meteor);
        meteorObj.SetActive(false);
    }
    /// <summary>
    /// The pooled bullets are instantiated without a parent, so they are destroyed here explicitly
    /// rather than with the boss.
    /// </summary>
    void OnDestroy()
    {
        meteorObj = null;
        audioSource = null;
        if (bulletBufferList != null)
        {
            for (int i = 0; i < bulletBufferList.Count; i++)
            {
                bulletBufferList[i].bullet = null;
                Destroy(bulletBufferList[i].obj);
            }
            bulletBufferList.Clear();
            bulletBufferList.Capacity = 0;
            bulletBufferList = null;
        }
    }

    public void NoWings()
    {
        leftWing.gameObject.SetActive(false);
        rightWing.gameObject.SetActive(false);
    }

    /// <summary>
    /// isUse marks a slot handed out by GetBulletBuffer until Buffering returns it.
    /// </summary>
    class BulletBuffer
    {
        public GameObject obj;
        public BossBullet bullet;
        public bool isUse;
    }

    BulletBuffer CreateBulletBuffer()
    {
        BulletBuffer buffer = new BulletBuffer();
        buffer.isUse = false;
        buffer.obj = Instantiate(bossBullet);
        buffer.bullet = buffer.obj.GetComponent<BossBullet>();
        // Gives each bullet a reference back to this boss.
        buffer.bullet.Parent = this;
        buffer.obj.transform.position = Vector3.zero;
        buffer.obj.SetActive(false);
        return buffer;
    }

    /// <summary>
    /// Returns a bullet to the pool by reference; a bullet that is not found or is already free is
    /// ignored.
    /// </summary>
    public void Buffering(BossBullet bullet)
    {
        for (int i = bulletBufferList.Count, j = 0; j < i; j++)
        {
            BulletBuffer b = bulletBufferList[j];
            if (b.isUse && b.bullet == bullet)
            {
                b.isUse = false;
                b.obj.transform.position = Vector3.zero;
                b.obj.SetActive(false);
                break;
            }
        }
    }

    /// <summary>
    /// Hands out the first free slot, or appends a new one when all are in use.
    /// </summary>
    BulletBuffer GetBulletBuffer()
    {
        for (int i = bulletBufferList.Count, j = 0; j < i; j++)
        {
            if (!bulletBufferList[j].isUse)
                return bulletBufferList[j];
        }
        bulletBufferList.Add(CreateBulletBuffer());
        return bulletBufferList[bulletBufferList.Count - 1];
    }

    /// <summary>
    /// Fires attackNumber pairs of bullets, alternating between two spawn points, each aimed at
    /// where the player is at that moment, with 0.5 seconds after every shot. At level 3 that is 6
    /// bullets over 3 seconds; levels above 6 are capped at 6 pairs.
    /// </summary>
    IEnumerator homingShot()
    {
        Transform playerTransform = FindObjectOfType<Player>().transform;
        attacking = true;
        // These are world positions and do not follow the boss's own position.
        Vector3[] positions = new Vector3[2] {
            new Vector3(0.5f, 1.5f, 0f),
            new Vector3(-0.5f, 1.5f, 0f)
        };
        int attackNumber = Mathf.Min(GameMaster.Instance.level, 6);
        for (int i = 0; i < attackNumber; i++)
        {
            for (int j = 0; j < 2; j++)
            {
                BulletBuffer buffer = GetBulletBuffer();
                buffer.isUse = true;
                buffer.obj.SetActive(true);
                buffer.obj.transform.position = positions[j];
                buffer.bullet.Initialize(playerTransform.position);

                audioSource.PlayOneShot(gameController.audioManager.bossAtkSingle);
                yield return new WaitForSeconds(0.5f);
            }
        }
        attacking = false;
        
    }

    IEnumerator burstshoot()
    {
        attacking = true;
        // Three bullets start together at (0, 2) and head toward x = -5, 0 and 5 at y = -10.
        for (int i = 0; i < 3; i++)
        {
            BulletBuffer buffer = GetBulletBuffer();
            buffer.isUse = true;
            buffer.obj.SetActive(true);
            buffer.obj.transform.position = new Vector3(0f, 2f, 0f);
            buffer.bullet.Initialize(new Vector3(-5f + i * 5, -10f, 0f));
        }
        audioSource.PlayOneShot(gameController.audioManager.bossAtkTriple);
        attacking = false;
        yield break;
    }

    public void AttackProper()
    {
        if (!attacking)
            StartCoroutine(burstshoot());
    }

    public void ReWings()
    {
        leftWing.gameObject.SetActive(true);
        rightWing.gameObject.SetActive(true);
    }

    IEnumerator ComeIn()
    {
        // For example, level 2 with 37 coins earned gives "27".
        string level = ((10 * GameMaster.Instance.level) + (GameMaster.Instance.coinEarned % 10)).ToString();
        string bossName = LocalizeText.Localize(name);
        var format = LocalizeText.Localize("BossApproachID");
        gamePlayUI.ShowBossWarning(
            level,
            string.Format(format, level, bossName)
            );
        // The warning stays up 2 seconds, then the boss moves linearly to (0, 2.5) over 2 seconds
        // before its wings stop.
        yield return new WaitForSeconds(2);
        gamePlayUI.bossWarning.SetActive(false);
        iTween.MoveTo(gameObject, iTween.Hash("position", new Vector3(0f, 2.5f, 0f), "time", 2f, "easeType", iTween.EaseType.linear));
        yield return new WaitForSeconds(2);
        leftWing.SetFloat("Speed", 0f);
        rightWing.SetFloat("Speed", 0f);
        // The shield line comes out once the boss is in; the attacks run while it animates.
        shieldLine.SetActive(true);
    }
    IEnumerator BossAttackAnimation()
    {
        // ShootPlayer's loop needs bossShieldLine.isAnimating, and ComeIn only switches the shield
        // line on after about 4 seconds.
        yield return new WaitForSeconds(5f);
        StartCoroutine(ShootPlayer());
    }

    IEnumerator ShootPlayer()
    {
        int rounds = 0;
        bool meteor = true;
        // The body animator comes from a child carrying BossAnimScript; without one ShootPlayer
        // ends at once and the boss fires only through AttackProper.
        if (bodyAnim == null)
        {
            BossAnimScript animScript = gameObject.GetComponentInChildren<BossAnimScript>();
            if (animScript != null)
                bodyAnim = animScript.gameObject.GetComponent<Animator>();
        }
        if (bodyAnim == null)
        {
            yield break;
        }

        while (HP > 0f && bossShieldLine.isAnimating)
        {
            // The meteor is launched once per ShootPlayer run, at the player's x.
            if (meteor)
            {
                meteorObj.SetActive(true);
                meteorObj.transform.position = new Vector3(gameController.player.transform.position.x, 0, 0);
                meteorObj.GetComponent<Meteor>().canChasePlayer = true;
                meteor = false;
            }

            // Random.Range with int bounds returns 0 or 1, so each round is an even choice between
            // a 2 second animator attack and a full homingShot, followed by a 2 second pause.
            int r = Random.Range(0, 2);
            if (r == 0)
            {
                bodyAnim.SetTrigger("Attack");
                yield return new WaitForSeconds(2f);
                
            }
            else
            {
                yield return StartCoroutine(homingShot());
            }
            yield return new WaitForSeconds(1f);
            if (rounds < 1)
                rounds++;

            yield return new WaitForSeconds(1f);
            
        }
    }

    void FixedUpdate()
    {
        // Refreshed every physics step, so damage shows on the bar without an explicit call.
        hpBar.Value = HP / maxHP;
        if (HP <= 0)
        {
            audioSource.PlayOneShot(gameController.audioManager.bossDead);
            SpawnMultipleCoin(transform.position);
            GameMaster.Instance.score += score;
            gameController.isBossTime = false;
            GameMaster.Instance.level += 1;
            GameMaster.Instance.speedLevel += 0.2f;
            Debug.Log("In game speed is  is " + GameMaster.Instance.speedLevel);
            // Destroy takes effect at the end of the frame, so clearing the enemies and spawning
            // new ones below still run; disabling it keeps the payout to one physics step.
            Destroy(gameObject);
            enabled = false;
            // Every enemy still alive is cleared by a damage value far above any normal hit.
            Enemy[] enemies = FindObjectsOfType<Enemy>();
            for (int i = 0, l = enemies.Length; i < l; ++i)
                enemies[i].SendMessage("ApplyDamage", 9999999);

            gameController.SpawnEnemies();
        }

        // Once the shield line stops animating, the boss sinks 0.02 per physics step, which is 1
        // unit per second at 50 steps per second.
        if (!bossShieldLine.isAnimating)
            transform.position -= new Vector3(0, 0.02f, 0);
        // Leaving below y -6 gives no score, coins or level gain, but raises speedLevel by 1
        // rather than the 0.2 granted on a kill.
        if (transform.position.y < -6f)
        {
            gameController.isBossTime = false;

            GameMaster.Instance.speedLevel += 1f;
            Destroy(gameObject);
            enabled = false;
            gameController.SpawnEnemies();
        }
    }

    void SpawnMultipleCoin(Vector3 position)
    {
        // Drops 50 items: a roll of 0 to 13, 14 outcomes out of 100, picks item 1, 2 or 3 evenly;
        // any other roll gives item 0.
        for (int i = 0; i < 50; i++)
        {
            int roll = Random.Range(0, 100);
            int index = 0;
            if (roll <= 13)
            {
                index = Random.Range(1, 4);
            }

            GameObject go = Instantiate(gameController.items[index]);
            go.transform.position = position;
            go.GetComponent<Coin>().coinFromBoss = true;
        }
    }
    /// <summary>
    /// Damage is ignored while the boss is above y 5, so it cannot be hurt before it has come down
    /// that far.
    /// </summary>
    public void ApplyDamage(float damage)
    {
        if (transform.position.y <= 5f)
            HP -= damage;
    }
}
