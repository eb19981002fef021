// Stand-in for the EasyTouch add-on: the swipe events with their Gesture, raised by the host's Swipe.
using System;
using UnityEngine;

public class Gesture
{
	public int fingerIndex;
	public Vector2 position;

	/// <summary>The touch point in the world, z units in front of the camera (or at world z when worldZ).</summary>
	public Vector3 GetTouchToWordlPoint(float z, bool worldZ)
	{
		Camera cam = Camera.main;
		return cam.ScreenToWorldPoint(new Vector3(position.x, position.y, worldZ ? z - cam.transform.position.z : z));
	}
}

public static class EasyTouch
{
	public static event Action<Gesture> On_SwipeStart;
	public static event Action<Gesture> On_Swipe;
	public static event Action<Gesture> On_SwipeEnd;

	/// <summary>For the host: one finger swiping from one screen point to another.</summary>
	public static void Swipe(Vector2 from, Vector2 to)
	{
		On_SwipeStart?.Invoke(new Gesture { position = from });
		On_Swipe?.Invoke(new Gesture { position = to });
		On_SwipeEnd?.Invoke(new Gesture { position = to });
	}
}
