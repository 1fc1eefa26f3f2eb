// Stand-in for UnityEngine.WWW and UnityEngine.WWWForm (Unity engine): real HTTP through HttpClient. WWW(url)
// sends a GET, WWW(url, form) a POST of the form's fields (application/x-www-form-urlencoded); the request starts
// at once and runs in the background. With the WWW_BASE_URL setting, the request goes to that scheme, host and
// port, keeping the path and query of the URL the code gave.
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        private readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) =>
            fields.Add(new KeyValuePair<string, string>(fieldName, value ?? ""));

        public void AddField(string fieldName, int i) =>
            fields.Add(new KeyValuePair<string, string>(fieldName, i.ToString(System.Globalization.CultureInfo.InvariantCulture)));

        public IReadOnlyList<KeyValuePair<string, string>> Fields => fields;
    }

    public class WWW : IDisposable
    {
        private static readonly HttpClient Client = new HttpClient { Timeout = Timeout.InfiniteTimeSpan };
        private const int WaitLimitMs = 10000;

        private readonly CancellationTokenSource cancel = new CancellationTokenSource();
        private readonly Task task;
        private byte[] result;
        private string failure;
        private Texture2D tex;

        public WWW(string url) : this(url, (WWWForm)null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Task.Run(() => Run(form));
        }

        public string url { get; }

        public bool isDone => task.IsCompleted;

        // Stand-in only: blocks until the response has arrived (up to ~10 s; after that the request is dropped
        // and `error` says it timed out). The coroutine scheduler calls it when a coroutine yields a WWW.
        public void WaitUntilDone()
        {
            if (task.Wait(WaitLimitMs)) return;
            cancel.Cancel();
            task.Wait(WaitLimitMs);
        }

        public string error => isDone ? failure : null;

        public byte[] bytes => isDone ? result ?? new byte[0] : new byte[0];

        public string text
        {
            get
            {
                if (!isDone || result == null) return "";
                int skip = result.Length >= 3 && result[0] == 0xEF && result[1] == 0xBB && result[2] == 0xBF ? 3 : 0;
                return Encoding.UTF8.GetString(result, skip, result.Length - skip);
            }
        }

        public Texture2D texture => tex ??= Texture2D.FromImageBytes(bytes);

        public static string EscapeURL(string s) => WebUtility.UrlEncode(s);

        public void Dispose() => cancel.Cancel();

        private static Uri Target(string url)
        {
            var uri = new Uri(url, UriKind.Absolute);
            string baseUrl = Environment.GetEnvironmentVariable("WWW_BASE_URL");
            if (string.IsNullOrEmpty(baseUrl)) return uri;
            var b = new Uri(baseUrl, UriKind.Absolute);
            return new UriBuilder(uri) { Scheme = b.Scheme, Host = b.Host, Port = b.Port }.Uri;
        }

        private async Task Run(WWWForm form)
        {
            try
            {
                var request = new HttpRequestMessage(form == null ? HttpMethod.Get : HttpMethod.Post, Target(url));
                if (form != null) request.Content = new FormUrlEncodedContent(form.Fields);
                using (HttpResponseMessage response = await Client.SendAsync(request, cancel.Token).ConfigureAwait(false))
                {
                    result = await response.Content.ReadAsByteArrayAsync(cancel.Token).ConfigureAwait(false);
                    if (!response.IsSuccessStatusCode)
                    {
                        failure = (int)response.StatusCode + " " + response.ReasonPhrase;
                    }
                }
            }
            catch (OperationCanceledException)
            {
                failure = "Request timeout";
            }
            catch (Exception e)
            {
                failure = e.Message;
            }
        }
    }
}
