// Stand-in for the game's server, not the server: a small HTTP server on 127.0.0.1 that keeps
// the seed state (seed.json) in memory and answers the game's actions (see Handlers.cs).
using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public sealed class Server
    {
        private readonly TcpListener _listener;
        private readonly Handlers _handlers;
        private readonly Thread _thread;

        public string Url { get; }

        private Server(int port)
        {
            _handlers = new Handlers(LoadSeed());
            _listener = new TcpListener(IPAddress.Loopback, port);
            _listener.Start();
            Url = "http://127.0.0.1:" + ((IPEndPoint) _listener.LocalEndpoint).Port + "/";
            _thread = new Thread(Serve) { IsBackground = true };
            _thread.Start();
        }

        /// <summary>
        /// Serves a fresh copy of the seed state on the port (0 = a free one).
        /// </summary>
        public static Server Start(int port = 0)
        {
            return new Server(port);
        }

        public void Stop()
        {
            _listener.Stop();
            _thread.Join();
        }

        /// <summary>
        /// The seed with each "@now+S" / "@now-S" string made the time S seconds from now.
        /// </summary>
        private static JObject LoadSeed()
        {
            var seed = JObject.Parse(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "seed.json")));
            var now = DateTime.UtcNow;
            foreach (var v in seed.Descendants())
            {
                if (v is JValue value && value.Type == JTokenType.String && ((string) value).StartsWith("@now"))
                {
                    value.Value = now.AddSeconds(double.Parse(((string) value).Substring(4)));
                }
            }
            return seed;
        }

        private void Serve()
        {
            while (true)
            {
                TcpClient client;
                try
                {
                    client = _listener.AcceptTcpClient();
                }
                catch (SocketException)
                {
                    return;
                }
                catch (ObjectDisposedException)
                {
                    return;
                }
                catch (InvalidOperationException)
                {
                    // stopped before listening began
                    return;
                }
                using (client)
                {
                    try
                    {
                        Answer(client.GetStream());
                    }
                    catch (IOException)
                    {
                    }
                }
            }
        }

        /// <summary>
        /// One request: the action and its params from the query (GET) or the JSON body (POST).
        /// </summary>
        private void Answer(NetworkStream stream)
        {
            var head = ReadHead(stream);
            var lines = head.Split("\r\n");
            var target = lines[0].Split(' ')[1];
            int length = 0;
            foreach (var line in lines)
            {
                if (line.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase))
                {
                    length = int.Parse(line.Substring(15).Trim());
                }
            }
            var body = new byte[length];
            for (int read = 0; read < length;)
            {
                read += stream.Read(body, read, length - read);
            }

            string action;
            JObject parameters;
            var query = target.IndexOf('?');
            if (query >= 0)
            {
                var args = System.Web.HttpUtility.ParseQueryString(target.Substring(query + 1));
                action = args["action"];
                parameters = JObject.Parse(args["params"] ?? "{}");
            }
            else
            {
                var request = JObject.Parse(Encoding.UTF8.GetString(body));
                action = (string) request["action"];
                parameters = (JObject) request["params"] ?? new JObject();
            }

            var answer = Encoding.UTF8.GetBytes(_handlers.Handle(action, parameters).ToString());
            var header = "HTTP/1.1 200 OK\r\nContent-Type: application/json; charset=utf-8\r\nContent-Length: " + answer.Length + "\r\nConnection: close\r\n\r\n";
            stream.Write(Encoding.ASCII.GetBytes(header));
            stream.Write(answer);
        }

        private static string ReadHead(NetworkStream stream)
        {
            var head = new StringBuilder();
            while (!head.ToString().EndsWith("\r\n\r\n"))
            {
                int b = stream.ReadByte();
                if (b < 0)
                {
                    throw new IOException("connection closed");
                }
                head.Append((char) b);
            }
            return head.ToString();
        }
    }
}
