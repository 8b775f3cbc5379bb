// Stand-in for the game's server, not the server: serves the seed state on GAME_SERVER_PORT
// (default 8650) until stopped.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main()
        {
            var port = int.Parse(Environment.GetEnvironmentVariable("GAME_SERVER_PORT") ?? "8650");
            var server = Server.Start(port);
            Console.WriteLine("game server stand-in on " + server.Url);
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
