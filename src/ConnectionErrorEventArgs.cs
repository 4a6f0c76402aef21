using System;

namespace calriTia.leIRC
{

	/// <summary>
	/// Carries only the kind of failure, with no exception or message text attached.
	/// </summary>
	public class ConnectionErrorEventArgs : EventArgs
	{
		private ConnectionErrorType mType;

		/// <summary>
		/// Gets the type of the connection error.
		/// </summary>
		/// <value>The type of the error.</value>
		public ConnectionErrorType Type
		{
			get { return this.mType; }
		}

		internal ConnectionErrorEventArgs(ConnectionErrorType type)
		{
			this.mType = type;
		}
	}

	public delegate void ConnectionErrorEventHandler(object sender, ConnectionErrorEventArgs e);

	/// <summary>
	/// Unknown is the catch-all for failures outside the listed kinds.
	/// </summary>
	public enum ConnectionErrorType
	{
		CouldNotResolve,
		CouldNotConnect,
		ConnectionLost,
		StreamReadError,
		Unknown
	}

}
