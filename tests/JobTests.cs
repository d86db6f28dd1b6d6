using System;
using System.IO;
using UnityEngine;
using Xunit;

// The stand-in holds one global scene, so the tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class JobTests
{
    // Opens a match (or goes on with the open one) and plays the commands as the example does; returns the board view.
    static string Play(bool open, params string[] commands)
    {
        if (open) Program.Open(false);
        foreach (string c in commands) Program.Command(c);
        return Program.View();
    }

    // The cell of a square in the view: two letters or "..", then "*" or " ".
    static string Cell(string view, string square)
    {
        return view.Split('\n')['8' - square[1]].Substring(2 + 3 * (square[0] - 'a'), 3);
    }

    static int Count(string prefix)
    {
        return Host.objects.FindAll(o => o.activeInHierarchy && o.name.StartsWith(prefix)).Count;
    }

    [Fact]
    public void StartPlacesThePiecesAndOpensInputAfterTwoSeconds()
    {
        Program.Open(false);
        for (int i = 0; i < 20; i++) Host.RunFrame(0.1f);
        Assert.Empty(Host.drawn);
        Program.Press(Camera.main.WorldToScreenPoint(new Vector3(4, 0, 1)));
        Host.RunFrame(0.1f);
        string view = Program.View();
        Assert.Equal("HUD: Restart | Time: 00m 00s", view.Split('\n')[9]);
        Assert.Equal("8 bR bN bB bQ bK bB bN bR ", view.Split('\n')[0]);
        Assert.Equal("7 bP bP bP bP bP bP bP bP ", view.Split('\n')[1]);
        Assert.Equal("2 wP wP wP wP wP wP wP wP ", view.Split('\n')[6]);
        Assert.Equal("1 wR wN wB wQ wK wB wN wR ", view.Split('\n')[7]);
        Assert.Equal(32, Count("w") + Count("b"));
        Assert.Equal(64, Host.objects.FindAll(o => o.tag == "FundoVermelho" && o.GetComponent<Renderer>().material.color.a == 0).Count);
        Assert.DoesNotContain("*", view);
        Assert.DoesNotContain("Banner", view);
    }

    [Fact]
    public void BoardLogAndCastlingRightFollowTheKingsMoves()
    {
        StringWriter log = new StringWriter();
        TextWriter console = Console.Out;
        Console.SetOut(log);
        try
        {
            Program.Open(false);
            GameManager.Instance.debugTabuleiro = true;
            Play(false, "e2", "e4");
        }
        finally
        {
            Console.SetOut(console);
        }
        string[] boards = log.ToString().Split("0,7: ");
        Assert.Equal(3, boards.Length);
        Assert.Contains("4,1: BP\t", boards[1]);
        Assert.Contains("4,3: -\t", boards[1]);
        Assert.Contains("4,3: BP\t", boards[2]);
        Assert.Contains("4,1: -\t", boards[2]);

        string view = Play(false, "a7", "a6", "g1", "f3", "a6", "a5", "f1", "c4", "a5", "a4", "e1", "e2", "h7", "h6", "e2", "e1", "h6", "h5", "e1");
        Assert.Equal("wK ", Cell(view, "e1"));
        Assert.Equal("..*", Cell(view, "f1"));
        Assert.Equal(".. ", Cell(view, "g1"));
        view = Play(false, "i9", "undo", "undo", "undo", "undo", "e1");
        Assert.Equal("..*", Cell(view, "g1"));
    }
}
