// Stand-in for the Prime31 Facebook plug-in (a sign-in service): no session until login; login opens a
// local session for the machine's user; scores posted in this process are what the scores request
// answers; a profile picture is a blank texture.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Prime31
{
	public class P31Error
	{
		public string message;
	}

	public class FacebookMeResult
	{
		public string id;
		public string name;
	}

	public static class FacebookManager
	{
		public static event Action sessionOpenedEvent;
		public static event Action<P31Error> loginFailedEvent;
		internal static void OpenSession() { sessionOpenedEvent?.Invoke(); }
	}

	public static class FacebookCombo
	{
		internal static bool sessionOpen;
		public static void init() { }
		public static bool isSessionValid() => sessionOpen;
		public static void loginWithReadPermissions(string[] permissions)
		{
			sessionOpen = true;
			FacebookManager.OpenSession();
		}
	}

	public class Facebook
	{
		public static Facebook instance { get; } = new Facebook();
		Dictionary<string, int> scores = new Dictionary<string, int>();
		static string user => Environment.UserName;

		public void getMe(Action<P31Error, FacebookMeResult> completionHandler)
		{
			if (!FacebookCombo.sessionOpen)
				completionHandler(new P31Error { message = "no session" }, null);
			else
				completionHandler(null, new FacebookMeResult { id = user, name = user });
		}

		public void postScore(int score, Action<bool> completionHandler)
		{
			if (FacebookCombo.sessionOpen)
				scores[user] = score;
			completionHandler(FacebookCombo.sessionOpen);
		}

		/// <summary>Answers the posted scores, best first, each with "id", "name" and "score".</summary>
		public void getScores(Action<P31Error, List<Dictionary<string, object>>> completionHandler)
		{
			if (!FacebookCombo.sessionOpen)
			{
				completionHandler(new P31Error { message = "no session" }, null);
				return;
			}
			completionHandler(null, scores.OrderByDescending(s => s.Value)
				.Select(s => new Dictionary<string, object> { { "id", s.Key }, { "name", s.Key }, { "score", s.Value } }).ToList());
		}

		public void fetchProfileImageForUserId(string userId, Action<Texture2D> completionHandler)
		{
			completionHandler(new Texture2D(50, 50));
		}
	}
}
