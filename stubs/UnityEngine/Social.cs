// Stand-in for UnityEngine.Social and UnityEngine.SocialPlatforms (Unity engine): the active platform is Google Play Games.
using System;
using UnityEngine.SocialPlatforms;

namespace UnityEngine
{
    public static class Social
    {
        private static ISocialPlatform active;

        public static ISocialPlatform Active
        {
            get
            {
                if (active == null)
                {
                    // Google Play Games is active without PlayGamesPlatform.Activate, which the
                    // real plugin needs.
                    active = GooglePlayGames.PlayGamesPlatform.Instance;
                }
                return active;
            }
            set
            {
                active = value;
            }
        }

        public static ILocalUser localUser
        {
            get { return Active.localUser; }
        }
    }
}

namespace UnityEngine.SocialPlatforms
{
    public interface ILocalUser
    {
        void Authenticate(Action<bool> callback);
    }

    public interface ISocialPlatform
    {
        ILocalUser localUser { get; }
    }
}
