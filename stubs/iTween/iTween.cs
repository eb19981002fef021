// Stand-in for the iTween add-on: MoveTo adds a tween to the object that moves it to "position" over
// "time" seconds of scaled time, linearly.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { linear }

	Vector3 from, to;
	float duration, elapsed;

	public static Hashtable Hash(params object[] args)
	{
		var table = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			table[args[i]] = args[i + 1];
		return table;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		iTween tween = target.AddComponent<iTween>();
		tween.from = target.transform.position;
		tween.to = (Vector3)args["position"];
		tween.duration = System.Convert.ToSingle(args["time"]);
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		transform.position = Vector3.Lerp(from, to, duration <= 0f ? 1f : elapsed / duration);
		if (elapsed >= duration)
			Destroy(this);
	}
}
