/*
 * Runs the game scripts as a console program. It creates the Steam, Agones and game managers and
 * gives the Agones manager an in-memory SDK through its private agones field. It then calls each
 * Start by reflection and calls MANAGER.Update until a line arrives on the console, and finally
 * quits Steam.
 */
using System;
using System.Reflection;
using System.Threading;
using System.Threading.Tasks;
using Agones;
using Assets;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        SteamManager steamManager = new SteamManager();
        AgonesManager agonesManager = new AgonesManager();
        MANAGER manager = new MANAGER();
        typeof(AgonesManager).GetField("agones", BindingFlags.NonPublic | BindingFlags.Instance).SetValue(agonesManager, new AgonesSdk());
        foreach (MonoBehaviour behaviour in new MonoBehaviour[] { steamManager, agonesManager, manager })
        {
            // NonPublic is included because Start may be private; a type without Start would make
            // GetMethod return null and Invoke throw.
            behaviour.GetType().GetMethod("Start", BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance).Invoke(behaviour, null);
        }
        // Reading on a pool thread keeps the loop below running; pressing Enter ends it, about 60
        // updates a second at 16 ms each.
        Task<string> enter = Task.Run(Console.ReadLine);
        while (!enter.IsCompleted)
        {
            manager.Update();
            Thread.Sleep(16);
        }
        steamManager.OnApplicationQuit();
    }
}
