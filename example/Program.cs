using System;
using UnityEngine;

namespace Example
{
    public static class Program
    {
        public static int Main(string[] args)
        {
            Scene.Build(new Type[0], null);
            string line;
            while ((line = Console.ReadLine()) != null)
            {
                var words = line.Trim().Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
                if (words.Length == 0) continue;
                switch (words[0])
                {
                    case "frames": Host.Frames(int.Parse(words[1])); Console.WriteLine("frames " + Host.frameCount); break;
                    case "quit": return 0;
                    default: Console.WriteLine("unknown command: " + words[0]); break;
                }
            }
            return 0;
        }
    }
}
