using System;
using System.Globalization;
using drataVio.core.actions;
using drataVio.models;
using Example;
using scene.ui;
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
    /// The example's main scene joined to a fresh server stand-in, after some frames (the scene's
    /// App loads the models on the first).
    /// </summary>
    public abstract class SceneTests : IDisposable
    {
        protected readonly MainScene _scene;
        protected readonly GameServer.Server _server;

        protected SceneTests(int frames)
        {
            CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
            _scene = MainScene.Build();
            _server = GameServer.Server.Start();
            Server.url = _server.Url;
            Host.Frames(frames);
        }

        public void Dispose() => _server.Stop();

        protected static bool Shown<T>() where T : Component => UiController.FindPage<T>().gameObject.activeSelf;

        protected static string T(string key, params object[] args) => Models.i18n.Get(key, args);
    }
}
