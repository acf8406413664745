// Stand-in for Facepunch.Steamworks with the Steam client behind it: the signed-in account comes from
// STEAM_ACCOUNT_ID, and Steam's sockets are plain TCP on the port. Only what the scripts call.
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Runtime.InteropServices;
using System.Threading.Tasks;
using Steamworks.Data;

namespace Steamworks
{
    public struct SteamId
    {
        public uint AccountId;
    }

    public static class SteamClient
    {
        public static SteamId SteamId { get; private set; }

        public static void Init(uint appid, bool asyncCallbacks = true)
        {
            string account = Environment.GetEnvironmentVariable("STEAM_ACCOUNT_ID");
            if (account == null)
            {
                throw new Exception("Steam is not running");
            }
            SteamId = new SteamId { AccountId = uint.Parse(account) };
        }

        public static void Shutdown() => SteamId = default;
    }

    public enum SendType
    {
        Reliable
    }

    public static class SteamNetworkingSockets
    {
        public static T CreateNormalSocket<T>(NetAddress address) where T : SocketManager, new()
        {
            T manager = new T();
            TcpListener listener = new(IPAddress.Any, address.Port);
            listener.Start();
            _ = manager.Listen(listener);
            return manager;
        }
    }

    public class SocketManager
    {
        private readonly ConcurrentQueue<(Connection, NetIdentity, byte[])> _messages = new();

        /// <summary>
        /// The empty body leaves every connection unaccepted, so Serve closes it unless an override
        /// calls Accept; the Facepunch default accepts it.
        /// </summary>
        public virtual void OnConnecting(Connection connection, ConnectionInfo data)
        {
        }

        public virtual void OnConnected(Connection connection, ConnectionInfo data)
        {
        }

        public virtual void OnDisconnected(Connection connection, ConnectionInfo data)
        {
        }

        public virtual void OnMessage(Connection connection, NetIdentity identity, IntPtr data, int size,
            long messageNum, long recvTime, int channel)
        {
        }

        internal async Task Listen(TcpListener listener)
        {
            while (true)
            {
                _ = Serve(await listener.AcceptTcpClientAsync());
            }
        }

        private async Task Serve(TcpClient client)
        {
            Connection connection = new() { Stream = client.GetStream() };
            ConnectionInfo info = new() { Identity = new() { Address = client.Client.RemoteEndPoint } };
            OnConnecting(connection, info);
            if (connection.Accepted)
            {
                OnConnected(connection, info);
                byte[] buffer = new byte[4096];
                int read;
                try
                {
                    while ((read = await connection.Stream.ReadAsync(buffer)) > 0)
                    {
                        // Each TCP read becomes one message, so one send may arrive split or
                        // merged with others, whereas Steam keeps message boundaries.
                        _messages.Enqueue((connection, info.Identity, buffer[..read]));
                    }
                }
                catch (IOException)
                {
                }
                OnDisconnected(connection, info);
            }
            client.Close();
        }

        public void Receive()
        {
            while (_messages.TryDequeue(out var message))
            {
                (Connection connection, NetIdentity identity, byte[] bytes) = message;
                GCHandle handle = GCHandle.Alloc(bytes, GCHandleType.Pinned);
                OnMessage(connection, identity, handle.AddrOfPinnedObject(), bytes.Length, 0, 0, 0);
                handle.Free();
            }
        }
    }
}

namespace Steamworks.Data
{
    public class Connection
    {
        internal NetworkStream Stream;
        internal bool Accepted;

        public void Accept() => Accepted = true;

        /// <summary>
        /// sendType is ignored: every send is written in full to the stream, and write failures are
        /// dropped silently.
        /// </summary>
        public void SendMessage(IntPtr data, int size, SendType sendType)
        {
            byte[] bytes = new byte[size];
            Marshal.Copy(data, bytes, 0, size);
            try
            {
                Stream.Write(bytes);
            }
            catch (Exception e) when (e is IOException or ObjectDisposedException)
            {
            }
        }
    }

    public struct ConnectionInfo
    {
        public NetIdentity Identity;
    }

    public struct NetIdentity
    {
        internal EndPoint Address;

        public override string ToString() => Address.ToString();
    }

    public struct NetAddress
    {
        internal ushort Port;

        public static NetAddress AnyIp(ushort port) => new NetAddress { Port = port };
    }
}
