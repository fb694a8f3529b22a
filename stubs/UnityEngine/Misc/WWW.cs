// Stand-in for UnityEngine.WWW and UnityEngine.AssetBundle: a real download (http, https or file URL) on a background
// thread; isDone once it has finished, then bytes or error. A download that holds an asset bundle gives one.
using System;
using System.Net;
using System.Text;
using System.Threading;

namespace UnityEngine
{
    public class WWW
    {
        readonly object gate = new object();
        byte[] data;
        string failure;
        bool done, bundleRead;
        AssetBundle bundle;

        public WWW(string url)
        {
            this.url = url;
            new Thread(() =>
            {
                byte[] got = null; string err = null;
                try { using (var client = new WebClient()) got = client.DownloadData(url); }
                catch (Exception e) { err = e.Message; }
                lock (gate) { data = got; failure = err; done = true; }
            }) { IsBackground = true }.Start();
        }

        public string url { get; }
        public bool isDone { get { lock (gate) return done; } }
        public string error { get { lock (gate) return failure; } }
        public byte[] bytes { get { lock (gate) return data ?? new byte[0]; } }

        // The bundle in the downloaded data: null until the download is done, and when the data is not an asset bundle.
        public AssetBundle assetBundle
        {
            get
            {
                if (bundleRead || !isDone || error != null) return bundle;
                bundleRead = true;
                bundle = AssetBundle.FromData(bytes);
                if (bundle == null) Debug.LogError("The AssetBundle '" + url + "' can't be loaded because it is not a valid AssetBundle.");
                return bundle;
            }
        }
    }

    public class AssetBundle : Object
    {
        internal byte[] data;
        AssetBundle() { }

        // Data that starts with an asset bundle's signature (UnityFS, UnityWeb, UnityRaw) makes a bundle holding it.
        internal static AssetBundle FromData(byte[] bytes)
        {
            string head = Encoding.ASCII.GetString(bytes, 0, Math.Min(8, bytes.Length));
            if (!head.StartsWith("UnityFS") && !head.StartsWith("UnityWeb") && !head.StartsWith("UnityRaw")) return null;
            return new AssetBundle { data = bytes };
        }
    }
}
