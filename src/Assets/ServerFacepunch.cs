/*
 * Handles server socket events: every incoming connection is accepted straight away, joins and
 * disconnects are logged, and each received message is echoed back.
 */
using Steamworks;
using Steamworks.Data;
using UnityEngine;

namespace Assets
{

    public class ServerFacepunch : SocketManager
    {
        public override void OnConnecting(Connection connection, ConnectionInfo data)
        {
            // Accepting here lets the connection go on to OnConnected.
            connection.Accept();
            Debug.Log($"{data.Identity} is connecting");
        }

        public override void OnConnected(Connection connection, ConnectionInfo data)
        {
            Debug.Log($"{data.Identity} has joined the game");
        }

        public override void OnDisconnected(Connection connection, ConnectionInfo data)
        {
            Debug.Log($"{data.Identity} is out of here");
        }

        public override void OnMessage(Connection connection, NetIdentity identity, System.IntPtr data, int size,
            long messageNum, long recvTime, int channel)
        {
            Debug.Log($"We got a message from {identity}!");

            // Sends the same buffer and size straight back to the sender, reliably.
            connection.SendMessage(data, size, SendType.Reliable);
        }
    }

}
