/*
 * Tests SteamManager, MANAGER and AgonesManager against the stubs. Steam sign-in is driven by
 * STEAM_ACCOUNT_ID. The echo is checked over a loopback TCP port. The Agones states are read back
 * from the in-memory game server. WithSdk places an SDK into the private agones field by
 * reflection, and RefusingSdk makes Connect report failure.
 */
using System;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Agones;
using Assets;
using Xunit;

public class Tests
{
    [Fact]
    public void SteamSignsInTheAccountAndFailsWithoutSteam()
    {
        // The variable is process-wide, and the stub's Init parses it, so "1234" gives AccountId
        // 1234.
        Environment.SetEnvironmentVariable("STEAM_ACCOUNT_ID", "1234");
        SteamManager steamManager = new SteamManager();
        steamManager.Init();
        Assert.True(steamManager.isConnected);
        Assert.Equal(1234u, steamManager.Userid.AccountId);

        Environment.SetEnvironmentVariable("STEAM_ACCOUNT_ID", null);
        SteamManager withoutSteam = new SteamManager();
        // Otherwise xunit waits out the retries.
        SynchronizationContext.SetSynchronizationContext(null);
        withoutSteam.Init();
        Assert.False(withoutSteam.isConnected);
    }

    [Fact]
    public void ManagerEchoesEachMessageToItsSender()
    {
        // Binding port 0 lets the system choose a free port, which is released again so the
        // manager can listen on it.
        TcpListener free = new TcpListener(IPAddress.Loopback, 0);
        free.Start();
        ushort port = (ushort)((IPEndPoint)free.LocalEndpoint).Port;
        free.Stop();
        MANAGER manager = new MANAGER { port = port };
        manager.Start();

        using TcpClient client = new TcpClient("127.0.0.1", port) { ReceiveTimeout = 9000 };
        client.GetStream().Write(new byte[] { 1, 2, 3 });
        // Messages wait in the socket stub's queue, so Update is pumped until three bytes are
        // ready or 500 rounds of 10 ms pass; ReceiveTimeout then bounds the read.
        for (int i = 0; client.Available < 3 && i < 500; i++)
        {
            manager.Update();
            Thread.Sleep(10);
        }
        byte[] echo = new byte[3];
        client.GetStream().ReadExactly(echo);
        Assert.Equal(new byte[] { 1, 2, 3 }, echo);
    }

    [Fact]
    public async Task AgonesMarksTheServerReadyThenShutsItDown()
    {
        AgonesSdk sdk = new AgonesSdk();
        AgonesManager agonesManager = WithSdk(sdk);
        agonesManager.Init();
        Assert.Equal("Ready", (await sdk.GameServer()).State);
        agonesManager.ShutDown();
        Assert.Equal("Shutdown", (await sdk.GameServer()).State);
    }

    [Fact]
    public async Task AgonesSendsNoReadyWhenConnectFails()
    {
        RefusingSdk sdk = new RefusingSdk();
        WithSdk(sdk).Init();
        // Scheduled is the stub's starting state, so it shows that no Ready call reached the SDK.
        Assert.Equal("Scheduled", (await sdk.GameServer()).State);
    }

    private static AgonesManager WithSdk(AgonesSdk sdk)
    {
        AgonesManager agonesManager = new AgonesManager();
        typeof(AgonesManager).GetField("agones", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(agonesManager, sdk);
        return agonesManager;
    }

    private class RefusingSdk : AgonesSdk
    {
        /// <summary>
        /// Connect is virtual in the stub, so Init sees false here.
        /// </summary>
        public override Task<bool> Connect() => Task.FromResult(false);
    }
}
