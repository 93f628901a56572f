/*
 * Drives single-player Mines through frmMain's own input paths: pixel clicks, direct calls to its
 * key, mouse and timer handlers, and menu items, reading or setting private state such as _game
 * and timerCount by name. Tests replace the field's mines through MinesLayout.Place so each click
 * has a known outcome. Cells are 1-based in a 14 by 14 grid of 17-pixel squares drawn from client
 * point (1, 30).
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using gma.Mobile.Mines;
using Xunit;

/// <summary>The single-player jobs of Mines, driven on frmMain as the program starts it.</summary>
public class MinesFormTests : IDisposable
{
    /// <summary>
    /// xUnit makes a new instance per test, so each test gets its own freshly shown form.
    /// </summary>
    readonly frmMain form = new frmMain();

    public MinesFormTests()
    {
        form.Show();
        Ui.Pump();
    }

    public void Dispose()
    {
        form.Dispose();
    }

    /// <summary>
    /// Read anew on each use, so after New Singleplayer Game it returns the replacing game.
    /// </summary>
    IGame Game { get { return Ui.Get<IGame>(form, "_game"); } }
    Field Field { get { return Game.GetField(); } }
    /// <summary>
    /// Needs the current game to derive from GameBase; the count starts at Width × Height, 196
    /// here, and opening one isolated cell lowers it by one.
    /// </summary>
    int ClosedCount { get { return ((GameBase)Game).ClosedCount; } }
    string Face { get { return Ui.Get<object>(form, "_faceState").ToString(); } }
    bool FlagModeOn { get { return Ui.Get<bool>(form, "FlagModeOn"); } }
    Label LabelTime { get { return Ui.Get<Label>(form, "labelTime"); } }

    List<string> ClickCell(int i, int j)
    {
        return MinesLayout.ClickCell(form, i, j);
    }

    void ClickFlagButton()
    {
        Rectangle flag = Ui.Get<Rectangle>(form, "rcBlinkingFlag");
        Ui.ClickAt(form, flag.X + flag.Width / 2, flag.Y + flag.Height / 2);
    }

    void Tick()
    {
        // Calls the handler directly instead of waiting for the timer; four calls take the label
        // from 0 to 1 second.
        Ui.Call(form, "timer_Tick", form, EventArgs.Empty);
    }

    [Fact]
    public void StartShowsMenuLabelsFaceFlagAndAClosedFieldWithASingleGameRunning()
    {
        Assert.Equal("Game", form.Menu.MenuItems[0].Text);
        List<string> items = new List<string>();
        foreach (MenuItem item in form.Menu.MenuItems[0].MenuItems)
            items.Add(item.Text);
        Assert.Equal(new[] { "New Singleplayer Game", "New Multiplayer Game", "About", "Quit" }, items);
        Assert.True(LabelTime.Visible);
        Assert.Equal("Time: 0", LabelTime.Text);
        Assert.IsType<SinglePlayerGame>(Game);
        Assert.False(Game.IsGameOver());
        Assert.Equal(Field.Width * Field.Height, ClosedCount);
        Assert.True(Ui.Get<Timer>(form, "timer").Enabled);
        Rectangle field = Ui.Get<Rectangle>(form, "rcField");
        Rectangle face = Ui.Get<Rectangle>(form, "rcGameStart");
        Rectangle flag = Ui.Get<Rectangle>(form, "rcBlinkingFlag");
        // 14 cells of 17 pixels make 238 pixels each way, the geometry MinesLayout.Cell assumes.
        Assert.Equal(new Rectangle(1, 30, 14 * 17, 14 * 17), field);
        Assert.True(form.ClientRectangle.Contains(field));
        foreach (Rectangle part in new[] { face, flag })
        {
            Assert.True(part.Bottom <= field.Top);
            Assert.False(part.IntersectsWith(LabelTime.Bounds));
            Assert.False(part.IntersectsWith(Ui.Get<Label>(form, "labelRed").Bounds));
            Assert.False(part.IntersectsWith(Ui.Get<Label>(form, "labelBlue").Bounds));
        }
        Assert.True(face.Left >= Ui.Get<Label>(form, "labelRed").Right && face.Right <= Ui.Get<Label>(form, "labelBlue").Left);
        Assert.True(flag.Left >= Ui.Get<Label>(form, "labelBlue").Right);
    }

    [Fact]
    public void ClickOpensExactlyTheClickedCell()
    {
        // Mines at (1,1) and (3,1) make (2,1) a 2, so the click opens it alone with no flood, and
        // 195 cells stay closed.
        MinesLayout.Place(Field, new byte[,] { { 1, 1 }, { 3, 1 } });
        ClickCell(2, 1);
        Assert.Equal(CellState.Open, Field.CellStates[2, 1]);
        Assert.Equal(Field.Width * Field.Height - 1, ClosedCount);
    }

    [Fact]
    public void ZeroCellOpensItsNeighboursUpToTheNumbers()
    {
        byte[,] wall = new byte[14, 2];
        for (byte h = 0; h < 14; h++) { wall[h, 0] = 5; wall[h, 1] = (byte)(h + 1); }
        MinesLayout.Place(Field, wall);
        // The mines fill column 5; (14,14) touches none, so the flood covers columns 7 to 14 and
        // stops at column 6, whose cells show 2 or 3, leaving columns 1 to 5 closed.
        ClickCell(14, 14);
        for (int w = 1; w <= 14; w++)
            for (int h = 1; h <= 14; h++)
                Assert.Equal(w >= 6 ? CellState.Open : CellState.Closed, Field.CellStates[w, h]);
        Assert.False(Game.IsGameOver());
    }

    [Fact]
    public void OpeningAMineLosesTheGame()
    {
        MinesLayout.Place(Field, new byte[,] { { 1, 1 }, { 5, 5 } });
        Assert.Equal(new[] { "Game over: Sorry, you loose!" }, ClickCell(5, 5));
        Assert.True(Game.IsGameOver());
        Assert.Equal("Sad", Face);
        Assert.False(Ui.Get<Timer>(form, "timer").Enabled);
    }

    [Fact]
    public void OpeningEveryOtherCellWinsTheGame()
    {
        // With the only mine at (1,1), the flood from (14,14) reaches every other cell, including
        // the numbered ones beside the mine, so one click wins.
        MinesLayout.Place(Field, new byte[,] { { 1, 1 } });
        Assert.Equal(new[] { "Game over: Congratulations, you win!" }, ClickCell(14, 14));
        Assert.Equal("Smile", Face);
    }

    [Fact]
    public void FlagButtonTogglesFlagModeWhichBlinksAndPutsOrTakesRedFlags()
    {
        MinesLayout.Place(Field, new byte[,] { { 1, 1 } });
        ClickFlagButton();
        Assert.True(FlagModeOn);
        // Comparing before and after one tick holds whichever phase the blink starts in.
        bool blink = Ui.Get<bool>(form, "_flagBlinkOn");
        Tick();
        Assert.NotEqual(blink, Ui.Get<bool>(form, "_flagBlinkOn"));
        ClickCell(3, 3);
        Assert.Equal(CellState.FlagRed, Field.CellStates[3, 3]);
        ClickCell(3, 3);
        Assert.Equal(CellState.Closed, Field.CellStates[3, 3]);
        // Forcing the blink on first makes the tick below prove that ending flag mode turns it
        // off, rather than a flip that happens to land on false.
        Ui.Set(form, "_flagBlinkOn", true);
        ClickFlagButton();
        Assert.False(FlagModeOn);
        Tick();
        Assert.False(Ui.Get<bool>(form, "_flagBlinkOn"));
        ClickCell(3, 3);
        Assert.Equal(CellState.Open, Field.CellStates[3, 3]);
    }

    [Fact]
    public void HoldingUpOrEnterKeepsFlagModeOnWhileHeld()
    {
        foreach (Keys key in new[] { Keys.Up, Keys.Enter })
        {
            Ui.Call(form, "OnKeyDown", new KeyEventArgs(key));
            Assert.True(FlagModeOn);
            Ui.Call(form, "OnKeyUp", new KeyEventArgs(key));
            Assert.False(FlagModeOn);
        }
    }

    [Fact]
    public void TimerCountsSecondsUpTo999AndStopsAtTheEnd()
    {
        for (int i = 0; i < 4; i++) Tick();
        Assert.Equal("Time: 1", LabelTime.Text);
        // Setting the counter straight to 999 checks the cap; further ticks leave the label at
        // 999.
        Ui.Set(form, "timerCount", 999);
        for (int i = 0; i < 4; i++) Tick();
        Assert.Equal("Time: 999", LabelTime.Text);
        MinesLayout.Place(Field, new byte[,] { { 1, 1 } });
        ClickCell(1, 1);
        Assert.False(Ui.Get<Timer>(form, "timer").Enabled);
    }

    [Fact]
    public void FaceIsScaredWhileTheMouseIsHeldOnTheField()
    {
        // The cursor and the event agree on (50, 100), inside the field, which spans y 30 to 267.
        Cursor.Position = form.PointToScreen(new Point(50, 100));
        Ui.Call(form, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 50, 100, 0));
        Assert.Equal("Scared", Face);
        Ui.Call(form, "OnMouseUp", new MouseEventArgs(MouseButtons.Left, 1, 50, 100, 0));
        Assert.Equal("Smile", Face);
        // y 10 lies above the field's top at 30, so the face stays Smile.
        Cursor.Position = form.PointToScreen(new Point(50, 10));
        Ui.Call(form, "OnMouseDown", new MouseEventArgs(MouseButtons.Left, 1, 50, 10, 0));
        Assert.Equal("Smile", Face);
    }

    [Fact]
    public void MenuStartsAFreshGameShowsTheAuthorAndQuits()
    {
        IGame first = Game;
        // The second mine walls off (1,2), which touches only mines and numbers, so the flood from
        // (3,3) leaves it closed and the game and timer keep running.
        MinesLayout.Place(Field, new byte[,] { { 1, 1 } , { 1, 3 } });
        ClickCell(3, 3);
        Tick(); Tick(); Tick(); Tick();
        form.Menu.MenuItems[0].MenuItems[0].PerformClick();
        Assert.NotSame(first, Game);
        Assert.Equal(Field.Width * Field.Height, ClosedCount);
        Assert.Equal("Time: 0", LabelTime.Text);

        List<string> about = Ui.Answer(() => form.Menu.MenuItems[0].MenuItems[2].PerformClick());
        Assert.Single(about);
        Assert.StartsWith("About: Author:", about[0]);

        form.Menu.MenuItems[0].MenuItems[3].PerformClick();
        Ui.Pump();
        Assert.False(form.Visible);
    }

    [Fact]
    public void ClicksOutsideTheFieldOrOnAnOpenCellChangeNothing()
    {
        MinesLayout.Place(Field, new byte[,] { { 1, 1 }, { 3, 1 } });
        ClickCell(2, 1);
        int closed = ClosedCount;
        ClickCell(2, 1);
        // (40, 10) lies above the field and (2, 269) below its last row, which ends at y 267;
        // neither click may open a cell, start flag mode or end the game.
        Ui.ClickAt(form, 40, 10);
        Ui.ClickAt(form, 2, 30 + 14 * 17 + 1);
        Assert.Equal(closed, ClosedCount);
        Assert.False(FlagModeOn);
        Assert.False(Game.IsGameOver());
    }
}
