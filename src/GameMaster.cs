/*
 * Holds game-wide state as one lazily created instance, plus the static gameConfig that GameSetup
 * loads from XML. It is a plain class rather than a MonoBehaviour, so the instance keeps its
 * values across scenes for the life of the process. The controllers read and reset its run fields
 * directly.
 */
using UnityEngine;

public class GameMaster  {

    /// <summary>
    /// Null until GameSetup.Awake deserializes it, so any reader must run after that.
    /// </summary>
    public static GameConfig gameConfig;

    private static GameMaster _singleton = null;

    public static GameMaster Instance {
        get {
            // Created on first access without locking, so all access must stay on one thread.
            return _singleton ?? ( _singleton = new GameMaster() );
        }
    }

    public int level = 1;
    public float speedLevel = 1f;
    
    public const float DELAY_SPAWN_BULLET = 0.05f;
    public const float HATCHLING_DELAY_SPAWN_BULLET = 0.1f;
    public const float BULLET_SPEED = 10;
    public const float DELAY_SPAWN_ENEMY_LINE = 5f;
    /// <summary>
    /// Compared with GameController's boss countdown, not with GM_FlyDistance.
    /// </summary>
    public const int METERS_BETWEEN_BOSS = 300;
    /// <summary>
    /// Both rates are percentages compared with Random.Range(0, 100), which yields 0 to 99.
    /// </summary>
    public const int SINGLE_METEOR_RATE = 100;
    public const int MULTIPLE_METEOR_RATE = 0;
    public const int FINAL_FLIGHT_DURATION = 5;
    public const int PERCENT_DROP_GEM = 15;
    public const int PERCENT_DROP_GEM_AFTER_BLESS = 30;
    public const int PERCENT_DROP_ITEM = 8;
    public const int PERCENT_DROP_ITEM_AFTER_BLESS = 16;

    public float hatchlingLeftCurrentEXP;
    public int hatchlingLeftLevel;
    public float hatchlingRightCurrentEXP;
    public int hatchlingRightLevel;

    public int flightCount; //number time to fly to boss

    public bool start;
    public bool endGame;
    public bool pause;
    public bool isUseSlowThisGame;

    public float GM_FlyDistance;
    public int coinEarned;
    public float score;
    public float bestFlyDistance;
    public int bestCoinEarned;
    public float bestScore;
    public int moneyStored;

    //weapons
    public int playerBulletLevel;
    public int bulletType;

    //triple, dual , magnet
    public bool isCalculatingHatchlingLevel;
    public bool isDualShot;
    public bool isMagnet;
    public bool isDoubleScore;

    /// <summary>
    /// Ten preset entries, so no slot starts out null.
    /// </summary>
    public Rank[] topRank = new Rank[10]{new Rank(), new Rank(), new Rank(), new Rank(), new Rank(),new Rank(), new Rank(), new Rank(), new Rank(), new Rank()}; 
    public bool isMusicOn;
    public bool isSoundOn;

    public int hyperFlightDistance;
    public int magnetDuration;
    public int dualShotDuration;
    public float powerShotDuration;
    public float finalFlightDuration;

    /// <summary>
    /// Base and multiplier pairs, copied from the config by GameSetup.Awake for each weapon and
    /// item.
    /// </summary>
    public float damageBaseSingle;
    public float damageModSingle;
    public float damageBaseTriple;
    public float damageModTriple;
    public float damageBaseLaser;
    public float damageModLaser;
    public float damageBaseRabbit;
    public float damageModRabbit;

    public float powerShotDurationBase;
    public float powerShotDurationMod;
    public float hyperflightDurationBase;
    public float hyperflightDurationMod;
    public float magnetDurationBase;
    public float magnetDurationMod;
    public float dualshotDurationBase;
    public float dualshotDurationMod;
    public float finalFlightDurationBase;
    public float finalFlightDurationMod;
}
