/*
 * Drives the rule classes without a form. Both games are played through ClickCell and SetFlag on
 * layouts set by MinesLayout.Place, with OnGameOver captured. GamePresentation is checked for
 * turning pixels into cells and for the board it draws at the end.
 */
using System.Drawing;
using gma.Mobile.Mines;
using Xunit;

/// <summary>The rules under the Mines jobs: both games and GamePresentation.</summary>
public class MinesRulesTests
{
    static SinglePlayerGame Single(byte[,] mines)
    {
        // Takes the default size and mine count, then has its mines replaced by the given ones.
        SinglePlayerGame game = new SinglePlayerGame(Field.DEFAULT_WIDTH, Field.DEFAULT_HEIGHT, Field.DEFAULT_BOMBCOUNT);
        MinesLayout.Place(game.GetField(), mines);
        return game;
    }

    [Fact]
    public void SingleGameIsLostOnAMineAndWonWhenOnlyMinesStayClosedEvenUnderFlags()
    {
        SinglePlayerGame lost = Single(new byte[,] { { 1, 1 }, { 5, 5 } });
        Player? winner = null;
        // winner stays null until the event fires, so the assert tells a Player.None loss from no
        // event at all.
        lost.OnGameOver += delegate (Player p) { winner = p; };
        lost.ClickCell(5, 5);
        Assert.Equal(Player.None, winner);
        Assert.True(lost.IsGameOver());
        lost.ClickCell(14, 14);
        Assert.Equal(CellState.Closed, lost.GetField().CellStates[14, 14]);

        SinglePlayerGame won = Single(new byte[,] { { 1, 1 } });
        winner = null;
        won.OnGameOver += delegate (Player p) { winner = p; };
        // The flagged mine still counts as closed, so the flood from (14,14) that opens every
        // other cell wins for Red, the single player.
        won.SetFlag(1, 1);
        won.ClickCell(14, 14);
        Assert.Equal(Player.Red, winner);
    }

    [Fact]
    public void SetFlagTogglesTheRedFlagAndItsCountButLeavesOpenCells()
    {
        SinglePlayerGame game = Single(new byte[,] { { 1, 1 }, { 3, 1 } });
        game.SetFlag(3, 3);
        Assert.Equal(CellState.FlagRed, game.GetField().CellStates[3, 3]);
        Assert.Equal(1, game.FlagCountRed);
        game.SetFlag(3, 3);
        Assert.Equal(CellState.Closed, game.GetField().CellStates[3, 3]);
        Assert.Equal(0, game.FlagCountRed);
        game.ClickCell(2, 1);
        // (2,1) is a 2 opened alone; flagging it afterwards changes neither the cell nor the
        // count.
        game.SetFlag(2, 1);
        Assert.Equal(CellState.Open, game.GetField().CellStates[2, 1]);
        Assert.Equal(0, game.FlagCount);
    }

    [Fact]
    public void TwoPlayerGameIgnoresTakenCellsAndIsWonOnlyPastFlagsToWin()
    {
        MultiPlayerGame game = new MultiPlayerGame(Field.DEFAULT_WIDTH, Field.DEFAULT_HEIGHT, Field.DEFAULT_BOMBCOUNT);
        MinesLayout.Place(game.GetField(), MinesLayout.TopRow());
        Player? winner = null;
        game.OnGameOver += delegate (Player p) { winner = p; };
        game.ClickCell(1, 2);
        // A second click on the opened cell must not pass the turn again.
        game.ClickCell(1, 2);
        Assert.Equal(Player.Blue, game.CurrentPlayer);
        game.ClickCell(1, 1);
        game.SetFlag(1, 1);
        Assert.Equal(1, game.FlagCount);
        Assert.Equal(Player.Blue, game.CurrentPlayer);
        // From w = 2 to FlagsToWin, Blue holds exactly FlagsToWin flags without winning; the next
        // flag wins.
        for (byte w = 2; w <= game.FlagsToWin; w++)
            game.ClickCell(w, 1);
        Assert.Null(winner);
        game.ClickCell((byte)(game.FlagsToWin + 1), 1);
        Assert.Equal(Player.Blue, winner);
    }

    [Fact]
    public void PresentationMapsPixelsToCellsAndIgnoresPixelsPastTheField()
    {
        IGame game = Single(new byte[,] { { 1, 1 }, { 4, 2 } });
        GamePresentation presentation = new GamePresentation(ref game, Graphics.FromImage(new Bitmap(300, 300)), 1, 30);
        // Cells are 17 pixels wide from the origin: offset 40 falls in column 3 and offset 16 in
        // row 1, and (3,1) touches the mine at (4,2), so it opens alone. Below, offsets 16 and 17
        // land in (1,2).
        presentation.Click(1 + 40, 30 + 16);
        Assert.Equal(CellState.Open, game.GetField().CellStates[3, 1]);
        presentation.SetFlag(1 + 16, 30 + 17);
        Assert.Equal(CellState.FlagRed, game.GetField().CellStates[1, 2]);
        int closed = ((GameBase)game).ClosedCount;
        // Offset 238 is one past the last column or row, and the negative offsets fall left of or
        // above the field.
        presentation.Click(1 + 14 * 17, 30);
        presentation.Click(1, 30 + 14 * 17);
        presentation.Click(1 - 20, 30 + 8);
        presentation.Click(1 + 8, 30 - 20);
        Assert.Equal(closed, ((GameBase)game).ClosedCount);
    }

    [Fact]
    public void PresentationRevealsTheBoardAtTheEndWithExplodedBombAndMistakenFlags()
    {
        IGame game = Single(new byte[,] { { 1, 1 }, { 5, 5 } });
        Bitmap screen = new Bitmap(300, 300);
        GamePresentation presentation = new GamePresentation(ref game, Graphics.FromImage(screen), 0, 0);
        // At origin (0,0), offset 10 × 17 + 8 is the middle of cell (11,11), which has no mine, so
        // its flag is a mistake; the click then lands on the mine at (5,5).
        presentation.SetFlag(10 * 17 + 8, 10 * 17 + 8);
        presentation.Click(4 * 17 + 8, 4 * 17 + 8);
        Assert.Equal(Colour("Exploded"), screen.GetPixel(4 * 17 + 8, 4 * 17 + 8));
        Assert.Equal(Colour("Bomb"), screen.GetPixel(8, 8));
        Assert.Equal(Colour("Mistake"), screen.GetPixel(10 * 17 + 8, 10 * 17 + 8));
    }

    /// <summary>The flat colour of one of the images that Mines embeds.</summary>
    static Color Colour(string image)
    {
        return new Bitmap(typeof(Field).Assembly.GetManifestResourceStream("gma.Mobile.Mines.img." + image + ".gif")).GetPixel(7, 7);
    }
}
