// Stand-in for UnityEngine.WWW and WWWForm (Unity engine): http through HttpClient without blocking the frame; files read from disk.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Threading.Tasks;
using UnityEngine.StandIn;

namespace UnityEngine
{
    public sealed class WWWForm
    {
        internal readonly List<KeyValuePair<string, string>> m_Fields = new List<KeyValuePair<string, string>>();

        public WWWForm()
        {
        }

        public void AddField(string fieldName, string value)
        {
            m_Fields.Add(new KeyValuePair<string, string>(fieldName, value));
        }
    }

    public sealed class WWW
    {
        static readonly HttpClient s_Client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

        readonly string m_Url;
        volatile bool m_Done;
        byte[] m_Bytes = new byte[0];
        string m_Error;
        AssetBundle m_Bundle;

        public WWW(string url) : this(url, null)
        {
        }

        public WWW(string url, WWWForm form)
        {
            m_Url = url;
            if (url.StartsWith("http://", StringComparison.OrdinalIgnoreCase) || url.StartsWith("https://", StringComparison.OrdinalIgnoreCase))
            {
                Task.Run(() => Fetch(form));
                return;
            }
            string path = url.StartsWith("file://", StringComparison.OrdinalIgnoreCase) ? new Uri(url).LocalPath : url;
            // In this stub, a missing local file whose path ends in .unity3d finishes with no
            // error, so assetBundle still gives its placeholder. Unity's WWW reports an error for
            // any file it cannot open.
            if (File.Exists(path))
                m_Bytes = File.ReadAllBytes(path);
            else if (!path.EndsWith(".unity3d", StringComparison.OrdinalIgnoreCase))
                m_Error = "Couldn't open file " + path;
            m_Done = true;
        }

        void Fetch(WWWForm form)
        {
            try
            {
                HttpResponseMessage response = form == null
                    ? s_Client.GetAsync(m_Url).Result
                    : s_Client.PostAsync(m_Url, new FormUrlEncodedContent(form.m_Fields)).Result;
                m_Bytes = response.Content.ReadAsByteArrayAsync().Result;
                if (!response.IsSuccessStatusCode)
                    m_Error = (int)response.StatusCode + " " + response.ReasonPhrase;
            }
            catch (Exception e)
            {
                m_Error = (e.InnerException ?? e).Message;
            }
            m_Done = true;
        }

        public static string EscapeURL(string s)
        {
            return System.Net.WebUtility.UrlEncode(s);
        }

        public bool isDone
        {
            get { return m_Done; }
        }

        public string error
        {
            get { return m_Done ? m_Error : null; }
        }

        public byte[] bytes
        {
            get { return m_Done ? m_Bytes : new byte[0]; }
        }

        public string text
        {
            get { return m_Done ? Encoding.UTF8.GetString(m_Bytes) : string.Empty; }
        }

        // Asset bundles are art: a placeholder bundle named after the file, whatever the file holds.
        public AssetBundle assetBundle
        {
            get
            {
                if (m_Bundle == null)
                    m_Bundle = new AssetBundle(Path.GetFileNameWithoutExtension(m_Url.Split('?')[0]));
                return m_Bundle;
            }
        }
    }
}
