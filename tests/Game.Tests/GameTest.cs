using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts from empty PlayerPrefs, a fresh GameMaster, the clock at zero, a seeded Random and
/// the host's Title scene, and drives the game with the host's own calls.
/// </summary>
public abstract class GameTest
{
	protected GameTest()
	{
		PlayerPrefs.DeleteAll();
		typeof(GameMaster).GetField("_singleton", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, null);
		Time.timeScale = 1;
		typeof(Time).GetField("now", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0d);
		typeof(Engine).GetField("fixedTime", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, 0d);
		UnityEngine.Random.InitState(7);
		Program.Start();
	}

	protected static void StartGame() { Tap("TitleScript", "onTapToScreen"); }

	protected static void Tap(string target, string method, string arg = null)
	{
		Assert.Equal("", Program.Tap(target, method, arg));
	}

	protected static void Wait(float seconds) { Program.Wait(seconds); }
	protected static bool Active(string name) => Program.Active(name);

	/// <summary>The text the label shows, or null when it is not shown.</summary>
	protected static string Label(string name) =>
		Program.Show().Split('\n').Where(l => l.StartsWith(name + ": ")).Select(l => l.Substring(name.Length + 2)).FirstOrDefault();

	protected static Player Craft => UnityEngine.Object.FindObjectOfType<Player>();

	/// <summary>Flies for a while, dragging the craft out from under falling meteors and boss shots, else back to home.</summary>
	protected static void Fly(float seconds, float home = 0f)
	{
		for (int i = 0; i < seconds * 60; i++)
		{
			Player craft = Craft;
			if (craft != null)
			{
				Vector3 p = craft.transform.position;
				Vector3[] falling = UnityEngine.Object.FindObjectsOfType<Meteor>().Where(m => m.transform.position.y < -0.01f).Select(m => m.transform.position)
					.Concat(UnityEngine.Object.FindObjectsOfType<BossBullet>().Select(b => b.transform.position)).ToArray();
				if (falling.Any(t => t.y < p.y + 2.5f && Near(t, p)))
					Program.Drag(p.x + (p.x > 0.6f ? -1.2f : 1.2f));
				else if (Mathf.Abs(p.x - home) > 0.01f && falling.Length == 0)
					Program.Drag(home);
			}
			Program.Wait(1 / 60f);
		}
	}

	/// <summary>Flies (as Fly) until the condition holds, at most the given seconds.</summary>
	protected static void FlyUntil(Func<bool> condition, float seconds, float home = 0f)
	{
		for (int i = 0; i < seconds * 10 && !condition(); i++)
			Fly(0.1f, home);
	}

	/// <summary>Stands still until something hits the craft.</summary>
	protected static void WaitUntilDead()
	{
		for (int i = 0; i < 1200 && !Craft.IsDead; i++)
			Wait(1 / 60f);
	}

	/// <summary>Stands still until a meteor hits, refuses the ad continue and waits for the result screen.</summary>
	protected static void Die()
	{
		WaitUntilDead();
		Tap("ContinueAdWindow", "Refuse");
		Wait(1);
	}

	static bool Near(Vector3 threat, Vector3 craft) => Mathf.Abs(threat.x - craft.x) < 1f && threat.y > craft.y - 0.5f;

	/// <summary>Puts one of GameController.items (a coin, gem or pickup) into the run at a point.</summary>
	protected static GameObject Drop(int item, float x, float y)
	{
		var drop = (GameObject)UnityEngine.Object.Instantiate(UnityEngine.Object.FindObjectOfType<GameController>().items[item]);
		drop.transform.position = new Vector3(x, y, 0);
		return drop;
	}
}
