// Stand-in for Google Play Games sign-in and leaderboards, and for Unity's Social API that it serves:
// nobody signs in; each call prints what was asked.
using System;

namespace GooglePlayGames.BasicApi
{
    public class PlayGamesClientConfiguration
    {
        public class Builder
        {
            public Builder RequireGooglePlus() => this;
            public PlayGamesClientConfiguration Build() => new PlayGamesClientConfiguration();
        }
    }
}

namespace GooglePlayGames
{
    public class PlayGamesPlatform
    {
        public static PlayGamesPlatform Instance { get; } = new PlayGamesPlatform();

        public static void InitializeInstance(BasicApi.PlayGamesClientConfiguration configuration) => Console.WriteLine("PlayGamesPlatform.InitializeInstance");
        public static void Activate() => Console.WriteLine("PlayGamesPlatform.Activate");
        public void SetDefaultLeaderboardForUI(string leaderboardId) => Console.WriteLine("PlayGamesPlatform.SetDefaultLeaderboardForUI: " + leaderboardId);
    }
}

namespace UnityEngine
{
    public static class Social
    {
        public static LocalUser localUser { get; } = new LocalUser();

        public static void ShowLeaderboardUI() => Console.WriteLine("Social.ShowLeaderboardUI");
    }

    public class LocalUser
    {
        /// <summary>
        /// Always reports failure at once without trying to sign in, whereas Unity's
        /// Social.localUser.Authenticate attempts a sign-in first.
        /// </summary>
        public void Authenticate(Action<bool> callback)
        {
            Console.WriteLine("Social.localUser.Authenticate: not signed in");
            callback(false);
        }
    }
}
