// Stand-in for UnityEngine.WWW and AssetBundle (engine not available here): a real HTTP GET or file:// read;
// a bundle is a JSON object {"ConfigClassName": {fields}, ...} that LoadAllAssets turns into config objects.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net.Http;
using System.Text;
using System.Text.Json;

namespace UnityEngine
{
    public class WWW : IDisposable
    {
        static readonly HttpClient s_Http = new HttpClient { Timeout = TimeSpan.FromSeconds(5) };

        public string url { get; private set; }
        public byte[] bytes { get; private set; } = new byte[0];
        public string error { get; private set; }
        /// <summary>
        /// isDone and progress are fixed at done because the constructor blocks until the whole
        /// read ends, whereas Unity's WWW downloads in the background and reports both as it goes.
        /// </summary>
        public bool isDone { get { return true; } }
        public float progress { get { return 1f; } }
        public string text { get { return Encoding.UTF8.GetString(bytes); } }

        public WWW(string url)
        {
            this.url = url;
            try
            {
                if (url.StartsWith("http://") || url.StartsWith("https://"))
                {
                    using (var response = s_Http.GetAsync(url).GetAwaiter().GetResult())
                    {
                        if (!response.IsSuccessStatusCode) error = (int)response.StatusCode + " " + response.ReasonPhrase;
                        else bytes = response.Content.ReadAsByteArrayAsync().GetAwaiter().GetResult();
                    }
                }
                else if (url.StartsWith("file://"))
                {
                    bytes = File.ReadAllBytes(url.Substring(7));
                }
                else
                {
                    error = "unsupported URL";
                }
            }
            catch (Exception e)
            {
                error = e.Message;
            }
        }

        public AssetBundle assetBundle { get { return error == null ? AssetBundle.FromBytes(bytes) : null; } }

        /// <summary>
        /// Empty in this stub, whereas Unity's Dispose aborts a download that is still running.
        /// </summary>
        public void Dispose() { }
    }

    public class AssetBundle : Object
    {
        byte[] m_Data;

        internal static AssetBundle FromBytes(byte[] data) { return new AssetBundle { m_Data = data }; }

        public static AssetBundle LoadFromFile(string path)
        {
            return File.Exists(path) ? FromBytes(File.ReadAllBytes(path)) : null;
        }

        public Object[] LoadAllAssets()
        {
            var list = new List<Object>();
            using (var doc = JsonDocument.Parse(m_Data))
                foreach (var asset in doc.RootElement.EnumerateObject())
                {
                    var so = ScriptableObject.CreateInstance(Resources.FindType(asset.Name));
                    Serialization.Fill(so, asset.Value, null);
                    list.Add(so);
                }
            return list.ToArray();
        }

        public void Unload(bool unloadAllLoadedObjects) { m_Data = null; }
    }
}
