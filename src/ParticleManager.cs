using UnityEngine;

/// <summary>
/// Added to a one-shot effect object; removes the object once the effect has played.
/// </summary>
public class ParticleManager : MonoBehaviour {

	public float duration = 1f;

	void Start () {
		Destroy(gameObject, duration);
	}
}
