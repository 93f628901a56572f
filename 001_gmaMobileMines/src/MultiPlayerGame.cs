/*
 * Two-player variant where turns alternate. A click on a bomb cell plants the current player's
 * flag and keeps the turn. A click on a safe cell opens it as in the base game and hands the turn
 * to the other player. A player wins on holding more flags than half the bomb count.
 */
using System;
using gma.Mobile.Mines;
namespace gma.Mobile.Mines
{
    public class MultiPlayerGame : GameBase
    {
		#region Event handler code
		private OnMovePassedEvent _movePassed;
		public event OnMovePassedEvent OnMovePassed
		{ 
			add 
			{ 
				_movePassed += value;
			}
			remove 
			{
				_movePassed -= value;
				
			}
		}

		#endregion
       
		
		private int _flagsToWin = 0;
        public int FlagsToWin { get { return _flagsToWin; } }
        public MultiPlayerGame(byte aWidth, byte aHeight, byte aBombCount):base(aWidth,aHeight,aBombCount)
        {
            // The integer division happens before the cast, so 11 bombs give 5, and a player then
            // needs 6 flags to win.
            _flagsToWin = (int)Math.Floor((float)(_field.BombCount / 2));
        }

        public override void ClickCell(byte x, byte y)
        {
            // Only closed cells can be played; clicks on flagged or open cells are ignored and the
            // turn does not pass.
            if (_field.CellStates[x, y] != CellState.Closed) return;
            if (_field.Bombs[x, y] == 9)
                SetFlagIntern(x, y);
            else
            {
                base.ClickCell(x, y);
                this.PassMove();
            }
        }
        public override void SetFlag(byte x, byte y)
        {
            // A flag request is handled as an ordinary click, so no flag lands on a safe cell.
            ClickCell(x, y);
        }


        private void SetFlagIntern(byte x, byte y)
        {
            if (_field.CellStates[x, y] == CellState.FlagBlue || _field.CellStates[x, y] == CellState.FlagRed) return;
            if (_field.CellStates[x, y] == CellState.Open) return;
            CellState OldCellState = _field.CellStates[x, y];
            _field.CellStates[x, y] = this.GetFlagColorOfCurrentPlayer();
            this.CellChanged(x, y, OldCellState, _field.CellStates[x, y]);
            // Checked after every flag; GameOver sets the player to None, which stops further
            // clicks.
            if (FlagCountRed > _flagsToWin) GameOver(Player.Red);
            if (FlagCountBlue > _flagsToWin) GameOver(Player.Blue);
        }
        public void PassMove()
        {
            // Swaps Red and Blue; with None the player stays None, but the event below still
            // fires.
            switch (CurrentPlayer)
            {
                case Player.Blue:
                    CurrentPlayer = Player.Red;
                    break;
                case Player.Red:
                    CurrentPlayer = Player.Blue;
                    break;
            }
            if (_movePassed != null) _movePassed(CurrentPlayer);
        }
    }
}
