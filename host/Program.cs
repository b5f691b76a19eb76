// The example that does Unity's part: `dotnet run --project host [-- --prefs FILE]` starts the game
// and reads one command a line from standard input (see README.md).
using System;
using System.IO;

public static class Program
{
    public static int Main(string[] args)
    {
        int at = Array.IndexOf(args, "--prefs");
        string prefs = at >= 0 && at + 1 < args.Length ? args[at + 1]
            : Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".monster-battles.prefs");
        var session = new Session(prefs, Console.Out);
        session.Start();
        string line;
        while (!session.Ended && (line = Console.ReadLine()) != null)
        {
            if (Console.IsInputRedirected) Console.WriteLine("> " + line);
            session.Run(line);
        }
        session.Run("quit");
        return 0;
    }
}
