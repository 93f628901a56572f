/*
 * Byte-sized states of a board cell: closed, opened, or flagged by red or blue.
 */
namespace gma.Mobile.Mines
{
    public enum CellState:byte
    {
        Closed=0,
        Open=1,
        FlagRed=2,
        FlagBlue=3
    }
}
