/*
 * Brings a Unity game server up under Agones. Start calls Init, which schedules a shutdown and
 * then runs setup: connect to the SDK, mark the server Ready, register a callback that logs each
 * game server update, and fetch the game server record. Setup stops at the first step that fails,
 * and the connection and setup results are kept in serialized fields.
 */
using UnityEngine;
using Agones;
using System.Threading.Tasks;
using System;
using Agones.Model;

public class AgonesManager: MonoBehaviour, IInit
{
    [SerializeField]
    AgonesSdk agones;

    [SerializeField]
    GameServer gameServer;

    [SerializeField]
    bool  _connectedWithAgones = false;
    [SerializeField]
    bool _setupSucces = false;

    void Start()
    {
        Init();
    }

    public void Init()
    {
        Debug.Log("Start Init");
        InitAgones();       
    }
    private async Task<bool> InitAgones()
    {
        // The shutdown is scheduled before setup, so the server shuts down 600 seconds after Init
        // whether setup succeeds or not.
        Invoke("ShutDown", 600f);
        _setupSucces = await SetupAgones();   
        Debug.Log("Setup Succes = " + _setupSucces.ToString());  
        if (!_setupSucces)
        {
            Debug.Log("Couldn't init agones" );
        }  
        return _setupSucces;        
    } 
    private async Task<bool> SetupAgones()
    {
        _connectedWithAgones = await agones.Connect();
        if(!_connectedWithAgones)
        {
            return false;
        }
        bool serverReadySucces = await ReadyServerAsync();     
        if(!serverReadySucces)
        {        
            return false;
        }
        agones.WatchGameServer((GameServer gameServer) =>
        {
            Debug.Log(String.Format("Server - Watch {0}", gameServer));
        });
        gameServer = await agones.GameServer();
        return gameServer != null;
    }
    private async Task<bool> ReserveTime(float duration)
    {

        int seconds = (int)duration;
        // Splits off the fractional part, so 2.75 becomes 2 seconds and 750 milliseconds.
        int milliseconds = (int)((duration  - seconds ) * 1000);
        return await agones.Reserve(new TimeSpan(0, 0, 0, seconds, milliseconds));
    }
     private async Task<bool> ReadyServerAsync()
    {
        bool isReady = await agones.Ready();
        Debug.Log("isReady " + isReady);
        return isReady;
    }
    public async void ShutDown()
    {
        await agones.Shutdown();
    }
}
