// Stand-in for the Unity engine (UnityEngine): the social platform API, backed by a local stand-in for the sign-in service.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser { bool authenticated { get; } }

    /// <summary>
    /// IAchievement has no members in this stub, unlike Unity's, which exposes id, percentCompleted
    /// and completed, so the achievements handed back by LoadAchievements carry no data.
    /// </summary>
    public interface IAchievement { }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
        void Authenticate(ILocalUser user, Action<bool> callback);
        void ReportScore(long score, string board, Action<bool> callback);
        void ReportProgress(string achievementID, double progress, Action<bool> callback);
        void LoadAchievements(Action<IAchievement[]> callback);
        void ShowLeaderboardUI();
        void ShowAchievementsUI();
    }

    // Local stand-in for the sign-in service (Game Center / Play Games): signs in at once, keeps
    // reported scores and achievement progress in memory, hands back the achievements it holds and
    // prints them when its UI is asked for.
    public class LocalSocialPlatform : ISocialPlatform
    {
        class User : ILocalUser { public bool authenticated { get; set; } }
        class Achievement : IAchievement { }

        readonly User user = new User();
        public readonly Dictionary<string, long> Scores = new Dictionary<string, long>();
        public readonly Dictionary<string, double> Progress = new Dictionary<string, double>();

        public ILocalUser localUser => user;

        public void Authenticate(ILocalUser localUser, Action<bool> callback)
        {
            user.authenticated = true;
            callback?.Invoke(true);
        }

        public void ReportScore(long score, string board, Action<bool> callback)
        {
            if (!Scores.TryGetValue(board ?? "", out long best) || score > best) Scores[board ?? ""] = score;
            callback?.Invoke(true);
        }

        public void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Progress[achievementID ?? ""] = progress;
            callback?.Invoke(true);
        }

        public void LoadAchievements(Action<IAchievement[]> callback)
        {
            var held = new IAchievement[Progress.Count];
            for (int i = 0; i < held.Length; i++) held[i] = new Achievement();
            callback?.Invoke(held);
        }

        public void ShowLeaderboardUI()
        {
            if (Scores.Count == 0) Debug.Log("Leaderboard: no scores");
            foreach (var kv in Scores) Debug.Log("Leaderboard " + kv.Key + ": " + kv.Value);
        }

        public void ShowAchievementsUI()
        {
            if (Progress.Count == 0) Debug.Log("Achievements: none reported");
            foreach (var kv in Progress) Debug.Log("Achievement " + kv.Key + ": " + kv.Value);
        }
    }
}

namespace UnityEngine
{
    /// <summary>
    /// Unlike Unity's Social, which also has static ReportScore, ReportProgress and
    /// ShowAchievementsUI, this one passes only these calls through; the rest must go through
    /// Active.
    /// </summary>
    public static class Social
    {
        public static ISocialPlatform Active { get; set; } = new LocalSocialPlatform();
        public static ILocalUser localUser => Active.localUser;
        public static void ShowLeaderboardUI() => Active.ShowLeaderboardUI();
        public static void LoadAchievements(Action<IAchievement[]> callback) => Active.LoadAchievements(callback);
        internal static void ResetLocal() => Active = new LocalSocialPlatform();
    }
}
