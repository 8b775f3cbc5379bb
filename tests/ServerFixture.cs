using System;
using drataVio.core.actions;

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
}
