using System;
using System.Globalization;
using drataVio.core.actions;
using Example;
using UnityEngine;

namespace Tests
{
    /// <summary>
    /// Starts the server stand-in on a free loopback port with a fresh seed state, points the
    /// game at it and loads every model. Create one per test (e.g. in the test class's
    /// constructor) and dispose it after.
    /// </summary>
    public sealed class ServerFixture : IDisposable
    {
        public readonly GameServer.Server server;

        public ServerFixture()
        {
            server = GameServer.Server.Start();
            Server.url = server.Url;
            new GetModels().Run();
        }

        public void Dispose()
        {
            server.Stop();
        }
    }

    /// <summary>
    /// The example's main scene joined to a fresh server stand-in, after some frames.
    /// </summary>
    public abstract class SceneTests : IDisposable
    {
        protected readonly MainScene _scene;
        protected readonly ServerFixture _server;

        protected SceneTests(int frames)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            _scene = MainScene.Build();
            _server = new ServerFixture();
            Host.Frames(frames);
        }

        public void Dispose() => _server.Dispose();
    }
}
