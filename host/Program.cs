// The host's entry: `dotnet run --project host -- <Game> [Scene]`, then commands on standard input.
using System;

public static class Program
{
    public static int Main(string[] args)
    {
        if (args.Length < 1)
        {
            Console.WriteLine("usage: host <Game> [Scene]   (Game: a folder under assets/; Scene: default Boot)");
            return 1;
        }
        Host.Start(args[0], args.Length > 1 ? args[1] : "Boot", null);
        string line;
        while (!Host.Quitting && (line = Console.ReadLine()) != null)
            Host.Run(line);
        Host.Quit();
        return 0;
    }
}
