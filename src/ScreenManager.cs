/*
 * Lazily built singleton that measures the main camera's visible world area 10 units in front of
 * it and stores it as a rectangle, computed once on first Instance access.
 */
using UnityEngine;

public class ScreenManager
{
	public Rect screenRect;

	static ScreenManager instance;
	
	public ScreenManager ()
	{
		Vector3 bottomLeft = Camera.main.ViewportToWorldPoint (Vector3.zero + Vector3.forward * 10);
		Vector3 topRight = Camera.main.ViewportToWorldPoint (new Vector3 (1, 1, 0) + Vector3.forward * 10);

		screenRect.x = bottomLeft.x;
		screenRect.y = -bottomLeft.y;
		screenRect.width = (topRight - bottomLeft).x;
		screenRect.height = (topRight - bottomLeft).y;
	}

	public static ScreenManager Instance {
		get {
			if (instance != null)
				return instance;
			else
				return instance = new ScreenManager ();
		}
	}
}
