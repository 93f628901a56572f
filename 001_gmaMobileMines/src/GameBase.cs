/*
 * Holds the shared rules for both game kinds. It keeps the Field, whose 1-based cells carry a
 * CellState and a Bombs value, and tracks the current player, the count of unopened cells and each
 * color's flags. A click records its position and opens the cell; when the cell's Bombs value is
 * 0, it opens all in-range neighbours recursively. Every state change goes through CellChanged, so
 * the counters and OnCellChanged listeners stay in step. Subclasses decide what a click on a bomb
 * or a flag request means and call GameOver, which sets the player to None, the value IsGameOver
 * tests.
 */
using gma.Mobile.Mines;

namespace gma.Mobile.Mines
{
    public abstract class GameBase : IGame
    {
        private OnCellChangedEvent _cellChanged;
        private OnGameOverEvent _gameOver;
        protected Field _field;
        public abstract void SetFlag(byte x, byte y);
        public Field GetField() { return _field; }
        /// <summary>
        /// None here means the game has ended; GameOver sets it and Restart puts Red back.
        /// </summary>
        private Player _currentPlayer = Player.Red;
        /// <summary>
        /// Counts cells not yet opened, and flagged cells still count, since only a change to Open
        /// lowers it.
        /// </summary>
        private int _closedCount = 0;
        private int _flagCountRed = 0;
        private int _flagCountBlue = 0;
        private byte _lastX = 0;
        private byte _lastY = 0;
        public event OnCellChangedEvent OnCellChanged
        {
            add
            {
                _cellChanged += value;
            }
            remove
            {
                _cellChanged -= value;
            }
        }
        public event OnGameOverEvent OnGameOver
        {
            add
            {
                _gameOver += value;
            }
            remove
            {
                _gameOver -= value;

            }
        }
        public GameBase(byte aWidth, byte aHeight, byte aBombCount)
        {
            _field = new Field(aWidth, aHeight, aBombCount);
            this.Restart();
        }
        /// <summary>
        /// Takes an existing Field but still calls Restart, which runs Init on it.
        /// </summary>
        public GameBase(ref Field aField)
        {
            _field = aField;
            this.Restart();
        }

        public bool IsMultiplayer()
        {
            return (this is MultiPlayerGame);
        }
        public Player CurrentPlayer
        {
            get { return _currentPlayer; }
            set { _currentPlayer = value; }
        }
        public CellState GetFlagColorOfCurrentPlayer()
        {
            // Blue gets blue flags; Red, and also None after game over, get red.
            if (this.CurrentPlayer == Player.Blue)
                return CellState.FlagBlue;
            else
                return CellState.FlagRed;
        }

        public int ClosedCount
        {
            get { return _closedCount; }
            set { _closedCount = value; }
        }
        public int FlagCountRed
        {
            get { return _flagCountRed; }
        }
        public int FlagCountBlue
        {
            get { return _flagCountBlue; }
        }
        public int FlagCount
        {
            get { return _flagCountBlue + _flagCountRed; }
        }


        public void Restart()
        {
            _currentPlayer = Player.Red;
            _field.Init();
            _flagCountBlue = 0;
            _flagCountRed = 0;
            // ClosedCount starts at the number of cells, e.g. 81 on a 9 by 9 field.
            ClosedCount = _field.Width * _field.Height;
        }

        protected void GameOver(Player TheWinner)
        {
            // The player is set to None before the event fires, so handlers already see IsGameOver
            // as true.
            _currentPlayer = Player.None;
            if (_gameOver != null) _gameOver(TheWinner);
        }
        public bool IsGameOver()
        {
            return (_currentPlayer == Player.None);
        }
        public byte GetLastX() { return _lastX; }
        public byte GetLastY() { return _lastY; }
        public virtual void ClickCell(byte x, byte y)
        {
            // The position is stored before opening so drawing can tell which bomb was hit last.
            _lastX = x; _lastY = y;
            ClickCellIntern(x, y);
        }
        private void ClickCellIntern(byte x, byte y)
        {
            if (CurrentPlayer == Player.None) return;
            // Already open cells end the flood-fill recursion, so each cell opens at most once.
            if (_field.CellStates[x, y] == CellState.Open) return;
            CellState OldCellState = _field.CellStates[x, y];
            // Flagged cells are opened here too; only Open is skipped.
            _field.CellStates[x, y] = CellState.Open;
            CellChanged(x, y, OldCellState, _field.CellStates[x, y]);
            if (_field.Bombs[x, y] == 0) ClickOnEmptyCell(x, y);
        }

        public void CellChanged(byte x, byte y, CellState BeforeState, CellState AfterState)
        {
            // A transition to the same state changes no counter and raises nothing. Closed to
            // FlagRed adds one red flag, and FlagRed back to Closed removes it.
            if (BeforeState == AfterState) return;
            if (AfterState == CellState.Open)
                ClosedCount -= 1;
            if (AfterState == CellState.FlagRed)
                _flagCountRed++;
            if (BeforeState == CellState.FlagRed && AfterState == CellState.Closed)
                _flagCountRed--;
            if (AfterState == CellState.FlagBlue)
                _flagCountBlue++;
            if (BeforeState == CellState.FlagBlue && AfterState == CellState.Closed)
                _flagCountBlue--;
            if (_cellChanged != null)
                _cellChanged(x, y);
        }
        private void ClickOnEmptyCell(byte x, byte y)
        {
            if (_field.Bombs[x, y] == 0)
            {
                // Visits the 3 by 3 block around the cell, including itself, which is already open
                // and returns at once, and skips positions outside 1..Width and 1..Height.
                for (int i = -1; i <= 1; i++)
                    for (int j = -1; j <= 1; j++)
                        if (x + i >= 1 && y + j >= 1 && x + i <= _field.Width && y + j <= _field.Height)
                            ClickCellIntern((byte)(x + i), (byte)(y + j));
            }
        }
    }
}
