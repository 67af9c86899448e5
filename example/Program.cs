/*
 * Runs a Game on the console, printing the first screen and then the screen after each input line
 * until input ends or a quit is requested.
 */
using System;
using UnityEngine;

public static class Program
{
    public static void Main()
    {
        Game game = new Game();
        Console.Write(game.Screen());
        string line;
        while (!Application.quitRequested && (line = Console.ReadLine()) != null)
        {
            try
            {
                Console.Write(game.Do(line));
            }
            catch (Exception e) when (e is FormatException || e is IndexOutOfRangeException)
            {
                Console.WriteLine("not understood: " + line + " (see README)");
            }
        }
    }
}
