/*
 * Sends and receives single UDP datagrams on one port. Send opens a client on Port, sends to
 * RemoteIPAddress on that same port and closes again. Receive binds a listener on Port and waits
 * for one datagram on a worker thread. Meanwhile it pumps window messages until data arrives,
 * TimeOut passes or CancelReceive is called. The sender's address becomes RemoteIPAddress, so a
 * later Send replies to whoever sent last.
 */
using System;
using gma.Mobile.Mines;
using System.Net;
using System.Net.Sockets;

namespace gma.Mobile.Mines
{
    public class UdpComm:IGameComm
    {
        private IPAddress _localIPAddress;
        private int _port = 6767;
        private UdpClient sender;
        private IPEndPoint remotePoint;
        /// <summary>
        /// Starts as Any; each received datagram replaces it with the sender's address.
        /// </summary>
        private IPAddress _remoteIPAddress = IPAddress.Any;
        private byte[] _inBuffer;
        private UdpClient listener;
        /// <summary>
        /// Receive wait limit in milliseconds, 60 seconds by default.
        /// </summary>
        public int _timeOut = 60000;
        private bool stopReceive=false;
        public static byte[] HANDSHAKE = new byte[] { 10, 20, 30, 40 };


        public UdpComm()
        {
            // Takes the first non-loopback address of this host; if there is none, LocalIPAddress
            // stays null.
            foreach (IPAddress addr in GetLocalIPAddresses())
            {
                if (!addr.Equals(IPAddress.Loopback))
                {
                    _localIPAddress = addr;
                    break;
                }
            }
        }

        public int Port
        {
            get { return _port; }
            set { _port = value; }
        }
        public static IPAddress[] GetLocalIPAddresses()
        {
            IPHostEntry Host = Dns.GetHostByName(Dns.GetHostName());
            return Host.AddressList;
        }
        public IPAddress LocalIPAddress
        {
            get { return _localIPAddress; }
            set { _localIPAddress = value; }
        }

        public IPAddress RemoteIPAddress
        {
            get { return _remoteIPAddress; }
            set { _remoteIPAddress = value; }
        }
        public int TimeOut
        {
            get { return _timeOut; }
            set { _timeOut = value; }
        }
        #region IGameComm Members

        public void Send(byte[] buffer)
        {
            // The client is bound to Port and closed after each send, which frees the port again.
            sender = new UdpClient(Port);
            remotePoint = new IPEndPoint(RemoteIPAddress, Port);
            try
            {
                sender.Send(buffer, buffer.Length, remotePoint);
            }
            catch (SocketException)
            {
            }//Do nothing
            sender.Close();
        }

        public byte[] Receive()
        {
            // Starts empty, so a timeout or cancel returns a zero-length array.
            _inBuffer = new byte[0];
            stopReceive = false;
            listener = new UdpClient(Port);
            remotePoint = new IPEndPoint(RemoteIPAddress, Port);
            System.Threading.Thread loopThread = new System.Threading.Thread(new System.Threading.ThreadStart(start_listener));
            loopThread.Start();
            DateTime start_datetime = DateTime.Now;
            // Polls every 200 ms; the listener thread sets stopReceive through CancelReceive once
            // it has data or its receive fails.
            while (((DateTime.Now - start_datetime).TotalMilliseconds < TimeOut) && (!stopReceive))
            {
                System.Threading.Thread.Sleep(200);
                System.Windows.Forms.Application.DoEvents();
            }
            // Closing here frees the port for the next Send or Receive; the listener thread ends
            // before a next Receive can start, so its late CancelReceive cannot end that one.
            listener.Close();
            loopThread.Join();
            return _inBuffer;
        }

        public void CancelReceive()
        {
            // Only sets a flag, which Receive notices within one 200 ms poll.
            stopReceive = true;
        }
        #endregion
        private void start_listener()//Launched as thread
        {
            try
            {
                // Blocks until a datagram arrives or the call fails.
                _inBuffer = listener.Receive(ref remotePoint);
                // Remembers the sender, so the next Send goes back to that address.
                RemoteIPAddress = remotePoint.Address;
            }
            catch (SocketException)
            {
            }//Do nothing
            // Runs after success and failure alike, which ends Receive's wait loop.
            this.CancelReceive();
        }
    }
}
