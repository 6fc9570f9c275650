// Stands in for the game's own HTTP server as a program: serves until the process ends.
using System;
using System.Threading;

namespace GameServer
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            int port = int.Parse(args.Length > 0 ? args[0] : Environment.GetEnvironmentVariable("GAMESERVER_PORT") ?? "60043");
            if (!Server.Start(port))
                return;
            Console.WriteLine("game server stand-in on http://localhost:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
