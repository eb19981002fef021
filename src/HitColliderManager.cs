/*
 * Reports damage to the parent Player when this trigger touches an enemy, a boss bullet or a
 * meteor.
 */
using UnityEngine;

public class HitColliderManager : MonoBehaviour
{
    Player player;

    void Start()
    {
        player = GetComponentInParent<Player>();
    }

    void OnDestroy()
    {
        player = null;
    }

    void OnTriggerEnter2D(Collider2D coll)
    {
        if (coll.gameObject.tag == "Enemy" || coll.gameObject.tag == "BossBullet" ||  coll.gameObject.tag == "Meteor")
        {
            // While either hyper flight flag is set, these contacts are ignored.
            if (!player.isHyperFlying && !player.isLongHyperFly)
            {
                player.Hit();
            }
        }
    }
}
