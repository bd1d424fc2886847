// The start: a console program that plays Unity's part. It builds each scene, runs frames, reads one
// command a line from standard input and prints what the screen shows; Debug.Log goes to standard error.
using System;
using UnityEngine;

public static class Program
{
    public static int Main()
    {
        var player = new Player(Console.Out);
        Engine.QuitAction = () =>
        {
            Console.WriteLine("quit");
            Console.Out.Flush();
            Environment.Exit(0);
        };
        string line;
        while ((line = Console.ReadLine()) != null)
        {
            if (line.Trim() == "quit") break;
            player.Run(line);
        }
        return 0;
    }
}
