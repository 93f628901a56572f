/*
 * One-player rules: opening a bomb ends the game with no winner, and the player wins once only the
 * bomb cells remain unopened. Flag requests toggle the player's flag on and off.
 */
using gma.Mobile.Mines;
namespace gma.Mobile.Mines
{
    public class SinglePlayerGame : GameBase
    {
        public SinglePlayerGame(byte aWidth, byte aHeight, byte aBombCount):base(aWidth,aHeight,aBombCount)
        {
        }
        public override void ClickCell(byte x, byte y)
        {
            base.ClickCell(x, y);
            if (_field.Bombs[x, y] == 9) GameOver(Player.None);
            // ClosedCount includes flagged cells, so with 10 bombs the win comes when exactly 10
            // cells are not open.
            if (ClosedCount == _field.BombCount) GameOver(CurrentPlayer);
        }
        public override void SetFlag(byte x, byte y)
        {
            if (_field.CellStates[x, y] == CellState.Open) return;
            CellState OldCellState = _field.CellStates[x, y];
            if (_field.CellStates[x, y] == GetFlagColorOfCurrentPlayer())
                _field.CellStates[x, y] = CellState.Closed;
            else
                _field.CellStates[x, y] = this.GetFlagColorOfCurrentPlayer();
            this.CellChanged(x, y, OldCellState, _field.CellStates[x, y]);
        }
    }
}
