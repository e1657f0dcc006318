// Stand-in for the sign-in and cloud-save service plugin: the client interface.
using System;

namespace GooglePlayGames.BasicApi {
    public interface IPlayGamesClient {
        void Authenticate(Action<bool> callback);
        bool IsAuthenticated();
        void SignOut();
        void SubmitScore(string board, long score, Action<bool> callback);

        // board null shows all boards.
        void ShowLeaderboardUI(string board);
        void ShowAchievementsUI();

        void UpdateState(int slot, byte[] data, OnStateLoadedListener listener);
        void LoadState(int slot, OnStateLoadedListener listener);
    }
}
