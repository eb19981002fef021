// Stand-in for the Unity Ads service (UnityEngine.Advertisements): supported, initialised by
// Initialize, an ad is ready once initialised, and Show completes at once with Finished.
using System;

namespace UnityEngine.Advertisements
{
	public enum ShowResult { Finished, Skipped, Failed }

	public class ShowOptions
	{
		public Action<ShowResult> resultCallback;
	}

	public static class Advertisement
	{
		public static bool isSupported => true;
		public static bool isInitialized { get; private set; }
		public static bool isShowing { get; private set; }
		public static void Initialize(string gameId, bool testMode) { isInitialized = true; }
		public static bool IsReady() => isInitialized;
		public static bool IsReady(string placementId) => isInitialized;
		public static void Show() { Show(null, null); }
		public static void Show(string zoneId, ShowOptions options)
		{
			options?.resultCallback?.Invoke(ShowResult.Finished);
		}
	}
}
