/*
 * Opens a Steam networking socket that listens on any IP at the configured port, and calls Receive
 * every frame so that its connection and message events are handled.
 */
using Steamworks;
using Steamworks.Data;
using UnityEngine;

namespace Assets
{
    public class MANAGER : MonoBehaviour
    {
        public ushort port = 7777;
        private ServerFacepunch _server;

        public void Start()
        {
            Init();
        }

        private void Init()
        {
            _server = SteamNetworkingSockets.CreateNormalSocket<ServerFacepunch>(NetAddress.AnyIp(port));
        }

        public void Update()
        {
            _server.Receive();
        }
    }
}
