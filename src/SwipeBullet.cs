/*
 * Cycles the player's bullet type through 0, 1 and 2 by vertical swipes. The start point and the
 * latest point of a swipe are kept in world space. When the swipe ends, a rise above 0.5 units
 * steps the type down (0 wraps to 2) and a drop below -0.5 steps it up (2 wraps to 0), and the
 * matching icon flashes for 0.4 seconds. Handlers are added on enable and removed on disable or
 * destroy.
 */
using UnityEngine;
using System.Collections;

public class SwipeBullet : MonoBehaviour {
	public Player player;

	private Vector3 startPosition;
	private Vector3 endPosition;

	void OnEnable(){
		EasyTouch.On_SwipeStart += On_SwipeStart;
		EasyTouch.On_Swipe += On_Swipe;
		EasyTouch.On_SwipeEnd += On_SwipeEnd;
	}
	void OnDisable(){
		UnsubscribeEvent();
	}
	void OnDestroy(){
		UnsubscribeEvent();
	}

	void UnsubscribeEvent(){
		EasyTouch.On_SwipeStart -= On_SwipeStart;
		EasyTouch.On_Swipe -= On_Swipe;
		EasyTouch.On_SwipeEnd -= On_SwipeEnd;
	}

	void On_SwipeStart( Gesture gesture ){
		// Only the first finger sets the start point, but On_Swipe updates the end point for any
		// finger.
		if (gesture.fingerIndex != 0){
			return;
		}
		Vector3 position = gesture.GetTouchToWordlPoint(5, false);
		startPosition = position;
	}
	void On_Swipe( Gesture gesture ){
		Vector3 position = gesture.GetTouchToWordlPoint(5, false);
		endPosition = position;
	}

	/// <summary>
	/// Each of the three icon coroutines shows its own icon, hides the other two, then hides its
	/// own after 0.4 seconds.
	/// </summary>
	IEnumerator ShowOneBulletAnim(){
		player.gamePlayUI.SingleAceIcon.SetActive(true);
		player.gamePlayUI.TripleAceIcon.SetActive(false);
		player.gamePlayUI.LaserIcon.SetActive(false);
		yield return new WaitForSeconds(0.4f);
        player.gamePlayUI.SingleAceIcon.SetActive(false);
    }

	IEnumerator ShowThreeBulletAnim(){
		player.gamePlayUI.SingleAceIcon.SetActive(false);
		player.gamePlayUI.TripleAceIcon.SetActive(true);
		player.gamePlayUI.LaserIcon.SetActive(false);
		yield return new WaitForSeconds(0.4f);
        player.gamePlayUI.TripleAceIcon.SetActive(false);
    }


	IEnumerator ShowLaserAnim(){
		player.gamePlayUI.SingleAceIcon.SetActive(false);
		player.gamePlayUI.TripleAceIcon.SetActive(false);
		player.gamePlayUI.LaserIcon.SetActive(true);
		yield return new WaitForSeconds(0.4f);
        player.gamePlayUI.LaserIcon.SetActive(false);
    }

	void On_SwipeEnd( Gesture gesture ){
		if (GameMaster.Instance.pause){
			return;
		}
		// Swipes are ignored while paused, and also while the player is dead unless the final
		// flight is active.
		if (player.IsDead && !player.isFinalFly)
			return;

		float swipeLength = endPosition.y - startPosition.y;

		if (swipeLength > 0.5f)
		{
			// Vuot len

			if (GameMaster.Instance.bulletType >= 1 && GameMaster.Instance.bulletType <= 2){
				GameMaster.Instance.bulletType = GameMaster.Instance.bulletType - 1;
			}else if (GameMaster.Instance.bulletType == 0){
				GameMaster.Instance.bulletType = 2;
			}
			Player.isBullet = true;
		}
		else if (swipeLength < -0.5f){
			// Vuot xuong
			if (GameMaster.Instance.bulletType >= 0 && GameMaster.Instance.bulletType < 2){
				GameMaster.Instance.bulletType = GameMaster.Instance.bulletType + 1;
				Player.isBullet = true;
			}else if (GameMaster.Instance.bulletType == 2){
				GameMaster.Instance.bulletType = 0;
			}
			Player.isBullet = true;
		}

		// Player.isBullet is static and is not cleared here, so once it is set, any later swipe
		// end replays the icon for the current type, even when the type did not change.
		if (Player.isBullet){
            switch (GameMaster.Instance.bulletType){
			case 0:
                StartCoroutine(ShowOneBulletAnim()); break;
            case 1:
                StartCoroutine(ShowThreeBulletAnim()); break;
            case 2:
                StartCoroutine(ShowLaserAnim()); break;
			}
		}
	}
}
