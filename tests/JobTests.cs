/*
 * Each test opens the match in the shared scene, through Program.Open or Play with open set, and
 * then feeds commands as a player would. It checks the text view, active objects counted by name,
 * or what Debug.Log printed. Squares in the view map to world x as file minus 'a' and z as rank
 * minus '1', so e2 is (4, 1) and d5 is (3, 4). The stub's Time.time is never reset, so each test
 * reads only relative timing.
 */
using UnityEngine;
using Xunit;
using static Board;

public class JobTests
{
    [Fact]
    public void StartPlacesThePiecesAndOpensInputAfterTwoSeconds()
    {
        Program.Open(false);
        // Twenty frames of 0.1 s give two seconds of scene time, and nothing is drawn yet; the
        // press on e2 that follows highlights nothing.
        for (int i = 0; i < 20; i++) Host.RunFrame(0.1f);
        Assert.Empty(Host.drawn);
        Program.Press(Camera.main.WorldToScreenPoint(new Vector3(4, 0, 1)));
        Host.RunFrame(0.1f);
        string view = Program.View();
        Assert.StartsWith("8 bR bN bB bQ bK bB bN bR \n7 bP bP bP bP bP bP bP bP \n6 .. .. .. .. .. .. .. .. \n", view);
        Assert.Contains("\n2 wP wP wP wP wP wP wP wP \n1 wR wN wB wQ wK wB wN wR \n", view);
        Assert.Equal(32, Count("w") + Count("b"));
        // All 64 highlight planes exist, each with alpha 0, so no square is marked.
        Assert.Equal(64, Host.objects.FindAll(o => o.tag == "FundoVermelho" && o.GetComponent<Renderer>().material.color.a == 0).Count);
        Assert.Equal("", Marked(view));
        Assert.Contains("\nHUD: Restart | Time: 00m 00s\n", view);
        Assert.DoesNotContain("Banner", view);
    }

    [Fact]
    public void HudTimerCountsOnlyWhileInputIsOpen()
    {
        Program.Open(false);
        Program.WaitReady();
        for (int i = 0; i < 3; i++) Host.RunFrame(1);
        Assert.Contains("\nHUD: Restart | Time: 00m 03s\n", Program.View());
        // The selection and move frames leave the timer at 03s, and Undo Movement appears once a
        // move exists.
        Assert.Contains("\nHUD: Restart | Time: 00m 03s | Undo Movement\n", Play(false, "e2", "e4"));
    }

    [Fact]
    public void SelectOpensOnlyOwnPieces()
    {
        // Clicking the empty e5 selects nothing; Marked lists rank 8 first, so the pawn's targets
        // read "e4 e3".
        Assert.Equal("e4 e3", Marked(Play(true, "e5", "e2")));
        // i9 presses beside the board, and e7 is a black pawn on white's turn; neither changes the
        // open selection.
        Assert.Equal("e4 e3", Marked(Play(false, "i9", "e7", "e2")));
        // The highlighted plane at e3, world (4, 3), has alpha 0.5.
        Assert.Equal(0.5f, Host.objects.Find(o => o.tag == "FundoVermelho" && o.transform.position.x == 4 && o.transform.position.z == 3).GetComponent<Renderer>().material.color.a);
    }

    [Fact]
    public void CancelClearsHighlightsAndKeepsTheTurn()
    {
        // A press on a square that is not marked cancels the selection without moving, so white
        // can still play d2-d4.
        Assert.Equal("", Marked(Play(true, "e2", "a5")));
        Assert.Equal("e4 e3", Marked(Play(false, "e2")));
        Assert.Equal("", Marked(Play(false, "i9")));
        string view = Play(false, "d2", "d4");
        Assert.Equal("wP ", Cell(view, "d4"));
        Assert.EndsWith("Camera: 180", view);
    }

    [Fact]
    public void MoveTakesTheSquareAndTurnsTheCamera()
    {
        string view = Play(true, "e2", "e4");
        Assert.Equal("wP ", Cell(view, "e4"));
        Assert.Equal(".. ", Cell(view, "e2"));
        Assert.EndsWith("Camera: 180", view);
        Assert.Equal("", Marked(Play(false, "d2")));
        view = Play(false, "d7", "d5");
        Assert.Equal("bP ", Cell(view, "d5"));
        Assert.EndsWith("Camera: 0", view);
    }

    [Fact]
    public void CaptureRemovesThePieceAndLeavesParticles()
    {
        // Nb1-c3, d7-d5, then Nc3xd5: seven black pawns remain, and a particle object stands at
        // d5, world (3, 4).
        string view = Play(true, "b1", "c3", "d7", "d5", "c3", "d5");
        Assert.Equal("wN ", Cell(view, "d5"));
        Assert.Equal(7, Count("bP"));
        Assert.NotNull(Host.objects.Find(o => o.name.StartsWith("partDestruicao") && o.activeInHierarchy && o.transform.position.x == 3 && o.transform.position.z == 4));
    }

    [Fact]
    public void CastlingOnEachSideMovesTheRook()
    {
        // e1-g1 castles short for white; e8-c8 castles long for black once b8, c8 and d8 are
        // clear.
        string view = Play(true, "e2", "e4", "b8", "c6", "g1", "f3", "d7", "d6", "f1", "c4", "c8", "e6", "e1", "g1", "d8", "d7", "a2", "a3", "e8", "c8");
        Assert.StartsWith("8 .. .. bK bR .. ", view);
        Assert.Contains("\n1 wR wN wB wQ .. wR wK .. \n", view);
    }

    [Fact]
    public void EnPassantTakesThePassedPawn()
    {
        string view = Play(true, "e2", "e4", "a7", "a6", "e4", "e5", "d7", "d5", "e5");
        // After e4-e5 and d7-d5, the pawn on e5 may go to e6 or take en passant on d6.
        Assert.Equal("d6 e6", Marked(view));
        view = Play(false, "d6");
        Assert.Equal("wP ", Cell(view, "d6"));
        Assert.Equal(".. ", Cell(view, "d5"));
        Assert.Equal(7, Count("bP"));
    }

    [Fact]
    public void TakingTheKingEndsTheMatch()
    {
        string view = null;
        // f7-f6 opens the h5-e8 diagonal, so Qh5xe8 takes the king; afterwards no selection
        // highlights anything.
        string log = Logged(() => view = Play(true, "e2", "e4", "f7", "f6", "d1", "h5", "a7", "a6", "h5", "e8"));
        Assert.Contains("Brancas ganharam.", log);
        Assert.Contains("\nBanner: White wins\n", view);
        Assert.Equal("wQ ", Cell(view, "e8"));
        Assert.Equal("", Marked(Play(false, "a6")));
        Assert.Equal("", Marked(Play(false, "i9", "a2")));
    }

    [Fact]
    public void UndoTakesBackCastlingEnPassantAndKingCapture()
    {
        // Undoing the castle puts the king back on e1 and the rook on h1, and the camera returns
        // to 0 for white.
        string view = Play(true, "e2", "e4", "a7", "a6", "g1", "f3", "a6", "a5", "f1", "c4", "a5", "a4", "e1", "g1", "undo");
        Assert.Contains("\n1 wR wN wB wQ wK .. .. wR \n", view);
        Assert.EndsWith("Camera: 0", view);
        view = Play(true, "e2", "e4", "a7", "a6", "e4", "e5", "d7", "d5", "e5", "d6", "undo");
        Assert.Equal("wP ", Cell(view, "e5"));
        Assert.Equal("bP ", Cell(view, "d5"));
        Assert.Equal(".. ", Cell(view, "d6"));
        view = Play(true, "e2", "e4", "f7", "f6", "d1", "h5", "a7", "a6", "h5", "e8", "undo");
        Assert.DoesNotContain("Banner", view);
        Assert.Equal("bK ", Cell(view, "e8"));
        Assert.Equal("wQ ", Cell(view, "h5"));
        // With the king restored, the queen on h5 again marks e8.
        Assert.Contains("e8", Marked(Play(false, "h5")));
    }

    [Fact]
    public void RestartRebuildsAFreshBoard()
    {
        Program.Open(false);
        Program.WaitReady();
        string fresh = Program.View();
        string view = Play(false, "e2", "e4", "d7", "d5", "g1", "f3", "restart");
        Assert.Equal(fresh, view);
        Assert.Equal(32, Count("w") + Count("b"));
    }

    [Fact]
    public void TouchSelectsAndMovesOnAndroid()
    {
        Program.Open(true);
        string view = Play(false, "e2", "e4");
        // The view is read before Open(false) rebuilds the scene in mouse mode.
        Program.Open(false);
        Assert.Equal("wP ", Cell(view, "e4"));
    }

    [Fact]
    public void BoardLogAndCastlingRightFollowTheKingsAndRooksMoves()
    {
        string[] boards = Logged(() =>
        {
            Program.Open(false);
            GameManager.Instance.debugTabuleiro = true;
            Play(false, "e2", "e4");
        }).Split("0,7: ");
        Assert.Equal(3, boards.Length);
        Assert.Contains("4,1: BP\t", boards[1]);
        Assert.Contains("4,3: -\t", boards[1]);
        Assert.Contains("4,3: BP\t", boards[2]);
        Assert.Contains("4,1: -\t", boards[2]);

        string view = Play(false, "a7", "a6", "g1", "f3", "a6", "a5", "f1", "c4", "a5", "a4", "e1", "e2", "h7", "h6", "e2", "e1", "h6", "h5", "e1");
        // The king went e1-e2-e1, so g1 is no longer offered.
        Assert.Equal("e2 f1", Marked(view));
        // i9 drops the selection, and four undos take back h6-h5, e2-e1, h7-h6 and e1-e2, which
        // gives the castling square g1 back.
        view = Play(false, "i9", "undo", "undo", "undo", "undo", "e1");
        Assert.Equal("e2 f1 g1", Marked(view));
        view = Play(true, "g1", "f3", "a7", "a6", "h1", "g1", "a6", "a5", "g1", "h1", "a5", "a4", "e2", "e4", "b7", "b6", "f1", "c4", "b6", "b5", "e1");
        // The rook going h1-g1-h1 also removes g1 from the king's moves.
        Assert.Equal("e2 f1", Marked(view));
    }
}
