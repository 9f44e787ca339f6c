// Stand-in for Unity's engine: Social, a local games service that signs in a local player and records what is reported, without a network.
using System;
using System.Collections.Generic;
using System.Globalization;

namespace UnityEngine
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
        bool authenticated { get; }
    }

    public static class Social
    {
        private sealed class LocalUser : ILocalUser
        {
            public bool authenticated { get; private set; }
            public string userName { get; private set; } = string.Empty;

            public void Authenticate(Action<bool> callback)
            {
                authenticated = true;
                userName = "Player";
                Debug.Log("Social.localUser.Authenticate " + userName);
                callback?.Invoke(true);
            }
        }

        private static LocalUser _localUser = new LocalUser();

        public static readonly Dictionary<string, double> reportedProgress = new Dictionary<string, double>();
        public static readonly Dictionary<string, long> reportedScores = new Dictionary<string, long>();

        public static ILocalUser localUser => _localUser;

        public static void ReportProgress(string achievementID, double progress, Action<bool> callback)
        {
            Debug.Log("Social.ReportProgress " + achievementID + " " + progress.ToString(CultureInfo.InvariantCulture));
            if (_localUser.authenticated && (!reportedProgress.TryGetValue(achievementID, out double old) || progress > old))
            {
                reportedProgress[achievementID] = progress;
            }
            callback?.Invoke(_localUser.authenticated);
        }

        public static void ReportScore(long score, string board, Action<bool> callback)
        {
            Debug.Log("Social.ReportScore " + score.ToString(CultureInfo.InvariantCulture) + " " + board);
            if (_localUser.authenticated && (!reportedScores.TryGetValue(board, out long old) || score > old))
            {
                reportedScores[board] = score;
            }
            callback?.Invoke(_localUser.authenticated);
        }

        /// <summary>
        /// Both UI calls here only write the recorded progress or scores to the log, whereas
        /// Unity's Social opens the active platform's achievements or leaderboard screen.
        /// </summary>
        public static void ShowAchievementsUI()
        {
            Debug.Log("Social.ShowAchievementsUI");
            foreach (KeyValuePair<string, double> pair in reportedProgress)
            {
                Debug.Log("  " + pair.Key + " " + pair.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        public static void ShowLeaderboardUI()
        {
            Debug.Log("Social.ShowLeaderboardUI");
            foreach (KeyValuePair<string, long> pair in reportedScores)
            {
                Debug.Log("  " + pair.Key + " " + pair.Value.ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Reset has no counterpart in Unity's Social. Here it drops the signed-in user and every
        /// recorded report.
        /// </summary>
        public static void Reset()
        {
            _localUser = new LocalUser();
            reportedProgress.Clear();
            reportedScores.Clear();
        }
    }
}
