// Stand-in for Unity's Debug (the engine is not here): log lines go to standard error.
using System;

namespace UnityEngine
{
    public static class Debug
    {
        public static void Log(object message)
        {
            Console.Error.WriteLine(Text(message));
        }

        public static void LogError(object message)
        {
            Console.Error.WriteLine("[error] " + Text(message));
        }

        public static void LogException(Exception exception)
        {
            Console.Error.WriteLine("[exception] " + exception);
        }

        static string Text(object message)
        {
            return message == null ? "Null" : message.ToString();
        }
    }
}
