/*
 * Sends ApplyDamage with 9999999 to anything tagged Enemy that enters its 2D trigger.
 */
using UnityEngine;

public class HyperFlight : MonoBehaviour {

	void OnTriggerEnter2D(Collider2D coll)
	{
		if(coll.gameObject.tag == "Enemy")
		{
			coll.gameObject.SendMessage("ApplyDamage", 9999999);
		}
	}
}
