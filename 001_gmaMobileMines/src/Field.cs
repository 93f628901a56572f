/*
 * Holds a minefield as a 1-based grid. Bombs holds ISBOMB for a mine, or otherwise the number of
 * mines around the cell, and CellStates holds each cell's state. Both arrays get one extra row and
 * column, so indexes 1..Width and 1..Height are used directly and this code never touches index 0.
 * Init sets every cell to 0 and Closed, then drops BombCount mines on distinct random cells, and
 * each drop raises its neighbours' counts. One lazily made Random is shared by all fields.
 */
namespace gma.Mobile.Mines
{
	using System;
			
	public partial class Field
	{
		public const byte DEFAULT_WIDTH     = 14;
		public const byte DEFAULT_HEIGHT    = 14;
		public const byte DEFAULT_BOMBCOUNT = 25;

		/// <summary>
		/// A cell has at most 8 neighbours, so 9 can never be a neighbour count.
		/// </summary>
		public const byte ISBOMB = 9;

		private byte[,] 	_bombs;
		private CellState[,]  _cellStates;
		private static Random    _randomGenerator;
		private byte _width     = DEFAULT_WIDTH;
		private byte _height    = DEFAULT_HEIGHT;
		private byte _bombCount = DEFAULT_BOMBCOUNT;

		public Field() : this(DEFAULT_WIDTH,DEFAULT_HEIGHT,DEFAULT_BOMBCOUNT)
		{
		}
		public Field(byte aWidth, byte aHeight, byte aBombCount)
		{
			_width     = aWidth;
			_height    = aHeight;
			_bombCount = aBombCount;
			_bombs 		= new byte[Width+1,Height+1];
			_cellStates = new CellState[Width+1,Height+1];
            Init();
		}

		public byte Width
		{
			get{ return _width;}
			set{ _width = value;}
		}
		public byte Height
		{
			get{ return _height;}
			set{ _height = value;}
		}
		public byte BombCount
		{
			get{ return _bombCount;}
			set{ _bombCount = value;}
		}
 
		public byte[,] Bombs
		{
			get{ return _bombs;	}
		}

		public CellState[,] CellStates
		{
			get{ return _cellStates;	}
		}


		/// <summary>
		/// Made on first use, seeded from the current millisecond, then advanced by as many draws
		/// as the current second (0 to 59).
		/// </summary>
		private static Random RandomGenerator{
			get{ 
				if(_randomGenerator == null)
				{
					_randomGenerator = new Random(DateTime.Now.Millisecond);
					int iSeed = DateTime.Now.Second;
					for (int i = 0; i < iSeed; i++)
						_randomGenerator.Next(); 
				}
				return _randomGenerator;
			}
		}

		private void clearField()
		{
			for(int cW=1;cW<=Width;cW++)
			{
				for(int cH=1;cH<=Height;cH++)
				{
					Bombs[cW,cH] = 0;
					CellStates[cW,cH] = CellState.Closed;
				}
			}
		}

		private void placeBombs()
		{
			byte w,h,i=1;
			// A draw that hits an existing mine is retried without counting it, so BombCount
			// distinct cells get mines; BombCount must not exceed Width*Height, or the loop never
			// ends.
			while(i<=BombCount)
			{
				// Next's upper bound is exclusive, so this yields 1..Width.
				w = (byte)RandomGenerator.Next(1,Width+1);
				h = (byte)RandomGenerator.Next(1,Height+1);
				if(Bombs[w,h] == ISBOMB)
					continue;
				placeBomb(w,h);
				i++;
			}
		}

		/// <summary>
		/// Marks the cell as a mine and counts it in each neighbour inside the field that is not
		/// a mine itself.
		/// </summary>
		private void placeBomb(byte w, byte h)
		{
			Bombs[w,h] = ISBOMB;
			// The 3x3 loop also visits the cell itself, which the ISBOMB check skips; for example,
			// a mine at (1,1) raises only (1,2), (2,1) and (2,2).
			for(int i=w-1;i<=w+1;i++)
				for(int j=h-1;j<=h+1;j++)
					if(i>=1 && j>=1 && i<=Width && j<=Height && Bombs[i,j] != ISBOMB)
						Bombs[i,j]++;
		}

		public void Init()
		{
            clearField();
			placeBombs();
		}

		/// <summary>
		/// Counts cells that are both mines and still Closed; the non-short-circuit &amp; gives the
		/// same result as &amp;&amp;.
		/// </summary>
		public int BombsLeft()
		{
			int i=0;
			for(int w=1;w<=Width;w++)
			{
				for(int h=1;h<=Height;h++)
					if((CellStates[w,h] == CellState.Closed) & (Bombs[w,h]==ISBOMB))
						i++;
			}
			return i;
		}
	}
}
