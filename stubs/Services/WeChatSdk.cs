// Stand-in for the WeChat SDK (no accounts or payments here): login always signs in, coin
// pushes and withdrawals print the request, and a withdrawal reports success.
using System;

namespace Stubs
{
    public static class WeChatSdk
    {
        public static void Login(Action<bool> done)
        {
            Console.WriteLine("[wechat] login: signed in");
            done?.Invoke(true);
        }

        public static void PushCoins(int level, string key)
        {
            Console.WriteLine("[wechat] push coins: level " + level + ", key '" + key + "'");
        }

        public static void Withdraw(string key, Action<string> done)
        {
            Console.WriteLine("[wechat] withdraw '" + key + "': success");
            done?.Invoke("success");
        }
    }
}
