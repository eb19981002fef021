/*
 * Hands pickups that touch this trigger to the Player on this object or a parent, choosing the
 * Player method by the other object's tag.
 */
using UnityEngine;

public class GetColliderManager : MonoBehaviour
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
        // A GameObject has one tag, so at most one of these checks matches per contact; the
        // touched object is passed on so the Player can handle it.
        if (coll.gameObject.tag == "Coin")
        {
            player.GetCoin(coll.gameObject);
        }
        if (coll.gameObject.tag == "Item_DualShot")
        {
            player.GetDualShot(coll.gameObject);
        }
        if (coll.gameObject.tag == "Item_Magnet")
        {
            player.GetMagnet(coll.gameObject);
        }
        if (coll.gameObject.tag == "Item_DoubleScore")
        {
            player.GetDoubleScore(coll.gameObject);
        }
        if (coll.gameObject.tag == "Item_HyperFlight")
        {
            player.GetHyperFlight(coll.gameObject);
        }
    }
}
