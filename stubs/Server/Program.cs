// Runs the stand-in server on its own (mono Server.exe [port]): prints the settings to give the game and each request
// it gets; each line typed is queued as a Supershout message.
using System;
using System.Threading;

namespace StandIns
{
    static class Program
    {
        static void Main(string[] args)
        {
            using (var server = new StandInServer(args.Length > 0 ? int.Parse(args[0]) : 8470))
            {
                foreach (var setting in server.Settings()) Console.WriteLine("export " + setting.Key + "=" + setting.Value);
                server.Received += request => Console.WriteLine(request);
                string line;
                while ((line = Console.ReadLine()) != null) server.Shout(line);
                Thread.Sleep(Timeout.Infinite);
            }
        }
    }
}
