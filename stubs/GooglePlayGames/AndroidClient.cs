// Stand-in for the sign-in and cloud-save service: sign-in works while online, scores and
// cloud slots are kept in memory for the run, and every callback is called synchronously.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames.Android {
    public class AndroidClient : IPlayGamesClient {
        // Run state, static so it lasts for the run.
        static bool signed_in;
        static Dictionary<string, long> best_scores = new Dictionary<string, long>();
        static Dictionary<int, byte[]> cloud_slots = new Dictionary<int, byte[]>();

        static bool Online() {
            return Application.internetReachability != NetworkReachability.NotReachable;
        }

        static bool Ready() {
            return signed_in && Online();
        }

        public void Authenticate(Action<bool> callback) {
            signed_in = Online();
            callback(signed_in);
        }

        public bool IsAuthenticated() {
            return signed_in;
        }

        public void SignOut() {
            signed_in = false;
        }

        // Only a higher score replaces a board's best.
        public void SubmitScore(string board, long score, Action<bool> callback) {
            if (!Ready()) {
                callback(false);
                return;
            }
            long best;
            if (!best_scores.TryGetValue(board, out best) || score > best)
                best_scores[board] = score;
            callback(true);
        }

        public void ShowLeaderboardUI(string board) {
            if (!Ready())
                return;
            if (board != null) {
                long best;
                if (best_scores.TryGetValue(board, out best))
                    Application.onReport("leaderboard " + board + ": " + best);
                else
                    Application.onReport("leaderboard " + board + ": none");
                return;
            }
            if (best_scores.Count == 0)
                Application.onReport("leaderboard: none");
            foreach (string key in best_scores.Keys.OrderBy(k => k, StringComparer.Ordinal))
                Application.onReport("leaderboard " + key + ": " + best_scores[key]);
        }

        // The game unlocks no achievements, so the screen only says it is shown.
        public void ShowAchievementsUI() {
            if (Ready())
                Application.onReport("achievements shown");
        }

        // Other bytes already in the slot go to the listener's OnStateConflict.
        public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener) {
            if (!Ready()) {
                listener.OnStateSaved(false, slot);
                return;
            }
            byte[] server;
            if (cloud_slots.TryGetValue(slot, out server) && !server.SequenceEqual(data))
                data = listener.OnStateConflict(slot, data, server);
            cloud_slots[slot] = data;
            listener.OnStateSaved(true, slot);
        }

        public void LoadState(int slot, OnStateLoadedListener listener) {
            if (!Ready()) {
                listener.OnStateLoaded(false, slot, null);
                return;
            }
            byte[] data;
            cloud_slots.TryGetValue(slot, out data);
            listener.OnStateLoaded(true, slot, data);
        }
    }
}
