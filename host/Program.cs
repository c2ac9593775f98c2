// The host's entry: starts the game at 00SplashPub and runs one command a line from standard input.
using System;
using UnityEngine;

namespace Host
{
    public static class Program
    {
        public static void Main(string[] args)
        {
            Game.Setup();
            Game.Start();
            string line;
            while (!EngineHost.QuitRequested && (line = Console.ReadLine()) != null)
            {
                Game.Execute(line);
            }
        }
    }
}
