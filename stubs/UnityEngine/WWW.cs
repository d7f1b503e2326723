// Stand-in for UnityEngine.WWW and WWWForm. There is no network: a request to a server address
// that a setting maps to a local folder (WWW.Servers) is answered with the file at the same path
// in that folder; anything else fails with an error, as an unreachable host does.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public class WWWForm
    {
        public readonly Dictionary<string, string> fields = new Dictionary<string, string>();
        public void AddField(string name, string value) => fields[name] = value;
    }

    public class WWW
    {
        /// <summary>Server address (scheme and host) mapped to the folder that serves it.</summary>
        public static readonly Dictionary<string, string> Servers = new Dictionary<string, string>();

        public string url { get; }
        public bool isDone => true;
        public string error { get; }
        public byte[] bytes { get; } = new byte[0];
        public string text => System.Text.Encoding.UTF8.GetString(bytes);

        public WWW(string url) : this(url, null) { }
        public WWW(string url, WWWForm form)
        {
            this.url = url;
            foreach (var s in Servers)
            {
                if (!url.StartsWith(s.Key + "/")) continue;
                var file = Path.Combine(s.Value, url.Substring(s.Key.Length + 1).Split('?')[0]);
                if (File.Exists(file)) bytes = File.ReadAllBytes(file);
                else error = "404 Not Found";
                return;
            }
            error = "Cannot resolve destination host";
        }

        /// <summary>The image's size read from its PNG header; data that is no PNG gives Unity's 8x8 error image.</summary>
        public Texture2D texture
        {
            get
            {
                bool png = bytes.Length > 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
                return png ? new Texture2D(BE(16), BE(20)) : new Texture2D(8, 8);
            }
        }
        int BE(int at) => bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3];
    }
}
