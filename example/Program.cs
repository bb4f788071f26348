/*
 * Builds the main scene, then reads commands from standard input line by line and prints each
 * result or error message until "quit" or the end of input.
 */
using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scene.BuildMain();
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                if (line.Trim() == "quit") return 0;
                try { Console.WriteLine(Commands.Run(line)); }
                catch (Exception e) { Console.WriteLine("error: " + e.Message); }
            }
            return 0;
        }
    }
}
