/*
 * Runs one enemy from spawn to death. At start it takes HP and score from the config entry whose
 * Name equals its name field. Each frame it shows HP as a fraction of the starting HP. Once HP is
 * zero or below, it plays a smoke effect and a death sound, drops pickups, adds its score to the
 * shared total and destroys itself. Damage only arrives through ApplyDamage, and death is noticed
 * in the next Update.
 */
using UnityEngine;

public class Enemy : MonoBehaviour
{
    public string name;
    public float HP;
    public float score;

    public tk2dUIProgressBar hpBar;
    public int[] chancePerLevel;

    private float maxHP;

    private GameController gameController;

    // Use this for initialization
    void Start()
    {
        // If no entry matches, HP and score keep their inspector values; if several match, the
        // last one wins.
        for (int i = 0; i < GameMaster.gameConfig.EnemyStatsNum; i++)
        {
            if (GameMaster.gameConfig.EnemyStats[i].Name == name)
            {
                HP = GameMaster.gameConfig.EnemyStats[i].HP;
                score = GameMaster.gameConfig.EnemyStats[i].Score;
            }
        }
        // maxHP is fixed here, so the bar falls with HP, e.g. 30 HP left of 120 shows 0.25.
        maxHP = HP;
        gameController = FindObjectOfType<GameController>();
    }

    // Update is called once per frame
    void Update()
    {
        hpBar.Value = HP / maxHP;
        if (HP <= 0)
        {
            Effect();
            gameController.GetComponent<AudioSource>().PlayOneShot(gameController.audioManager.EnemyDeadSound);
            // Random.Range with ints excludes the upper bound, so there are 1, 2 or 3 drops, each
            // rolled separately by SpawnCoin.
            int numberOfCoin = Random.Range(1, 4);
            for (int i = 0; i < numberOfCoin; i++)
            {
                SpawnCoin(transform.position);
            }
            GameMaster.Instance.score += GameMaster.Instance.isDoubleScore ? score * 2 : score;
            Destroy(gameObject);
        }
    }

    void Effect()
    {
        GameObject smoke = Instantiate(Resources.Load("CFX3_Hit_SmokePuff")) as GameObject;
        smoke.transform.position = new Vector3(transform.position.x, transform.position.y, -1);
        smoke.AddComponent<ParticleManager>();
    }

    void SpawnCoin(Vector3 position)
    {
        // Blessing 5 doubles the chance for a gem from items 1 to 3, blessing 6 doubles the
        // chance for an item from index 5 up.
        int gemChance = PlayerPrefs.GetInt("AngelBless", 0) == 5 ? GameMaster.PERCENT_DROP_GEM_AFTER_BLESS : GameMaster.PERCENT_DROP_GEM;
        int itemChance = PlayerPrefs.GetInt("AngelBless", 0) == 6 ? GameMaster.PERCENT_DROP_ITEM_AFTER_BLESS : GameMaster.PERCENT_DROP_ITEM;

        int randChance = Random.Range(0, 100);
        // Each roll draws 0 to 99. The gem roll picks index 1 to 3, or 0 if it fails, and a
        // passing item roll then replaces that with an index from 5 to the last entry of items.
        int value = randChance <= gemChance ? Random.Range(1, 4) : 0;
        randChance = Random.Range(0, 100);
        if (randChance <= itemChance)
        {
            value = Random.Range(5, gameController.items.Length);
        }
        GameObject item = Instantiate(gameController.items[value]);
        item.transform.position = position;
    }

    public void ApplyDamage(float damage)
    {
        HP -= damage;
    }
}
