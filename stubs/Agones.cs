// Stand-in for the Agones SDK for Unity together with its SDK server: the game server is kept in memory.
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Agones.Model;
using UnityEngine;

namespace Agones.Model
{
    public class GameServer
    {
        public string State = "Scheduled";

        public override string ToString() => "GameServer " + State;
    }
}

namespace Agones
{
    public class AgonesSdk : MonoBehaviour
    {
        private readonly GameServer _gameServer = new();
        private readonly List<Action<GameServer>> _watchers = new();

        public virtual Task<bool> Connect() => Task.FromResult(true);

        public Task<bool> Ready() => SetState("Ready");

        /// <summary>
        /// The duration is ignored here; in Agones a reserved server goes back to Ready when it
        /// runs out, unless it was allocated.
        /// </summary>
        public Task<bool> Reserve(TimeSpan duration) => SetState("Reserved");

        public Task<bool> Shutdown() => SetState("Shutdown");

        public Task<GameServer> GameServer() => Task.FromResult(_gameServer);

        public void WatchGameServer(Action<GameServer> callback) => _watchers.Add(callback);

        private Task<bool> SetState(string state)
        {
            _gameServer.State = state;
            _watchers.ForEach(watcher => watcher(_gameServer));
            return Task.FromResult(true);
        }
    }
}
