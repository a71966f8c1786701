// Stand-in for Unity's UnityEngine.Networking: UnityWebRequest.Get makes a real HTTP GET, done
// within Send, so the operation it hands back is already finished.
using System;
using System.Net.Http;

namespace UnityEngine.Networking
{
    public class UnityWebRequest
    {
        private string url;
        public int timeout;
        public bool isError;
        public long responseCode;
        public DownloadHandler downloadHandler = new DownloadHandler();

        public static UnityWebRequest Get(string uri) { return new UnityWebRequest { url = uri }; }

        public AsyncOperation Send()
        {
            try
            {
                using (HttpClient client = new HttpClient { Timeout = timeout > 0 ? TimeSpan.FromSeconds(timeout) : System.Threading.Timeout.InfiniteTimeSpan })
                using (HttpResponseMessage response = client.Send(new HttpRequestMessage(HttpMethod.Get, url)))
                {
                    responseCode = (long)response.StatusCode;
                    downloadHandler.text = response.Content.ReadAsStringAsync().Result;
                }
            }
            catch (Exception e) when (e is HttpRequestException || e is OperationCanceledException)
            {
                // Connection refused or timed out.
                isError = true;
            }
            return new AsyncOperation { isDone = true };
        }
    }

    public class DownloadHandler { public string text; }
}
