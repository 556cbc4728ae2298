// Stand-in for UnityEngine (Unity is not rebuilt): the plain work of the members the project calls.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.WriteLine(message);
        }
    }
}
