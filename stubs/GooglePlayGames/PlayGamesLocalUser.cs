// Stand-in for Google Play Games' PlayGamesLocalUser (GPGS plug-in): signs in the account PLAY_GAMES_USER names.
using System;
using UnityEngine.SocialPlatforms;

namespace GooglePlayGames
{
    public class PlayGamesLocalUser : ILocalUser
    {
        public bool authenticated { get; private set; }

        public string id { get; private set; } = string.Empty;

        public string userName { get; private set; } = string.Empty;

        // Under the game server; the WWW_BASE_URL setting sends it to the local server stand-in.
        public string AvatarURL
        {
            get { return authenticated ? "http://play-games.example/avatar/" + Uri.EscapeDataString(id) + ".png" : string.Empty; }
        }

        public void Authenticate(Action<bool> callback)
        {
            string account = Environment.GetEnvironmentVariable("PLAY_GAMES_USER");
            authenticated = !string.IsNullOrEmpty(account);
            id = authenticated ? account : string.Empty;
            userName = id;
            callback?.Invoke(authenticated);
        }
    }
}
