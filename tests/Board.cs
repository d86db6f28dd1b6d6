using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in holds one global scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Plays through the example as a player would and reads its board view.
static class Board
{
    // Opens a match (or goes on with the open one), plays the commands and returns the view.
    public static string Play(bool open, params string[] commands)
    {
        if (open) Program.Open(false);
        foreach (string c in commands) Program.Command(c);
        return Program.View();
    }

    // The cell of a square in the view: two letters or "..", then "*" or " ".
    public static string Cell(string view, string square)
    {
        return view.Split('\n')['8' - square[1]].Substring(2 + 3 * (square[0] - 'a'), 3);
    }

    // The highlighted squares, rank 8 first.
    public static string Marked(string view)
    {
        string marked = "";
        for (char rank = '8'; rank >= '1'; rank--)
            for (char file = 'a'; file <= 'h'; file++)
                if (Cell(view, "" + file + rank)[2] == '*') marked += " " + file + rank;
        return marked.Trim();
    }

    public static int Count(string prefix)
    {
        return Host.objects.FindAll(o => o.activeInHierarchy && o.name.StartsWith(prefix)).Count;
    }

    // What Debug.Log writes while the action runs.
    public static string Logged(Action action)
    {
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            action();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
