/*
 * Covers two-player Mines through frmMain: a hot-seat game from the New Multiplayer Game dialog,
 * UdpComm receiving on loopback, and host and guest network games. NetworkSide starts a plain
 * multiplayer game and swaps in a ScriptComm. Each Receive then runs a queued function, which may
 * click the form mid-wait, and returns the other side's bytes as Move builds them: two 16-bit
 * pixel coordinates, optionally followed by a whole mine grid.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Sockets;
using System.Threading;
using System.Windows.Forms;
using gma.Mobile.Mines;
using Xunit;

/// <summary>The two-player jobs of Mines: hot seat, UdpComm, and each network role through frmMain.</summary>
public class MinesMultiplayerTests
{
    static void StartMultiplayer(frmMain form, bool showMessage)
    {
        Ui.Dialog<frmStartMultiplayer>(() => form.Menu.MenuItems[0].MenuItems[1].PerformClick(), dialog =>
        {
            Ui.Get<CheckBox>(dialog, "checkBoxShowMessageBoxWhenMovePass").Checked = showMessage;
            Ui.Get<Button>(dialog, "btnStart").PerformClick();
        });
    }

    [Fact]
    public void HotSeatPlayersAlternateFlagsKeepTheTurnAndMostFlagsWin()
    {
        using (frmMain form = new frmMain())
        {
            form.Show();
            Ui.Pump();
            StartMultiplayer(form, true);
            MultiPlayerGame game = Ui.Get<MultiPlayerGame>(form, "_game");
            Label red = Ui.Get<Label>(form, "labelRed"), blue = Ui.Get<Label>(form, "labelBlue");
            Assert.True(red.Visible && blue.Visible);
            Assert.False(Ui.Get<Label>(form, "labelTime").Visible);
            // TopRow puts a mine in every cell of row 1, so row 1 clicks take flags and row 2
            // clicks open numbers.
            MinesLayout.Place(game.GetField(), MinesLayout.TopRow());

            // Taking a mine flags it in the mover's colour and keeps the turn, so no message
            // appears; opening a number passes the turn.
            Assert.Empty(MinesLayout.ClickCell(form, 1, 1));
            Assert.Equal(CellState.FlagRed, game.GetField().CellStates[1, 1]);
            Assert.Equal("1", red.Text);
            Assert.Equal(new[] { ": Now is Blue's Turn." }, MinesLayout.ClickCell(form, 1, 2));
            Assert.True(blue.Enabled);
            Assert.False(red.Enabled);
            MinesLayout.ClickCell(form, 2, 1);
            Assert.Equal(CellState.FlagBlue, game.GetField().CellStates[2, 1]);
            Assert.Equal("1", blue.Text);
            Assert.Equal(new[] { ": Now is Red's Turn." }, MinesLayout.ClickCell(form, 2, 2));
            List<string> shown = new List<string>();
            for (int i = 3; i <= 14; i++)
                shown.AddRange(MinesLayout.ClickCell(form, i, 1));
            Assert.Equal(new[] { "Game over: Player Red win." }, shown);

            // A guest without a host address fails and may cancel.
            string log = null;
            Ui.Dialog<frmStartMultiplayer>(() => form.Menu.MenuItems[0].MenuItems[1].PerformClick(), dialog =>
            {
                Ui.Get<RadioButton>(dialog, "radioButtonGuest").Checked = true;
                Ui.Get<Button>(dialog, "btnStart").PerformClick();
                log = Ui.Get<TextBox>(dialog, "textBoxLog").Text;
                Ui.Get<Button>(dialog, "btnCancel").PerformClick();
            });
            Assert.EndsWith("Failed!\r\n", log);
            Assert.Same(game, Ui.Get<IGame>(form, "_game"));
        }
    }

    [Fact]
    public void UdpCommReceivesWhatComesToItsPortOnLoopbackAndNothingAfterTimeOut()
    {
        UdpComm comm = new UdpComm();
        comm.Port = 47617;
        comm.TimeOut = 5000;
        new Thread(() =>
        {
            Thread.Sleep(300);
            using (UdpClient client = new UdpClient())
                client.Send(new byte[] { 1, 2, 3 }, 3, new IPEndPoint(IPAddress.Loopback, 47617));
        }).Start();
        Assert.Equal(new byte[] { 1, 2, 3 }, comm.Receive());
        comm.TimeOut = 500;
        // Nothing more is sent, so the shorter timeout expires and Receive returns an empty array.
        Assert.Empty(comm.Receive());
    }

    /// <summary>A frmMain in a network game over a ScriptComm, set up as the dialog's Start does.</summary>
    static frmMain NetworkSide(GameMode mode, ScriptComm comm)
    {
        frmMain form = new frmMain();
        form.Show();
        Ui.Pump();
        StartMultiplayer(form, false);
        // The dialog's handshake is UDP; here the comm is handed on as the dialog hands on its own.
        Ui.Set(form, "gameMode", mode);
        Ui.Set(form, "comm", comm);
        // A guest has no field to hand over, so it starts as already sent; the host sends its own
        // field with its first move.
        Ui.Set(form, "fieldSent", mode == GameMode.Guest);
        return form;
    }

    /// <summary>The other side's move: the middle of cell (i, j), and a field if one is given.</summary>
    static Func<byte[]> Move(int i, int j, Field field = null)
    {
        // For the default field Bombs is 15 × 15, index 0 included, so 225 bytes follow the 4-byte
        // header, copied row by row.
        byte[] move = new byte[4 + (field == null ? 0 : field.Bombs.Length)];
        // Each coordinate is a 16-bit integer in the machine's byte order; Cell(1, 2), for
        // example, gives (9, 47).
        BitConverter.GetBytes((short)MinesLayout.Cell(i, j).X).CopyTo(move, 0);
        BitConverter.GetBytes((short)MinesLayout.Cell(i, j).Y).CopyTo(move, 2);
        if (field != null)
            Buffer.BlockCopy(field.Bombs, 0, move, 4, field.Bombs.Length);
        return () => move;
    }

    [Fact]
    public void NetworkHostSendsItsFieldWithItsMoveAndMakesTheGuestsMovesInTurn()
    {
        ScriptComm comm = new ScriptComm();
        using (frmMain host = NetworkSide(GameMode.Host, comm))
        {
            MultiPlayerGame game = Ui.Get<MultiPlayerGame>(host, "_game");
            MinesLayout.Place(game.GetField(), MinesLayout.TopRow());
            // A click while the guest is to move does nothing.
            Func<byte[]> flag = Move(2, 1);
            bool ignored = false;
            // Runs when the host first waits for the guest. The click on (5,5) at that point must
            // change nothing and send nothing beyond the first message, and the guest's flag on
            // (2,1) comes back.
            comm.Inbox.Enqueue(() =>
            {
                MinesLayout.ClickCell(host, 5, 5);
                ignored = game.GetField().CellStates[5, 5] == CellState.Closed && comm.Sent.Count == 1;
                return flag();
            });
            // A flag keeps the guest's turn, so the host waits again and gets (1,5), a zero cell
            // whose flood opens as far as (14,14) and passes the turn back to Red.
            comm.Inbox.Enqueue(Move(1, 5));
            // Opening (1,2) passes Red's turn, so this one click sends the field and takes in both
            // queued guest moves.
            MinesLayout.ClickCell(host, 1, 2);
            Assert.Equal(4 + 15 * 15, comm.Sent[0].Length);
            // Copied row by row, Bombs[14, 1] sits at 14 × 15 + 1 = 211 bytes past the header.
            Assert.Equal(game.GetField().Bombs[14, 1], comm.Sent[0][4 + 14 * 15 + 1]);
            Assert.True(ignored);
            Assert.Equal(CellState.FlagBlue, game.GetField().CellStates[2, 1]);
            Assert.Equal("1", Ui.Get<Label>(host, "labelBlue").Text);
            Assert.Equal(CellState.Open, game.GetField().CellStates[14, 14]);
            Assert.Equal(Player.Red, game.CurrentPlayer);

            List<string> shown = new List<string>();
            // i runs 1, 3, 4, …, 14, skipping Blue's flag; each mine keeps Red's turn, so the host
            // never calls Receive, which would throw on the empty inbox.
            for (int i = 1; i <= 14; i += (i == 1) ? 2 : 1)
                shown.AddRange(MinesLayout.ClickCell(host, i, 1));
            Assert.Equal(new[] { "Game over: Player Red win." }, shown);
            // The first message plus one per Red click gives 1 + 13 = 14; the last carries no
            // field.
            Assert.Equal(14, comm.Sent.Count);
            Assert.Equal(4, comm.Sent[13].Length);
        }
    }

    [Fact]
    public void NetworkGuestTakesTheHostsFieldAndWaitsUntilANewGame()
    {
        ScriptComm comm = new ScriptComm();
        using (frmMain guest = NetworkSide(GameMode.Guest, comm))
        {
            Field hostField = new Field();
            MinesLayout.Place(hostField, MinesLayout.TopRow());
            // The host's first move carries its field, which the guest takes as its own before
            // opening (1, 2).
            comm.Inbox.Enqueue(Move(1, 2, hostField));
            Ui.Call(guest, "WaitForMove");
            MultiPlayerGame game = Ui.Get<MultiPlayerGame>(guest, "_game");
            Assert.Equal(hostField.Bombs, game.GetField().Bombs);
            Assert.Equal(CellState.Open, game.GetField().CellStates[1, 2]);
            Assert.Equal(Player.Blue, game.CurrentPlayer);

            MinesLayout.ClickCell(guest, 2, 1);
            // The guest's next wait runs this function, which starts a new single-player game
            // mid-wait and returns an empty message.
            comm.Inbox.Enqueue(() => { guest.Menu.MenuItems[0].MenuItems[0].PerformClick(); return new byte[0]; });
            // (1,5) opens a zero area and passes the turn, so the guest sends its second move and
            // then waits; the new game ends network play and clears comm.
            MinesLayout.ClickCell(guest, 1, 5);
            Assert.Equal(2, comm.Sent.Count);
            Assert.Equal(CellState.FlagBlue, game.GetField().CellStates[2, 1]);
            Assert.IsType<SinglePlayerGame>(Ui.Get<IGame>(guest, "_game"));
            Assert.Null(Ui.Get<IGameComm>(guest, "comm"));
        }
    }
}
