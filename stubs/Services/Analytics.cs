// Stand-in for the analytics SDKs (custom events and Umeng): each event, message or start
// prints one line instead of being sent.
using System;

namespace Stubs
{
    public static class Analytics
    {
        public static void Event(string id, string value)
        {
            Console.WriteLine(value == null ? "[analytics] event '" + id + "'" : "[analytics] event '" + id + "' = " + value);
        }

        public static void UmengMessage(string id, string value)
        {
            Console.WriteLine(value == null ? "[umeng] '" + id + "'" : "[umeng] '" + id + "' = " + value);
        }

        public static void StartUmeng()
        {
            Console.WriteLine("[umeng] started");
        }
    }
}
