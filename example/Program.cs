using System;
using drataVio.core.actions;
using UnityEngine;

namespace Example
{
    /// <summary>
    /// The host's part: builds the main scene, lets the game load from the server (Server.url,
    /// GAME_SERVER_URL), runs frames and prints what the screen shows.
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            Console.WriteLine("server: " + Server.url);
            MainScene.Build();
            Host.Frames(10);
            Console.Write(Host.ScreenText());
        }
    }
}
