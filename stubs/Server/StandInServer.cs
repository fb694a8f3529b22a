// Stand-in for the game's web services, on 127.0.0.1: the analytics events (GameSight), the Supershout messages, the
// Killstagram ids and uploads (an mp4 is answered with its short id and served at /s/<id>), the GIF uploads (GfycatUpload:
// a GIF is answered with the address it is served at, GFYCAT_URL and its key) and the play-test probes (AnalProbe). It
// keeps every request it is sent and answers as the game's code expects; the game finds it through the settings that
// Settings() names.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json;

namespace StandIns
{
    public class StandInServer : IDisposable
    {
        public class Request
        {
            public string Method, Path, Body;
            public override string ToString() { return Method + " " + Path + (Body == "" ? "" : " " + Body); }
        }

        readonly HttpListener listener = new HttpListener();
        readonly List<Request> requests = new List<Request>();
        readonly List<string> messages = new List<string>();
        readonly Dictionary<string, string[]> ids = new Dictionary<string, string[]>();
        readonly Dictionary<string, byte[]> files = new Dictionary<string, byte[]>();
        int uploads;

        public readonly string Url;
        public event Action<Request> Received;

        // Port 0 takes a free port.
        public StandInServer(int port = 0)
        {
            if (port == 0)
            {
                var probe = new TcpListener(IPAddress.Loopback, 0);
                probe.Start();
                port = ((IPEndPoint)probe.LocalEndpoint).Port;
                probe.Stop();
            }
            Url = "http://127.0.0.1:" + port;
            listener.Prefixes.Add(Url + "/");
            listener.Start();
            new Thread(Serve) { IsBackground = true }.Start();
        }

        // The environment variables that point the game at this server.
        public Dictionary<string, string> Settings()
        {
            return new Dictionary<string, string>
            {
                { "GAMESIGHT_URL", Url }, { "SUPERSHOUT_URL", Url }, { "KILLSTAGRAM_URL", Url }, { "ANALPROBE_URL", Url + "/probe" }, { "GFYCAT_URL", Url + "/gif/" },
            };
        }

        public Request[] Requests { get { lock (requests) return requests.ToArray(); } }

        // Queues a Supershout message; the next poll takes it.
        public void Shout(string message) { lock (messages) messages.Add(message); }

        void Serve()
        {
            while (listener.IsListening)
            {
                HttpListenerContext context;
                try { context = listener.GetContext(); } catch (Exception) { return; }
                try { Answer(context); } catch (Exception e) { Console.Error.WriteLine("StandInServer: " + e.Message); }
            }
        }

        void Answer(HttpListenerContext context)
        {
            var stream = new MemoryStream();
            context.Request.InputStream.CopyTo(stream);
            byte[] data = stream.ToArray();
            string body = Encoding.UTF8.GetString(data);
            var request = new Request { Method = context.Request.HttpMethod, Path = context.Request.Url.AbsolutePath, Body = body };
            lock (requests) requests.Add(request);
            Received?.Invoke(request);

            int status = 200;
            string answer = "{}";
            string[] parts = request.Path.Trim('/').Split('/');
            byte[] file;
            lock (files) files.TryGetValue(request.Path, out file);
            if (request.Method == "GET" && file != null)
            {
                context.Response.ContentType = request.Path.StartsWith("/gif/") ? "image/gif" : "video/mp4";
                context.Response.OutputStream.Write(file, 0, file.Length);
                context.Response.Close();
                return;
            }
            if (request.Method == "GET" && request.Path.StartsWith("/api/Messages/"))
                lock (messages) { answer = JsonConvert.SerializeObject(messages); messages.Clear(); }
            else if (request.Method == "POST" && request.Path.TrimEnd('/') == "/api/Messages")
                Shout(body);
            else if (request.Method == "GET" && parts.Length == 2 && parts[0] == "id")
                answer = JsonConvert.SerializeObject(Identity(Uri.UnescapeDataString(parts[1])));
            else if (request.Method == "POST" && request.Path == "/api/Mp4Upload")
                answer = JsonConvert.SerializeObject(Keep("/s/", (++uploads).ToString(), data));
            else if (request.Method == "POST" && request.Path == "/gif/")
                answer = JsonConvert.SerializeObject(Url + "/gif/" + Keep("/gif/", Field(data, "key"), data));
            else if (request.Method != "POST" || (request.Path != "/game-superhot/events" && request.Path != "/probe"))
                status = 404;

            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
        }

        // A text field of a multipart form (read as Latin-1, one character per byte).
        static string Field(byte[] form, string name)
        {
            return System.Text.RegularExpressions.Regex.Match(Encoding.GetEncoding(28591).GetString(form), "name ?=\"" + name + "\";?\r\n\r\n([^\r]*)").Groups[1].Value;
        }

        // Keeps the file part (the last) of a multipart form at prefix + key; returns the key.
        string Keep(string prefix, string key, byte[] form)
        {
            string text = Encoding.GetEncoding(28591).GetString(form);
            string boundary = text.Substring(0, text.IndexOf("\r\n"));
            int start = text.IndexOf("\r\n\r\n", text.LastIndexOf(boundary + "\r\n")) + 4;
            int end = text.LastIndexOf("\r\n" + boundary);
            lock (files) files[prefix + key] = Encoding.GetEncoding(28591).GetBytes(text.Substring(start, end - start));
            return key;
        }

        // Each device fingerprint gets its own id (in order of first asking) and claim token, the same on every ask.
        object Identity(string fingerprint)
        {
            lock (ids)
            {
                if (!ids.TryGetValue(fingerprint, out string[] entry))
                    ids[fingerprint] = entry = new[] { (ids.Count + 1).ToString(), Guid.NewGuid().ToString("N") };
                return new { id = entry[0], claimToken = entry[1] };
            }
        }

        public void Dispose()
        {
            listener.Stop();
            listener.Close();
        }
    }
}
