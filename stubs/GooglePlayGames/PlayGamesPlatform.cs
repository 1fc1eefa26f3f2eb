// Stand-in for Google Play Games' PlayGamesPlatform (GPGS plug-in): the social platform; the leaderboard UI goes to the console.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    /// <summary>
    /// ShowLeaderboardUI prints a line naming any signed-in user, where the real plug-in opens the
    /// leaderboard screen.
    /// </summary>
    public class PlayGamesPlatform : ISocialPlatform
    {
        private static PlayGamesPlatform instance;
        private readonly PlayGamesLocalUser user = new PlayGamesLocalUser();

        public static PlayGamesPlatform Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new PlayGamesPlatform();
                }
                return instance;
            }
        }

        public ILocalUser localUser
        {
            get { return user; }
        }

        public void ShowLeaderboardUI(string leaderboardId)
        {
            Console.WriteLine("[PlayGames] leaderboard " + leaderboardId + " shown" + (user.authenticated ? " to " + user.userName : " (not signed in)"));
        }
    }
}
