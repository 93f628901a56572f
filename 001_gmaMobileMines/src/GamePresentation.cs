/*
 * Draws an IGame onto a given Graphics and turns screen points into cell clicks or flag requests.
 * It subscribes to the game's cell-changed event, so each cell is repainted as soon as the game
 * changes it. On game over it repaints the whole field to reveal bombs and wrong flags, then
 * passes the winner on; in multiplayer it also relays move changes. Cells are laid out in
 * ElementWidth by ElementHeight boxes, with cell (1,1) at the given offsets. The images come from
 * embedded GIF resources loaded in the constructor.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using gma.Mobile.Mines;

namespace gma.Mobile.Mines
{
    public class GamePresentation
    {
        private OnGameOverEvent _gameOver;
        private OnMovePassedEvent _movePassed;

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

        #region Event handler code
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
        private IGame _game;
        /// <summary>
        /// Pixel position of the top-left corner of cell (1,1) on the Graphics.
        /// </summary>
        private int xOffset = 0;
        private int yOffset = 0;
        /// <summary>
        /// Size of one cell in pixels, 17 by default; setting it does not trigger a redraw.
        /// </summary>
        private byte _elementWidth = DEFAULT_ELEMENTWIDTH;
        private byte _elementHeight = DEFAULT_ELEMENTHEIGHT;
        public const byte DEFAULT_ELEMENTWIDTH = 17;
        public const byte DEFAULT_ELEMENTHEIGHT = 17;
        private Graphics grp;
        private System.Drawing.Image imgBombExplode;
        private System.Drawing.Image imgBombNormal;
        private System.Drawing.Image imgBombWrong;
        private System.Drawing.Image imgFlagBlue;
        private System.Drawing.Image imgFlagRed;
        public GamePresentation(ref IGame aGame, Graphics aGraphics, int aXOffset, int aYOffset)
        {
            _game = aGame;
            grp = aGraphics;
            xOffset = aXOffset;
            yOffset = aYOffset;
            System.Reflection.Assembly asm = System.Reflection.Assembly.GetExecutingAssembly();
            imgBombExplode = new Bitmap(asm.GetManifestResourceStream("gma.Mobile.Mines.img.Exploded.gif"));
            imgBombNormal = new Bitmap(asm.GetManifestResourceStream("gma.Mobile.Mines.img.Bomb.gif"));
            imgBombWrong = new Bitmap(asm.GetManifestResourceStream("gma.Mobile.Mines.img.Mistake.gif"));
            imgFlagBlue = new Bitmap(asm.GetManifestResourceStream("gma.Mobile.Mines.img.FlagBlue.gif"));
            imgFlagRed = new Bitmap(asm.GetManifestResourceStream("gma.Mobile.Mines.img.FlagRed.gif"));
            // Attaches the drawing handlers to the game; none are removed anywhere in this class.
            _game.OnCellChanged += new OnCellChangedEvent(drawCell);
            _game.OnGameOver += new OnGameOverEvent(GameOver);
            // Only MultiPlayerGame exposes OnMovePassed, so the cast is guarded by the type test
            // inside IsMultiplayer.
            if (_game.IsMultiplayer())
                ((MultiPlayerGame)_game).OnMovePassed += new OnMovePassedEvent(MovePassed); 
        }
        public void MovePassed(Player CurrentPlayer)
		{
			if (_movePassed != null) _movePassed(CurrentPlayer);
		}
		public void GameOver(Player TheWinner)
		{
            // Redraws everything first so that, with the game now over, each cell shows its bomb
            // or wrong flag before listeners react.
            Redraw();
			if (_gameOver != null) _gameOver(TheWinner);
		}


        public byte ElementWidth
        {
            get { return _elementWidth; }
            set { _elementWidth = value; }
        }
        public byte ElementHeight
        {
            get { return _elementHeight; }
            set { _elementHeight = value; }
        }

        private static Font textFont = new Font("Impact", 10.0F, FontStyle.Bold);
        private static Pen blackPen = new Pen(Color.Black);
        /// <summary>
        /// Shared by all instances; its color is changed per digit in drawOpenedCell right before
        /// each DrawString.
        /// </summary>
        private static SolidBrush textBrush = new SolidBrush(Color.Red);
        private static SolidBrush grayBrush = new SolidBrush(Color.LightGray);
        private static SolidBrush whiteBrush = new SolidBrush(Color.White);

        private void drawOpenedCell(byte i, byte j)
        {
            // Cell origin: with offset 0 and width 17, cell 3 starts at x 34.
            int x = xOffset + (i - 1) * ElementWidth;
            int y = yOffset + (j - 1) * ElementHeight;

            // Inset by one pixel so the black border drawn by drawCell stays visible.
            grp.FillRectangle(whiteBrush, new Rectangle(x + 1, y + 1, ElementWidth - 2, ElementHeight - 2));
            // Values 1 to 8 are drawn as colored digits, and 9 is drawn as a bomb image.
            switch (_game.GetField().Bombs[i, j])
            {
                case 0: return; //Empty cell;
                case 1:
                    textBrush.Color = Color.Blue;
                    break;
                case 2:
                    textBrush.Color = Color.Green;
                    break;
                case 3:
                    textBrush.Color = Color.Red;
                    break;
                case 4:
                    textBrush.Color = Color.DarkBlue;
                    break;
                case 5:
                    textBrush.Color = Color.DarkRed;
                    break;
                case 6:
                    textBrush.Color = Color.Purple;
                    break;
                case 7:
                    textBrush.Color = Color.Violet;
                    break;
                case 8:
                    textBrush.Color = Color.RosyBrown;
                    break;
                case 9:
                    // The bomb at the last clicked position is drawn exploded, the others plain.
                    if ((_game.GetLastX() == i) && (_game.GetLastY() == j))
                        grp.DrawImage(imgBombExplode, x + 1, y + 1);
                    else
                        grp.DrawImage(imgBombNormal, x + 1, y + 1);
                    return; //Bomb
            }
            // The digit is drawn 5 pixels in from the left edge, in the color just set on
            // textBrush.
            grp.DrawString(_game.GetField().Bombs[i, j].ToString(), textFont, textBrush, new RectangleF(x + 5, y + 1, ElementWidth - 5, ElementHeight - 3));
            
        }

        /// <summary>
        /// Repaints one cell from its state; the game calls it on every change, and both Redraw
        /// overloads call it for their cells.
        /// </summary>
        private void drawCell(byte i, byte j)
        {
            int x = xOffset + (i - 1) * ElementWidth;
            int y = yOffset + (j - 1) * ElementHeight;

            // The border goes first, and each state's fill or image then goes inside it.
            grp.DrawRectangle(blackPen, new Rectangle(x, y, ElementWidth, ElementHeight));
            switch (_game.GetField().CellStates[i, j])
            {
                case CellState.Closed:
                    grp.FillRectangle(grayBrush, new Rectangle(x + 1, y + 1, ElementWidth - 2, ElementHeight - 2));
                    break;
                case CellState.FlagRed:
                    grp.DrawImage(imgFlagRed, x + 1, y + 1);
                    break;
                case CellState.FlagBlue:
                    grp.DrawImage(imgFlagBlue, x + 1, y + 1);
                    break;
                case CellState.Open:
                    drawOpenedCell(i, j);
                    break;
            }
            // After game over, closed cells are drawn as if opened, which shows their bombs and
            // counts, and flags on cells with no bomb get the mistake image over them.
            if (_game.IsGameOver())
            {
                switch (_game.GetField().CellStates[i, j])
                {
                    case CellState.Closed:
                        drawOpenedCell(i, j);
                        break;
                    case CellState.FlagRed:
                    case CellState.FlagBlue:
                        if (_game.GetField().Bombs[i, j] != 9)
                            grp.DrawImage(imgBombWrong, x + 1, y + 1);
                        break;
                }
            }

            // Lets pending window messages run after each cell, so a long flood fill shows
            // progress.
            Application.DoEvents();
        }
        public void Click(int x, int y) { ClickInternal(x, y, false); }
        public void SetFlag(int x, int y) { ClickInternal(x, y, true); }
        private void ClickInternal(int x, int y, bool IsSetFlag)
        {
            // Once the game is over, clicks and flag requests do nothing.
            if (_game.IsGameOver()) return;
            // Points left of or above the field would map to cell 0 or 1, so they have no effect;
            // coordinates past the field's arrays throw IndexOutOfRangeException, which is
            // swallowed so the click has no effect either.
            if (x < xOffset || y < yOffset) return;
            try
            {
                // The division is on ints before the float cast, so Floor changes nothing and the
                // result truncates toward zero. With x 40, offset 0 and width 17: 40 / 17 = 2,
                // giving cell 3.
                byte i = (byte)(Math.Floor((float)((x - xOffset) / ElementWidth)) + 1);
                byte j = (byte)(Math.Floor((float)((y - yOffset) / ElementHeight)) + 1);
                // SetFlag and ClickCell both receive the same 1-based cell numbers computed above.
                if (IsSetFlag)
                    _game.SetFlag(i, j);
                else
                    _game.ClickCell(i, j);
            }
            catch (System.IndexOutOfRangeException) { }
        }
        public void Redraw()
        {
            // Repaints every cell, 1..Width by 1..Height.
            for (byte i = 1; i <= _game.GetField().Width; i++)
                for (byte j = 1; j <= _game.GetField().Height; j++)
                    drawCell(i, j);
        }
        /// <summary>
        /// Maps a dirty rectangle to the cells it touches and repaints only those. With offset 0,
        /// width 17, Left 20 and Width 40: i1 = 20 / 17 + 1 = 2, i2 = 2 + 40 / 17 + 1 = 5, then
        /// clamped to the field width.
        /// </summary>
        public void Redraw(Rectangle RectangleToRedraw)
        {
            byte i1 = (byte)(Math.Floor((float)((RectangleToRedraw.Left - xOffset) / ElementWidth)) + 1);
            byte j1 = (byte)(Math.Floor((float)((RectangleToRedraw.Top - yOffset) / ElementHeight)) + 1);
            // Keeps the start at cell 1 when the rectangle begins left of or above the field.
            i1 = Math.Max(i1, (byte)1);
            j1 = Math.Max(j1, (byte)1);

            // The extra 1 covers a partly visible cell at the far edge, since the start was
            // truncated.
            byte i2 = (byte)(i1 + Math.Floor((float)(RectangleToRedraw.Width / ElementWidth)) + 1);
            byte j2 = (byte)(j1 + Math.Floor((float)(RectangleToRedraw.Height / ElementHeight)) + 1);
            // Clamped so the loop stops at the last column and row.
            i2 = Math.Min(_game.GetField().Width, i2);
            j2 = Math.Min(_game.GetField().Height, j2);

            for (byte i = i1; i <= i2; i++)
                for (byte j = j1; j <= j2; j++)
                    drawCell(i, j);

        }

    }
}
