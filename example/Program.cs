/*
 * The example host: starts the menu scene and runs one command a line from standard input, or from
 * the file named as the first argument.
 */
using System;
using System.IO;

namespace Example
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Host.Start();
            TextReader input = args.Length > 0 ? new StreamReader(args[0]) : Console.In;
            for (string line = input.ReadLine(); line != null; line = input.ReadLine())
            {
                if (args.Length > 0 && line.Trim().Length > 0 && !line.TrimStart().StartsWith("#")) Console.WriteLine("> " + line.Trim());
                Host.Execute(line);
            }
        }
    }
}
