/*
 * Holds editor-assigned audio clips; Boss and AtkPanel reach it through
 * gameController.audioManager and play them as one-shot effects on the controller's AudioSource.
 */
using UnityEngine;

public class AudioManager : MonoBehaviour
{
    public AudioClip getCoin;
    public AudioClip getGem;
    public AudioClip backgroundBGM;
    public AudioClip meteorShoot;
    public AudioClip meteorAppear;
    public AudioClip bossDead;
    public AudioClip bossAtkSingle;
    public AudioClip bossAtkTriple;
    public AudioClip HyperFlightSound;
    public AudioClip DualShotSound;
    public AudioClip MagnetSound;
    public AudioClip GameOverSound;
    public AudioClip EnemyDeadSound;
    public AudioClip purchaseUpgrade;
    public AudioClip[] BGMs;
}
