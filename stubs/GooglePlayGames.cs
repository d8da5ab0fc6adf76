// Stand-in for the Google Play Games sign-in service (GooglePlayGames, GooglePlayGames.BasicApi):
// activating it lets Social.localUser sign in; its UIs only log that they were asked for.
using UnityEngine;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder EnableSavedGames() => this;
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; private set; }

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration config) => Instance = new PlayGamesPlatform();

        public static PlayGamesPlatform Activate()
        {
            Social.platformActive = true;
            return Instance ??= new PlayGamesPlatform();
        }

        public void ShowLeaderboardUI(string id) => Debug.Log("Leaderboard UI shown: " + id);
    }
}
