// Stand-in for the Google Play Games plugin: sign-in succeeds at once as a local player
// (name from GAME_PLAYER_NAME, default "Player") and leaderboards keep the best score per board in memory.
using System;
using System.Collections.Generic;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesPlatform : ISocialPlatform
    {
        public static bool DebugLogEnabled;

        private static readonly object sync = new object();
        internal static PlayGamesPlatform instance;

        private readonly LocalPlayer player = new LocalPlayer();
        private readonly Dictionary<string, long> bestScores = new Dictionary<string, long>();

        public static PlayGamesPlatform Activate()
        {
            lock (sync)
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
            }
            UnityEngine.Social.Active = instance;
            return instance;
        }

        public ILocalUser localUser
        {
            get { return player; }
        }

        // Succeeds only when signed in; keeps the best score for the board.
        public void ReportScore(long score, string board, Action<bool> callback)
        {
            bool ok = player.authenticated;
            if (ok)
            {
                lock (sync)
                {
                    if (!bestScores.TryGetValue(board, out long best) || score > best)
                    {
                        bestScores[board] = score;
                    }
                }
            }
            if (DebugLogEnabled)
            {
                Console.WriteLine(ok ? "[play-games] score " + score + " reported to " + board : "[play-games] score not reported: not signed in");
            }
            if (callback != null)
            {
                callback(ok);
            }
        }

        // Best score reported to the board, or 0 when none.
        public long GetScore(string board)
        {
            lock (sync)
            {
                return bestScores.TryGetValue(board, out long best) ? best : 0;
            }
        }

        /// <summary>
        /// In this stub the best kept score is printed to the console. The plugin instead opens
        /// Google Play's leaderboard screen.
        /// </summary>
        public void ShowLeaderboardUI(string board)
        {
            lock (sync)
            {
                Console.WriteLine(bestScores.TryGetValue(board, out long best)
                    ? "[play-games] leaderboard " + board + ": " + player.userName + " " + best
                    : "[play-games] leaderboard " + board + ": no scores");
            }
        }

        public void SignOut()
        {
            player.SignOut();
            Console.WriteLine("[play-games] signed out");
        }

        private class LocalPlayer : ILocalUser
        {
            private volatile bool signedIn;
            private volatile string name = "";

            public bool authenticated
            {
                get { return signedIn; }
            }

            // Empty until signed in.
            public string userName
            {
                get { return name; }
            }

            /// <summary>
            /// The plugin may show Google's sign-in screen and can report failure. This stub never
            /// calls back with false.
            /// </summary>
            public void Authenticate(Action<bool> callback)
            {
                string fromEnv = Environment.GetEnvironmentVariable("GAME_PLAYER_NAME");
                name = string.IsNullOrEmpty(fromEnv) ? "Player" : fromEnv;
                signedIn = true;
                Console.WriteLine("[play-games] signed in as " + name);
                if (callback != null)
                {
                    callback(true);
                }
            }

            internal void SignOut()
            {
                signedIn = false;
                name = "";
            }
        }
    }
}
