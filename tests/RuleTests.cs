/*
 * Each assertion feeds a square list to Play and compares the text Marked returns with the squares
 * expected for the piece named last. Expected strings list higher ranks first, and files run from
 * a to h within a rank.
 */
using Xunit;
using static Board;

// The squares each piece's rules mark, read from the highlighted planes.
public class RuleTests
{
    [Fact]
    public void PawnStepsOnceOffItsFirstRowAndTakesOnlyOpponentsDiagonally()
    {
        // The black pawn on d5 is off its first row, so it gets one step to d4 plus the capture of
        // the white pawn on e4.
        Assert.Equal("d4 e4", Marked(Play(true, "e2", "e4", "d7", "d5", "b1", "c3", "d5")));
        Assert.Equal("a6 a5", Marked(Play(false, "i9", "a7")));
        Assert.Equal("d5 e5", Marked(Play(false, "i9", "h7", "h6", "e4")));
        Assert.Equal("b4 b3", Marked(Play(false, "i9", "b2")));
        // The knight moved to c3 stands in front of the c2 pawn, so nothing is marked.
        Assert.Equal("", Marked(Play(true, "b1", "c3", "b8", "c6", "c2")));
        Assert.Equal("", Marked(Play(false, "i9", "a2", "a3", "c7")));
    }

    [Fact]
    public void KnightLeavesOutSquaresOffTheBoard()
    {
        // From g1, the jump to e2 lands on a white pawn and the other jumps leave the board,
        // leaving only f3 and h3.
        Assert.Equal("f3 h3", Marked(Play(true, "g1")));
    }

    [Fact]
    public void BishopWalkStopsAtTheFirstPieceAndTakesAnOpponent()
    {
        Assert.Equal("b5 c4 d3 e2", Marked(Play(true, "e2", "e4", "b7", "b5", "f1")));
    }

    [Fact]
    public void RookWalkStopsAtTheFirstPieceAndTakesAnOpponent()
    {
        Assert.Equal("h7 h6 h5 h4 h3 h2", Marked(Play(true, "h2", "h4", "g7", "g5", "h4", "g5", "a7", "a6", "h1")));
    }

    [Fact]
    public void QueenWalksStraightAndDiagonally()
    {
        Assert.Equal("d7 d6 d5 h5 d4 g4 d3 f3 d2 e2", Marked(Play(true, "d2", "d4", "e7", "e5", "d4", "e5", "f7", "f6", "e2", "e4", "a7", "a6", "d1")));
    }

    [Fact]
    public void KingStepsOneSquare()
    {
        // From d3 the king's neighbours c2, d2 and e4 hold white pawns, so only five squares
        // remain.
        Assert.Equal("c4 d4 c3 e3 e2", Marked(Play(true, "e2", "e4", "a7", "a6", "e1", "e2", "a6", "a5", "e2", "d3", "a5", "a4", "d3")));
    }
}
