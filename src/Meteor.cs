using UnityEngine;
using System.Collections;

/// <summary>
/// A meteor: it appears, follows the craft's x while canChasePlayer during a short warning, then falls
/// fast and removes itself below the screen.
/// </summary>
public class Meteor : MonoBehaviour {

	public bool canChasePlayer;
	public float warningTime = 1.5f;
	public float fallSpeed = 15f;

	private GameController gameController;
	private bool falling;

	void OnEnable () {
		gameController = FindObjectOfType<GameController>();
		StartCoroutine(Warning());
	}

	IEnumerator Warning () {
		falling = false;
		AudioSource audioSource = gameController.GetComponent<AudioSource>();
		audioSource.PlayOneShot(gameController.audioManager.meteorAppear);
		yield return new WaitForSeconds(warningTime);
		audioSource.PlayOneShot(gameController.audioManager.meteorShoot);
		falling = true;
	}

	void Update () {
		if (!falling) {
			if (canChasePlayer) {
				transform.position = new Vector3(gameController.player.transform.position.x, transform.position.y, transform.position.z);
			}
			return;
		}
		transform.position -= new Vector3(0, fallSpeed * Time.deltaTime, 0);
		Rect screen = ScreenManager.Instance.screenRect;
		if (transform.position.y < screen.y - screen.height - 1f) {
			Destroy(gameObject);
		}
	}
}
