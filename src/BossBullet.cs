using UnityEngine;

/// <summary>
/// A pooled boss shot: it flies from where it stands towards its target point and, once it has left
/// the screen, hands itself back to the boss that owns it.
/// </summary>
public class BossBullet : MonoBehaviour {

	public Boss Parent;
	public float speed = 5f;

	private Vector3 direction;

	public void Initialize(Vector3 target) {
		direction = (target - transform.position).normalized;
	}

	void Update () {
		transform.position += direction * speed * Time.deltaTime;
		Vector3 p = transform.position;
		Rect screen = ScreenManager.Instance.screenRect;
		if (p.x < screen.x || p.x > screen.x + screen.width || p.y > screen.y || p.y < screen.y - screen.height) {
			Parent.Buffering(this);
		}
	}
}
