// Stand-in for the Unity Ads service: no ad is ever ready here unless a test's own call sets `ready`;
// Show() shows nothing and only counts the request.
namespace UnityEngine.Advertisements {
	public static class Advertisement {
		public static bool ready;
		public static int showRequests;
		public static bool IsReady (string zoneId) => ready;
		public static void Show () => showRequests++;
	}
}
