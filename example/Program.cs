// The host: builds the game's scene, starts it, then runs the commands read from standard input,
// one a line, until its end or "quit". The README lists the commands.
using System;
using System.IO;

namespace SolraVio.Host
{
    static class Program
    {
        static void Main(string[] args)
        {
            string data = "save", testLevel = null;
            for (int i = 0; i + 1 < args.Length; i++)
            {
                if (args[i] == "--data") data = args[++i];
                else if (args[i] == "--test-level") testLevel = args[++i];
            }
            var game = Game.Build(Path.GetFullPath(data), testLevel);
            game.Frames(1);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                line = line.Trim();
                if (line.Length == 0) continue;
                Console.WriteLine("> " + line);
                if (line == "quit") break;
                try { game.Run(line); }
                catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException || e is ArgumentException)
                {
                    Console.WriteLine("cannot read: " + line);
                }
            }
            game.Quit();
        }
    }
}
