// Stand-in for Unity's WWW and WWWForm: real HTTP (GET, url-encoded form POST) through one HttpClient; file:// reads files.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
        public void AddField(string fieldName, int i) { AddField(fieldName, i.ToString()); }
    }

    // `yield return www` waits until the request is done; frames keep pace with the clock meanwhile.
    public class WWW : CustomYieldInstruction
    {
        static HttpClient client;
        static string clientProxy;
        readonly Task task;
        byte[] data;
        string failure;

        public string url { get; private set; }

        public WWW(string url) : this(url, (WWWForm)null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url.Contains("://") ? url : "http://" + url;
            task = Task.Run(() => Fetch(this.url, form));
            Engine.requests.Add(task);
        }

        async Task Fetch(string address, WWWForm form)
        {
            try
            {
                Uri uri = new Uri(address);
                if (uri.IsFile)
                {
                    data = await File.ReadAllBytesAsync(uri.LocalPath);
                    return;
                }
                HttpResponseMessage response = form == null ? await Client().GetAsync(uri)
                    : await Client().PostAsync(uri, new FormUrlEncodedContent(form.fields));
                data = await response.Content.ReadAsByteArrayAsync();
                if (!response.IsSuccessStatusCode) failure = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                failure = e.InnerException != null ? e.InnerException.Message : e.Message;
            }
        }

        // Honours http_proxy, which is how a run points a fixed host name at the game server stand-in.
        static HttpClient Client()
        {
            lock (typeof(WWW))
            {
                string proxy = Environment.GetEnvironmentVariable("http_proxy");
                if (client == null || proxy != clientProxy)
                {
                    HttpClientHandler handler = new HttpClientHandler();
                    if (!string.IsNullOrEmpty(proxy)) { handler.Proxy = new WebProxy(proxy); handler.UseProxy = true; }
                    client = new HttpClient(handler);
                    clientProxy = proxy;
                }
                return client;
            }
        }

        public bool isDone { get { return task.IsCompleted; } }
        public override bool keepWaiting { get { return !isDone; } }
        public string error { get { return isDone ? failure : null; } }
        public byte[] bytes { get { return isDone && data != null ? data : new byte[0]; } }
        /// <summary>
        /// Always decodes as UTF-8, ignoring any charset in the response headers, which Unity's WWW
        /// honours.
        /// </summary>
        public string text { get { return System.Text.Encoding.UTF8.GetString(bytes); } }
        public Texture2D texture { get { string path = url.Split('?')[0]; return Texture2D.FromPng(bytes, path.Substring(path.LastIndexOf('/') + 1)); } }

        public static string EscapeURL(string s) { return System.Web.HttpUtility.UrlEncode(s); }
    }
}
