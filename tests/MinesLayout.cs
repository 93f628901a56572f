using System.Collections.Generic;
using System.Drawing;
using System.Reflection;
using gma.Mobile.Mines;

/// <summary>Mines test helpers: layouts laid through Field's own placeBomb, and cell clicks.</summary>
static class MinesLayout
{
    public static void Place(Field field, byte[,] mines)
    {
        for (int w = 0; w <= field.Width; w++)
            for (int h = 0; h <= field.Height; h++)
                field.Bombs[w, h] = 0;
        MethodInfo placeBomb = typeof(Field).GetMethod("placeBomb", BindingFlags.Instance | BindingFlags.NonPublic);
        for (int k = 0; k < mines.GetLength(0); k++)
            placeBomb.Invoke(field, new object[] { mines[k, 0], mines[k, 1] });
        field.BombCount = (byte)mines.GetLength(0);
    }

    /// <summary>Fourteen mines along the top row, so row 2 holds numbers and below it is empty.</summary>
    public static byte[,] TopRow()
    {
        byte[,] mines = new byte[14, 2];
        for (byte w = 0; w < 14; w++) { mines[w, 0] = (byte)(w + 1); mines[w, 1] = 1; }
        return mines;
    }

    /// <summary>The client point in the middle of cell (i, j) of the field frmMain draws at (1, 30).</summary>
    public static Point Cell(int i, int j)
    {
        return new Point(1 + (i - 1) * 17 + 8, 30 + (j - 1) * 17 + 8);
    }

    /// <summary>Clicks cell (i, j) on the form and returns the message boxes it opened.</summary>
    public static List<string> ClickCell(frmMain form, int i, int j)
    {
        return Ui.Answer(() => Ui.ClickAt(form, Cell(i, j).X, Cell(i, j).Y));
    }
}
