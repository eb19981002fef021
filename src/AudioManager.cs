using UnityEngine;

/// <summary>
/// Clip slots filled in the inspector. Other scripts reach them through gameController.audioManager
/// and play them with PlayOneShot.
/// </summary>
public class AudioManager : MonoBehaviour
{
    public AudioClip getCoin;
    public AudioClip getGem;
    public AudioClip backgroundBGM;
    public UnityEngine.AudioClip meteorShoot;
    public UnityEngine.AudioClip meteorAppear;
    public UnityEngine.AudioClip bossDead;
    public UnityEngine.AudioClip bossAtkSingle;
    public UnityEngine.AudioClip bossAtkTriple;
    public UnityEngine.AudioClip HyperFlightSound;
    public UnityEngine.AudioClip DualShotSound;
    public UnityEngine.AudioClip MagnetSound;
    public UnityEngine.AudioClip GameOverSound;
    public UnityEngine.AudioClip EnemyDeadSound;
    public UnityEngine.AudioClip purchaseUpgrade;
    public UnityEngine.AudioClip[] BGMs;
}
