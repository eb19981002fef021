using UnityEngine;
using System.Collections;

/// <summary>
/// The magnet effect around the craft. Player sets effectEnd and calls MagnetEffectEnd when the time
/// is up, then waits for isEnd before it turns the magnet off.
/// </summary>
public class Magnet : MonoBehaviour {

	public bool effectEnd;
	public bool isEnd;
	public float endEffectTime = 0.5f;

	void OnEnable () {
		effectEnd = false;
		isEnd = false;
	}

	public void MagnetEffectEnd () {
		StartCoroutine(IE_MagnetEffectEnd());
	}

	IEnumerator IE_MagnetEffectEnd () {
		yield return new WaitForSeconds(endEffectTime);
		isEnd = true;
	}
}
