/*
 * Runs the game window: it draws the face, the flag button and, through GamePresentation, the
 * field, and it turns taps into cell clicks or flag placements. The menu starts a singleplayer
 * game or a multiplayer game, played hot-seat or over an IGameComm link; each start replaces _game
 * and _gamePresentation and cancels any pending network receive. In network play a local tap is
 * applied, sent as a move, and then WaitForMove keeps receiving and replaying the other side's
 * moves until it is the local turn again. A 250 ms timer drives the seconds counter and the flag
 * blink, and three embedded WAV resources stay pinned in memory and are played asynchronously.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using System.Reflection;
using System.IO;
using System.Runtime.InteropServices;


namespace gma.Mobile.Mines
{
	public class frmMain : System.Windows.Forms.Form
	{
		/// <summary>
		/// Takes the sound as a byte array, so with SND_MEMORY the WAV data is played straight from
		/// the buffer.
		/// </summary>
		[DllImport("CoreDll.DLL",EntryPoint="PlaySound",SetLastError=true)]
		private extern static int WCE_PlaySoundBytes(byte[] szSound, IntPtr hMod, int SoundPlayFlags);

		private const string TIMER_TEXT = "Time: {0}";

		enum FaceState : short
		{
			Smile	= 0,
			Scared	= 1,
			Sad	= 2,
		}
		enum SoundType : short 
		{
			Explode	= 0,
			Plop		= 1,
			Siren 	= 2,
			Tada		= 3
		}
		enum SoundPlayFlags : int
		{
			SND_SYNC 	= 0x0000,  //play synchronously (default) 
			SND_ASYNC 	= 0x0001,  //play asynchronously 
			SND_NODEFAULT = 0x0002, //silence (!default) if sound not found 
			SND_MEMORY 	= 0x0004,  //pszSound points to a memory file 
			SND_LOOP 	= 0x0008,  //loop the sound until next sndPlaySound 
			SND_NOSTOP 	= 0x0010,  //don't stop any currently playing sound 
			SND_NOWAIT 	=  0x00002000, //don't wait if the driver is busy 
			SND_ALIAS 	=  0x00010000, //name is a registry alias 
			SND_ALIAS_ID 	= 0x00110000, //alias is a predefined ID 
			SND_FILENAME 	= 0x00020000, //name is file name 
			SND_RESOURCE 	= 0x00040004  //name is resource name or atom 
		};

		private MainMenu 	mainMenuMines;
		private MenuItem 	menuGame;
		private MenuItem 	menuNewGame;
		private Timer 		timer;
		private Label 		labelTime;
		private MenuItem 	menuAbout;
		private MenuItem 	menuItemQuit;
		private MenuItem 	menuNewMultiGame;
		private Label labelBlue;
		private Label labelRed;

		private GamePresentation _gamePresentation;
		/// <summary>
		/// Both are replaced by every new game; WaitForMove compares _game against its captured
		/// copy to notice the replacement.
		/// </summary>
		private IGame _game;


		private Rectangle 	rcField;
		/// <summary>
		/// Made once at load and used for all drawing outside Paint.
		/// </summary>
		private Graphics 	grp;
		private GameMode 	gameMode;
		private bool showMsgBoxWhenMovePass;
		private IGameComm	comm;
		/// <summary>
		/// False only on the host until its first move carries the field across.
		/// </summary>
		private bool		fieldSent;

		/// <summary>
		/// When on, a field tap sets a flag instead of opening the cell.
		/// </summary>
		private bool    	FlagModeOn;
		/// <summary>
		/// fourCounter counts 250 ms ticks, so four of them add one second to timerCount.
		/// </summary>
		private int    	timerCount,fourCounter;

		private Image   	imageSmile;
		private Image   	imageScare;
		private Image   	imageSad;
		private Image 	imageFlagWhite;
		private Image 	imageFlagBlue;
		private Rectangle 	rcBlinkingFlag;

		private bool 		_flagBlinkOn;
		private Rectangle 	rcGameStart;
		private FaceState 	_faceState;

		private byte[]    soundSiren;
		private byte[]    soundExplode;
		private byte[]	soundPlop;
		private GCHandle[]	soundPins;



		/// <summary>
		/// The field is drawn at (1, 30); the face and the flag button sit in the strip above it.
		/// </summary>
		public frmMain()
		{
			InitializeComponent();
			rcField = new Rectangle(1, 30, Field.DEFAULT_WIDTH * GamePresentation.DEFAULT_ELEMENTWIDTH,
				Field.DEFAULT_HEIGHT * GamePresentation.DEFAULT_ELEMENTHEIGHT);
			rcGameStart = new Rectangle(106, 3, 24, 24);
			rcBlinkingFlag = new Rectangle(208, 3, 24, 24);
			// Leaves a 2-pixel margin right of and below the field.
			this.ClientSize = new Size(rcField.Right + 2, rcField.Bottom + 2);
			this.Closed += new System.EventHandler(this.frmMain_Closed);
		}

		protected override void Dispose( bool disposing )
		{
			// A sound still playing is stopped before its buffer is let go.
			if(soundPins != null)
			{
				WCE_PlaySoundBytes(null,IntPtr.Zero,0);
				foreach(GCHandle pin in soundPins)
					pin.Free();
				soundPins = null;
			}
			base.Dispose( disposing );
		}

		private void InitializeComponent()
		{
			System.Resources.ResourceManager resources = new System.Resources.ResourceManager(typeof(frmMain));

			this.mainMenuMines = new System.Windows.Forms.MainMenu();
			this.menuGame = new System.Windows.Forms.MenuItem();
			this.menuNewGame = new System.Windows.Forms.MenuItem();
			this.menuNewMultiGame = new System.Windows.Forms.MenuItem();
			this.menuAbout = new System.Windows.Forms.MenuItem();
			this.menuItemQuit = new System.Windows.Forms.MenuItem();
			this.timer = new System.Windows.Forms.Timer();
			this.labelTime = new System.Windows.Forms.Label();
            this.labelBlue = new System.Windows.Forms.Label();
            this.labelRed = new System.Windows.Forms.Label();
			// 
			// mainMenuMines
			// 
			this.mainMenuMines.MenuItems.Add(this.menuGame);
			this.menuGame.MenuItems.Add(this.menuNewGame);
			this.menuGame.MenuItems.Add(this.menuNewMultiGame);
			this.menuGame.MenuItems.Add(this.menuAbout);
			this.menuGame.MenuItems.Add(this.menuItemQuit);
			this.menuGame.Text = "Game";
			// 
			// menuNewGame
			// 
			this.menuNewGame.Text = "New Singleplayer Game";
			this.menuNewGame.Click += new System.EventHandler(this.menuNewGame_Click);
			// 
			// menuNewMultiGame
			// 
			this.menuNewMultiGame.Text = "New Multiplayer Game";
			this.menuNewMultiGame.Click += new System.EventHandler(this.menuNewMultiGame_Click);
			// 
			// menuAbout
			// 
			this.menuAbout.Text = "About";
			this.menuAbout.Click += new System.EventHandler(this.menuAbout_Click);
			// 
			// menuItemQuit
			// 
			this.menuItemQuit.Text = "Quit";
			this.menuItemQuit.Click += new System.EventHandler(this.menuItemQuit_Click);
			// 
			// timer
			// 
			this.timer.Interval = 250;
			this.timer.Tick += new System.EventHandler(this.timer_Tick);
			// 
			// labelTime
			// 
            this.labelTime.Font = new System.Drawing.Font("Microsoft Sans Serif", 10F, System.Drawing.FontStyle.Bold);
			this.labelTime.Location = new System.Drawing.Point(8, 8);
			this.labelTime.Size = new System.Drawing.Size(88, 20);
			this.labelTime.Text = frmMain.TIMER_TEXT;
            // 
            // labelBlue
            // 
            this.labelBlue.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.labelBlue.ForeColor = System.Drawing.Color.Blue;
            this.labelBlue.Location = new System.Drawing.Point(152, 8);
            this.labelBlue.Size = new System.Drawing.Size(28, 20);
            this.labelBlue.Text = "0";
            this.labelBlue.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // labelRed
            // 
            this.labelRed.Font = new System.Drawing.Font("Microsoft Sans Serif", 12F, System.Drawing.FontStyle.Bold);
            this.labelRed.ForeColor = System.Drawing.Color.Red;
            this.labelRed.Location = new System.Drawing.Point(56, 8);
            this.labelRed.Size = new System.Drawing.Size(28, 20);
            this.labelRed.Text = "0";
            this.labelRed.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            // 
            // frmMain
            // 
            this.Controls.Add(this.labelRed);
            this.Controls.Add(this.labelBlue);
			this.Controls.Add(this.labelTime);
			this.Icon = ((System.Drawing.Icon)(resources.GetObject("$this.Icon")));
			this.Menu = this.mainMenuMines;
			this.Text = "Mines";
			this.KeyDown += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyDown);
			this.MouseDown += new System.Windows.Forms.MouseEventHandler(this.frmMain_MouseDown);
			this.Click += new System.EventHandler(this.frmMain_Click);
			this.Load += new System.EventHandler(this.frmMain_Load);
			this.MouseUp += new System.Windows.Forms.MouseEventHandler(this.frmMain_MouseUp);
			this.KeyUp += new System.Windows.Forms.KeyEventHandler(this.frmMain_KeyUp);
			this.Paint += new System.Windows.Forms.PaintEventHandler(this.frmMain_Paint);

		}

		static void Main() 
		{
			Application.Run(new frmMain());
		}

		private void frmMain_Load(object sender, System.EventArgs e)
		{
			// Graphics, images and sounds must all exist before the first game draws or plays
			// anything, so they come before menuNewGame_Click.
			grp = this.CreateGraphics();
			InitilizeImages();
            InitilizeSounds();
            menuNewGame_Click(sender, e);
		}

		/// <summary>
		/// Raised through OnMovePassed; the label of the player to move is enabled and the other is
		/// dimmed.
		/// </summary>
		public void MovePassed(Player CurrentPlayer)
		{
			PlaySound(SoundType.Siren);
            if (showMsgBoxWhenMovePass)
                MessageBox.Show(string.Format("Now is {0}'s Turn.",CurrentPlayer.ToString()));
            labelBlue.Enabled = (CurrentPlayer == Player.Blue);
            labelRed.Enabled = (CurrentPlayer == Player.Red);
		}

		public void GameOver(Player TheWinner)
		{
			CurrentFaceState = FaceState.Smile;
			timer.Enabled = false;
            // In singleplayer the local player is Red, so a Red winner is shown as a win and any
            // other result as a loss with the sad face.
            if (! this._game.IsMultiplayer())
            {
                if (TheWinner == Player.Red)
                {
                    PlaySound(SoundType.Tada);
                    MessageBox.Show("Congratulations, you win!", "Game over");
                }
                else
                {
                    CurrentFaceState = FaceState.Sad;
                    PlaySound(SoundType.Explode);
                    MessageBox.Show("Sorry, you loose!", "Game over");
                }
            }
            else
                MessageBox.Show(string.Format("Player {0} win.",TheWinner.ToString()), "Game over");
		}

		private void frmMain_Click(object sender, System.EventArgs e)
		{
			// MousePosition is in screen coordinates; PointToClient makes it client-relative for
			// the hit tests.
			Point p = PointToClient(Control.MousePosition);
			int x = p.X;
			int y = p.Y;

			// The flag button only toggles flag mode and never reaches the field.
			if(rcBlinkingFlag.Contains(x,y))
			{
				FlagModeOn = !FlagModeOn;
				return;
			}
			// In a network game a click moves only in this side's turn; the move is made on the
			// other side too, and then this side waits for the other's moves.
			if(comm != null)
			{
				if(!rcField.Contains(x,y) || ((GameBase)_game).CurrentPlayer != LocalPlayer)
					return;
				// The tap is applied locally first so the game has already moved on to the other
				// player when WaitForMove checks whose turn it is.
				FieldClick(x,y);
				SendMove(x,y);
				WaitForMove();
				return;
			}
			FieldClick(x,y);
		}

		/// <summary>
		/// Used for local taps and for remote moves alike; a point outside rcField leaves the board
		/// alone but still refreshes the multiplayer flag counts.
		/// </summary>
		private void FieldClick(int x, int y)
		{
			if(rcField.Contains(x,y))
			{
			    if(_gamePresentation != null)
                {
			        if(!FlagModeOn)
                        _gamePresentation.Click(x,y);
			        else
                        _gamePresentation.SetFlag(x,y);
                }
			}
            if (this._game.IsMultiplayer())
            {
                labelBlue.Text = ((MultiPlayerGame)this._game).FlagCountBlue.ToString();
                labelRed.Text = ((MultiPlayerGame)this._game).FlagCountRed.ToString();
            }
		}

		private void frmMain_MouseDown(object sender, System.Windows.Forms.MouseEventArgs e)
		{
            // The scared face shows only while the game runs and the press lands inside the field.
            if (this._game.IsGameOver())
                return;
			Point p = PointToClient(Control.MousePosition);
			int x = p.X;
			int y = p.Y;
			if(rcField.Contains(x,y))
			    if(_gamePresentation != null)
				    CurrentFaceState = FaceState.Scared;
		}
		private void frmMain_MouseUp(object sender, System.Windows.Forms.MouseEventArgs e) 
		{
            if (this._game.IsGameOver())
                return;
			CurrentFaceState = FaceState.Smile; 
		}
		private void frmMain_KeyDown(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			// Holding Up or Enter keeps flag mode on until the key is released.
			if(e.KeyCode  == Keys.Up ||(e.KeyCode == Keys.Enter)) 
				FlagModeOn = true;			
		}

		private void frmMain_KeyUp(object sender, System.Windows.Forms.KeyEventArgs e)
		{
			if(e.KeyCode  == Keys.Up || (e.KeyCode == Keys.Enter))  
				FlagModeOn = false;			
		}

		private void menuNewGame_Click(object sender, System.EventArgs e)
		{
			// Ending a pending network wait first lets a blocked WaitForMove loop see that comm
			// has changed.
			StopWaiting();
		    this._game = new SinglePlayerGame(Field.DEFAULT_WIDTH,Field.DEFAULT_HEIGHT,Field.DEFAULT_BOMBCOUNT);
			_gamePresentation = new GamePresentation(ref _game,grp,1,30);
			_gamePresentation.OnGameOver+=new OnGameOverEvent(this.GameOver);
			timerCount = 0;
			fourCounter = 0;
			// Turning the timer off and then on restarts it on a fresh interval.
			this.timer.Enabled = false;
			this.timer.Enabled = true;
			this.labelTime.Text = string.Format(TIMER_TEXT,0);
			this.labelTime.Visible = true;
            this.labelRed.Visible = false;
            this.labelBlue.Visible = false;

			CurrentFaceState = FaceState.Smile;
			FlagModeOn = false;
			_gamePresentation.Redraw();
		}
		private void menuNewMultiGame_Click(object sender, System.EventArgs e)
		{
			frmStartMultiplayer frm = new frmStartMultiplayer();
			if (DialogResult.OK != frm.ShowDialog())
				return;
			StopWaiting();
			gameMode = frm.GameMode;
			showMsgBoxWhenMovePass = frm.ShowMessageBoxWhenMovePass;
			// The host plays Red and sends its field with its first move; the guest plays Blue.
			if (gameMode != GameMode.HotSeat)
				comm = frm.Comm;
			// Only the host still has its field to send.
			fieldSent = (gameMode != GameMode.Host);
			this._game = new MultiPlayerGame(Field.DEFAULT_WIDTH,Field.DEFAULT_HEIGHT,Field.DEFAULT_BOMBCOUNT);
			_gamePresentation = new GamePresentation(ref _game,grp,1,30);
			_gamePresentation.OnGameOver+=new OnGameOverEvent(this.GameOver);
			_gamePresentation.OnMovePassed+=new OnMovePassedEvent(this.MovePassed);
			timerCount = 0;
			this.timer.Enabled = false;
			this.labelTime.Visible = false;
            this.labelRed.Visible = true;
            this.labelBlue.Visible = true;
            this.labelRed.Text = 0.ToString();
            this.labelBlue.Text = 0.ToString();
			CurrentFaceState = FaceState.Smile;
			_gamePresentation.Redraw();
			// For whichever side already has the turn, WaitForMove returns at once.
			if (comm != null)
				WaitForMove();
		}

		private Player LocalPlayer
		{
			// The guest plays Blue; host and hot-seat play Red.
			get { return (gameMode == GameMode.Guest) ? Player.Blue : Player.Red; }
		}

		/// <summary>
		/// A move is the clicked point as two shorts; the host's first move carries its Bombs after
		/// them.
		/// </summary>
		private void SendMove(int x, int y)
		{
			// With the default 14x14 field, Bombs is 15x15 = 225 bytes, so the host's first move
			// is 229 bytes and every later move is 4.
			byte[] move = new byte[4 + (fieldSent ? 0 : _game.GetField().Bombs.Length)];
			BitConverter.GetBytes((short)x).CopyTo(move, 0);
			BitConverter.GetBytes((short)y).CopyTo(move, 2);
			// Buffer.BlockCopy copies the 2D array in row-major order; once fieldSent is true the
			// count is 0 and nothing is copied.
			Buffer.BlockCopy(_game.GetField().Bombs, 0, move, 4, move.Length - 4);
			fieldSent = true;
			comm.Send(move);
		}

		/// <summary>
		/// Makes the other side's moves while it is its turn. A receive that ends empty (time-out
		/// or cancel) is tried again until the game is over or replaced or the window is closed.
		/// </summary>
		private void WaitForMove()
		{
			// The captured game and link let the loop stop once a new game or StopWaiting replaces
			// the fields, and let it drop a move received after that.
			IGame game = _game;
			IGameComm gameComm = comm;
			while (comm == gameComm && _game == game && !game.IsGameOver()
				&& ((GameBase)game).CurrentPlayer != LocalPlayer)
			{
				byte[] move = gameComm.Receive();
				if (move.Length < 4 || comm != gameComm || _game != game)
					continue;
				// A 4-byte move copies nothing; the host's first move overwrites the guest's own
				// random mines, so both sides play the same field.
				Buffer.BlockCopy(move, 4, game.GetField().Bombs, 0, move.Length - 4);
				FieldClick(BitConverter.ToInt16(move, 0), BitConverter.ToInt16(move, 2));
			}
		}

		private void StopWaiting()
		{
			// Clearing comm makes WaitForMove's comm == gameComm check fail, which ends its loop.
			if (comm != null)
				comm.CancelReceive();
			comm = null;
		}

		private void frmMain_Closed(object sender, System.EventArgs e)
		{
			StopWaiting();
		}

		private void menuAbout_Click(object sender, System.EventArgs e)
		{
			MessageBox.Show("Author:Jane Doe\n\r"+"jane.doe@example.com","About");
		}
		private void menuItemQuit_Click(object sender, System.EventArgs e)
		{
			Application.Exit();
		}

		private void frmMain_Paint(object sender, System.Windows.Forms.PaintEventArgs e)
		{
			// The face is always redrawn and the flag button only in singleplayer; the field
			// redraws only the invalidated clip rectangle.
			RedrawFace();
            if (! this._game.IsMultiplayer())
                RedrawFlag();
			if(_gamePresentation != null)
    			_gamePresentation.Redraw(e.ClipRectangle);
		}

		private void timer_Tick(object sender, System.EventArgs e)
		{
			fourCounter++;
			if(fourCounter==4)
			{
				// The counter stops at 999.
				if(timerCount <999)
					timerCount++;
				this.labelTime.Text = string.Format(TIMER_TEXT,timerCount);
				fourCounter = 0;
			}
			// The flag blinks only in singleplayer, where the flag image is drawn, and turns white
			// again once flag mode is off.
			if(!this._game.IsMultiplayer())
            {
                if(FlagModeOn)
			        FlagBlinkOn = !FlagBlinkOn;
                else if(FlagBlinkOn)
                    FlagBlinkOn = false;
            }
		}

		private void InitilizeImages()
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			imageSmile = new Bitmap(asm.GetManifestResourceStream(@"gma.Mobile.Mines.img.GameOk.gif"));
			imageScare = new Bitmap(asm.GetManifestResourceStream(@"gma.Mobile.Mines.img.GameOh.gif"));
			imageSad   = new Bitmap(asm.GetManifestResourceStream(@"gma.Mobile.Mines.img.GameOver.gif"));
			imageFlagWhite = new Bitmap(asm.GetManifestResourceStream(@"gma.Mobile.Mines.img.PlayFlag.gif"));
			imageFlagBlue  = new Bitmap(asm.GetManifestResourceStream(@"gma.Mobile.Mines.img.PlayFlagBlink.gif"));
		}

		private bool FlagBlinkOn
		{
			get{return _flagBlinkOn;}
			// The setter redraws at once through grp, so every blink tick shows up without a
			// Paint.
			set{_flagBlinkOn = value;RedrawFlag();}
		}
		private void RedrawFlag()
		{
			if(_flagBlinkOn)
				grp.DrawImage(imageFlagBlue,rcBlinkingFlag.Left,rcBlinkingFlag.Top);
			else
				grp.DrawImage(imageFlagWhite,rcBlinkingFlag.Left,rcBlinkingFlag.Top);
		}

		private FaceState CurrentFaceState
		{
			get{ return _faceState;}
			// Setting the face redraws it immediately, like FlagBlinkOn.
			set{ _faceState = value;	RedrawFace();}
		}
		private void RedrawFace()
		{
			Image img;
			switch(_faceState)
			{
				case FaceState.Sad:
					img = imageSad;	
					break;
				case FaceState.Scared:
					img = imageScare;
					break;
				// Smile and any other value use the smiling image.
				default:
					img = imageSmile;
					break;
			}
			grp.DrawImage(img,rcGameStart.Left,rcGameStart.Top);
		}

		private void InitilizeSounds()
		{
			Assembly asm = Assembly.GetExecutingAssembly();
			Stream stream;
			// Each WAV resource is read whole into its own buffer, sized from the stream length.
			stream = asm.GetManifestResourceStream(@"gma.Mobile.Mines.sound.siren.wav");
			soundSiren = new byte[stream.Length];
			stream.Read(soundSiren,0,(int)stream.Length);
			stream.Close();

			stream = asm.GetManifestResourceStream(@"gma.Mobile.Mines.sound.explode.wav");
			soundExplode = new byte[stream.Length];
			stream.Read(soundExplode,0,(int)stream.Length);
			stream.Close();
			
			stream = asm.GetManifestResourceStream(@"gma.Mobile.Mines.sound.plop.wav");
			soundPlop = new byte[stream.Length];
			stream.Read(soundPlop,0,(int)stream.Length);
			stream.Close();

			// SND_ASYNC reads a buffer after PlaySound returns, so the buffers stay pinned until
			// Dispose.
			soundPins = new GCHandle[] { GCHandle.Alloc(soundSiren,GCHandleType.Pinned),
				GCHandle.Alloc(soundExplode,GCHandleType.Pinned), GCHandle.Alloc(soundPlop,GCHandleType.Pinned) };
		}
		private void PlaySound(SoundType aSound)
		{
			byte[] bs = null;
			switch(aSound)
			{
				case SoundType.Explode:
					bs = soundExplode;
					break;
				case SoundType.Siren:
					bs = soundSiren;
					break;
				case SoundType.Plop:
					bs = soundPlop;
					break;
			}
			// A sound type with no buffer plays nothing.
			if(bs != null)
				WCE_PlaySoundBytes(bs,IntPtr.Zero,(int)(SoundPlayFlags.SND_ASYNC | SoundPlayFlags.SND_MEMORY));
		}
	}
}
