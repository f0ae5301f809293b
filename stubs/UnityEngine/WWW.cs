// Stand-in for the Unity engine's WWW: a real HTTP POST of the form through HttpClient, which
// honours the standard proxy settings (http_proxy). Success or failure, it is done.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWW
    {
        readonly Task m_request;

        public WWW(string url, WWWForm form)
        {
            // A URL without a scheme is taken as http.
            m_request = Post(url.Contains("://") ? url : "http://" + url, form.m_fields);
        }

        public bool isDone { get { return m_request.IsCompleted; } }

        static async Task Post(string url, List<KeyValuePair<string, string>> fields)
        {
            // The proxy is fixed when the request is made, as it is read lazily otherwise.
            using (HttpClient client = new HttpClient(new HttpClientHandler { Proxy = HttpClient.DefaultProxy }) { Timeout = TimeSpan.FromSeconds(10) })
            {
                (await client.PostAsync(url, new FormUrlEncodedContent(fields))).Dispose();
            }
        }
    }

    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_fields = new List<KeyValuePair<string, string>>();

        public void AddField(string fieldName, string value) { m_fields.Add(new KeyValuePair<string, string>(fieldName, value)); }
    }
}
