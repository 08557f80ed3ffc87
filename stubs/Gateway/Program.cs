// A stand-in for the payment gateway: not the gateway, only what lets the library's code run here.
// Start: dotnet run --project stubs/Gateway -- PORT MERCHANTID=KEY [MERCHANTID=KEY ...]
using System;
using System.Collections.Generic;
using System.Threading;

namespace GatewayStub
{
    static class Program
    {
        static void Main(string[] args)
        {
            var keys = new Dictionary<string, string>();
            for (int i = 1; i < args.Length; i++)
            {
                int eq = args[i].IndexOf('=');
                keys[args[i].Substring(0, eq)] = args[i].Substring(eq + 1);
            }
            int port = int.Parse(args[0]);
            new Gateway(keys).Start(port);
            Console.WriteLine("gateway stand-in listening on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
