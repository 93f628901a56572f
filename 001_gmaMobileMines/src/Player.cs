/*
 * Two players; None is the value that marks a finished game.
 */
namespace gma.Mobile.Mines
{
    public enum Player
    {
        None = 0,
        Red = 1,
        Blue = 2
    }
}
