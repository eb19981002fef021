using UnityEngine;

/// <summary>
/// A dropped coin, gem or item. It falls with the speed level; one from the boss first bursts out in
/// a random direction. While the magnet is on it flies to the craft.
/// </summary>
public class Coin : MonoBehaviour {

	public int value = 1;
	public bool coinFromBoss;
	public float speed = 3f;
	public float burstSpeed = 4f;
	public float burstTime = 0.5f;
	public float magnetSpeed = 10f;

	private Player player;
	private Vector3 burst;

	void Start () {
		player = FindObjectOfType<GameController>().player;
		if (coinFromBoss) {
			burst = new Vector3(Random.Range(-1f, 1f), Random.Range(-1f, 1f), 0).normalized * burstSpeed;
		}
	}

	void Update () {
		if (GameMaster.Instance.isMagnet) {
			transform.position = Vector3.MoveTowards(transform.position, player.transform.position, magnetSpeed * Time.deltaTime);
		} else if (coinFromBoss && burstTime > 0) {
			burstTime -= Time.deltaTime;
			transform.position += burst * Time.deltaTime;
		} else {
			transform.position -= new Vector3(0, speed * GameMaster.Instance.speedLevel * Time.deltaTime, 0);
		}
		Rect screen = ScreenManager.Instance.screenRect;
		if (transform.position.y < screen.y - screen.height - 1f) {
			Destroy(gameObject);
		}
	}
}
