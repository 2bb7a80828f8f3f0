// Stand-in for the game's web API, written for this project: the console program that serves it.
using System;
using System.Threading;

namespace Server
{
    public static class Program
    {
        /// <summary>
        /// Server [PORT] [--week SECONDS]: serves on 127.0.0.1:PORT (default 5080, the port of the
        /// game's settings) until stopped; --week shortens the leaderboard week.
        /// </summary>
        public static void Main(string[] args)
        {
            int port = 5080;
            int week = WebApi.WeekSeconds;
            for (int i = 0; i < args.Length; i++)
            {
                if (args[i] == "--week")
                {
                    week = int.Parse(args[++i]);
                }
                else
                {
                    port = int.Parse(args[i]);
                }
            }
            new WebApi(week).Start(port);
            Console.WriteLine("Web API on http://127.0.0.1:" + port + "/");
            Thread.Sleep(Timeout.Infinite);
        }
    }
}
