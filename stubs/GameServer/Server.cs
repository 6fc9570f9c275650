// Stands in for the game's own HTTP server: the static files under /MotoConfigs/ and
// POST /Handler.ashx?action=NAME with form fields, answered from the in-memory Store.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;

namespace GameServer
{
    public static class Server
    {
        static readonly object startLock = new object();
        static bool started;
        static HttpListener listener;
        static Store store;

        static string ConfigDir => Path.Combine(AppContext.BaseDirectory, "MotoConfigs");

        // Starts serving on http://localhost:PORT/ and http://127.0.0.1:PORT/ in the background.
        // A second call does nothing; when the port is taken (another stand-in serves) it returns quietly.
        // True while this process serves.
        public static bool Start(int port)
        {
            lock (startLock)
            {
                if (started) return listener.IsListening;
                started = true;
                store = new Store(ConfigDir);
                listener = new HttpListener();
                listener.Prefixes.Add("http://localhost:" + port + "/");
                listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
                try { listener.Start(); }
                catch (Exception e) when (e is HttpListenerException || e is SocketException)
                {
                    Console.Error.WriteLine("game server stand-in: port " + port + " not free (" + e.Message + "), leaving it to the one there");
                    return false;
                }
                new Thread(Serve) { IsBackground = true, Name = "GameServer" }.Start();
                return true;
            }
        }

        static void Serve()
        {
            while (true)
            {
                HttpListenerContext context = listener.GetContext();
                ThreadPool.QueueUserWorkItem(_ => Answer(context));
            }
        }

        static void Answer(HttpListenerContext context)
        {
            HttpListenerResponse response = context.Response;
            try
            {
                string path = context.Request.Url.AbsolutePath;
                if (path.Equals("/Handler.ashx", StringComparison.OrdinalIgnoreCase))
                {
                    string body;
                    using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                        body = reader.ReadToEnd();
                    string action = context.Request.QueryString["action"] ?? string.Empty;
                    Send(response, 200, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(store.Handle(action, ParseForm(body))));
                }
                else if (path.StartsWith("/MotoConfigs/", StringComparison.OrdinalIgnoreCase))
                {
                    string file = Path.Combine(ConfigDir, Path.GetFileName(path));
                    if (!File.Exists(file)) { Send(response, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("not found")); return; }
                    byte[] data = File.ReadAllBytes(file);
                    string version = Environment.GetEnvironmentVariable("GAMESERVER_VERSION");
                    if (Path.GetFileName(file) == "GameVersion.xml" && !string.IsNullOrEmpty(version)) data = Encoding.UTF8.GetBytes(Regex.Replace(Encoding.UTF8.GetString(data), "versioncode=\"[^\"]*\"", "versioncode=\"" + version + "\""));
                    Send(response, 200, file.EndsWith(".png") ? "image/png" : "text/xml; charset=utf-8", data);
                }
                else
                {
                    Send(response, 404, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes("not found"));
                }
            }
            catch (Exception e)
            {
                try { Send(response, 500, "text/plain; charset=utf-8", Encoding.UTF8.GetBytes(e.Message)); } catch { }
            }
        }

        static void Send(HttpListenerResponse response, int status, string type, byte[] data)
        {
            response.StatusCode = status;
            response.ContentType = type;
            response.ContentLength64 = data.Length;
            response.OutputStream.Write(data, 0, data.Length);
            response.Close();
        }

        // application/x-www-form-urlencoded, UTF-8.
        static Dictionary<string, string> ParseForm(string body)
        {
            var fields = new Dictionary<string, string>();
            foreach (string pair in body.Split('&', StringSplitOptions.RemoveEmptyEntries))
            {
                int eq = pair.IndexOf('=');
                string name = WebUtility.UrlDecode(eq < 0 ? pair : pair.Substring(0, eq));
                fields[name] = eq < 0 ? string.Empty : WebUtility.UrlDecode(pair.Substring(eq + 1));
            }
            return fields;
        }
    }
}
