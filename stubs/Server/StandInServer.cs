// Stand-in for the game's web services, on 127.0.0.1: the analytics events (GameSight), the Supershout messages, the
// Killstagram ids and uploads (an mp4 is answered with its short id), the GIF uploads (GfycatUpload) and the play-test
// probes (AnalProbe). It keeps every request it is sent and answers as the game's code expects; the game finds it
// through the settings that Settings() names.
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
            string body;
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8)) body = reader.ReadToEnd();
            var request = new Request { Method = context.Request.HttpMethod, Path = context.Request.Url.AbsolutePath, Body = body };
            lock (requests) requests.Add(request);
            Received?.Invoke(request);

            int status = 200;
            string answer = "{}";
            string[] parts = request.Path.Trim('/').Split('/');
            if (request.Method == "GET" && request.Path.StartsWith("/api/Messages/"))
                lock (messages) { answer = JsonConvert.SerializeObject(messages); messages.Clear(); }
            else if (request.Method == "POST" && request.Path.TrimEnd('/') == "/api/Messages")
                Shout(body);
            else if (request.Method == "GET" && parts.Length == 2 && parts[0] == "id")
                answer = JsonConvert.SerializeObject(Identity(Uri.UnescapeDataString(parts[1])));
            else if (request.Method == "POST" && request.Path == "/api/Mp4Upload")
                answer = JsonConvert.SerializeObject((++uploads).ToString());
            else if (request.Method != "POST" || (request.Path != "/game-superhot/events" && request.Path != "/probe" && request.Path != "/gif/"))
                status = 404;

            byte[] bytes = Encoding.UTF8.GetBytes(answer);
            context.Response.StatusCode = status;
            context.Response.ContentType = "application/json";
            context.Response.ContentLength64 = bytes.Length;
            context.Response.OutputStream.Write(bytes, 0, bytes.Length);
            context.Response.Close();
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
