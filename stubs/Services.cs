// Stand-ins for the game services, not the services themselves. Social: the sign-in, leaderboard and
// achievement service (Google Play Games behind Unity's Social API); sign-in succeeds unless a test
// sets localUser.refuse, and reported scores and progress are kept in memory and printed by the
// Show*UI calls. GoogleMobileAds.Api: the ad service (AdMob); a banner request is printed.
using System;
using System.Collections.Generic;

namespace UnityEngine {
    public class LocalUser {
        public bool authenticated;
        public bool refuse;
        public void Authenticate(Action<bool> callback) { authenticated = !refuse; callback(authenticated); }
    }

    public static class Social {
        public static LocalUser localUser = new LocalUser();
        public static Dictionary<string, long> scores = new Dictionary<string, long>();
        public static Dictionary<string, double> progress = new Dictionary<string, double>();

        public static void ReportScore(long score, string board, Action<bool> callback) { scores[board] = score; callback(true); }
        public static void ReportProgress(string achievement, double percent, Action<bool> callback) { progress[achievement] = percent; callback(true); }

        public static void ShowLeaderboardUI() {
            Console.WriteLine("Leaderboards:");
            foreach (var s in scores) Console.WriteLine($"  {s.Key}: {s.Value}");
        }

        public static void ShowAchievementsUI() {
            Console.WriteLine("Achievements:");
            foreach (var p in progress) Console.WriteLine($"  {p.Key}: {p.Value:F0}%");
        }
    }
}

namespace GoogleMobileAds.Api {
    public enum AdSize { Banner }
    public enum AdPosition { Bottom }
    public class AdRequest { }

    public class BannerView {
        private string unit, where;
        public BannerView(string adUnitId, AdSize size, AdPosition position) { unit = adUnitId; where = size + " at the " + position; }
        public void LoadAd(AdRequest request) { Console.WriteLine($"ad: {where}, unit {unit}"); }
    }
}
