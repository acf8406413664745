/*
 * Initialises the Steam client with async callbacks, retries on failure, records the signed-in
 * user's id, and shuts the client down when the application quits.
 */
using UnityEngine;
using Steamworks;
using System.Threading.Tasks;
using System;

namespace Assets
{
    public class SteamManager : MonoBehaviour, IInit
    {
        public uint appId = 0; // placeholder: set the Steam app id
        public bool isConnected = false;

        public SteamId Userid;
        void Start()
        {
            Init();
        }
        public async void Init()
        {
            
            // A second call after a successful connection does nothing.
            if (isConnected == true) return;
            Debug.Log("Start connection to steam .. ");
            // There are at most 100 attempts, with a 10 second wait after each failure, so up to
            // about 1000 seconds of waiting before it gives up.
            for (int i = 0; !isConnected && i < 100; i++)
            {
                Debug.Log("Try connecting attempt: " + i.ToString());
                try
                {
                    SteamClient.Init(appId, asyncCallbacks: true);
                    Debug.Log("STEAM CONNECTION SUCCESFUL");
                    Userid = SteamClient.SteamId;
                    Debug.Log("Account " + Userid.AccountId);
                    isConnected = true;
                }
                catch (Exception e)
                {
                    Debug.LogError("catched Error: " + e.Message);
                    isConnected = false;
                    // Task.Delay lets the async method wait between attempts without blocking the
                    // main thread.
                    await Task.Delay(10000);
                }
            }
            Debug.Log("finished");

        }


        public void OnApplicationQuit()
        {
            // Any exception thrown by Shutdown is caught and ignored.
            try
            {
                SteamClient.Shutdown();
            }
            catch
            {
            }

        }
    }
}
