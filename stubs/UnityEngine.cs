// Stand-in for the Unity engine: only what the scripts call.
using System;
using System.Reflection;
using System.Threading.Tasks;

namespace UnityEngine
{
    public class MonoBehaviour
    {
        public void Invoke(string methodName, float time)
        {
            MethodInfo method = GetType().GetMethod(methodName, BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance);
            // Runs the method on a pool thread; Unity runs it on the main thread.
            Task.Delay(TimeSpan.FromSeconds(time)).ContinueWith(_ => method.Invoke(this, null));
        }
    }

    public static class Debug
    {
        public static void Log(object message) => Console.WriteLine(message);

        public static void LogError(object message) => Console.Error.WriteLine(message);
    }

    public class SerializeField : Attribute
    {
    }
}
