using calriTia.leIRC.Rfc2812;
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;

namespace calriTia.leIRC
{
    public class IrcChatConnection : IDisposable
    {
        private Encoding mEncoding = Encoding.UTF8;

        private TcpClient mTcpClient;
        private Socket mSocket
        {
            get { return mTcpClient.Client; }
        }
        private Thread mReceiver;
        private StreamReader mReader;
        private StreamWriter mWriter;

        protected string mAdress;
        protected int mPort;
        private bool mIsConnected;
        private bool mIsDisconnecting;

        public bool IsConnected { get { return mIsConnected; } }

        ///<summary>
        ///Raised when the connection has been established.
        ///</summary>
        public event EventHandler OnConnected;
        
        ///<summary>
        ///Raised when a connection error occurs.
        ///</summary>
        public event ConnectionErrorEventHandler OnConnectionError;
        
        ///<summary>
        ///Raised when the connection has been closed.
        ///</summary>
        public event EventHandler OnDisconnected;
        
        ///<summary>
        ///Raised for each line read from the connection.
        ///</summary>
        public event ReadLineEventHandler OnReadLine;

        ///<summary>
        ///Connects to the server with the given adress on the given port.
        ///</summary>
        ///<param name="adress">A string that represents the server.</param>
        ///<param name="port">An integer that specifies the port to connect on. Default: 6667.</param>
        public void Connect(string adress, int port = 6667)
        {
            // An earlier receiver thread is aborted, and waited for, and the earlier connection
            // closed, before the flags are reset and the new stream is opened, so two threads never
            // read the same stream; it ends silently through its ThreadAbortException catch.
            if (mReceiver != null)
            {
                mReceiver.Abort();
                mReceiver.Join();
            }
            if (mTcpClient != null)
                mTcpClient.Close();
            mIsConnected = false;
            mIsDisconnecting = false;
            try
            {
                IPAddress ipaddress = null;
                if (!IPAddress.TryParse(adress, out ipaddress))
                {
                    // With several resolved addresses, only an IPv4 one is chosen; if none exists,
                    // ipaddress stays null.
                    IPHostEntry host = Dns.GetHostEntry(adress);
                    if (host != null)
                    {
                        if (host.AddressList != null && host.AddressList.Length > 0)
                        {
                            if (host.AddressList.Length == 1)
                            {
                                ipaddress = host.AddressList[0];
                            }
                            else
                            {
                                ipaddress = host.AddressList.FirstOrDefault(item => item.AddressFamily == AddressFamily.InterNetwork);
                            }
                        }
                    }
                    if (ipaddress == null)
                    {
                        OnConnectionError(this, new ConnectionErrorEventArgs(ConnectionErrorType.CouldNotResolve));
                        return;
                    }
                }
                mTcpClient = new TcpClient();
                mTcpClient.Connect(ipaddress, port);
                NetworkStream stream = mTcpClient.GetStream();

                mReader = new StreamReader(stream, mEncoding);
                mWriter = new StreamWriter(stream, mEncoding);

                mAdress = adress;
                mPort = port;

                // The empty line is forced because IsConnected is still false, so the writer emits
                // the encoding preamble before any command.
                if (mEncoding.GetPreamble().Length > 0)
                    Send(String.Empty, true);
                mIsConnected = true;

                mReceiver = new Thread(Receiver);
                mReceiver.Name = "leIRC Receiver";
                mReceiver.IsBackground = true;
                mReceiver.Start();

                // Raised only after the receiver thread has started, so handlers can send
                // immediately.
                if (OnConnected != null)
                    OnConnected(this, new EventArgs());
            }
            catch
            {
                mIsConnected = false;
                if (OnConnectionError != null)
                    OnConnectionError(this, new ConnectionErrorEventArgs(ConnectionErrorType.CouldNotConnect));
            }
        }

        ///<summary>
        ///Disconnects from the server.
        ///</summary>
        ///<param name="quitmessage">The irc command 'Quit' is sent with this string as first parameter.</param>
        public void Disconnect(string quitmessage = null)
        {
            if (mIsConnected)
            {
                mIsDisconnecting = true;
                // Quit is sent, but the socket is not closed here; the receiver loop ends on its
                // next check of mIsDisconnecting.
                Send(RfcCommands.Quit(quitmessage));
            }
        }
        
        ///<summary>
        ///Write a Line to the connection.
        ///</summary>
        ///<param name="message">A string to write to the connection.</param>
        ///<param name="force">True if you want to force writing to the connection.</param>
        public void Send(string message, bool force = false)
        {
            // The lock serialises writes from the caller thread and from the receiver's PONG
            // replies. mWriter is null before the first connect, so this throws then.
            if (mIsConnected || force)
                lock (mWriter)
                {
                    mWriter.WriteLine(message);
                    mWriter.Flush();
                }
        }

        ///<summary>
        ///Writes multiple lines to the connection.
        ///</summary>
        ///<param name="messages">Lines to send to the connection.(No Line Break is need)</param>
        public void Send(params string[] messages)
        {
            foreach (string message in messages)
                Send(message);
        }

        /// <summary>
        /// Runs on the background thread until the connection drops or Disconnect is called. A null
        /// line, the end of the stream, leaves the loop as a drop.
        /// </summary>
        private void Receiver()
        {
            try
            {
                while (mIsConnected && !mIsDisconnecting)
                {
                    string line;
                    try
                    {
                        line = mReader.ReadLine();
                    }
                    catch (Exception)
                    {
                        line = null;
                        mIsConnected = false;
                        if (!mIsDisconnecting && OnConnectionError != null)
                            OnConnectionError(this, new ConnectionErrorEventArgs(ConnectionErrorType.StreamReadError));
                    }
                    if (line == null)
                        break;
                    if (line.Length > 0)
                    {
                        if (OnReadLine != null)
                            OnReadLine(this, new ReadLineEventArgs(line));
                        // Skips the four characters of "PING" plus the space and ":" (6 chars), so
                        // "PING :abc" answers with "abc". Handlers see the line before the reply
                        // is sent.
                        if (line.StartsWith("PING"))
                            Send(RfcCommands.Pong(line.Length > 6 ? line.Substring(6) : String.Empty));
                    }
                }
                // ConnectionLost is reported only for an unrequested drop; a requested Quit raises
                // only OnDisconnected.
                if (mIsConnected)
                {
                    mIsConnected = false;
                    if(!mIsDisconnecting && OnConnectionError != null)
                        OnConnectionError(this, new ConnectionErrorEventArgs(ConnectionErrorType.ConnectionLost));
                }
                if (OnDisconnected != null)
                    OnDisconnected(this, new EventArgs());
            }
            catch (ThreadAbortException)
            { }
        }

        ///<summary>
        ///Releases the connection.
        ///</summary>
        public void Dispose()
        {
            // Handlers are removed first so disposing raises neither error nor disconnect events
            // to callers.
            OnDisconnected = null;
            OnConnectionError = null;
            Disconnect();
            if (mReader != null)
                mReader.Dispose();
            if (mWriter != null)
                mWriter.Dispose();
            if (mTcpClient != null)
                mTcpClient.Close();
        }
    }
}
