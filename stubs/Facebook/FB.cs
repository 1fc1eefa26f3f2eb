// Stand-in for the Facebook SDK's FB, AccessToken and login result (Facebook.Unity): signs in the account FACEBOOK_USER names.
using System;
using System.Collections.Generic;

namespace Facebook.Unity
{
    public delegate void FacebookDelegate<T>(T result);

    public interface ILoginResult
    {
    }

    public class AccessToken
    {
        internal AccessToken(string userId)
        {
            UserId = userId;
        }

        public static AccessToken CurrentAccessToken { get; private set; }

        public string UserId { get; private set; }

        internal static void SetCurrent(AccessToken token)
        {
            CurrentAccessToken = token;
        }
    }

    public static class FB
    {
        public static bool IsLoggedIn
        {
            get { return AccessToken.CurrentAccessToken != null; }
        }

        /// <summary>
        /// In this stub the permissions are ignored, no login dialog opens, and the FACEBOOK_USER
        /// variable alone decides the result, unlike the Facebook SDK.
        /// </summary>
        public static void LogInWithReadPermissions(IEnumerable<string> permissions = null, FacebookDelegate<ILoginResult> callback = null)
        {
            string account = Environment.GetEnvironmentVariable("FACEBOOK_USER");
            AccessToken token = string.IsNullOrEmpty(account) ? null : new AccessToken(account);
            AccessToken.SetCurrent(token);
            callback?.Invoke(new LoginResult());
        }

        private sealed class LoginResult : ILoginResult
        {
        }
    }
}
