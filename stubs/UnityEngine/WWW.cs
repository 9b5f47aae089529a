// Stand-in for Unity's engine (part 10: WWW and WWWForm, real HTTP through System.Net.Http).
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> fields = new List<KeyValuePair<string, string>>();
        public void AddField(string fieldName, string value) { fields.Add(new KeyValuePair<string, string>(fieldName, value ?? "")); }
    }

    /// GET (or POST of a form) started at once; the game keeps running frames until isDone. When
    /// GAME_SERVER is set, every request goes to that address, keeping path and query.
    public class WWW : IDisposable
    {
        /// <summary>
        /// Requests end after ten seconds with the error "Request timeout". Unity's WWW has no such
        /// limit.
        /// </summary>
        static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        internal readonly Task task;
        volatile bool done;
        byte[] result = new byte[0];
        string failure;
        Texture2D tex;

        public string url { get; private set; }

        public WWW(string url) : this(url, null) { }

        public WWW(string url, WWWForm form)
        {
            this.url = url;
            task = Fetch(Target(url), form);
            Engine.requests.Add(this);
        }

        static string Target(string url)
        {
            string server = Environment.GetEnvironmentVariable("GAME_SERVER");
            if (string.IsNullOrEmpty(server)) return url;
            Uri u;
            string rest = Uri.TryCreate(url, UriKind.Absolute, out u) ? u.PathAndQuery : "/" + url.TrimStart('/');
            return server.TrimEnd('/') + rest;
        }

        async Task Fetch(string target, WWWForm form)
        {
            try
            {
                HttpResponseMessage r = form == null
                    ? await client.GetAsync(target).ConfigureAwait(false)
                    : await client.PostAsync(target, new FormUrlEncodedContent(form.fields)).ConfigureAwait(false);
                result = await r.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
                if (!r.IsSuccessStatusCode) failure = (int)r.StatusCode + " " + r.ReasonPhrase;
            }
            catch (Exception ex)
            {
                failure = ex is TaskCanceledException ? "Request timeout" : ex.GetBaseException().Message;
            }
            finally { done = true; }
        }

        public bool isDone { get { return done; } }
        /// <summary>
        /// Progress only ever jumps from 0 to 1 here, while Unity reports fractions as data
        /// arrives.
        /// </summary>
        public float progress { get { return done ? 1f : 0f; } }
        public string error { get { return done ? failure : null; } }
        public byte[] bytes { get { return done ? result : new byte[0]; } }
        public string text { get { return done ? Encoding.UTF8.GetString(result) : ""; } }
        public Texture2D texture { get { if (tex == null && done) tex = new Texture2D(result); return tex ?? new Texture2D(8, 8); } }

        public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }

        /// <summary>
        /// This does nothing, so the request keeps running. Unity's Dispose aborts the download and
        /// frees its data.
        /// </summary>
        public void Dispose() { }
    }
}
