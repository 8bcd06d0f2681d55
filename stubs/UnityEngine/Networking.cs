// Stand-in for Unity's web requests (UnityWebRequest, WWWForm): real HTTP through HttpClient. The
// setting UNITY_WEB_HOSTS (host=http://address:port, comma-separated) sends a listed host's requests
// to the address given.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using StandIn;

namespace UnityEngine
{
    public class WWWForm
    {
        internal List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) => fields.Add(new KeyValuePair<string, string>(fieldName, value));
    }
}

namespace UnityEngine.Networking
{
    public class DownloadHandler
    {
        public string text;
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation
    {
        internal Task task;
        public override bool isDone => task.IsCompleted;
    }

    public class UnityWebRequest : IDisposable
    {
        /// <summary>
        /// Every request here gives up after 20 seconds and reports a network error, whereas
        /// Unity's timeout defaults to none.
        /// </summary>
        private static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(20) };
        private readonly HttpRequestMessage request;
        public bool isNetworkError, isHttpError;
        public string error;
        public DownloadHandler downloadHandler = new DownloadHandler();

        private UnityWebRequest(HttpMethod method, string url)
        {
            request = new HttpRequestMessage(method, Route(new Uri(url)));
        }

        private static Uri Route(Uri url)
        {
            foreach (string entry in (Environment.GetEnvironmentVariable("UNITY_WEB_HOSTS") ?? "").Split(',', StringSplitOptions.RemoveEmptyEntries))
            {
                string[] pair = entry.Split('=', 2);
                // The first entry naming the URL's host wins; its address replaces scheme, host
                // and port, and the path and query are kept.
                if (pair[0].Trim() == url.Host) return new Uri(new Uri(pair[1].Trim()), url.PathAndQuery);
            }
            return url;
        }

        public static UnityWebRequest Get(string uri) => new UnityWebRequest(HttpMethod.Get, uri);

        /// <summary>
        /// The form goes as application/x-www-form-urlencoded.
        /// </summary>
        public static UnityWebRequest Post(string uri, WWWForm formData)
        {
            return new UnityWebRequest(HttpMethod.Post, uri) { request = { Content = new FormUrlEncodedContent(formData.fields) } };
        }

        /// <summary>
        /// A header this collection refuses, such as Content-Type, is dropped without an error
        /// here, while Unity sends it.
        /// </summary>
        public void SetRequestHeader(string name, string value) => request.Headers.TryAddWithoutValidation(name, value);

        public UnityWebRequestAsyncOperation SendWebRequest()
        {
            UnityWebRequestAsyncOperation operation = new UnityWebRequestAsyncOperation { task = Send() };
            PlayerHost.pending.Add(operation);
            return operation;
        }

        private async Task Send()
        {
            try
            {
                HttpResponseMessage response = await client.SendAsync(request);
                downloadHandler.text = await response.Content.ReadAsStringAsync();
                if ((int)response.StatusCode >= 400)
                {
                    isHttpError = true;
                    error = "HTTP/1.1 " + (int)response.StatusCode + " " + response.ReasonPhrase;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is TaskCanceledException)
            {
                isNetworkError = true;
                error = "Cannot connect to destination host";
            }
        }

        public void Dispose() => request.Dispose();
    }
}
