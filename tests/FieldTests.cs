/*
 * Checks that a new Field is consistent: every cell is ISBOMB or the count of ISBOMB neighbours,
 * and the ISBOMB cells total BombCount.
 */
using gma.Mobile.Mines;
using Xunit;

public class FieldTests
{
    [Fact]
    public void NewFieldHoldsBombCountMinesAndEachOtherCellCountsItsNeighbours()
    {
        Field field = new Field();
        int mines = 0;
        for (int w = 1; w <= field.Width; w++)
            for (int h = 1; h <= field.Height; h++)
            {
                if (field.Bombs[w, h] == Field.ISBOMB) { mines++; continue; }
                int around = 0;
                // Neighbours outside the 1-based grid are skipped, so a corner cell counts at most
                // three.
                for (int i = w - 1; i <= w + 1; i++)
                    for (int j = h - 1; j <= h + 1; j++)
                        if (i >= 1 && j >= 1 && i <= field.Width && j <= field.Height && field.Bombs[i, j] == Field.ISBOMB)
                            around++;
                Assert.Equal(around, field.Bombs[w, h]);
            }
        Assert.Equal(field.BombCount, mines);
    }
}
