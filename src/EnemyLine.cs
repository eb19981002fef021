using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// One line of enemies: each slot gets an enemy picked from GameController.enemies by their
/// chancePerLevel for the current level. The line moves down and removes itself once it has left the
/// screen or none of its enemies is left.
/// </summary>
public class EnemyLine : MonoBehaviour {

	public Transform[] slots;
	public float speed = 2f;

	private List<GameObject> lineEnemies;

	void Start () {
		GameObject[] enemies = FindObjectOfType<GameController>().enemies;
		lineEnemies = new List<GameObject>();
		for (int i = 0; i < slots.Length; i++) {
			GameObject picked = PickEnemy(enemies);
			if (picked == null)
				continue;
			GameObject enemy = Instantiate(picked);
			enemy.transform.parent = slots[i];
			enemy.transform.localPosition = Vector3.zero;
			lineEnemies.Add(enemy);
		}
	}

	GameObject PickEnemy(GameObject[] enemies) {
		int[] chances = new int[enemies.Length];
		int total = 0;
		for (int i = 0; i < enemies.Length; i++) {
			int[] perLevel = enemies[i].GetComponent<Enemy>().chancePerLevel;
			// Levels past the end of the table keep its last chance.
			chances[i] = perLevel[Mathf.Min(GameMaster.Instance.level, perLevel.Length) - 1];
			total += chances[i];
		}
		int r = Random.Range(0, total);
		for (int i = 0; i < enemies.Length; i++) {
			if (r < chances[i])
				return enemies[i];
			r -= chances[i];
		}
		return null;
	}

	void Update () {
		transform.position -= new Vector3(0, speed * GameMaster.Instance.speedLevel * Time.deltaTime, 0);
		lineEnemies.RemoveAll(e => e == null);
		Rect screen = ScreenManager.Instance.screenRect;
		if (lineEnemies.Count == 0 || transform.position.y < screen.y - screen.height - 1f) {
			Destroy(gameObject);
		}
	}
}
