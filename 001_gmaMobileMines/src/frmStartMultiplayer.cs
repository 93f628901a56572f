/*
 * Lets the player pick hot seat, host or guest play and, for the network modes, completes a
 * handshake over a UdpComm before closing with OK. Load creates the UdpComm and fills the address
 * and port from it, or disables both network modes when it has no local address. After the dialog
 * closes, the caller reads GameMode, Comm and ShowMessageBoxWhenMovePass. Start runs the handshake
 * for the chosen mode; a failure is logged and leaves the dialog open for another try.
 */
using System;
using System.Windows.Forms;
using System.Drawing;

namespace gma.Mobile.Mines
{
	/// <summary>
	/// Dialog to choose and start a multiplayer game.
	/// </summary>
	public class frmStartMultiplayer : Form
	{
		private Button btnStart;
		private Button btnCancel;
		private RadioButton radioButtonHost;
		private RadioButton radioButtonGuest;
		private TextBox txtHostAdress;
		private NumericUpDown numericUpDownPort;
		private Label labelPort;
		private TextBox textBoxLog;
		private RadioButton radioButtonHotSeat;
		private CheckBox checkBoxShowMessageBoxWhenMovePass;
		private Label labelHostAdress;
		private UdpComm comm;

		public frmStartMultiplayer()
		{
			InitializeComponent();
		}

		protected override void  Dispose(bool disposing)
		{
			base.Dispose(disposing);
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.btnStart = new System.Windows.Forms.Button();
			this.btnCancel = new System.Windows.Forms.Button();
			this.radioButtonHost = new System.Windows.Forms.RadioButton();
			this.radioButtonGuest = new System.Windows.Forms.RadioButton();
			this.txtHostAdress = new System.Windows.Forms.TextBox();
			this.labelHostAdress = new System.Windows.Forms.Label();
			this.numericUpDownPort = new System.Windows.Forms.NumericUpDown();
			this.labelPort = new System.Windows.Forms.Label();
			this.textBoxLog = new System.Windows.Forms.TextBox();
			this.radioButtonHotSeat = new System.Windows.Forms.RadioButton();
			this.checkBoxShowMessageBoxWhenMovePass = new System.Windows.Forms.CheckBox();
			// 
			// btnStart
			// 
			this.btnStart.Location = new System.Drawing.Point(80, 264);
			this.btnStart.Text = "Start";
			this.btnStart.Click += new System.EventHandler(this.btnStart_Click);
			// 
			// btnCancel
			// 
			this.btnCancel.Location = new System.Drawing.Point(160, 264);
			this.btnCancel.Text = "Cancel";
			this.btnCancel.Click += new System.EventHandler(this.btnCancel_Click);
			// 
			// radioButtonHost
			// 
			this.radioButtonHost.Checked = true;
			this.radioButtonHost.Location = new System.Drawing.Point(16, 96);
			this.radioButtonHost.Text = "Host";
			this.radioButtonHost.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
			// 
			// radioButtonGuest
			// 
			this.radioButtonGuest.Location = new System.Drawing.Point(16, 120);
			this.radioButtonGuest.Text = "Guest";
			this.radioButtonGuest.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
			// 
			// txtHostAdress
			// 
			this.txtHostAdress.Enabled = false;
			this.txtHostAdress.Location = new System.Drawing.Point(88, 16);
			this.txtHostAdress.Size = new System.Drawing.Size(112, 20);
			this.txtHostAdress.Text = "";
			// 
			// labelHostAdress
			// 
			this.labelHostAdress.Location = new System.Drawing.Point(8, 16);
			this.labelHostAdress.Size = new System.Drawing.Size(75, 20);
			this.labelHostAdress.Text = "Host Adress:";
			this.labelHostAdress.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// numericUpDownPort
			// 
			this.numericUpDownPort.Enabled = false;
			this.numericUpDownPort.Location = new System.Drawing.Point(88, 40);
			this.numericUpDownPort.Maximum = new decimal(new int[] {
            63000,
            0,
            0,
            0});
			this.numericUpDownPort.Minimum = new decimal(new int[] {
            1,
            0,
            0,
            0});
			this.numericUpDownPort.Size = new System.Drawing.Size(88, 20);
			this.numericUpDownPort.Value = new decimal(new int[] {
            5000,
            0,
            0,
            0});
			// 
			// labelPort
			// 
			this.labelPort.Location = new System.Drawing.Point(8, 40);
			this.labelPort.Size = new System.Drawing.Size(75, 20);
			this.labelPort.Text = "Port:";
			this.labelPort.TextAlign = System.Drawing.ContentAlignment.MiddleRight;
			// 
			// textBoxLog
			// 
			this.textBoxLog.Location = new System.Drawing.Point(8, 176);
			this.textBoxLog.Multiline = true;
			this.textBoxLog.ReadOnly = true;
			this.textBoxLog.Size = new System.Drawing.Size(224, 80);
			this.textBoxLog.Text = "";
			// 
			// radioButtonHotSeat
			// 
			this.radioButtonHotSeat.Location = new System.Drawing.Point(16, 72);
			this.radioButtonHotSeat.Text = "Hot seat";
			this.radioButtonHotSeat.CheckedChanged += new System.EventHandler(this.radioButtonCheckedChanged);
			// 
			// checkBoxShowMessageBoxWhenMovePass
			// 
			this.checkBoxShowMessageBoxWhenMovePass.Location = new System.Drawing.Point(16, 145);
			this.checkBoxShowMessageBoxWhenMovePass.Size = new System.Drawing.Size(216, 20);
			this.checkBoxShowMessageBoxWhenMovePass.Text = "Show message when move transferred";
			// 
			// frmStartMultiplayer
			// 
			this.ClientSize = new System.Drawing.Size(240, 293);
			this.Controls.Add(this.checkBoxShowMessageBoxWhenMovePass);
			this.Controls.Add(this.radioButtonHotSeat);
			this.Controls.Add(this.textBoxLog);
			this.Controls.Add(this.labelPort);
			this.Controls.Add(this.numericUpDownPort);
			this.Controls.Add(this.labelHostAdress);
			this.Controls.Add(this.txtHostAdress);
			this.Controls.Add(this.radioButtonGuest);
			this.Controls.Add(this.radioButtonHost);
			this.Controls.Add(this.btnCancel);
			this.Controls.Add(this.btnStart);
			this.Text = "Start multiplayer game";
			this.Load += new System.EventHandler(this.frmStartMultiplayer_Load);
		}

		#endregion

		private void frmStartMultiplayer_Load(object sender, EventArgs e)
		{
			// Setting this fires radioButtonCheckedChanged while comm is still null; that handler
			// reads comm only in Host mode, so it does not touch comm here.
			radioButtonHotSeat.Checked = true;
			comm = new UdpComm();
			if (comm.LocalIPAddress != null)
			{
				this.txtHostAdress.Text=comm.LocalIPAddress.ToString();
				// The port box stays disabled, so the value taken from comm is the one Start uses.
				numericUpDownPort.Value = comm.Port;
			}
			else
			{
				LogWrite("No Network found.");
				LogWrite("Only Hot seat is available.");
				radioButtonHost.Enabled = false;
				radioButtonGuest.Enabled = false;
			}
		}

		public GameMode GameMode
		{
			get
			{
				// Guest is the fallback when neither of the other two buttons is checked.
				if (radioButtonHotSeat.Checked)
					return GameMode.HotSeat;
				else if (radioButtonHost.Checked)
					return GameMode.Host;
				else
					return GameMode.Guest;
			}
		}

		/// <summary>
		/// The connection that the handshake made, for the network game to use.
		/// </summary>
		public IGameComm Comm
		{
			get { return comm; }
		}

		public bool ShowMessageBoxWhenMovePass
		{
			get
			{
				return checkBoxShowMessageBoxWhenMovePass.Checked;
			}
		}

		private void radioButtonCheckedChanged(object sender, EventArgs e)
		{
			// Only a guest types the host's address; a host shows its own, and other modes clear
			// it.
			this.txtHostAdress.Enabled =
				this.GameMode == GameMode.Guest;

			if(this.GameMode == GameMode.Host)
				this.txtHostAdress.Text = comm.LocalIPAddress.ToString();
			else
				this.txtHostAdress.Text = string.Empty;
		}

		private void btnStart_Click(object sender, EventArgs e)
		{
			byte[] handshake_remote;

			switch (this.GameMode)
			{
				// The host listens first and answers only after a matching handshake, while the
				// guest sends first, so one side's send meets the other's receive.
				case GameMode.Host :
					{
						LogWrite("Waiting for handshake ...");
						comm.Port = (int)numericUpDownPort.Value;
						// Receive pumps messages while it waits, so Cancel can end it through
						// CancelReceive.
						handshake_remote = comm.Receive();
						if (!HandshakeMatches(handshake_remote))
						{
							LogWrite("Failed!");
							return;
						}
						// Receive has pointed RemoteIPAddress at the guest, which now waits for this.
						comm.Send(UdpComm.HANDSHAKE);
						break;
					}
				case GameMode.Guest :
					{
						LogWrite("Sending handshake ...");
						// An empty or malformed address fails here, and the dialog stays open.
						System.Net.IPAddress hostAddress;
						if (!System.Net.IPAddress.TryParse(txtHostAdress.Text, out hostAddress))
						{
							LogWrite("Failed!");
							return;
						}
						comm.RemoteIPAddress = hostAddress;
						comm.Port = (int)numericUpDownPort.Value;
						comm.Send(UdpComm.HANDSHAKE);
						LogWrite("Waiting for handshake ...");
						handshake_remote = comm.Receive();
						if (!HandshakeMatches(handshake_remote))
						{
							LogWrite("Failed!");
							return;
						}
						break;
					}
				// Hot seat needs no connection and goes on to the shared OK exit below.
				case GameMode.HotSeat :
					{
						DialogResult = DialogResult.OK;
						break;
					}
			}
			DialogResult = DialogResult.OK;
			LogWrite("Ok.");
			Close();
		}

		private static bool HandshakeMatches(byte[] received)
		{
			byte[] expected = UdpComm.HANDSHAKE;
			// Null or a length mismatch fails early; for example, 3 bytes received against a
			// 4-byte HANDSHAKE gives false without comparing any bytes.
			if (received == null || expected == null || received.Length != expected.Length)
				return false;
			for (int index = 0; index < expected.Length; index++)
			{
				if (received[index] != expected[index])
					return false;
			}
			return true;
		}

		private void btnCancel_Click(object sender, EventArgs e)
		{
			// Ends any Receive that Start is still waiting in before the dialog closes.
			comm.CancelReceive();
			DialogResult = DialogResult.Cancel;
			Close();
		}

		private void LogWrite(string msg)
		{
			// Appends CRLF so each message sits on its own line of the multiline box.
			this.textBoxLog.Text = this.textBoxLog.Text + msg + "\r\n";
		}
	}
}
