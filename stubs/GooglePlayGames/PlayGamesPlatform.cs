// Stand-in for the sign-in and cloud-save service plugin: the social platform that hands
// each call on to the client.
using System;
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames.BasicApi;

namespace GooglePlayGames {
    public class PlayGamesPlatform : ISocialPlatform {
        // One platform for the run.
        static PlayGamesPlatform instance;

        IPlayGamesClient client;
        PlayGamesLocalUser user;

        PlayGamesPlatform(IPlayGamesClient client) {
            this.client = client;
            user = new PlayGamesLocalUser(client);
        }

        public static void Activate() {
            if (instance == null)
                instance = new PlayGamesPlatform(PlayGamesClientFactory.GetPlatformPlayGamesClient());
            Social.Active = instance;
        }

        public ILocalUser localUser {
            get { return user; }
        }

        public void SignOut() {
            client.SignOut();
        }

        public void ReportScore(long score, string board, Action<bool> callback) {
            client.SubmitScore(board, score, callback);
        }

        public void ShowLeaderboardUI() {
            client.ShowLeaderboardUI(null);
        }

        public void ShowLeaderboardUI(string board) {
            client.ShowLeaderboardUI(board);
        }

        public void ShowAchievementsUI() {
            client.ShowAchievementsUI();
        }

        public void UpdateState(int slot, byte[] data, OnStateLoadedListener listener) {
            client.UpdateState(slot, data, listener);
        }

        public void LoadState(int slot, OnStateLoadedListener listener) {
            client.LoadState(slot, listener);
        }
    }

    public class PlayGamesLocalUser : ILocalUser {
        IPlayGamesClient client;

        public PlayGamesLocalUser(IPlayGamesClient client) {
            this.client = client;
        }

        public bool authenticated {
            get { return client.IsAuthenticated(); }
        }

        public void Authenticate(Action<bool> callback) {
            client.Authenticate(callback);
        }
    }
}
