// Stand-in for Unity's engine: UnityEngine.Networking, real HTTP through HttpClient; UNITY_URL_REWRITE maps URL prefixes.
using System;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        /// <summary>
        /// Requests give up after 30 seconds here, while Unity's requests have no timeout unless
        /// one is set.
        /// </summary>
        static readonly HttpClient http = new HttpClient { Timeout = TimeSpan.FromSeconds(30) };
        readonly string url;
        public DownloadHandler downloadHandler { get; } = new DownloadHandler();
        public string error { get; private set; }

        UnityWebRequest(string url) { this.url = url; }
        public static UnityWebRequest Get(string uri) { return new UnityWebRequest(uri); }
        public UnityWebRequestAsyncOperation SendWebRequest() { return new UnityWebRequestAsyncOperation { task = Task.Run(Fetch) }; }

        async Task Fetch()
        {
            try
            {
                using (var r = await http.GetAsync(EngineHost.Rewrite(url)))
                {
                    downloadHandler.data = await r.Content.ReadAsByteArrayAsync();
                    if (!r.IsSuccessStatusCode) error = "HTTP/1.1 " + (int)r.StatusCode + " " + r.ReasonPhrase;
                }
            }
            catch (Exception x) { error = x is TaskCanceledException ? "Request timeout" : "Cannot connect to destination host"; }
        }
    }

    public class UnityWebRequestAsyncOperation : AsyncOperation { }

    public class DownloadHandler
    {
        public byte[] data { get; internal set; } = new byte[0];
        public string text { get { return Encoding.UTF8.GetString(data); } }
    }
}
